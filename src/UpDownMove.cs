/*
 * Moves the owner vertically toward targetObject's height while aiming at its own x. Speed can
 * come from BattleObject MoSpd every frame, and navigation can correct positions. finishEvent
 * fires within 0.1 of that point.
 */
using UnityEngine;
using HutongGames.PlayMaker;

// 居中 AI通过纵坐标来移动
[ActionCategory("MyAction/Move")]
public class UpDownMove : FsmStateAction
{
	[RequiredField]
	public FsmOwnerDefault gameObject;

	[RequiredField]
	public FsmGameObject targetObject;

	public FsmFloat speed;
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

		// Looked up only while null, so later entries keep the first BattleObject found.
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

	/// <summary>
	/// targetObject.Value must be set; there is no fallback target here.
	/// </summary>
	private void UpdatePos()
	{
		targetPos.y = targetObject.Value.transform.position.y;
		// x comes from the owner, so movement is purely vertical. Without isUpdate, the x fixed at
		// entry pulls the owner back if something else moves it sideways.
		targetPos.x = go.transform.position.x;
	}

	private void DoMoveTowards()
	{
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
			// Refreshed every frame, overwriting speed's value.
			speed.Value = battleObject.CurAttr(AttrType.MoSpd);
		}

		// Example: a 2-unit gap at speed 5 and deltaTime 0.02 gives a 0.1 step; the clamp stops
		// the last step at the target.
		dir = Vector3.ClampMagnitude(dir.normalized * speed.Value * Time.deltaTime, dir.magnitude);
		var newPos = curPos + dir;

		if (isNav.Value)
		{
			bool isPointIsValid_temp = false;
			newPos = GameUtils.toScenePosRational(newPos, out isPointIsValid_temp);
			go.transform.position = newPos;
			if (!isPointIsValid_temp)
			{
				// navEvent is sent whenever navigation reports an invalid point.
				Fsm.Event(navEvent);
			}
		}
		else
		{
			go.transform.position = newPos;
		}


		// targetPos.z stays 0, so the owner's z counts toward this 0.1 threshold.
		float dis = (go.transform.position - targetPos).magnitude;
		if (dis < 0.1f)
		{
			Fsm.Event(finishEvent);
		}
	}
}
