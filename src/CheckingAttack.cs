/*
 * Gates an attack by cooldown: a missing target, or fewer than attackInterval seconds since
 * lastAttackTime, sends cancelEvent; otherwise the current time is stored and attackEvent is sent.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine.Unity;
using UnityEngine;

[ActionCategory("MyAction")]
public class CheckingAttack : FsmStateAction
{
    [RequiredField]
    public FsmGameObject target;
    public FsmFloat attackInterval;
    public FsmFloat lastAttackTime;

    public FsmEvent attackEvent;
    public FsmEvent cancelEvent;

    public override void OnEnter()
    {
        base.OnEnter();
        if (target.Value == null)
        {
            Finish();
            Fsm.Event(cancelEvent);
            return;
        }

        // The test is inclusive: with interval 2, last attack at 5.0 and now 7.0, the difference 2
        // ≥ 2 attacks.
        if (Time.time - lastAttackTime.Value >= attackInterval.Value)
        {
            lastAttackTime.Value = Time.time;
            Fsm.Event(attackEvent);
        }
        else
        {
            Fsm.Event(cancelEvent);
        }
    }
}
