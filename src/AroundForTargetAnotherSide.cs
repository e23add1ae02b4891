/*
 * Builds a five-point path that carries the owner past the target to a spot 1.6 units beyond it on
 * the far horizontal side, writes it into posList and sends finishEvent. The goal comes from pos,
 * replaced by the target object's position when one is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

/// <summary>
/// 绕到目标的另一侧的位置
/// </summary>
[ActionCategory("MyAction/Move")]
public class AroundForTargetAnotherSide : FsmStateAction
{
    [Tooltip("The GameObject to Move")]
    public FsmGameObject target;

    [ArrayEditor(VariableType.Vector2)]
    public FsmArray posList;

    public FsmVector3 pos;

    [Tooltip("Event to send when the Finish Distance is reached.")]
    public FsmEvent finishEvent;

    public override void OnEnter()
    {
        Vector2 targetPos = Vector2.zero;
        if (!pos.IsNone)
            targetPos = pos.Value;
        if (target.Value!=null)        
            targetPos = target.Value.transform.position;

        
        var ownerPos = Owner.transform.position;

        Vector2 targetPot = targetPos;
        Vector2 ownerPot = ownerPos;
        Vector2[] path = new Vector2[5];
        var offsetX = targetPot.x - ownerPot.x ;
        var offsetY = targetPot.y - ownerPot.y;
        //寻找五个点
        for (int i = 1; i < 6; i++)
        {
            Vector2 point = new Vector2();
            // The end x lies 1.6 units beyond the target, away from the owner; waypoint i covers
            // i/5 of that horizontal distance.
            float f = targetPot.x - 1.6f - ownerPot.x ;
            if (offsetX > 0)
            {
                f = targetPot.x + 1.6f - ownerPot.x;
            }
            point.x = (f * i / 5);
            float f1 = 0 ;
            // When owner and target are within 1 unit vertically, the first three points step 1
            // unit up or down, away from the target; otherwise they stay at the owner's height.
            if (Mathf.Abs(offsetY) < 1)
            {
                f1 = 1;
            }
            if (offsetY > 0)
            {
                f1 *= -1;
            }
            if (i <= 3)
            {                
                point.y = f1;
            }
            else
            {
                // Points 4 and 5 reach half and then all of the vertical gap. Example: owner
                // (0,0), target (4,0.5) gives (1.12,-1), (2.24,-1), (3.36,-1), (4.48,0.25),
                // (5.6,0.5).
                point.y = offsetY * (i - 3) / 2;
            }
            
            point += ownerPot;
            path[i - 1] = point;
        }
        SetPath(path);
    }

    /// <summary>
    /// 设置路径
    /// </summary>
    /// <param name="vector2"></param>
    private void SetPath(Vector2[] vector2)
    {
        object[] objects = new object[vector2.Length];
        for (int i = 0; i < vector2.Length; i++)
        {
            objects[i] = vector2[i];
        }
        posList.Values = objects;
        Fsm.Event(finishEvent);
    }
}
