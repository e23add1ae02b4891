/*
 * Divides initValue by one plus a thousandth of the target BattleObject's current propType
 * attribute and saves the result; for example, 110 with attribute 100 gives 110 / 1.1 = 100.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction")]
public class UpdatePropBattleObject : ComponentAction<BattleObject> {
	[RequiredField]
	public FsmOwnerDefault gameObject;
	public FsmFloat initValue;
	public AttrType propType;
	public AttrType basicPropType;
	public FsmFloat saveValue;

	public override void OnEnter() {
		// basicPropType is always overwritten by propType before use.
		basicPropType = propType;

		GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (!UpdateCache(go)) {
			Finish();
			Debug.LogError("UpdateBattleObject 参数错误");
			return;
		}

		float curAttr = battleObject.CurAttr(basicPropType);
		float initVal = initValue.Value / (1 + curAttr * 0.001f);
		saveValue.Value = initVal;

		Finish();
	}

	public override void OnExit() {
		base.OnExit();
	}
}
