/*
 * Sends the state transition whose enabled entry has the highest priority, pairing prioritys[i]
 * and isRuns[i] with transition i. When none is enabled it sends the last transition. With
 * isUpdate it re-evaluates every frame.
 */
using UnityEngine;


[HutongGames.PlayMaker.ActionCategory("MyAction")]
public class PriorityEvent : HutongGames.PlayMaker.FsmStateAction {

	public int[] prioritys;

	public HutongGames.PlayMaker.FsmBool[] isRuns;

	public bool isUpdate;

	public PriorityEvent() {
	}

	public override void OnEnter()
	{
		// 没事件可用跳出
		if (State.Transitions.Length == 0)
		{
			return;
		}

		SendEvent();
	}

	void SendEvent()
	{
		// Priorities below -999 can never win. Because of >=, ties go to the later index: {2, 5,
		// 5} all enabled picks index 2.
		int targetIndex = -999;
		int index = -1;

		// isRuns and the transitions must have at least as many entries as prioritys.
		for (int i = 0; i < prioritys.Length; i++)
		{
			if(isRuns[i].Value && prioritys[i] >= targetIndex)
			{
				targetIndex = prioritys[i];
				index = i;
			}
		}

		if(index >= 0)
		{
			Fsm.Event(State.Transitions[index].FsmEvent);
			Finish();
		}
		else
		{
			Fsm.Event(State.Transitions[State.Transitions.Length - 1].FsmEvent);
			debug.log("没有找到执行条件");
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if(isUpdate)
		{
			SendEvent();
		}
	}
}
