/*
 * Picks one NumberList entry uniformly at random, stores its Number in result and sends the
 * entry's own event. It falls back to the action's pitchEvent when the entry has none or the list
 * is empty, and it never calls Finish.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// 随机数生成器
/// </summary>
[ActionCategory("MyAction/Tool/")]
public class fsmRandomNumberAction : FsmStateAction
{
    /// <summary>
    /// 数据列表
    /// </summary>
    public NumberNodel[] NumberList;
    public FsmInt result;
    /// <summary>
    /// 事件节点
    /// </summary>
    public FsmEvent pitchEvent;

    /// <summary>
    /// 行动的节点类
    /// </summary>
    public class NumberNodel: FsmStateAction
    {
        public FsmInt Number;
        public FsmEvent pitchEvent;
    }

	public override void Reset()
	{
		base.Reset();
	}

	public override void OnEnter()
	{
		base.OnEnter();

        if (NumberList.Length > 0)
        {
            // The int overload excludes the upper bound, so every index from 0 to Length-1 can be
            // chosen.
            int i = UnityEngine.Random.Range(0, NumberList.Length);
            result.Value = NumberList[i].Number.Value;
            if (NumberList[i].pitchEvent != null)
            {
                Fsm.Event(NumberList[i].pitchEvent);
                // Returns so only the entry's event is sent, not the fallback as well.
                return;
            }
        }

        if (pitchEvent != null)
        {
            Fsm.Event(pitchEvent);
        }
	}
}
