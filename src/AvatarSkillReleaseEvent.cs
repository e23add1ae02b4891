/*
 * Spawns the release objects for each stage of an avatar's attack while its state is active.
 * OnEnter caches the Avatar, subscribes OnEvent to the avatar's animation events and resets the
 * attack index, and OnExit unsubscribes. On each event named releaseEventName, OnEvent works out
 * the stage index and fires a weapon trigger. It then loads every object listed for that stage and
 * passes it position, end offset, facing, ground height and battle object through its "main" FSM
 * before sending "DoRelease". Finally it applies that stage's movement.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine;
using Spine.Unity;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Avatar")]
public class AvatarSkillReleaseEvent : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    public FsmOwnerDefault gameObject;

    public FsmString releaseObjName;
    public MultipleRelease[] releaseStages;
    [ObjectType(typeof(FaceDirection))]
    public FsmEnum direction;
    [RequiredField]
    public FsmString releaseEventName;

    [RequiredField]
    [Tooltip("技能数据")]
    public AttackSkill skill;
    private GameObject go;
    private int attackIdx;
    [ObjectType(typeof(BattleObject))]
    public FsmObject battleObj;

    public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);
        // If the Avatar lookup fails or no skill is assigned, the action logs an error and
        // finishes without subscribing, so OnEvent never runs.
        if (!UpdateCache(go) || skill == null)
        {
            Finish();
            Debug.LogError("AvatarSkillReleaseEvent 参数错误");
            return;
        }
        // This subscription is undone in OnExit, so events only reach this action while its state
        // is active.
        avatar.onEvent += OnEvent;
        // Starts at -1 so that non-player roles, which increment the index on every event, begin
        // at stage 0.
        attackIdx = -1;
        GameUtils.CheckSkill(avatar, skill, "attack", skill.attacks.Length);
    }

    public override void OnExit()
    {
        base.OnExit();
        avatar.onEvent -= OnEvent;
    }

    private void OnEvent(Avatar.Event evt)
    {
        if (StringTool.StringSame(evt.name, releaseEventName.Value))
        {
            // Player roles take the index from the role's own skill stage tracking, while every
            // other camp cycles through the attacks locally.
            if (avatar.role.roleCamp == CampType.PLAYER)
            {
                attackIdx = avatar.role.GetSkillStage(skill).GetAttackIdx();
            }
            else
            {
                attackIdx++;
            }
            // Wraps back to the first attack, so with 3 attacks a non-player role uses stages 0,
            // 1, 2, 0, 1 and so on.
            if (attackIdx >= skill.attacks.Length)
            {
                attackIdx = 0;
            }
            // The trigger receives the one-based stage number, so stage 0 is reported as 1.
            Singleton<WpnTriggerMgr>.Instance.DirectTrigger(
                new TrigArg(WpnTrigCon.AttackIdx, avatar, skill.id, attackIdx + 1));
            for (int i = 0; i < releaseStages[attackIdx].singleObjs.Length; i++)
            {
                SingleRelease rele = releaseStages[attackIdx].singleObjs[i];
                // useGeneralObj picks the action-wide object name shared by all stages instead of
                // this entry's own name.
                string objName = rele.useGeneralObj ? releaseObjName.Value : rele.selfObjName;
                GameObject release = ObjLoadManager.LoadObj(objName, Vector3.zero, GameUtils.Scene.transform, "releaseobjs");
                // A failed load is logged and skipped, and the remaining objects of the stage
                // still spawn.
                if (release == null)
                {
                    debug.log("释放物为空");
                    continue;
                }
                PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(release, "main");
                if (fsm != null)
                {
                    Vector3 initOffSet = new Vector3();
                    // Facing left mirrors only the x of the start offset, so (2, 1, 0) becomes
                    // (-2, 1, 0), while endOffset is passed unmirrored.
                    if ((FaceDirection)this.direction.Value == FaceDirection.LEFT)
                    {
                        initOffSet = new Vector3(-rele.initOffset.x, rele.initOffset.y, rele.initOffset.z);
                    }
                    else
                    {
                        initOffSet = rele.initOffset;
                    }
                    Vector3 initPos = Owner.transform.position + initOffSet;
                    GameUtils.SetFsmVariable<Vector3>(fsm.Fsm, "initPos", initPos);
                    GameUtils.SetFsmVariable<Vector3>(fsm.Fsm, "endPosOffest", rele.endOffset);
                    fsm.Fsm.GetFsmEnum("direction").Value = this.direction.Value;

                    // The owner's current y is passed as the ground height.
                    GameUtils.SetFsmVariable<float>(fsm.Fsm, "groundY", Owner.transform.position.y);//释放位置

                    fsm.Fsm.GetFsmObject("battleObj").Value = avatar.role.battleObj;
                    GameUtils.SendFsmEvent(fsm.Fsm, "DoRelease");
                }
            }
            // Stage movement runs once after all of the stage's objects have been spawned.
            BattleAttack.AttackStageMove(skill, attackIdx, avatar.role);
        }           
    }        
}
