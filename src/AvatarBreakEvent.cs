/*
 * Handles break points in an attack animation on an Avatar. At each "break" animation event it
 * either plays the skill's next break animation or, if the continuous or hold attack flag is
 * already set, clears both flags and lets the attack go on. OnEnter subscribes to the avatar's
 * event and complete callbacks and records the current animation name. While a break plays,
 * OnUpdate switches back to that attack at its saved track time if a flag becomes set. breakEvent
 * is sent when the attack or a started break completes, and OnExit removes all three handlers.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Avatar")]
public class AvatarBreakEvent : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    [Tooltip("播放完成后的事件")]
    public FsmEvent breakEvent;

    /// <summary>
    /// Starts at -1 so the first "break" event selects breaks[0].
    /// </summary>
    int breakIdx;

    [RequiredField]
    [Tooltip("技能数据")]
    public AttackSkill skill;

    bool breaking;
    float frame;
    string attackName;
 
    public override void OnEnter()
    {
        base.OnEnter();
        breaking = false;
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go) || skill == null)
        {
            Finish();
            Debug.LogError("AvatarBreakEvent 参数错误");
            return;
        }
        this.avatar.onEvent += OnEvent;
        this.avatar.onComplete +=OnComplete;
        breakIdx = -1;
        attackName = avatar.skel.AnimationName;
        GameUtils.CheckSkill(this.avatar, skill, "break", skill.breaks.Length);
    }

    private void OnComplete()
    {
        this.breakIdx = -1;
        Fsm.Event(this.breakEvent);
        
    }

    public override void OnExit()
    {
        base.OnExit();
        this.avatar.onEvent -= OnEvent;
        this.avatar.onComplete -= OnComplete;
        avatar.onComplete -= OnplayBreakComplete;
    }

    private void OnEvent(Avatar.Event evt)
    {
        if (evt.name == "break")
        {
            this.breakIdx++;
            // With two breaks, events one and two play breaks[0] and breaks[1], event three
            // reaches the equal case below, and any later events return here.
            if (breakIdx > skill.breaks.Length)
            { 
                return;
            }
            if (breakIdx == skill.breaks.Length)
            {
                Fsm.GetFsmBool("isContinuousAttack").Value = false;
                Fsm.GetFsmBool("isHoldAttack").Value = false;
                // Removing before adding keeps a single subscription, since OnEnter already added
                // OnComplete.
                avatar.onComplete -= OnComplete;
                avatar.onComplete += OnComplete;
                return;
            }
            if (!Fsm.GetFsmBool("isContinuousAttack").Value && !Fsm.GetFsmBool("isHoldAttack").Value)
            {
                if (breakEvent != null)
                {
                    avatar.onComplete += OnplayBreakComplete;
                }
                // Kept with attackName so OnUpdate can resume the attack from the point where the
                // break cut in.
                frame = avatar.skel.AnimationState.GetCurrent(0).TrackTime;
                avatar.Play(skill.breaks[breakIdx].animationName, false, true, 0f);
                breaking = true;
            }
            else
            {
                Fsm.GetFsmBool("isContinuousAttack").Value = false;
                Fsm.GetFsmBool("isHoldAttack").Value = false;
            }

        }
    }

    private void OnplayBreakComplete()
    {
        avatar.onComplete -= OnplayBreakComplete;
        Fsm.Event(this.breakEvent);
    }


    public override void OnUpdate()
    {
        if (!breaking) return;

        if (Fsm.GetFsmBool("isContinuousAttack").Value || Fsm.GetFsmBool("isHoldAttack").Value)
        {
            Fsm.GetFsmBool("isContinuousAttack").Value = false;
            Fsm.GetFsmBool("isHoldAttack").Value = false;
            breaking = false;
            avatar.Play(attackName, true, true, frame);
            avatar.onComplete -= OnplayBreakComplete;
        }
    }
}
