/*
 * Lifts the two objects held in the FSM variables "l" and "r" to world y 20 and destroys them.
 * Once "r" is gone, a timer spawns one rocket copy every intervalTime seconds until Maxnum rockets
 * exist. Each rocket is parented to the scene, given a start position and the owner's BattleObject
 * through its "main" FSM, and sent "Down". The type chooses where rockets start: the target's live
 * position, a horizontal row under the target, or a circle around it.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UniRx;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Avatar")]
public class GoblinExcavatorRelease : FsmStateAction {
	[RequiredField]
	public FsmGameObject target;
	[RequiredField]
	public FsmGameObject rocket;
	[ObjectType(typeof(ExcavatorReleaseType))]
	public FsmEnum type;
	public FsmFloat intervalTime;
	public FsmInt Maxnum = 8;

    public override void OnEnter() {
		var r = Fsm.GetFsmGameObject("r").Value;
		var l = Fsm.GetFsmGameObject("l").Value;
		// Each tween takes one second and eases in, so the objects accelerate upward before being
		// destroyed.
		l.transform.DOMoveY(20, 1).SetEase(Ease.InCirc).OnComplete(() => 
		{
			GameObject.Destroy(l);
		});
		r.transform.DOMoveY(20, 1).SetEase(Ease.InCirc).OnComplete(()=> {
			GameObject.Destroy(r);
			// Rocket spawning starts only after the "r" tween ends, so the first rocket appears
			// one second plus one interval after entry.
			Create();
		});
    }
    private void GetRelease(Vector3 v3) {
		var release = GameObject.Instantiate(rocket.Value);
		release.transform.SetParent(GameUtils.Scene.transform, false);
		PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(release, "main");
		if (fsm != null)
		{
			fsm.Fsm.GetFsmVector3("initPos").Value = v3;

			var batt = Owner.GetComponent<BattleObject>();
			fsm.Fsm.GetFsmObject("battleObj").Value = batt;
			fsm.Fsm.Event("Down");
		}
	
	}

    private void Create() {
		Func<Vector3[]> func = () => {
			Vector3[] v3s = new Vector3[Maxnum.Value];
			//至少有1个了
			float offx = ((Maxnum.Value - 1) / 2 * 1.5f);
			var targetV3 = target.Value.transform.position;
			Vector3 v3 = new Vector3(targetV3.x - offx, targetV3.y, 0);
			for (int i = 0; i < v3s.Length; i++)
			{
				v3s[i] = new Vector3(v3.x + i * 1.5f, v3.y, 0);
			}
			return v3s;
		};
		Func<Vector3[]> func1 = () => {
			Vector3[] v3s = new Vector3[Maxnum.Value];
			// The angle step is an integer, so Maxnum 8 gives 45 degrees on a circle of radius
			// 1.5, and Maxnum 7 gives 51 degrees, putting the last point at 306.
			int Angle = 360 / Maxnum.Value;
			float offAngle = 0;
			var targetV3 = target.Value.transform.position;
			for (int i = 0; i < Maxnum.Value; i++)
			{
				float y = offAngle / 180f * Mathf.PI;
				float x = targetV3.x + 1.5f * Mathf.Cos(y);
				// Despite its name, z holds the y coordinate of the point on the circle.
				float z = targetV3.y + 1.5f * Mathf.Sin(y);
				v3s[i] = new Vector3(x,z,0);
				offAngle += Angle;
			}
			return v3s;
		};

		IDisposable disposable = null;
		Vector3[] v3s = null;
		int curNum = 0;
		// The first tick comes after one interval and later ticks follow every interval, and AddTo
		// ends the subscription when Owner is destroyed.
		disposable = Observable.Timer(TimeSpan.FromSeconds(intervalTime.Value), TimeSpan.FromSeconds(intervalTime.Value)).Subscribe(l => {
			curNum++;
			Vector3 v3 = Vector3.zero;
			if ((ExcavatorReleaseType)type.Value == ExcavatorReleaseType.Continued)
			{
				v3 = target.Value.transform.position;
			}
			else if ((ExcavatorReleaseType)type.Value == ExcavatorReleaseType.Line)
			{
				// Row and circle positions are computed once on the first tick, from the target's
				// position at that moment.
				if (v3s == null)
				{
					v3s = func();
				}
				// curNum is already incremented, so it is one-based and curNum - 1 selects this
				// rocket's slot.
				v3 = v3s[curNum -1];
			}
			else if ((ExcavatorReleaseType)type.Value == ExcavatorReleaseType.Sphere)
			{
				if (v3s == null)
				{
					v3s = func1();
				}
				v3 = v3s[curNum - 1];
			}
			GetRelease(v3);
			// The timer is disposed right after the Maxnum-th rocket spawns.
			if (curNum >= Maxnum.Value)
			{
		    	disposable.Dispose();
			}
		}).AddTo(Owner);
	}
}
