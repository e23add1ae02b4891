/*
 * Picks one random point beside a centre and passes it on as a one-entry path. The centre is pos,
 * or the target object's position when one is set, which wins over pos. The point lies 1.5 to 3
 * units out, at up to 0.17π radians above or below horizontal, mirrored to the left half the time.
 * SetPath writes it into the FSM array named posList and sends finishEvent.
 */
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("MyAction/Move")]
	public class MoveAroundForTarget : FsmStateAction
	{
		[Tooltip ("The GameObject to Move")]
		public FsmGameObject target;
        public FsmVector3 pos;

		[Tooltip ("Event to send when the Finish Distance is reached.")]
		public FsmEvent finishEvent;

        public override void OnEnter()
        {
            Vector2 targetPos = Vector2.zero;

            if (!pos.IsNone)
            {
                targetPos = (Vector2)pos.Value;
            }
            if (target.Value != null)
            {
                targetPos = target.Value.transform.position;
            }
            //角度
			float _ang = 0.17f;
            //半径
            float _Radius = 3;

            Vector2 path = Vector2.zero;

            // Example: ang 0 and distance 2 give path (2, 0), or (-2, 0) when mirrored, before the
            // centre is added.
            float ang = Mathf.PI * UnityEngine.Random.Range(-_ang, _ang);
            float distance = UnityEngine.Random.Range(_Radius / 2, _Radius);
            //距离
            path.x = Mathf.Cos(ang) * distance;
            path.y = Mathf.Sin(ang) * distance;

            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                path.x *= -1;
                
            }
            path.x += targetPos.x;
            path.y += targetPos.y;
            SetPath(new Vector2[] { path });
            
        }

        private void SetPath(Vector2[] vector2)
        {
            object[] array = new object[vector2.Length];
            for (int i = 0; i < vector2.Length; i++)
            {
                array[i] = vector2[i];

            }
            base.Fsm.GetFsmArray("posList").Values = array;
            base.Fsm.Event(finishEvent);
        }
	}
}
