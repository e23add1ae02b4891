/*
 * Moves the owner in a straight line for a set time. OnEnter fixes a target speed × holdTime units
 * from the start, along x when type is 0 and along y otherwise, plus endPosOffset. Each OnUpdate
 * then steps toward that target at speed × Scale per second. The action calls Finish once holdTime
 * elapses and sends finishEvent within 0.2 units. With isNav, each step passes through
 * GameUtils.toScenePosRational, and NavEvent fires when that call reports false.
 */
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 两点移动（只移动一直线范围）
	/// Type 0 移动 x 轴  ，否则 y 轴
	/// </summary>
	[ActionCategory ("MyAction/Move")]
	public class LineMove : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;
		[RequiredField]
		public FsmFloat holdTime;
		[RequiredField]
		public FsmFloat speed;
		[ObjectType (typeof(FaceDirection))]
		public FsmEnum direction;
        public FsmVector3 endPosOffset;
		[Tooltip ("播放完成后的事件")]
		public FsmEvent finishEvent;
        [Tooltip("播放完成后的事件")]
        public FsmEvent NavEvent;
		public FsmBool isNav=new FsmBool(false);
        public FsmBool isPointIsValid = new FsmBool(false);        
        public FsmFloat Scale = new FsmFloat(1);
		private GameObject go;
		private float timer;

		private Vector3 curTargetPos;

		public bool isRoleSpeed;  //是否根据角色速度  
		private BattleObject battleObject = null; //角色速度

        public LineMoveType type;
		public override void OnEnter ()
		{
			base.OnEnter ();

			go = Fsm.GetOwnerDefaultTarget (this.gameObject);
			if (go == null) {
				Finish ();
				return;
			}
			if (isRoleSpeed)
			{
				// battleObject stays cached on the action, so speed is loaded from the movement
				// attribute only on the first entry; later entries keep whatever speed holds.
				if (battleObject == null)
				{
					battleObject = go.GetComponent<BattleObject>();
					speed.Value = battleObject.CurAttr(AttrType.MoSpd);
				}
			}

			// Example: speed 2 and holdTime 1.5 give dis 3; facing LEFT makes it -3, a target 3
			// units to the left or down.
			float dis = speed.Value * holdTime.Value;

			if ((FaceDirection)direction.Value == FaceDirection.LEFT) {
				dis = -dis;
			}
			if ((int)type == 0)
			{
				
				curTargetPos = new Vector3 (go.transform.position.x + dis, go.transform.position.y, go.transform.position.z)+endPosOffset.Value;
			}
			else
			{
				curTargetPos = new Vector3 (go.transform.position.x, go.transform.position.y + dis, go.transform.position.z)+ endPosOffset.Value;
			}
			timer = 0f;
		}

		public override void OnUpdate ()
		{
			// A holdTime of zero or less turns the timeout off, leaving only the distance check at
			// the end.
			if (holdTime.Value > 0f) {
				timer += Time.deltaTime;
				if (timer >= holdTime.Value) {
                    if (finishEvent != null)
                    {
                        Fsm.Event(finishEvent);
                    }
					Finish ();
					return;
				}
			}
			Vector3 targetPos = Vector3.zero;
			Vector3 fightPos = go.transform.position;

			// Only x and y are steered; the step adds nothing to z.
			targetPos.x = curTargetPos.x - fightPos.x;
			targetPos.y = curTargetPos.y - fightPos.y;

			//先算出向量
			targetPos = targetPos.normalized * speed.Value * Scale.Value * Time.deltaTime;

			Vector3 pos = fightPos + targetPos;
			if (isNav.Value)
			{
				bool isPathEffect = false;
				pos = GameUtils.toScenePosRational(pos, out isPathEffect);
				go.transform.position = pos;
                if (!isPathEffect && NavEvent != null)
				{
					//发出碰到障碍事件
					Fsm.Event(NavEvent);
				}
			}
			else
			{
				go.transform.position = pos;
			}

			float dis = (go.transform.position - curTargetPos).magnitude;
			// Sends finishEvent without calling Finish, so the action keeps updating until the
			// state changes.
			if (dis < 0.2f) {
				Fsm.Event (finishEvent);
			}
		}

		public override void OnExit ()
		{
			base.OnExit ();
		}
	}
}
