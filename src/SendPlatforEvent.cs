/*
 * A state action whose entry only calls Finish, so its state moves on at once.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction")]
public class SendPlatforEvent : FsmStateAction
{
    public FsmString eventName;

    [ArrayEditor(VariableType.String)]
    public FsmArray args ;

    public override void OnEnter()
    {
        Finish();
    }
}
