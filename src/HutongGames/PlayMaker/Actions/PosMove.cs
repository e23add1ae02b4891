/*
 * Walks the owner through a queue of 2D waypoints taken from posList, or from singlePos when
 * posList is none or empty. UpdateNextPos pops the front waypoint into curTargetPos. Each OnUpdate
 * steps toward that waypoint at speed × Scale per second, scaled per axis by speedScale, and can
 * turn the skeleton to face it. Within 0.2 units the action moves on to the next waypoint.
 * MoveFinish runs when the queue runs out or holdTime elapses: it clears posList, stops updates
 * through isrun and sends finishEvent without calling Finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 按位置列表移动
    /// </summary>
    [ActionCategory("MyAction/Move")]
    public class PosMove : FsmStateAction
    {

        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmFloat holdTime;
        public FsmFloat speed;
        [ArrayEditor(VariableType.Vector2)]
        public FsmArray posList;
        public FsmVector3 singlePos;
        private List<Vector2> paths;
        private Vector2 curTargetPos;
        public FsmBool isNav;
        public FsmBool isPointIsValid;
        public FsmEvent NavEvent;
        public FsmEvent finishEvent;
        public FsmBool AutoAvatarDirection = false;
        private float timer;
        private GameObject go;
        private Avatar curAvatar;
        private SkeletonAnimation skel;
        public FsmFloat Scale = new FsmFloat(1);
        public FsmVector2 speedScale = new FsmVector2(Vector2.one); //X轴和Y轴的速度缩放

        public bool isRoleSpeed;  //是否根据角色速度  
        BattleObject battleObject = null; //角色速度

        private Role role = null;
        private bool isrun;//针对毒墙需要，ai找毒墙并移动，并在某一条件下终止之前的move

        public override void OnEnter()
        {
            // isrun gates OnUpdate; if the owner is missing it stays false and no event is sent.
            isrun = true;
            go = Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (go == null)
            {
                isrun = false;
                return;
            }

			role = go.GetComponent<Role>();
			if (isRoleSpeed)
			{
				if (battleObject == null)
				{
					battleObject = go.GetComponent<BattleObject>();
				}
			}

			timer = 0f;
            paths = new List<Vector2>();

            if (!posList.IsNone && posList.Length > 0)
            {
                for (int i = 0; i < posList.Length; i++)
                {
                    // Each element is unboxed as Vector2, so posList must hold Vector2 values.
                    paths.Add((Vector2)posList.Values[i]);
                }
            }
            else if (!singlePos.IsNone)
            {
                // The cast drops singlePos's z.
                paths.Add((Vector2)singlePos.Value);
            }
            if (AutoAvatarDirection.Value)
            {
                curAvatar = go.GetComponent<Avatar>();
                skel = go.GetComponentInChildren<SkeletonAnimation>();
            }

			// This read sits outside the null check, so speed is refreshed on every entry even
			// though battleObject is fetched only once.
			if (isRoleSpeed)
			{
				if (battleObject != null)
				{
					speed.Value = battleObject.CurAttr(AttrType.MoSpd);
				}
			}




			// With no waypoints at all, this finishes at once and sends finishEvent from OnEnter.
			UpdateNextPos();


        }

        /// <summary>
        /// When the queue is empty, returns false after calling MoveFinish; otherwise takes the
        /// next waypoint off the front of the queue.
        /// </summary>
        private bool UpdateNextPos()
        {
            if (paths == null || paths.Count <= 0)
            {
                MoveFinish();
				return false;
            }
            curTargetPos = paths[0];
            paths.RemoveAt(0);
            return true;
        }

        private void MoveFinish()
        {
            // Clears the waypoints held in posList as well as stopping this run.
            posList.Values = null;
            isrun = false;
            Fsm.Event(finishEvent);
        }

        public override void OnUpdate()
        {
            if (!isrun) return;
            // A holdTime of zero or less turns the timeout off, so only reaching the last waypoint
            // ends the move.
            if (holdTime.Value > 0f)
            {
                timer += Time.deltaTime;
                if (timer >= holdTime.Value)
                {
                    MoveFinish();
                    return;
                }
            }
            Vector3 targetPos = Vector3.zero;
            Vector3 fightPos = go.transform.position;

            //方向
            targetPos.x = (curTargetPos.x - fightPos.x);
            targetPos.y = (curTargetPos.y - fightPos.y);

            {
                //先算出向量
                targetPos = targetPos.normalized * speed.Value * Scale.Value * Time.deltaTime;
                targetPos.x = targetPos.x * speedScale.Value.x;
                targetPos.y = targetPos.y * speedScale.Value.y;

                Vector3 pos = fightPos + targetPos;

                if (AutoAvatarDirection.Value)
                {
                    // Turning applies only when there is no Role, or when its IsTurn is true.
                    if (role == null || (role != null && role.IsTurn))
                    {
                        if (curAvatar != null)
                        {
                            // FlipX is set when the waypoint lies to the right (e.g. owner at x 3,
                            // waypoint at x 5) and cleared when it is level or to the left.
                            curAvatar.skel.skeleton.FlipX = !(fightPos.x >= curTargetPos.x);
                        }
                        else if (skel != null)
                        {
                            skel.Skeleton.FlipX = !(fightPos.x >= curTargetPos.x);
                        }
                    }

                }
                // The nav branch has no overshoot clamp; the 0.2 distance check below still
                // advances it.
                if (isNav.Value)
                {
                    bool isPathEffect = false;
                    pos = GameUtils.toScenePosRational(pos, out isPathEffect);
                    go.transform.position = pos;
                    if (!isPathEffect)
                    {
                        //发出碰到障碍事件
                        if (NavEvent != null)
                        {
                            Fsm.Event(NavEvent);
                        }
                    }
                }
                else
                {
                    //解决：当减去距离大于差值，点不会到达指定点。导致移动方向错误
                    if (targetPos.y < 0 && pos.y < curTargetPos.y)
                    {
                        pos.y = curTargetPos.y;
                    }
                    if (targetPos.y > 0 && pos.y > curTargetPos.y)
                    {
                        pos.y = curTargetPos.y;
                    }
                    if (targetPos.x < 0 && pos.x < curTargetPos.x)
                    {
                        pos.x = curTargetPos.x;
                    }
                    if (targetPos.x > 0 && pos.x > curTargetPos.x)
                    {
                        pos.x = curTargetPos.x;
                    }

                    go.transform.position = pos;
                }
            }

            // Distance counts x and y only; a newly taken waypoint is steered toward from the next
            // frame.
            float dis = Vector2.Distance(go.transform.position, curTargetPos);
            if (dis <= 0.2f)
            {

                if (UpdateNextPos() == false)
                {
                    return;
                }
            }
        }
    }
}
