/*
 * Builds a curved five-point path from the owner to a point near targetObject and hands it on
 * through posList. OnEnter resolves the owner. UpdatePos gets the end point from
 * GameUtils.toRandianTargetPathPos with OffextY and has moveToTargetThreeWay lay out the points.
 * SetPath stores the points and sends finishEvent. Both static helpers return five points as
 * offsets added to the start position, each shaped by one of three branches chosen by ran.
 */
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 弧度优化移动接口
	/// </summary>
	[ActionCategory ("MyAction/Move")]
	public class RadianPath : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;
		
		[RequiredField]
		public FsmGameObject targetObject;
		private Vector2 targetPos;
		private GameObject go;
        [ArrayEditor(VariableType.Vector2)]
        public FsmArray posList;
        [Tooltip("播放完成后的事件")]
		public FsmEvent finishEvent;

		public float OffextY = 1.16f;

		public override void OnEnter ()
		{
			base.OnEnter ();

			go = Fsm.GetOwnerDefaultTarget (this.gameObject);
			if (go == null) {
				Finish ();
				return;
			}

			UpdatePos ();
		}
		private void UpdatePos ()
		{
			targetPos=GameUtils.toRandianTargetPathPos(targetObject.Value.transform, OffextY);
			Vector2[] path = moveToTargetThreeWay (targetPos, go.transform.position);

			SetPath (path);
		}
		private void SetPath (Vector2[] vector2)
		{
			object[] array = new object[vector2.Length];
			for (int i = 0; i < vector2.Length; i++) {
				array [i] = vector2 [i];
			}
            if (posList == null)
            {
                posList = new FsmArray();
            }
            posList.Values = array;

            Fsm.Event (finishEvent);
		}



		public static Vector2[] moveToTargetThreeWay (Vector2 target, Vector2 own)
		{

			Vector2[] result = new Vector2[5];

			int ran = UnityEngine.Random.Range (0, 100);  //产生弧度的弯度方向  使得随机方式朝左走或右走
			ran = 70;
			float MoveX = target.x - own.x;
			float MoveY = target.y - own.y;
			//四层以上为更接近目标点为二次方公式计算
			for (int i=1; i< 6; i++) {
				Vector2 cur;
				cur = new Vector2 ();
				// This shape moves evenly in x and stops one unit short of the target's x, while y
				// follows a quarter sine that reaches the target's y by the fourth point. Example:
				// own (0, 0), target (6, 4) give (1, 1.53), (2, 2.83), (3, 3.70), (4, 4), (5, 4).
				if (ran < 80) {
					float f = 1;
					if (MoveX > 0) {
						f = -1;
						
					}
					cur.x = (float)((MoveX + f) * i / 5.0);
					if (i <= 4) {
						cur.y = MoveY * Mathf.Sin (UnityEngine.Mathf.PI * 0.5f * ((float)i / 4.0f));
					} else {
						cur.y = MoveY;
					}
				} else if (ran < 90) {
					// This shape goes 3 past the target in x by the third point, then eases back
					// to 0.99 past it. Its first two points sit 1 unit in y on the owner's side of
					// the target.
					float x = 3;
					if (MoveX < 0) {
						x = x * -1;
					}
					if (i <= 3) {
						cur.x = (float)((MoveX + x) * i / 3.0);
					}else{
						cur.x = (float)( MoveX + x - x * (i-3) / 2.0 * 0.67f);
					}
					
					x = 1;
					if (MoveY > 0) {
						x = x * -1;
						
					}
					if (i <= 2) {
						cur.y = MoveY + x;
					}else{
						cur.y = MoveY;
					}

				} else {
					// This shape goes 3 past the target in x by the fourth point and ends 1 unit
					// past it. In y it starts 1 unit beyond the target, away from the owner, and
					// eases back to the target's y by the fourth point.
					float x = 3;
					if (MoveX < 0) {
						x = x * -1;
					}
					if (i <= 4) {
						cur.x = (float)((MoveX + x) * i / 4.0);
					} else {
						cur.x =  (float)(MoveX + 1 * x / Mathf.Abs(x));
					}
					
					x = 1;
					if (MoveY < 0) {
						x = x * -1;
					}
					if (i <= 2) {
						cur.y = MoveY + x;
					} else if (i <= 4) {
						cur.y = (float)(MoveY + x - x * (i - 2) / 2.0);
					} else {  
						cur.y = MoveY; 
					}

				}
				result [i - 1] = cur + own;
			}
			return result;

		}


		/// <summary>
		/// Lays out five evenly spaced points, using local positions, from own toward a spot beside
		/// target. With ran below 80, the spot is 0.98 × distance short of the target in x, and
		/// 0.199 × distance beyond it in y (ran below 50) or before it. Otherwise the spot is 0.8 ×
		/// distance past the target in x.
		/// </summary>
		public static Vector3[] moveAroundTargetThreeWay (Transform target, Transform own, float distance)
		{

			Vector3[] result = new Vector3[5];

			int ran = UnityEngine.Random.Range (0, 100);
			float MoveX = target.localPosition.x - own.localPosition.x;
			float MoveY = target.localPosition.y - own.localPosition.y;

			for (int i=1; i< 6; i++) {
				Vector3 cur;
				cur = new Vector3 ();
				if (ran < 50) {
					// cos 0.2 ≈ 0.980 and sin 0.2 ≈ 0.199. Example: own (0, 0), target (5, 2),
					// distance 2 give an end offset of (3.04, 2.40), reached in fifths starting at
					// (0.61, 0.48).
					float MoveX2 = Mathf.Cos (0.2f) * distance;
					float MoveY2 = Mathf.Sin (0.2f) * distance;

					if (MoveX > 0) {
						MoveX2 = (target.localPosition.x - MoveX2 - own.localPosition.x);
					} else {
						MoveX2 = (target.localPosition.x + MoveX2 - own.localPosition.x);
					}

					cur.x = (float)(MoveX2 * i / 5.0);

					if (MoveY > 0) {
						MoveY2 = (target.localPosition.y + MoveY2 - own.localPosition.y);
						
					} else {
						MoveY2 = (target.localPosition.y - MoveY2 - own.localPosition.y);						
					}
					cur.y = (float)(MoveY2 * i / 5.0);

				} else if (ran < 80) {

					float MoveX2 = Mathf.Cos (0.2f) * distance;
					float MoveY2 = Mathf.Sin (0.2f) * distance;

					if (MoveX > 0) {
						MoveX2 = (target.localPosition.x - MoveX2 - own.localPosition.x);
					} else {
						MoveX2 = (target.localPosition.x + MoveX2 - own.localPosition.x);
					}

					cur.x = (float)(MoveX2 * i / 5.0);

					if (MoveY > 0) {
						MoveY2 = (target.localPosition.y - MoveY2 - own.localPosition.y);
						
					} else {
						MoveY2 = (target.localPosition.y + MoveY2 - own.localPosition.y);						
					}
					cur.y = (float)(MoveY2 * i / 5.0);

				} else {

					float MoveX2 = (float)(target.localPosition.x - distance * 0.8f) - own.localPosition.x;
					if (MoveX > 0) {
						MoveX2 = (float)(target.localPosition.x + distance * 0.8f) - own.localPosition.x;
					}

					cur.x = (float)(MoveX2 * i / 5.0);

										
					// f1 is ±1, pointing away from the target, only when the target is less than 1
					// unit away in y, and 0 otherwise. The first three points hold that y, then
					// the fourth and fifth reach half of MoveY and MoveY.
					float f1 = 0;
					if (Mathf.Abs (MoveY) < 1) {
						f1 = 1;
					}
					if (MoveY > 0) {
						f1 = f1 * -1;
					}
					if (i <= 3) {
						cur.y = f1;
					} else {
						cur.y = (float)(MoveY * (i - 3) / 2.0);
					}

				}
				// z comes from own alone, since cur.z stays 0.
				result [i - 1] = cur + own.localPosition;

			}
			return result;

		}

	}
}
