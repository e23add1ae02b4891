/*
 * Finishes as soon as its state is entered, doing nothing else.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Avatar")]
public class GameObjectInit : FsmStateAction {

	[RequiredField]
	public FsmOwnerDefault gameObject;
	public FsmString[] paths;
	public FsmString[] saveNames;

	public override void OnEnter() {
		Finish();
	}
}
