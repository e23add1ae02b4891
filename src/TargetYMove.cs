/*
 * Moves the owner toward a point holdX to the side of the target, on whichever side the owner is
 * on, at the target's height. If no target is set it uses the hero. Speed can be refreshed every
 * frame from BattleObject MoSpd, and navigation can correct positions. finishEvent fires within
 * 0.1 of that point.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Move")]
public class TargetYMove : FsmStateAction
{
	[RequiredField]
	public FsmOwnerDefault gameObject;

	[RequiredField]
	public FsmGameObject targetObject;

	public FsmFloat speed;

	[RequiredField]
	public FsmFloat holdX;
	public FsmBool isUpdate;

	public FsmBool isNav;

	public FsmBool isPointIsValid;

	public FsmEvent navEvent;

	public FsmEvent finishEvent;

	private GameObject go;
	private GameObject goTarget;

	private Vector3 targetPos;

	public bool isRoleSpeed;

	private BattleObject battleObject;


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

		if (isRoleSpeed && battleObject == null)
		{
			battleObject = go.GetComponent<BattleObject>();
		}

		UpdatePos();
	}
	public override void OnUpdate()
	{
		DoMoveTowards();
	}
	private void UpdatePos()
	{
		// The hero is stored back into the FSM variable, so it stays the target on later frames
		// and entries.
		if (targetObject.Value == null)
		{
			// This writes to targetObject, which is read on the
			// next line.
			targetObject.Value = GameUtils.Hero.gameObject;
		}
		targetPos.y = targetObject.Value.transform.position.y;
		targetPos.x = targetObject.Value.transform.position.x;

		// Example: target x 10 and holdX 3; an owner at x 15 aims for 13, and one at x 4 aims for
		// 7. An owner exactly at x 10 aims for 7.
		if (go.transform.position.x > targetPos.x)
		{
			targetPos.x = targetPos.x + holdX.Value;
		}
		else
		{
			targetPos.x = targetPos.x - holdX.Value;
		}
	}

	/// <summary>
	/// 方式1 本地计算移动方式
	/// </summary>
	private void DoMoveTowards()
	{
		// Without isUpdate the destination stays fixed from entry.
		if (isUpdate.Value)
		{
			UpdatePos();
		}

		var curPos = go.transform.position;

		Vector3 dir = Vector3.zero;
		dir.x = targetPos.x - curPos.x;
		dir.y = targetPos.y - curPos.y;

		if (isRoleSpeed && battleObject != null)
		{
			// Refreshed every frame while moving, overwriting speed's value.
			speed.Value = battleObject.CurAttr(AttrType.MoSpd);
		}

		// Moves speed × deltaTime toward the point, clamped to the remaining distance so the owner
		// never overshoots.
		dir = Vector3.ClampMagnitude(dir.normalized * speed.Value * Time.deltaTime, dir.magnitude);
		var newPos = curPos + dir;

		if (isNav.Value)
		{
			bool isPointIsValid_temp = false;
			newPos = GameUtils.toScenePosRational(newPos, out isPointIsValid_temp);
			go.transform.position = newPos;
			// navEvent is sent whenever the navigation point is invalid.
			if (!isPointIsValid_temp)
			{
				Fsm.Event(navEvent);
			}
		}
		else
		{
			go.transform.position = newPos;
		}


		// targetPos.z is never set and stays 0, so the owner's z counts in this distance.
		float dis = (go.transform.position - targetPos).magnitude;
		if (dis < 0.1f)
		{
			Fsm.Event(finishEvent);
		}
	}
}
