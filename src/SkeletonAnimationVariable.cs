/*
 * Holds two Spine playback actions. PlaySkeletonAnimation starts the weapon-specific variant of an
 * animation on one track of a single SkeletonAnimation. PlaySkeletonAnimations plays the same raw
 * animation on track 0 of several objects, optionally after a UniRx timer. Both send finishEvent
 * from a Complete handler that removes itself, and both remove it again on exit.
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
public class PlaySkeletonAnimation : ComponentAction<SkeletonAnimation>
{
    [RequiredField]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;
    public FsmString animName;
    [Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;
    [Tooltip("是否循环")]
    public FsmBool loop;
    [Tooltip("直接跳转到尾")]
    public bool isGoToEnd;
    [Tooltip("播放层(可以同时播放多个动画)")]
    public FsmInt layer = 0; //(可选：播放层)
    [Tooltip("播放速度缩放")]
    public FsmFloat timeScale = 1;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }
        try{
            // The Role for the weapon lookup comes from the FSM owner, not from the target object.
            TrackEntry ontrack = skeletonAnimation.state.SetAnimation(layer.Value, Singleton<PlayerEquipMgr>.Instance.GetWpnTypeAnim(Owner.GetComponent<Role>(), animName.Value), loop.Value);
            // TimeScale is set on the whole animation state, so it affects every track, not just
            // this layer.
            skeletonAnimation.state.TimeScale = timeScale.Value;
            
            if (isGoToEnd)
            {
                // Moves the new entry's time to its TrackEnd value so the animation shows its end.
                ontrack.TrackTime = ontrack.TrackEnd;
            }
            // On success the action never calls Finish, so the state waits for finishEvent or
            // another transition.
            if (finishEvent != null)
            {
                skeletonAnimation.state.Complete += OnplayComplete;
            }
        }
        catch(Exception)
        {
            // Any exception during setup ends the action instead of leaving the state waiting on
            // an event that will not come.
            Finish();
        }

    }

    void OnplayComplete(TrackEntry trackEntry)
    {
        skeletonAnimation.state.Complete -= OnplayComplete;
        Fsm.Event(finishEvent);
    }
    public override void OnExit()
    {
        base.OnExit();
        if (finishEvent != null)
        {
            try {
                // Any exception thrown while removing the handler is swallowed.
                skeletonAnimation.state.Complete -= OnplayComplete;
            } catch (Exception) {
            }
        }
    }
}

[ActionCategory("MyAction/Spine")]
public class PlaySkeletonAnimations : FsmStateAction
{
    [RequiredField]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmGameObject[] gameObjects;
    public FsmString animName;
    [Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;
    [Tooltip("是否循环")]
    public FsmBool loop;
    public FsmFloat delayPlay; //延迟播放

    [Tooltip("播放速度缩放")]
    public FsmFloat timeScale = 1;

    //当前播放动画
    SkeletonAnimation lastSkeletonAnimation;
    IDisposable disposable;
    public override void OnEnter()
    {
        base.OnEnter();
        // IsNone is checked first, so an unset delay plays immediately.
        if (!delayPlay.IsNone && delayPlay.Value > 0)
        {
            // The subscription is kept so OnExit can cancel a timer that has not fired yet.
            disposable = Observable.Timer(TimeSpan.FromSeconds(delayPlay.Value))
            .Subscribe(l =>
            {
                Play();
            });
        }
        else
        {
            Play();
        }
    }

    void Play()
    {
        // Reset on each Play so a run that finds no SkeletonAnimation attaches no handler.
        lastSkeletonAnimation = null;
        for (int i = 0; i < gameObjects.Length; i++)
        {
            // Every entry's Value must be non-null; objects without a SkeletonAnimation are
            // skipped.
            SkeletonAnimation skeletonAnimation = gameObjects[i].Value.GetComponent<SkeletonAnimation>();
            if (skeletonAnimation != null)
            {
                lastSkeletonAnimation = skeletonAnimation;
                // Uses animName as given, with no weapon variant, and always on track 0.
                lastSkeletonAnimation.state.SetAnimation(0, animName.Value, loop.Value);
                lastSkeletonAnimation.state.TimeScale = timeScale.Value;
            }
        }
        if (finishEvent != null && lastSkeletonAnimation != null)
        {
            lastSkeletonAnimation.state.Complete += OnplayComplete;
        }
    }
    void OnplayComplete(TrackEntry trackEntry)
    {
        lastSkeletonAnimation.state.Complete -= OnplayComplete;
        Fsm.Event(finishEvent);
    }
    public override void OnExit()
    {
        base.OnExit();
        if (finishEvent != null && lastSkeletonAnimation != null)
        {
            lastSkeletonAnimation.state.Complete -= OnplayComplete;
        }
        if (disposable != null)
        {
            // Cancels a pending delayed Play when the state exits before the delay ends.
            disposable.Dispose();
        }
    }
}
