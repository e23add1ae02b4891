/*
 * Starts a role's jump and then watches it on each LateUpdate through a UniRx subscription held in
 * a CompositeDisposable. The watcher ends the action with finishEvent when the jump starts to
 * descend or the role lands. It ends with attackEvent after switching into a jump attack, once the
 * FSM bool "isJumpAttack" is set and the jump is high enough. Each exit calls Finish, sends the
 * event and clears the subscription so the callback stops.
 */
using System;
using UnityEngine;
using UniRx;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Player")]
public class PlayerJump : ComponentAction<Role>
{
    [RequiredField]
    [CheckForComponent(typeof(Role))]
    public FsmOwnerDefault gameObject;

    //起跳速度
    public FsmFloat jumpVelocity;
    //重力
    public FsmFloat gavityDelta;
    //进入下砸的最小高度
    public FsmFloat attackMinHeight;
    //下砸速度
    public FsmFloat attackVelocity;
    //下砸重力
    public FsmFloat attackGravity;
    //攻击阶段持续时间
    public FsmFloat attackTimer;

    [Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;
    [Tooltip("播放中的攻击事件")]
    public FsmEvent attackEvent;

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
        // A fresh container on each entry, so each entry's watcher is cleared independently of
        // earlier ones.
        disposable = new CompositeDisposable();

        role.StartJump(jumpVelocity.Value, gavityDelta.Value);

        Observable.EveryLateUpdate()
            .Subscribe((_) =>
            {
                if(role.JumpAttr.isJumping)
                {
                    // A negative heightDelta means the role has begun falling. This is checked
                    // before the attack test, so an attack requested after the peak never starts
                    // here.
                    if (role.JumpAttr.heightDelta < 0)
                    {
                        Finish();
                        Fsm.Event(finishEvent);
                        disposable.Clear();
                        return;
                    }

                    // Needs an FSM bool named "isJumpAttack". It is cleared before the attack
                    // starts, so one request triggers one attack.
                    if (Fsm.GetFsmBool("isJumpAttack").Value && role.CurJumpHeight >= attackMinHeight.Value)
                    {
                        Fsm.GetFsmBool("isJumpAttack").Value = false;

                        role.StartJumpAttack(attackVelocity.Value, attackGravity.Value, attackTimer.Value);
                       
                        Finish();
                        Fsm.Event(attackEvent);
                        disposable.Clear();
                        return;
                    }
                }
                // Runs on every frame that did not return above, including frames where the role
                // is not jumping.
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
