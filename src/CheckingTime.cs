/*
 * Writes to SaveFsmBool whether intervalTime seconds have passed since checkingTime, treating an
 * interval of zero or less as always passed; checkingTime is only read here, and no event is sent.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 间隔时间
/// </summary>
[ActionCategory("MyAction")]
public class CheckingTime : FsmStateAction
{
    public FsmFloat intervalTime;
    public FsmFloat checkingTime;
    public FsmBool SaveFsmBool;

    public override void OnEnter()
    {
        if (intervalTime.Value <= 0 || Time.time - checkingTime.Value >= intervalTime.Value)
        {
            SaveFsmBool.Value = true;
        }
        else
        {
            SaveFsmBool.Value = false;
        }
    }
}
