/*
 * Picks a GameObject for this FSM's "target" variable from the owner target's Role and the scene,
 * then finishes. No Role, a BonusMap without an alternate target, or a monster Role all give the
 * hero. Roles of other camps leave target as it was.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using System.Collections.Generic;

[ActionCategory("MyAction")]
public class UpdateTaget : FsmStateAction {
	[RequiredField]
	public FsmOwnerDefault gameObject;

	public UpdateTaget() {
	}

	public override void OnEnter() {
		var go = Fsm.GetOwnerDefaultTarget(gameObject);
		var role = go.GetComponent<Role>();
		if (role == null) {
			Fsm.GetFsmGameObject("target").Value = GameUtils.Hero.gameObject;
			Finish();
			return;
		}

		if (GameUtils.Scene is BonusMap) {
			BonusMap curMap = GameUtils.Scene as BonusMap;
			if (curMap.AlternateTarget != null) {
				Fsm.GetFsmGameObject("target").Value = curMap.AlternateTarget;
			}
			else {
				Fsm.GetFsmGameObject("target").Value = GameUtils.Hero.gameObject;
			}
			
		}
		else if (role.roleCamp == CampType.MONSTER) {//怪物
			Fsm.GetFsmGameObject("target").Value = GameUtils.Hero.gameObject;
		}
		else if (role.roleCamp == CampType.FRIENDLYARMY) {//加盟伙伴
			// Friendly units look for monsters: colliders tagged Monsters on the hit layer within
			// 50 units whose Monster camp is MONSTER.
			List<GameObject> listLoc = new List<GameObject>();
			var ary = Physics2D.OverlapCircleAll(Owner.transform.position, 50, 1 << LayersMgr.HitLayer);
			for (int i = 0; i < ary.Length; i++) {
				if (ary[i].CompareTag(TagMgr.Monsters)) {
					var monster = ary[i].GetComponentInParent<Monster>();
					if (monster.roleCamp == CampType.MONSTER) {
						listLoc.Add(monster.gameObject);
					}
				}
			}
			// The nearest candidate closer than 100 is chosen: distances 30 and 12 pick the
			// second. With no candidate the list is empty, 0 < 0 fails, and target is left
			// unchanged.
			int tarLocIdx = 0;
			float tarQ = 100;
			for (int i = 0; i < listLoc.Count; i++) {
				var position = (Vector2)Owner.transform.position;
				var size = (Vector2)listLoc[i].transform.position;
				float dis = Vector2.Distance(position, size);
				if (dis < tarQ) {
					tarQ = dis;
					tarLocIdx = i;
				}
			}
			if (tarLocIdx < listLoc.Count) {
				if (listLoc[tarLocIdx] != null) {
					Fsm.GetFsmGameObject("target").Value = listLoc[tarLocIdx];
				}
			}
		}
		Finish();
	}
}
