/*
 * Waits for the time GameUtils.ParticleSystemLength reports for obj's transform, adding deltaTime
 * on each update, then sends finishEvent and finishes.
 */
using UnityEngine;

/// <summary>
/// 检测粒子特效播放是否完毕
/// </summary>
	[HutongGames.PlayMaker.ActionCategory("MyAction")]
public class ParticlePlayCheck : HutongGames.PlayMaker.FsmStateAction {
	public HutongGames.PlayMaker.FsmGameObject obj;
	private float timer = 0;
    private float totalTimer = 0;
    public HutongGames.PlayMaker.FsmEvent finishEvent;

	public ParticlePlayCheck() {
	}
	public override void OnEnter() {
		base.OnEnter ();
		timer = 0;
		// The length is read once on entry, and obj must hold a GameObject.
		totalTimer = GameUtils.ParticleSystemLength (obj.Value.transform);

	}
	public override void OnUpdate() {
		timer += UnityEngine.Time.deltaTime; 
		// A length of zero or less fires on the first update.
		if (timer >= totalTimer) {
			Fsm.Event (finishEvent);
			Finish ();
		} 
	}
}
