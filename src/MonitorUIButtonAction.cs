/*
 * Holds an array of nested entries, each pairing a UI button path with a clicked event. Reset
 * clears the array, and each entry's Reset clears its own fields. OnEnter and OnExit only call the
 * base methods.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class MonitorUIButtonAction : FsmStateAction
{
    /// <summary>
    /// Derives from FsmStateAction but serves here only as a data holder inside the MonitorButton
    /// array.
    /// </summary>
    public class MonitorUIButtonInfoAction : FsmStateAction
    {
        public FsmString UiButtonPath;

        public FsmEvent ClickedEvent;

        public override void Reset()
        {
            base.Reset();
            UiButtonPath = null;
            ClickedEvent = null;
        }
    }

    public MonitorUIButtonInfoAction[] MonitorButton;

    public override void Reset()
    {

        base.Reset();
        MonitorButton = null;
    }

    public override void OnExit()
    {
        base.OnExit();

    }


    public override void OnEnter()
    {
        base.OnEnter();


    }




}
