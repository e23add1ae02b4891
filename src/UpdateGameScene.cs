/*
 * Stores the scene's GameObject in go and finishes; an exception on the way is only logged.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction")]
public class UpdateGameScene : FsmStateAction {
	public FsmGameObject go;

	public override void OnEnter() {
		try {
			go.Value = GameUtils.Scene.gameObject;
		} catch (System.Exception) {
			Debug.Log("UpdateTaget Error Not Find Player");
		}
		Finish();
	}
}
