/*
 * A one-shot action that passes allcontrol, open and the selected MapDir to
 * GameUtils.Scene.OpenOrCloseDoor, then finishes right away.
 */
using UnityEngine;
public class OpenMapDoor: HutongGames.PlayMaker.FsmStateAction {
	[HutongGames.PlayMaker.ObjectType(typeof( MapDir))]
	public HutongGames.PlayMaker.FsmEnum dir;
	[HutongGames.PlayMaker.Tooltip("是否控制所有门")]
	public HutongGames.PlayMaker.FsmBool allcontrol;
	[HutongGames.PlayMaker.Tooltip("开还是关门")]
	public HutongGames.PlayMaker.FsmBool open;
	public OpenMapDoor() {
	}
	public override void OnEnter() {
		GameUtils.Scene.OpenOrCloseDoor (allcontrol.Value,open.Value,(MapDir)dir.Value );
		Finish ();
	}
}
