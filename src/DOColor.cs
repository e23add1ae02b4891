/*
 * Tweens the sprite renderer linearly to color over durationTime, repeating loopNum times, and
 * separately sends sendEvent after holdTime seconds through a UniRx timer, whatever the tween's
 * progress. Exiting the state disposes the timer and kills the tween, which drops a pending event.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UniRx;
using System;

/// <summary>
/// 颜色渐变
/// </summary>
[ActionCategory("MyAction")]
public class DOColor : FsmStateAction
{
    public SpriteRenderer spriteRenderer;
    public FsmColor color;
    public FsmFloat durationTime;
    public FsmFloat holdTime;
    public LoopType LoopType;
    public FsmInt loopNum;
    public FsmEvent sendEvent;

    private System.IDisposable disposable;
    private Tweener tweener;
    public override void OnEnter()
    {
        base.OnEnter();
        tweener = spriteRenderer.DOColor(color.Value, durationTime.Value).SetEase(Ease.Linear);

        tweener.SetLoops(loopNum.Value, LoopType);


        disposable = Observable.Timer(TimeSpan.FromSeconds(holdTime.Value)).Subscribe(l =>
        {
            Fsm.Event(sendEvent);
        });
    }

    public override void OnExit()
    {
        base.OnExit();
        if (disposable != null)
            disposable.Dispose();

        if (tweener != null)
            tweener.Kill(false);
    }
}
