/*
 * Picks one of four movement behaviours at random by weight on each entry and sends the matching
 * FSM event. Weights are read by index as MovetheWay values, sorted ascending and matched by
 * running total against a roll from 1 to 100.
 */
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using DG.Tweening;

public enum MovetheWay
{
    Rest,//自由休息
    FindPath,//寻路移动
    MoveAroundForTarget,
    MoveAroundForTargetAnotherSide,
}

[ActionCategory("MyAction/Move")]
public class AIReadyMove : FsmStateAction
{
    [UIHint(UIHint.Variable)]
    public FsmFloat[] probabilitys = new FsmFloat[4];
    public FsmEvent restEvent;
    public FsmEvent findPathEvent;
    public FsmEvent aroundForTargetEvent;
    public FsmEvent aroundForTargetAnotherSideEvent;

    private List<KeyValuePair<MovetheWay, float>> DictionarySort(Dictionary<MovetheWay, float> dic)
    {
        List<KeyValuePair<MovetheWay, float>> list = new List<KeyValuePair<MovetheWay, float>>(dic);
        list.Sort((s1, s2) =>
        {
            return s1.Value.CompareTo(s2.Value);
        });
        return list;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Random.Range with int arguments excludes the upper bound, giving a whole number from 1
        // to 100.
        float sum = UnityEngine.Random.Range(1, 101);
        Dictionary<MovetheWay, float> dic = new Dictionary<MovetheWay, float>();
        for (int i = 0; i < probabilitys.Length; i++)
        {
            dic.Add((MovetheWay)i, probabilitys[i].Value);
        }
        var list= DictionarySort(dic);
        float t = 0;
        for (int i = 0; i < list.Count; i++)
        {
            var a = list[i];
            // Example: weights 10, 20, 30, 40 and a roll of 25: 25 > 10 so t becomes 10, then 25
            // <= 30 picks FindPath.
            if (sum <= t + a.Value)
            {
                DoMove(a.Key);
                break;
            }
            else
            {
                t += a.Value;
            }
        }
    }

    void DoMove(MovetheWay movetheWay)
    {
        switch (movetheWay)
        {
            case MovetheWay.Rest:
                Fsm.Event(restEvent);
                break;
            case MovetheWay.FindPath:
                Fsm.Event(findPathEvent);
                break;
            case MovetheWay.MoveAroundForTarget:
                Fsm.Event(aroundForTargetEvent);
                break;
            case MovetheWay.MoveAroundForTargetAnotherSide:
                Fsm.Event(aroundForTargetAnotherSideEvent);
                break;
            // An index of 4 or more in probabilitys casts to an unnamed MovetheWay and lands here.
            default:
                Fsm.Event(restEvent);
                break;
        }
    }
}
