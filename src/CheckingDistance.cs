/*
 * Compares the owner's position with the target's and sends finishEvent when close enough, storing
 * true in storeResult, or sends cancelEvent with false otherwise. A missing target sends
 * cancelEvent and finishes. The check runs once on enter and, when isUpdate is true, again every
 * frame.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine.Unity;
using System;
using UnityEngine;

/// 判定距离 当xy轴的差值小于或等于预设值则触发finishEvent事件 否则触发cancelEvent事件
[ActionCategory("MyAction")]
public class CheckingDistance : FsmStateAction
{
    [RequiredField]
    public FsmGameObject target;
    public FsmVector2 distance; //xy轴的偏差距离
    public FsmFloat distanceXY;
    public FsmEvent finishEvent;
    public FsmEvent cancelEvent;
    public FsmBool storeResult;
    public FsmBool isUpdate = false;

    public override void OnEnter()
    {
        base.OnEnter();
        if (target.Value == null)
        {
            Finish();
            Fsm.Event(cancelEvent);
            return;
        }

        Checking();
    }

    private void Checking()
    {
        if (target.Value == null)
        {
            Finish();
            Fsm.Event(cancelEvent);
            return;
        }

        // A positive distanceXY switches to a straight-line check on full 3D positions, z
        // included, and the distance vector is then ignored.
        if (!distanceXY.IsNone && distanceXY.Value > 0)
        {
            float distance = Vector3.Distance(Owner.transform.position, target.Value.transform.position);
            if (distance <= distanceXY.Value)
            {
                storeResult.Value = true;
                Fsm.Event(finishEvent);
            }
            else
            {
                storeResult.Value = false;
                Fsm.Event(cancelEvent);
            }
        }
        else
        {
            Vector3 s = Owner.transform.position - target.Value.transform.position;
            s.x = Math.Abs(s.x);
            s.y = Math.Abs(s.y);
            // x is inclusive but y is strict: with distance (2, 1), offsets (2, 0.5) pass while
            // (1, 1) fails.
            if (s.x <= distance.Value.x && s.y < distance.Value.y)
            {
                storeResult.Value = true;
                Fsm.Event(finishEvent);
            }
            else
            {
                storeResult.Value = false;
                Fsm.Event(cancelEvent);
            }
        }

    }

    public override void OnUpdate()
    {
        if (isUpdate.Value)
        {
            Checking();
        }
    }
}
