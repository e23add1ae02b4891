/*
 * Deals skill damage to whatever overlaps the owner's Collider2D, once on entry or on a
 * main-thread UniRx timer whose first tick is immediate and which repeats every checkingTime
 * seconds. Each pass picks an attack from skill.attacks, finds the FSM named findFsmName on each
 * overlapped object or its parents, and applies a tag/layer filter and a depth check. It then
 * works out damage through BattleAttack.GetDamages, stores a DamageArgs and the attacker in that
 * FSM's variables, and sends it SendEvent. OnExit disposes the timer subscription.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;
using UniRx;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("MyAction")]
	public class OverlapColliderEvent : ComponentAction<Collider2D>
	{
		[RequiredField]
		[CheckForComponent(typeof(Collider2D))]
		public FsmOwnerDefault gameObject;

		/// <summary>
		/// 是否强制开启碰撞检测
		/// </summary>
		public FsmBool ForcedOpenCollider2D = true;

		[UIHint(UIHint.Tag)]
		public FsmString[] collideTags;

		[UIHint(UIHint.Layer)]
		public FsmInt[] collideLayers;

		[ObjectType(typeof(FaceDirection))]
		public FsmEnum faceDirection;

		/// <summary>
		/// 目标事件
		/// </summary>
		[Tooltip("目标事件")]
		public FsmString SendEvent = "beaten";

		public FsmFloat checkingTime;

		private IDisposable disposable;
		public FsmString findFsmName;

		public bool isUseOverlap;

		/// <summary>
		/// 技能数据
		/// </summary>
		[Tooltip("技能数据")]
		[RequiredField]
		public AttackSkill skill;

		/// <summary>
		/// 自身段位置
		/// </summary>
		public int skillIndex = -1;

		/// <summary>
		/// Cycles through skill.attacks, one step per pass; OnEnter sets it to -1 so the first pass
		/// lands on 0.
		/// </summary>
		private int index = 0;

		[ObjectType(typeof(BattleObject))]
		public FsmObject battleObj;

		private GameObject go;

		public override void OnEnter()
		{
			base.OnEnter();
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			// Without a Collider2D on the target or without skill data, the action logs, finishes
			// and sets up no timer.
			if (!UpdateCache(go) || skill == null)
			{
				Debug.LogError("OverlapColliderEvent Init Error");
				Finish();
				return;
			}

			index = -1;

			// A None or non-positive checkingTime means a single overlap pass instead of a
			// repeating timer.
			if (!checkingTime.IsNone && checkingTime.Value > 0)
			{
				disposable = Observable.Timer(System.TimeSpan.FromSeconds(0), System.TimeSpan.FromSeconds(checkingTime.Value), Scheduler.MainThread).Subscribe((ll) =>
				{
					OverlapCollider();
				});
			}
			else
			{
				OverlapCollider();
			}
		}

		private void OverlapCollider()
		{
			// Records whether this pass switched the collider on itself, so the collider is
			// switched off again at the end and on the early return.
			var forcedOpenCollider2D = false;
			if (ForcedOpenCollider2D.Value)
			{
				if (!collider2D.enabled)
				{
					forcedOpenCollider2D = true;
					collider2D.enabled = true;
				}
			}

			// The overlap query runs after the collider has been enabled; a disabled collider
			// without ForcedOpenCollider2D is queried as it is.
			var r = collider2D.OverlapColliderDefault();

			index++;

			// Example: with 3 attacks, successive passes use indices 0, 1, 2, 0, 1 and so on.
			if (index >= skill.attacks.Length)
			{
				index = 0;
			}

			var inx = 0;
			// A skillIndex other than -1 pins the attack used, while index still advances each
			// pass.
			if (skillIndex != -1)
			{
				inx = skillIndex;
			}
			else
			{
				inx = index;
			}
			var attack = skill.attacks[inx];

			var ownerBattleObj = go.GetComponentInParent<BattleObject>();

			for (int ii = 0; ii < r.num; ii++)
			{
				PlayMakerFSM[] fsm = r.result[ii].gameObject.GetComponentsInParent<PlayMakerFSM>();

				// Array.Find takes the first FSM among the parents whose name equals findFsmName;
				// an object with no such FSM is skipped.
				var curFsm = System.Array.Find(fsm, makerFsm => makerFsm.FsmName == findFsmName.Value);
				if (curFsm == null)
				{


					continue;
				}

				if (!Checking(r.result[ii]))
				{
					continue;
				}

				// isUseOverlap measures depth from the GameObject resolved in OnEnter; otherwise
				// it is measured from Owner. A target without a Role uses a zero hit depth.
				if (isUseOverlap)
				{
					Role role = curFsm.GetComponent<Role>();
					if (!go.transform.CheckDepth(curFsm.transform, attack.depthUp, attack.depthDown, role == null ? Vector2.zero : role.hitDepth))
					{
						continue;
					}
				}
				else
				{
					Role role = curFsm.GetComponent<Role>();
					if (!Owner.transform.CheckDepth(curFsm.transform, attack.depthUp, attack.depthDown, role == null ? Vector2.zero : role.hitDepth))
					{
						continue;
					}
				}

				BattleObject bo = curFsm.GetComponentInParent<BattleObject>();

				// A set battleObj replaces the attacker found in the owner's parents, and it stays
				// replaced for the rest of this pass.
				if (!battleObj.IsNone && battleObj.Value != null)
				{
					ownerBattleObj = (BattleObject)battleObj.Value;
				}

				var rrr = attack.damage;
				var isCrit = false;
				var iscounterattack = false;
				// A target without a BattleObject takes attack.damage unchanged, with no crit and
				// no counterattack.
				if (bo != null)
				{
					BattleAttack.GetDamages(ref rrr, ref isCrit, bo, ownerBattleObj, skill, attack, ref iscounterattack, collider2D.bounds.center.x);
					// A non-positive damage result ends the whole pass, so colliders later in the
					// overlap result are not handled.
					if (rrr <= 0)
					{
						if (forcedOpenCollider2D)
						{
							collider2D.enabled = false;
						}
						return;
					}
				}

				DamageArgs _damageArgs = new DamageArgs(rrr, attack.force, curFsm.transform.position, GameUtils.BoundsPos(collider2D.bounds, go.transform), (FaceDirection)faceDirection.Value, BeatenAnimation.Ordinary, BeatenType.Skill, skill.hitEffect, isCrit, iscounterattack);

				// The target FSM needs object variables named damageArgs and attackObject; they
				// are filled before SendEvent so its handler can read them.
				curFsm.Fsm.GetFsmObject("damageArgs").Value = _damageArgs;
                curFsm.Fsm.GetFsmObject("attackObject").Value = ownerBattleObj;
				curFsm.SendEvent(SendEvent.Value);
			}


			if (forcedOpenCollider2D)
			{
				collider2D.enabled = false;
			}
		}

		public override void OnExit()
		{
			base.OnExit();
			// The subscription is only created when a timer was used; a single pass leaves it
			// null.
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		private bool Checking(Collider2D oCollider)
		{
			if (!GameUtils.IsTag(collideTags, oCollider.tag)
				|| !GameUtils.IsLayer(collideLayers, oCollider.gameObject.layer)
				)
			{
				return false;
			}

			return true;
		}
	}
}
