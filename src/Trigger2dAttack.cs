/*
 * Applies one skill attack to targets whose collider enters the owner target's trigger while the
 * state is active. TryDoAttack filters by tag and layer, finds the nearest PlayMakerFSM up the
 * hierarchy and picks the FSM on that object named targetFsmName. It then checks depth, computes
 * damage, may shake the camera and slow time, writes damageArgs and attackObject into that FSM and
 * sends it "beaten".
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using System;
using UniRx;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction")]
public class Trigger2dAttack : FsmStateAction {
	[CheckForComponent(typeof(Collider2D))]
	[RequiredField]
	public FsmOwnerDefault gameObject;

	[Tooltip("技能数据"), RequiredField]
	public AttackSkill skill;

	[UIHint(UIHint.Tag)]
	public FsmString[] collideTags;

	[UIHint(UIHint.Layer)]
	public FsmInt[] collideLayers;

	[RequiredField]
	public FsmString targetFsmName;

	[ObjectType(typeof(BattleObject))]
	public FsmObject battleObj;

	CompositeDisposable disposable;
	GameObject go;

	[Tooltip("碰到目标后自身事件")]
	public FsmEvent finishEvent;
	/// <summary>
	/// Index into skill.attacks; set to 0 on each entry.
	/// </summary>
	int attackIdx;

	public override void OnEnter() {
		base.OnEnter();

		go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (go == null) {
			Finish();
			return;
		}

		// The subscription is gathered here so OnExit can end it with one Dispose.
		disposable = new CompositeDisposable();

		var trigger2dTrigger = go.GetOrAddComponent<UniRx.Triggers.ObservableTrigger2DTrigger>();
		trigger2dTrigger.OnTriggerEnter2DAsObservable().Subscribe(TryDoAttack).AddTo(disposable);

		attackIdx = 0;
	}

	private void TryDoAttack(Collider2D collider2D) {
		if (GameUtils.IsTag(collideTags, collider2D.tag)
			&& GameUtils.IsLayer(collideLayers, collider2D.gameObject.layer)) {

			PlayMakerFSM mainFsm = collider2D.gameObject.GetComponentInParent<PlayMakerFSM>();
			if (mainFsm == null) {
				return;
			}

			// Only FSMs on the same object as the first one found are searched by name.
			PlayMakerFSM[] makerFSMs = mainFsm.GetComponents<PlayMakerFSM>();
			if (makerFSMs.Length == 0) {
				return;
			}

			PlayMakerFSM findFsm = Array.Find(makerFSMs, makerFsm => makerFsm.FsmName == targetFsmName.Value);
			if (findFsm == null) {
				return;
			}

			AttackArgs attack = skill.attacks[attackIdx];
			Role role = findFsm.GetComponent<Role>();
			bool depthPass = Owner.transform.CheckDepth(findFsm.transform, attack.depthUp, attack.depthDown, role == null ? Vector2.zero : role.hitDepth);
			if (!depthPass) {
				return;
			}

			BattleObject sender = null;
			// A set battleObj overrides the sender; otherwise the nearest BattleObject above the
			// owner target is used.
			if (!battleObj.IsNone && battleObj.Value != null) {
				sender = (BattleObject)battleObj.Value;
			}
			if (sender == null) {
				sender = go.GetComponentInParent<BattleObject>();
			}

			BattleObject receiver = collider2D.GetComponentInParent<BattleObject>();
			int attackDamage = attack.damage;
			bool isCrit = false;
			bool isPvpCrit = false;
			// With no receiver BattleObject the raw attack.damage stands; otherwise zero or less
			// cancels the hit before any shake, slow-down or event.
			if (receiver != null) {
				float bcx = go.GetComponent<Collider2D>().bounds.center.x;
				BattleAttack.GetDamages(ref attackDamage, ref isCrit, receiver, sender, skill, attack, ref isPvpCrit, bcx);
				if (attackDamage <= 0) {
					return;
				}
			}

			// The source position is the attacker's own, the direction is always RIGHT and the
			// beaten animation comes from the attack.
			var damageArgs = new DamageArgs(
				attackDamage,
				attack.force,
				go.transform.position,
				collider2D.bounds.BoundsPos(go.transform),
				FaceDirection.RIGHT,
				attack.BeatenAnimation,
				BeatenType.Skill,
				skill.hitEffect,
				isCrit,
				isPvpCrit);

			if (attack.shock.takeOnAttack) {
				ShockArgs shockArgs = attack.shock;
				GameUtils.Scene.camFollow.StartShake(shockArgs.interval, shockArgs.count,
					shockArgs.valueX, shockArgs.valueY, 0f);
			}

			// The slow-down starts only when Time.timeScale is about 1, so the scale saved and
			// restored after timeScaleArgs.duration seconds is 1. For example, scale 0.2 with
			// duration 0.1 calls GameUtils.Times(0.2) now and GameUtils.Times(1) when the timer
			// fires.
			if (Mathf.Approximately(1f, Time.timeScale) && attack.timeScale.takeOnAttack) {
				TimeScaleArgs timeScaleArgs = attack.timeScale;
				float scale = Time.timeScale;
				GameUtils.Times(timeScaleArgs.scale);

				Observable.Timer(TimeSpan.FromSeconds(timeScaleArgs.duration)).Subscribe(_ => {
					GameUtils.Times(scale);
				});
			}

			findFsm.Fsm.GetFsmObject("damageArgs").Value = damageArgs;
			findFsm.Fsm.GetFsmObject("attackObject").Value = sender;

			findFsm.SendEvent("beaten");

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
}
