/*
 * Picks one of the state's transitions by weighted random roll and fires it either at once or
 * after delay seconds. probabilitys holds percentage weights that match transitions by index.
 */
using System.Collections.Generic;
using System;
using HutongGames.PlayMaker;

/// <summary>
/// 按概率随机条转 
/// </summary>
[ActionCategory("MyAction")]
public class RandomProbabilityEvent : FsmStateAction
{
	[HasFloatSlider(0f, 10f)]
	[Tooltip("延迟")]
	public FsmFloat delay;

	[Tooltip("概率")]
	public int[] probabilitys;

	[Tooltip("确保和上一次随机的不一样的事件")]
	public FsmBool noRepeat;

	private DelayedEvent delayedEvent;
	private int randomEventIndex;
	/// <summary>
	/// Persists across state entries; the first entry seeds it with a random transition, so
	/// noRepeat already excludes one index then.
	/// </summary>
	private int lastEventIndex = -1;

	Dictionary<int, float> DicProbabilitys = new Dictionary<int, float>();

	public override void OnEnter()
    {
        if (State.Transitions.Length == 0)
            return;

		if (lastEventIndex == -1)
		{
			lastEventIndex = UnityEngine.Random.Range(0, State.Transitions.Length);
		}

		// Delays below 0.001 count as no delay.
		if (delay.Value < 0.001f)
        {
            Fsm.Event(GetRandomEvent());
            Finish();
        }
        else
        {
            delayedEvent = Fsm.DelayedEvent(GetRandomEvent(), delay.Value);
        }
    }

    public override void OnUpdate()
    {
        // Finishes only once the delayed event has actually been sent.
        if (DelayedEvent.WasSent(delayedEvent))
            Finish();
    }

    private FsmEvent GetRandomEvent()
    {
		// Rolls again while noRepeat is set, there is more than one transition, and the roll
		// matches the previous index.
		do
		{
			var curpr = 0f;
			// Roll is 1 to 100. Example: weights {30, 50, 20} with roll 65: 65 > 30, so curpr
			// becomes 30, and 65 <= 80 selects index 1. If the weights sum below the roll, the
			// index keeps its previous value.
			var upv = UnityEngine.Random.Range(1, 101);
			// start 1 to 100
			for (int i = 0; i < probabilitys.Length; i++)
			{
				var ddd = probabilitys[i];
				if (upv <= curpr + ddd)
				{
					randomEventIndex = i;
					break;
				}
				else
				{
					curpr += ddd;
				}
			}
		}
		while (noRepeat.Value && (State.Transitions.Length > 1 && randomEventIndex == lastEventIndex));

		lastEventIndex = randomEventIndex;

		return State.Transitions[randomEventIndex].FsmEvent;
    }
}
