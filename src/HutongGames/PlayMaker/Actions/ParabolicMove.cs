/*
 * Flies the owner along a ballistic arc to targetPos. OnEnter sets the flight time to the
 * straight-line distance divided by ShotSpeed. It then picks a start velocity that lands on the
 * target under constant gravity. Each OnUpdate adds the gravity velocity built up so far and tilts
 * the object to its heading. It also keeps shadow under the object in x and sends finishEvent once
 * the flight time has passed.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 斜线Move
    /// </summary>
    [ActionCategory("MyAction/Move")]
    public class ParabolicMove : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [Tooltip("播放完成后的事件")]
        public FsmEvent finishEvent;
        
        public FsmVector3 targetPos;
        public FsmEnum direction;
        public FsmGameObject shadow;

        private GameObject go;

        private float time;
        private float addTime;
        private Vector3 speed;
        private Vector3 Gravity;
        private float currentAngle;
        private float dTime = 0;
        private float curTime = 0;
		public float ShotSpeed = 10;
		public float gravity = -10;
        public override void OnEnter()
        {
            go = Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (go == null)
            {
                Finish();
                return;
            }
            Vector3 start = go.transform.position;
            Vector3 end = targetPos.Value;

			time = Vector3.Distance(start, end) / ShotSpeed;//飞行时间
            // The y term solves dy = vy·T + ½·gravity·T². Example: from (0, 0, 0) to (10, 0, 0)
            // with ShotSpeed 10 and gravity -10, T is 1 and speed is (10, 5, 0), peaking at t 0.5.
            speed = new Vector3((end.x - start.x) / time, ((end.y - start.y) / time) - (0.5f * gravity * time), (end.z - start.z) / time);
            curTime = 0;
            Gravity = new Vector3(0, 0, 0);
            dTime = 0;
            currentAngle = 0;
        }

        public override void OnUpdate()
		{
            // dTime keeps growing, so the added downward velocity is gravity × elapsed time.
            Gravity.y = gravity * (dTime += Time.deltaTime);
            go.transform.position += (speed + Gravity) * Time.deltaTime;
            // The z angle is the slope of the current velocity in degrees, negated unless
            // direction is LEFT.
            currentAngle = Mathf.Atan((speed.y + Gravity.y) / speed.x) * Mathf.Rad2Deg *((FaceDirection)direction.Value == FaceDirection.LEFT ? 1 : -1);
            go.transform.eulerAngles = new Vector3(go.transform.eulerAngles.x, go.transform.eulerAngles.y, currentAngle);
            curTime += Time.deltaTime;
            if(shadow.Value != null)
            {
                shadow.Value.transform.position = new Vector3(go.transform.position.x, shadow.Value.transform.position.y, shadow.Value.transform.position.z);
            }
			if (curTime >= time)
			{
				Fsm.Event(finishEvent);
			}
		}

        public override void Reset()
        {
            targetPos = null;
            shadow = null;
        }
    }
}
