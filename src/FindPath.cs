/*
 * Turns a target object or position into waypoints in posList and sends finishEvent. Close
 * targets, or any target when isLine is set, get one straight-line point; farther ones get an
 * axis-aligned staircase of one or two vertical-then-horizontal steps. SetDistanceOffset may then
 * pull the final point back toward the owner before SetPath stores the list.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System;
using System.Collections.Generic;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Move")]
public class FindPath : FsmStateAction
{
    [RequiredField]
    [Tooltip("移动目标")]
    public FsmGameObject target;

    public FsmVector3 targetPosition;

    public FsmVector2 distanceOffset;

    [ArrayEditor(VariableType.Vector2)]
    public FsmArray posList;

    public FsmEvent finishEvent;

    public FsmBool isLine = false;

    public override void OnEnter()
    {
        // With neither a target object nor a position there is nothing to move to, so the action
        // finishes without sending finishEvent.
        if (target.Value == null && targetPosition.IsNone)
        {
            Finish();
            return;
        }
        Vector2 targetPos = Vector2.zero;
        if (target.Value != null)
        {
            // When both are given, targetPosition is an offset in the target's local space rather
            // than a world position.
            targetPos = !targetPosition.IsNone ? target.Value.transform.TransformPoint(targetPosition.Value) : target.Value.transform.position;
        }
        else
        {
            targetPos = targetPosition.Value;
        }

        base.OnEnter();

        List<Vector2> list = new List<Vector2>();
        Vector2 ownerPos = (Vector2)Owner.transform.position;
        float offsetY = targetPos.y - ownerPos.y;
        float offsetX = targetPos.x - ownerPos.x;

        var value = (targetPos - ownerPos).magnitude;

        if (value <= 1.5f || isLine.Value)
        {
            list.Add(targetPos);
            SetDistanceOffset(list, offsetX, offsetY);
            SetPath(list.ToArray());
        }
        else
        {
            // Integer Random.Range excludes its upper bound, so the path has 1 or 2 steps; t is
            // forced to 1, so even legs move vertically and odd legs horizontally.
            int i = UnityEngine.Random.Range(1, 3);
            float solveY = Math.Abs(offsetY) / i;
            float solveX = Math.Abs(offsetX) / i;

            Vector2 temp = ownerPos;
            int t = UnityEngine.Random.Range(0, 2);
            t = 1;
            for (int k = 0; k < i * 2; k++)
            {
                float x;
                float y;
                if (k % 2 == t)
                {
                    // An axis with under 0.1 units to cover is skipped. Example: owner (0,0),
                    // target (4,2) and two steps give (0,1), (2,1), (2,2), (4,2).
                    if (Mathf.Abs(offsetX) < 0.1f)
                        continue;
                    if (offsetX > 0)
                    {
                        x = temp.x + solveX;
                    }
                    else
                    {
                        x = temp.x - solveX;
                    }
                    y = temp.y;
                }
                else
                {
                    if (Mathf.Abs(offsetY) < 0.1f)
                        continue;
                    if (offsetY > 0)
                    {
                        y = temp.y + solveY;
                    }
                    else
                    {
                        y = temp.y - solveY;
                    }
                    x = temp.x;
                }
                temp = new Vector2(x, y);
                list.Add(temp);
            }
            SetDistanceOffset(list, offsetX, offsetY);
            SetPath(list.ToArray());
        }
    }

    /// <summary>
    /// The list is never empty here: beyond 1.5 units at least one offset exceeds 0.1, so the
    /// staircase adds points. A positive y offset takes priority over x and moves the last point
    /// back toward the owner on that axis; last point (4,2) on a rising path with offset y 0.5
    /// becomes (4,1.5).
    /// </summary>
    private void SetDistanceOffset(List<Vector2> pathList, float valueX, float valueY)
    {
        if (distanceOffset.Value != Vector2.zero)
        {
            Vector2 targetPot = pathList[pathList.Count - 1];
            // 先移除掉目标点
            pathList.RemoveAt(pathList.Count - 1);
            // 然后用目标点的位置比较。
            if (distanceOffset.Value.y > 0)
            {
                if (valueY > 0)
                {
                    targetPot.y = targetPot.y - distanceOffset.Value.y;
                }
                else
                {
                    targetPot.y = targetPot.y + distanceOffset.Value.y;
                }
            }
            else if (distanceOffset.Value.x > 0)
            {
                if (valueX > 0)
                {
                    targetPot.x = targetPot.x - distanceOffset.Value.x;
                }
                else
                {
                    targetPot.x = targetPot.x + distanceOffset.Value.x;
                }
            }
            // 最后再把修改后的坐标重新填充进去。
            pathList.Add(targetPot);

        }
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
        if (posList == null)
        {
            posList = new FsmArray();
        }
        posList.Values = objects;
        Fsm.Event(finishEvent);
    }
}
