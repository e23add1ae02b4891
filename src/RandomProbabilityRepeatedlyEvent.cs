/*
 * Picks one of the current state's transition events by rolling against percentage weights, then
 * sends it immediately or after a delay. Entry i of probabilitys maps to transition i. When every
 * roll fails, the transition at the last index of probabilitys is used.
 */
using System;
using HutongGames.PlayMaker;

/// <summary>
/// 这个类可以用来改变FSM的状态，方法如下：要换的状态设置为从SendEvent转移过来。这时候为Senfevent设置一个事件，就是这个事件的概率。
/// </summary>
[ActionCategory("MyAction")]
public class RandomProbabilityRepeatedlyEvent : FsmStateAction
{
    [Tooltip("递增值")]
    public FsmInt Increasing;
    /// <summary>
    /// 延迟时间
    /// </summary>
    [HasFloatSlider(0f, 10f), Tooltip("延迟")]
    public FsmFloat delay;

    /// <summary>
    /// 发送事件概率数组
    /// </summary>
    [Tooltip("概率")]
    public int[] probabilitys;
    [Tooltip("递增概率")]
    public FsmFloat RepeatedlyProb;

    private HutongGames.PlayMaker.DelayedEvent delayedEvent;//HutongGames.PlayMaker  这个命名空间要导入，这个类才能引进来
    private int randomEventIndex;

    /// <summary>
    /// 在这个方法里面表示可以放在OnEnter方法里面运行
    /// </summary>
    public override void OnEnter()
    {
        // With no transitions it returns without Finish, and nothing is sent.
        if (State.Transitions.Length == 0)
        {//没有事件需要发送
            return;
        }

        //目前默认为最后一个事件
        randomEventIndex = probabilitys.Length - 1;//返回数组的最后一个索引
        // Delays under 0.01 seconds count as none.
        if (delay.Value < 0.01f)
        {
            //没有延迟的话，直接切换状态
            Fsm.Event(GetRandomEvent());
            Finish();
        }
        else
        {
            //延时发送事件
            delayedEvent = Fsm.DelayedEvent(GetRandomEvent(), delay.Value);
        }
    }

    /// <summary>
    /// 从FSM里面的状态切换可以用OnUpdate方法来实现
    /// 看起来是反复地延迟执行
    /// </summary>
    public override void OnUpdate()
    {
        if (DelayedEvent.WasSent(delayedEvent))
        {
            Finish();
        }
    }

    /// <summary>
    /// 获取随机事件的方法
    /// 生成随机数，遍历比较，生成事件
    /// </summary>
    /// <returns>返回随机事件</returns>
    FsmEvent GetRandomEvent()
    {
        //从索引0开始遍历所有随机数，生成随机事件
        for (int i = 0; i < probabilitys.Length; i++)
        {
            // The int overload returns 1 to 100 inclusive, and each entry gets a fresh roll, so
            // earlier entries are tested first and win.
            float ran = UnityEngine.Random.Range(1, 101);
            //基数暴击率
			float prob = RepeatedlyProb.Value*Increasing.Value;
			// A zero product, from either factor being zero, becomes 1 so the raw weights apply.
			// Example: weights {30, 50} with RepeatedlyProb 0.5 and Increasing 4 give a multiplier
			// of 2. The thresholds become 60 and 100, so the second entry always hits when the
			// first misses.
			prob=prob==0?1:prob;
			float probability=probabilitys[i]*prob;
            if (ran <= probability)
            {
                randomEventIndex = i;
                break;
            }
        }
        return State.Transitions[randomEventIndex].FsmEvent;
    }
}
