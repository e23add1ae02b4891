/*
 * Deals one skill hit to each matching target while the state is active. OnEnter subscribes
 * TryDoAttack to the chosen 2D trigger message of the owner target's collider. Each matching
 * collider leads to a PlayMakerFSM named findFsmName in its parents. That FSM is hit at most once
 * per state visit, receives damage data in its variables and gets SendEvent. OnExit disposes the
 * subscription and sends ExitEvent to every FSM hit.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("MyAction")]
	public class TriggerArraydEvent : FsmStateAction {
		[CheckForComponent(typeof(Collider2D))]
		[RequiredField]
		public FsmOwnerDefault gameObject;

		public Trigger2DType trigger;

		[UIHint(UIHint.Tag)]
		public FsmString[] collideTags;

		[UIHint(UIHint.Layer)]
		public FsmInt[] collideLayers;

		[ObjectType(typeof(FaceDirection))]
		public FsmEnum faceDirection;

		public FsmString findFsmName;
		public FsmOwnerDefault extrarParameter;

		IDisposable disposable;
		GameObject go;
		List<PlayMakerFSM> playMakerFsms;

		[Tooltip("碰到目标后自身事件")]
		public FsmEvent finishEvent;

		[Tooltip("目标事件")]
		public FsmString SendEvent = "beaten";
		[Tooltip("中断事件")]
		public FsmString ExitEvent;

		[Tooltip("技能数据"), RequiredField]
		public AttackSkill skill;
		public int skillIndex;

		/// <summary>
		/// Collider centre x, taken once on entry and passed to the damage calculation for every
		/// hit.
		/// </summary>
		float bcx;

		public override void OnEnter() {
			base.OnEnter();

			go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null) {
				Finish();
				return;
			}

			if (go != null) {
				bcx = go.GetComponent<Collider2D>().bounds.center.x;
				var trigger2dTrigger = go.GetOrAddComponent<UniRx.Triggers.ObservableTrigger2DTrigger>();
				if (trigger == Trigger2DType.OnTriggerEnter2D) {
					disposable = trigger2dTrigger.OnTriggerEnter2DAsObservable().Subscribe(TryDoAttack);
				}
				else if (trigger == Trigger2DType.OnTriggerStay2D) {
					disposable = trigger2dTrigger.OnTriggerStay2DAsObservable().Subscribe(TryDoAttack);
				}
				else if (trigger == Trigger2DType.OnTriggerExit2D) {
					disposable = trigger2dTrigger.OnTriggerExit2DAsObservable().Subscribe(TryDoAttack);
				}
			}

			playMakerFsms = new List<PlayMakerFSM>();
		}

		private void TryDoAttack(Collider2D collider2D) {
			if (GameUtils.IsTag(collideTags, collider2D.tag)
				&& GameUtils.IsLayer(collideLayers, collider2D.gameObject.layer)) {

				PlayMakerFSM[] mainFsms = collider2D.gameObject.GetComponentsInParent<PlayMakerFSM>();
				// Searches the collider's object and its ancestors; the first FSM whose name
				// equals findFsmName is used.
				PlayMakerFSM mainFsm = Array.Find(mainFsms, makerFsm => makerFsm.FsmName == findFsmName.Value);
				if (mainFsm != null) {
					// A target already in playMakerFsms is skipped, so stay messages or several
					// colliders of one target hit only once per visit, and finishEvent is not sent
					// again for it.
					int makerIdx = playMakerFsms.FindIndex(makerFsm => makerFsm == mainFsm);
					if (makerIdx != -1) {
						return;
					}
					playMakerFsms.Add(mainFsm);

					AttackArgs attack = skill.attacks[skillIndex];
					Role role = mainFsm.GetComponent<Role>();
					// A target without a Role is checked with a zero hit depth.
					bool depthPass = Owner.transform.CheckDepth(mainFsm.transform, attack.depthUp, attack.depthDown, role == null ? Vector2.zero : role.hitDepth);
					if (depthPass) {
						mainFsm.Fsm.GetFsmGameObject("extrarParameter").Value = Fsm.GetOwnerDefaultTarget(extrarParameter);

						BattleObject receiver = mainFsm.GetComponentInParent<BattleObject>();
						BattleObject sender = go.GetComponentInParent<BattleObject>();

						int attackDamage = attack.damage;
						bool isCrit = false;
						bool isPvpCrit = false;
						// Without a receiver BattleObject the raw attack.damage is used unchanged;
						// otherwise a result of zero or less drops the hit and also skips
						// finishEvent.
						if (receiver != null) {
							BattleAttack.GetDamages(ref attackDamage, ref isCrit, receiver, sender, skill, attack, ref isPvpCrit, bcx);
							if (attackDamage <= 0) {
								return;
							}
						}

						var damageArgs = new DamageArgs(
							attackDamage,
							attack.force,
							mainFsm.transform.position,
							collider2D.bounds.BoundsPos(go.transform),
							(FaceDirection)faceDirection.Value,
							BeatenAnimation.Ordinary,
							BeatenType.Skill,
							skill.hitEffect,
							isCrit,
							isPvpCrit);

						// The variables are written before SendEvent so the target's next state
						// can read them.
						mainFsm.Fsm.GetFsmObject("damageArgs").Value = damageArgs;
						mainFsm.Fsm.GetFsmObject("attackObject").Value = sender;

						mainFsm.SendEvent(SendEvent.Value);
					}
				}

				// Also fires when no FSM named findFsmName was found or the depth check failed.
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

			// ExitEvent goes to every FSM hit during this visit, then the list is dropped.
			if (playMakerFsms != null) {
				for (int i = 0; i < playMakerFsms.Count; i++) {
					playMakerFsms[i].Fsm.Event(ExitEvent.Value);
				}
			}

			playMakerFsms = null;
		}
	}
}
