/*
 * Waits for a role to land by checking OnTheGround on every LateUpdate through a UniRx
 * subscription. On the first grounded frame it finishes, sends finishEvent and clears the
 * subscription. If the role is already grounded, this happens on the first LateUpdate after entry.
 */
using System;
using UnityEngine;
using UniRx;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Player")]
public class PlayerJumpEnd : ComponentAction<Role>
{
    [RequiredField]
    [CheckForComponent(typeof(Player))]
    public FsmOwnerDefault gameObject;
   
    [Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;

    CompositeDisposable disposable;

    public override void OnEnter()
    {
        var _go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(_go))
        {
            Finish();
            Debug.LogError("参数错误");
            return;
        }
        disposable = new CompositeDisposable();

        Observable.EveryLateUpdate()
            .Subscribe((_) =>
            {
                if (role.OnTheGround())
                {
                    Finish();
                    Fsm.Event(finishEvent);
                    disposable.Clear();
                }
            }
            )
            .AddTo(disposable);

    }
}
