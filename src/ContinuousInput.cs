/*
 * Each frame, records one button's state into two FSM bools: a press sets dwonSaveValue to true,
 * and holdSaveValue mirrors whether the button is currently held.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityStandardAssets.CrossPlatformInput;

[ActionCategory("MyAction/Input")]
public class ContinuousInput : FsmStateAction
{
    [RequiredField]
    public FsmString keyName;
   
    public FsmBool dwonSaveValue;
    public FsmBool holdSaveValue;
 
    public override void OnUpdate()
    {
        base.OnUpdate();
        Checking();
    }

    public void Checking()
    {
        if (CrossPlatformInputManager.GetButtonDown(keyName.Value))
        {
            // Only ever set to true here, so after the first press it stays true while this action
            // runs.
            dwonSaveValue.Value = true;
        }

        if (CrossPlatformInputManager.GetButton(keyName.Value))
        {
            holdSaveValue.Value = true;
        }
        else
        {
            holdSaveValue.Value = false;
        }

    }
}
