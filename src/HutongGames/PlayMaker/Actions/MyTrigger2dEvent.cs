/*
 * Fires sendEvent when the owner FSM reports a 2D trigger callback of the kind chosen in trigger,
 * and the other collider passes both the tag and the layer filter. OnPreprocess sets only the one
 * Fsm handler flag that matches trigger, so the FSM forwards only that callback kind to this
 * action.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("MyAction")]
	public class MyTrigger2dEvent : FsmStateAction
	{
		public Trigger2DType trigger;

		public FsmGameObject go;

		[UIHint(UIHint.Tag)]
		public FsmString[] collideTags;


		[UIHint(UIHint.Layer)]
		public FsmInt[] collideLayers;

		[Tooltip("Event to send if the trigger event is detected.")]
		public FsmEvent sendEvent;


		public override void OnPreprocess()
		{
			// Only the flag for the selected callback is switched on; the other two Do methods are
			// never reached through this action's request.
			switch (trigger)
			{
				case Trigger2DType.OnTriggerEnter2D:
					Fsm.HandleTriggerEnter2D = true;
					break;
				case Trigger2DType.OnTriggerStay2D:
					Fsm.HandleTriggerStay2D = true;
					break;
				case Trigger2DType.OnTriggerExit2D:
					Fsm.HandleTriggerExit2D = true;
					break;
			}
		}

		/// <summary>
		/// Returns true only when GameUtils.IsTag accepts the collider's tag and GameUtils.IsLayer
		/// accepts its layer; either rejection makes it false.
		/// </summary>
		private bool Checking(UnityEngine.Collider2D oCollider)
		{
			if (!GameUtils.IsTag(collideTags, oCollider.tag)
				|| !GameUtils.IsLayer(collideLayers, oCollider.gameObject.layer)
				)
			{
				return false;
			}

			return true;
		}

		public override void DoTriggerEnter2D(Collider2D other)
		{
			// The trigger comparison repeats the choice made in OnPreprocess before the tag and
			// layer filter is applied.
			if (trigger == Trigger2DType.OnTriggerEnter2D && Checking(other))
			{
				Fsm.Event(sendEvent);
			}
		}

		public override void DoTriggerStay2D(Collider2D other)
		{
			if (trigger == Trigger2DType.OnTriggerStay2D && Checking(other))
			{
				Fsm.Event(sendEvent);
			}
		}

		public override void DoTriggerExit2D(Collider2D other)
		{
			if (trigger == Trigger2DType.OnTriggerExit2D && Checking(other))
			{
				Fsm.Event(sendEvent);
			}
		}




		public override string ErrorCheck()
		{
			return ActionHelpers.CheckOwnerPhysics2dSetup(Owner);
		}
	}
}
