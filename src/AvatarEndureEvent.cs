/*
 * Raises the role's weight during endure windows that paired "weight" animation events mark out.
 * Each opening event adds the next skill.endure entry's addWeight both to the named FSM's
 * "additionalWeight" int and to the role's current Attr.Weight, and each closing event takes it
 * away again. OnExit removes the weight if the state ends while a window is still open.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using HutongGames.PlayMaker;
using DG.Tweening;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Avatar")]
public class AvatarEndureEvent : ComponentAction<Avatar>
{

    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    public FsmString fsmName;

    [RequiredField]
    [Tooltip("技能数据")]
    public AttackSkill skill;

    PlayMakerFSM playMakerFsm ;

    bool isEndure;
    bool isAdd;
    int endureIdx;
    int addWeight;
    public override void OnEnter()
    {
        base.OnEnter();
        if (skill == null || skill.endure == null || skill.endure.Length == 0)
        {
            Finish();
            return;
        }
        // -1 so the first window uses endure[0].
        this.endureIdx = -1;
        this.addWeight = 0;
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        this.playMakerFsm = PlayMakerFSM.FindFsmOnGameObject(base.Owner, this.fsmName.Value);
        if (!UpdateCache(go) || this.playMakerFsm == null)
        {
            Finish();
            Debug.LogError("AvatarEndureEvent 参数错误");
            return;
        }
        this.avatar.onEvent += OnEvent;
        this.avatar.onComplete += OnComplete;
        this.isEndure = false;
        this.isAdd = false;
        // The count passed is twice the entry count, matching one opening and one closing "weight"
        // event per entry.
        GameUtils.CheckSkill(this.avatar, skill, "endure", this.skill.endure.Length * 2);

    }

    private void OnComplete()
    {
        this.endureIdx = -1;
    }

    public override void OnExit()
    {
        base.OnExit();
        if (this.avatar != null)
        {
            this.avatar.onEvent -= OnEvent;
            this.avatar.onComplete -= OnComplete;
        }
        // isAdd is true only between an opening event and its closing event, so weight is taken
        // back here only while it is still applied.
        if (playMakerFsm != null && this.isEndure && this.isAdd)
        {
            playMakerFsm.Fsm.GetFsmInt("additionalWeight").Value -= this.addWeight;
            Attr attr = this.avatar.role.GetCurAttr();
            attr.Weight =  (float)attr.Weight - addWeight;
        }
    }

    private void OnEvent(Avatar.Event evt)
    { 
        if (evt.name == "weight")
        { 
            // Toggling pairs the events: the first, third and later odd events open a window, and
            // the even ones close it.
            this.isEndure = !this.isEndure;
            if (this.isEndure)
            {
                endureIdx++;
                this.addWeight = skill.endure[this.endureIdx].addWeight;
                this.isAdd = true;
                playMakerFsm.Fsm.GetFsmInt("additionalWeight").Value += this.addWeight;
                Attr attr = this.avatar.role.GetCurAttr();
                attr.Weight = (float)attr.Weight + addWeight;
            }
            else
            {
                this.isAdd = false;
                playMakerFsm.Fsm.GetFsmInt("additionalWeight").Value -= this.addWeight;
                Attr attr = this.avatar.role.GetCurAttr();
                attr.Weight = (float)attr.Weight - addWeight;
            }
        } 
    }
}
