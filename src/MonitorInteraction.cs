/*
 * Holds inspector fields for an NPC trigger type, a button-down flag, content text and a finished
 * event. Entering and exiting only call the base methods, and Reset clears finishedEvent.
 */
using GuideSpace;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class MonitorInteraction : FsmStateAction
{
    public FsmEnum iNpcTriggerType;

    public FsmBool IsButtonDown=false;

    public FsmString Content;

    public FsmEvent finishedEvent;

    public override void Reset()
    {

        base.Reset();

        finishedEvent = null;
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
