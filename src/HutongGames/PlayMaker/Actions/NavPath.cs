/*
 * Asks PolyNav2D.current for a path from the owner to targetObject. When the observable delivers
 * that path, SetPath turns it into the posList waypoints and sends finishEvent. targetOffset is
 * added to the last waypoint, with its x mirrored when revertByDirection is set and the target's
 * Avatar faces LEFT. An empty path becomes a single point at the owner plus the offset. OnExit
 * disposes the subscription, so a result arriving after the state is left is not applied.
 */
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;
using UniRx;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("MyAction/Move")]
	public class NavPath : FsmStateAction
    {
        [RequiredField]
        public FsmGameObject targetObject;
		public FsmVector2 targetOffset;
		public FsmBool revertByDirection;     
		[ArrayEditor (VariableType.Vector2)]
		public FsmArray posList;
		[Tooltip ("播放完成后的事件")]
		public FsmEvent finishEvent;

        private IDisposable findPathDisposable;

        public override void OnEnter()
        {
            base.OnEnter();

            UpdateTargetPos();
        }

        private void UpdateTargetPos()
        {
			// An exception while starting the lookup is caught and discarded, so that entry yields
			// no path and no event.
			try
			{

				IObservable<Vector2[]> observable = PolyNav2D.current.FindPath(base.Owner.transform.position, targetObject.Value.transform.position);
				this.findPathDisposable = observable.Subscribe<Vector2[]>(new Action<Vector2[]>(this.SetPath));
			} catch (System.Exception)
			{
				
			}
        }
		private void SetPath(Vector2[] vector2)
		{
			Vector2 offset = targetOffset.Value;
			if (revertByDirection.Value)
			{
				//存在require refer组件，否则返回空
				Avatar targetAvatar = targetObject.Value.GetComponent<Avatar>();
				if(targetAvatar != null)
				{
					FaceDirection targetDirection = targetAvatar.faceDirection;
					if(targetDirection == FaceDirection.LEFT)
					{
						offset.x *= -1f;															
					}
				}
			}



			if (vector2.Length <= 0)
            {
                object[] array2 = new object[1];
                array2[0] =  new Vector2(base.Owner.transform.position.x + offset.x, base.Owner.transform.position.y + offset.y);
                if (posList == null)
                {
                    posList = new FsmArray();
                }
                posList.Values = array2;
			}
			else
			{
				// Example: a last waypoint (4, 1) with offset (1, 0) and a LEFT-facing target
				// becomes (3, 1).
				vector2[vector2.Length - 1] += offset;
				object[] array = new object[vector2.Length];
				for (int i = 0; i < vector2.Length; i++)
				{
					array[i] = vector2[i];						
				}

				if (posList == null)
				{
					posList = new FsmArray();
				}

				posList.Values = array;
			}
			

			
			base.Fsm.Event(finishEvent);
		}

        public override void OnExit()
        {
            base.OnExit();

            if (findPathDisposable != null)
            {
                findPathDisposable.Dispose();
            }
        }
    }
}
