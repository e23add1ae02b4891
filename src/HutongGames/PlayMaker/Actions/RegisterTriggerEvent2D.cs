/*
 * Sends sendEvent when a 2D trigger of the chosen kind, filtered by tag and layer, happens on the
 * GameObject held in go, which need not be the FSM's owner. Instead of the FSM's own trigger
 * callbacks, OnEnter subscribes to the UniRx trigger observable that matches trigger and adds it
 * to a fresh CompositeDisposable. OnExit disposes that container, which ends the subscription.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UniRx;
using UniRx.Triggers;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class RegisterTriggerEvent2D : FsmStateAction
    {
        public Trigger2DType trigger;

        public FsmGameObject go;

        [UIHint(UIHint.Tag)]
        public FsmString[] collideTags;


        [UIHint(UIHint.Layer)]
        public FsmInt[] collideLayers;

        [Tooltip("Event to send if the trigger event is detected.")]
        public FsmEvent sendEvent;
        /// <summary>
        /// Created anew on every OnEnter; OnExit relies on it, so it must run after an OnEnter.
        /// </summary>
        CompositeDisposable com;

        public override void OnEnter()
        {
            base.OnEnter();

            com = new CompositeDisposable();
			// Only one stream is subscribed per entry; go.Value is read here, so changing it later
			// does not move the subscription.
			switch (trigger)
			{
				case Trigger2DType.OnTriggerEnter2D:
                    go.Value.OnTriggerEnter2DAsObservable().Subscribe(DoTriggerEnter2D).AddTo(com);
                    break;
				case Trigger2DType.OnTriggerStay2D:
                    go.Value.OnTriggerStay2DAsObservable().Subscribe(DoTriggerStay2D).AddTo(com);
                    break;
				case Trigger2DType.OnTriggerExit2D:
                    go.Value.OnTriggerExit2DAsObservable().Subscribe(DoTriggerExit2D).AddTo(com);
                    break;
			}
		}

        public override void OnExit()
        {
            base.OnExit();
            com.Dispose();
        }

        /// <summary>
        /// True only when both the tag filter and the layer filter accept the collider.
        /// </summary>
        bool Checking(UnityEngine.Collider2D oCollider)
        {
            if (!GameUtils.IsTag(collideTags, oCollider.tag)
                || !GameUtils.IsLayer(collideLayers, oCollider.gameObject.layer)
                )
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Used as the subscription callback; the trigger check repeats the choice made in OnEnter.
		/// </summary>
		public void DoTriggerEnter2D(Collider2D other)
        {
			if (trigger == Trigger2DType.OnTriggerEnter2D && Checking(other))
			{
				Fsm.Event(sendEvent);
			}
		}

		public void DoTriggerStay2D(Collider2D other)
		{
			if (trigger == Trigger2DType.OnTriggerStay2D && Checking(other))
			{
				Fsm.Event(sendEvent);
			}
		}

		public void DoTriggerExit2D(Collider2D other)
		{
			if (trigger == Trigger2DType.OnTriggerExit2D && Checking(other))
			{
				Fsm.Event(sendEvent);
			}
		}
	}
}
