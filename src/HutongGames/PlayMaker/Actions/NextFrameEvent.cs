/*
 * Fires sendEvent from OnUpdate rather than OnEnter, so the transition happens on an update after
 * the state is entered.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.StateMachine)]
    [Tooltip("Sends an Event in the next frame. Useful if you want to loop states every frame.")]
    public class NextFrameEvent : FsmStateAction
    {
        [RequiredField]
        public FsmEvent sendEvent;

        public override void Reset()
        {
            sendEvent = null;
        }

        public override void OnEnter()
        {
        }

        public override void OnUpdate()
        {
            // Finishing first stops further updates of this action before the event moves the FSM.
            Finish();
            Fsm.Event(sendEvent);
        }
    }
}
