/*
 * Polls the named cross-platform input axes on entry and every frame after. It sends IsTrueEvent
 * if any axis reads non-zero and IsFalseFsmEvent otherwise.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityStandardAssets.CrossPlatformInput;

[ActionCategory("MyAction/Input")]
public class GetAxisInput : FsmStateAction
{
    [RequiredField]
    public FsmString[] keyNames;
    public FsmEvent IsTrueEvent;
    public FsmEvent IsFalseFsmEvent;

    public override void OnEnter()
    {
        base.OnEnter();
        Checking();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        Checking();
    }

    private void Checking()
    {
        bool isButton = false;
        // Stops at the first non-zero axis, and the sign is ignored, so -1 and 1 both count; with
        // no keys the false event is sent.
        for (int i = 0; i < keyNames.Length; i++)
        {
            float axis = CrossPlatformInputManager.GetAxis(keyNames[i].Value);
            if (axis != 0)
            {
                isButton = true;
                break;
            }
        }

        if (isButton)
        {
            Fsm.Event(IsTrueEvent);
        }
        else
        {
            Fsm.Event(IsFalseFsmEvent);
        }
    }
}
