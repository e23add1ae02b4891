/*
 * Flies the owner toward Target plus EndOffset along a curved path. OnEnter picks a random
 * sideways y offset scaled by distance, and each update shrinks that offset toward zero. Each
 * frame the owner steps straight at the offset point, at most MoveSpeed per second. finishEvent
 * fires once the owner is within 0.1 of the point without the offset, or whenever the target is
 * missing.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
    /// 飞行物移动
	/// </summary>
	[ActionCategory("MyAction/Move")]
	public class TargetBallMove : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;
		public FsmGameObject Target;
		public FsmFloat MoveSpeed = 10f;
		public FsmVector3 EndOffset;
		public FsmFloat OffsetValue = 2f;
		public FsmFloat OffsetSpeed = 8f;
		public FsmEvent finishEvent;

		private GameObject go;
		private GameObject goTarget;
		private Vector3 targetPos;
		private Vector2 OffsetDicPos;
		private Vector3 endPos;

		public override void OnEnter()
		{
			base.OnEnter();
			go = base.Fsm.GetOwnerDefaultTarget(gameObject);
			// in case th game object has been destroyed but the state hasn't exited
			if (go == null)
			{
				Finish();
				return;
			}

			goTarget = Target.Value;
			// A missing target sends finishEvent straight away and skips the offset setup.
			if (!goTarget)
			{
				Fsm.Event(finishEvent);
				return;
			}


			// Integer Random.Range(-4, 4) gives -4 to 3, and Range(0, 2) gives 0 or 1 for the
			// sign. Example: OffsetValue 2, distance 5, roll 1 gives 2 × (1 + 5) = 12, up or down.
			OffsetDicPos.y = OffsetValue.Value * (UnityEngine.Random.Range(-4, 4) + Vector3.Distance(goTarget.transform.position,go.transform.position))  * (UnityEngine.Random.Range(0, 2) >= 1 ? -1 : 1);
			OffsetDicPos.x = 0;

			UpdatePos();
		}
		public override void OnUpdate()
		{
			DoMoveTowards();
		}

		private void UpdatePos()
		{
			if (goTarget && goTarget.transform)
			{
				// Lerp factor is deltaTime × OffsetSpeed; at 0.016 s and speed 8 that is 0.128, so
				// about 12.8% of the offset is removed each frame.
				OffsetDicPos = Vector2.Lerp(OffsetDicPos, Vector2.zero, Time.deltaTime * OffsetSpeed.Value);
				// endPos is the real destination; targetPos is that point shifted by the
				// still-decaying offset.
				endPos = goTarget.transform.position + EndOffset.Value;
				targetPos = MathTool.toVector2(endPos) + OffsetDicPos;
			}
			else
			{
				Fsm.Event(finishEvent);
			}
		}

		/// <summary>
		/// 方式1 本地计算移动方式
		/// </summary>
		private void DoMoveTowards()
		{
			UpdatePos();
			var curPos = go.transform.position;
			var dir = Vector3.zero;
			dir = targetPos - curPos;
			// Each step is at most MoveSpeed * deltaTime long and never goes past the target
			// point.
			dir = Vector3.ClampMagnitude(dir, MoveSpeed.Value * Time.deltaTime);
			var newPos = curPos + dir;

			go.transform.position = newPos;

			// Distance is measured to endPos, not to the offset point, so arrival does not wait
			// for the offset to reach zero.
			float dis = (go.transform.position - endPos).magnitude;
			if (dis < 0.1f)
			{
				Fsm.Event(finishEvent);
			}
		}
	}
}
