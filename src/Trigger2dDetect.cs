/*
 * Detects targets without dealing damage. The chosen 2D trigger message of the owner target is
 * filtered by tag and layer, must lead to a Role up the hierarchy and must pass a depth check. The
 * Role's position is then stored in colliderPos and finishEvent is fired. OnExit ends the
 * subscription.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction")]
public class Trigger2dDetect : FsmStateAction {
	[CheckForComponent(typeof(Collider2D))]
	[RequiredField]
	public FsmOwnerDefault gameObject;

	public FsmGameObject shadow;

	public Trigger2DType trigger;

	[UIHint(UIHint.Tag)]
	public FsmString[] collideTags;

	[UIHint(UIHint.Layer)]
	public FsmInt[] collideLayers;

	public FsmVector3 colliderPos;
	public float depthUp;
	public float depthDown;

	IDisposable disposable;
	GameObject go;

	[Tooltip("碰到目标后自身事件")]
	public FsmEvent finishEvent;

	public override void OnEnter() {
		base.OnEnter();

		go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (go == null) {
			Finish();
			return;
		}

		if (go != null) {
			if (trigger == Trigger2DType.OnTriggerEnter2D) {
				disposable = go.OnTriggerEnter2DAsObservable().Subscribe(TriggerDetect);
			}
			else if (trigger == Trigger2DType.OnTriggerStay2D) {
				disposable = go.OnTriggerStay2DAsObservable().Subscribe(TriggerDetect);
			}
			else if (trigger == Trigger2DType.OnTriggerExit2D) {
				disposable = go.OnTriggerExit2DAsObservable().Subscribe(TriggerDetect);
			}
		}
	}

	/// <summary>
	/// An empty tag list accepts every tag; IsLayer follows the same rule for layers.
	/// </summary>
	private bool IsTag(string tag) {
		if (collideTags.Length == 0) {
			return true;
		}

		for (int i = 0; i < collideTags.Length; i++) {
			if (collideTags[i].Value == tag) {
				return true;
			}
		}
		return false;
	}

	private bool IsLayer(int layer) {
		if (collideLayers.Length == 0) {
			return true;
		}

		for (int i = 0; i < collideLayers.Length; i++) {
			if (collideLayers[i].Value == layer) {
				return true;
			}
		}
		return false;
	}

	private void TriggerDetect(Collider2D collider2D) {
		if (IsTag(collider2D.tag)
			&& IsLayer(collider2D.gameObject.layer)) {

			Role role = collider2D.gameObject.GetComponentInParent<Role>();
			if (role == null) {
				return;
			}

			// Depth is the Role's y, or the shadow object's y when one is assigned; hitDepth still
			// comes from the Role.
			float depth = role.transform.position.y;
			if (shadow.Value != null) {
				depth = shadow.Value.transform.position.y;
			}
			bool pass = go.transform.CheckDepth(depth,
				role.transform, depthUp, depthDown, role.hitDepth);
			if (!pass) {
				return;
			}

			// Stored before finishEvent so the next state can read the detected position.
			if (colliderPos != null) {
				colliderPos.Value = role.transform.position;
			}

			if (finishEvent != null) {
				Fsm.Event(finishEvent);
			}
		}
	}

	public override void OnExit() {
		base.OnExit();
		if (disposable != null) {
			disposable.Dispose();
			disposable = null;
		}
	}

	/// <summary>
	/// Only shadow is cleared; the other fields keep their values.
	/// </summary>
	public override void Reset() {
		shadow = null;
	}
}
