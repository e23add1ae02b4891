/*
 * Relays a named event to a list of FSMs; Reset fills that list with this object's PlayMakerFSM
 * components.
 */
using UnityEngine;

[AddComponentMenu("PlayMaker/Misc/RPC Proxy")]
public class PlayMakerRPCProxy : MonoBehaviour {
	public PlayMakerFSM[] fsms;

	public void Reset() {
		fsms = GetComponents<PlayMakerFSM>();
	}

	public void ForwardEvent(string eventName) {
		foreach (var fsm in fsms) {
			fsm.SendEvent(eventName);
		}
	}
}
