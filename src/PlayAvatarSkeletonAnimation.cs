/*
 * Plays the weapon-specific variant of a named animation on a Role's avatar. When finishEvent is
 * set, it sends that event after the Spine state reports a completed animation. The completion
 * handler removes itself and OnExit removes it again, so one visit to the state raises the event
 * at most once.
 */
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;
using Spine;
using UniRx;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Spine")]
public class PlayAvatarSkeletonAnimation : ComponentAction<Role>
{
    [RequiredField]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;
    public FsmBool useFsmVar;
    public FsmString animName;
    [Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;
    [Tooltip("是否循环")]
    public FsmBool loop;
    public FsmBool ignoreSame = false; //(可选：是否忽略相同的动画处理。)
    public FsmInt layer = 0; //(可选：播放层)
    [Tooltip("播放速度缩放")]
    public FsmFloat timeScale = 1;
    public FsmBool atkSpeedUse = false;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }

        
        // With animation disabled on the role, this returns without Finish or a completion
        // listener, so the state stays active until some other transition.
        if (role.IsAnimation == false)
            return;

        //战斗播放动画
        if (role.avatar.skel.AnimationName == Singleton<PlayerEquipMgr>.Instance.GetWpnTypeAnim(role, animName.Value)
            && loop.Value)//动画正在播放中的方式判断
        {
        } 
        else
        {
            role.avatar.Play(layer.Value, Singleton<PlayerEquipMgr>.Instance.GetWpnTypeAnim(role, animName.Value),
                loop.Value, ignoreSame.Value, 0);

            //播放速度缩放
            role.avatar.skel.state.TimeScale = timeScale.Value * (atkSpeedUse.Value ? role.CurAttr(AttrType.AtkSpd) : 1);
        }
        if (finishEvent != null)
        {
            // Complete is a state-wide Spine event, so any track's completion, including the end
            // of a loop cycle, triggers the handler.
            role.avatar.skel.state.Complete += OnplayComplete;
        }
    }

    void OnplayComplete(TrackEntry trackEntry)
    {
        role.avatar.skel.state.Complete -= OnplayComplete;
        Fsm.Event(finishEvent);
    }

    public override void OnExit()
    {
        base.OnExit();
        if (finishEvent != null)
        {
            role.avatar.skel.state.Complete -= OnplayComplete;
        }
    }
}
