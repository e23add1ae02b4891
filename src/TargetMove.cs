/*
 * Moves the owner each frame toward targetObject's position, plus offsetPos, at speed × Scale per
 * second, with each axis then scaled by speedScale. Speed can be taken from the owner's
 * BattleObject MoSpd, the Spine skeleton can be flipped to face the target, and positions can be
 * corrected by scene navigation. finishEvent fires when the owner is within 0.2 of the target, or
 * when holdTime runs out.
 */
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// 移动
/// </summary>
[ActionCategory("MyAction/Move")]
public class TargetMove : FsmStateAction
{
	[RequiredField]
	public FsmOwnerDefault gameObject;

	[RequiredField]
	public FsmGameObject targetObject;

    /// <summary>
    /// 最终点偏移
    /// </summary>
	public FsmVector2 offsetPos = null;

	public FsmFloat speed;

	/// <summary>
	/// 根据speed变量作为角色基础移动速度 再进行每帧状态下参考具体相差百分比值
	/// </summary>
	public bool isRoleSpeed;

	/// <summary>
	/// Transform Scale、Sprut Local Scale
	/// </summary>
	public FsmFloat Scale = 1f;

	/// <summary>
	/// 自动反转发现
	/// </summary>
	public FsmBool AutoAvatarDirection = false;

	/// <summary>
	/// 是否持续更新
	/// </summary>
	public FsmBool isUpdateTarget = true;

	public FsmBool isNav;

	public FsmBool isPointIsValid;

	public FsmEvent navEvent;

    /// <summary>
    /// 方向缩放
    /// </summary>
    public FsmVector2 speedScale = new FsmVector2(UnityEngine.Vector2.one);

	public FsmEvent finishEvent;

	public FsmFloat holdTime;

	private GameObject go;
	private GameObject goTarget;

	private Vector3 targetPos;

	private Avatar curAvatar;

	private float timer;

	private BattleObject battleObject;

	private Role role;

	public override void Reset()
	{
		base.Reset();
		// UpdatePos tests offsetPos for null, so a reset action applies no offset.
		offsetPos = null;
	}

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

		// battleObject and curAvatar are looked up only while null, so later entries keep the
		// first components found.
		if (isRoleSpeed && battleObject == null)
		{
			battleObject = go.GetComponent<BattleObject>();
		}

		if (AutoAvatarDirection.Value && curAvatar == null)
		{
			curAvatar = go.GetComponent<Avatar>();
			if (curAvatar)
			{
				role = curAvatar.GetComponent<Role>();
			}
		}

		if (isRoleSpeed && battleObject != null)
		{
			// Taken once per entry and written into speed itself, replacing whatever value the
			// variable held.
			speed.Value = battleObject.CurAttr(AttrType.MoSpd);
		}

		timer = 0;
		UpdatePos();
	}
	public override void OnUpdate()
	{
		DoMoveTowards();
	}

	private void UpdatePos()
	{
		// With no target, targetPos keeps its previous value, which starts as the zero vector.
		if (targetObject == null || targetObject.Value == null)
		{
			return;
		}
		targetPos = targetObject.Value.transform.position;

		if (offsetPos != null)
		{
			// Offsets with squared length of 0.1 or less (length up to about 0.316) are ignored.
			if (offsetPos.Value.sqrMagnitude > 0.1f)
			{
				targetPos.x += offsetPos.Value.x;
				targetPos.y += offsetPos.Value.y;
			}
		}
	}

	/// <summary>
	/// 方式1 本地计算移动方式
	/// </summary>
	private void DoMoveTowards()
	{
		// The timer restarts on each entry; when it runs out the action finishes and sends
		// finishEvent without moving that frame.
		if (holdTime.Value > 0)
		{
			timer += Time.deltaTime;

			if (timer >= holdTime.Value)
			{
				Finish();
				Fsm.Event(finishEvent);

				return;
			}
		}

		if (isUpdateTarget.Value)
		{
			UpdatePos();
		}

		var curPos = go.transform.position;

		if (AutoAvatarDirection.Value && curAvatar != null)
		{
			// Flips only when the owner has no Role or its Role allows turning; FlipX is true
			// while the target lies to the right.
			if (role == null || (role != null && role.IsTurn))
			{
				curAvatar.skel.skeleton.FlipX = curPos.x < targetPos.x;
			}
		}


		Vector3 dir = Vector3.zero;
		dir.x = targetPos.x - curPos.x;
		dir.y = targetPos.y - curPos.y;


		// Example: distance 5, speed 3, Scale 1, deltaTime 0.02 gives a 0.06 step; clamping to the
		// remaining distance keeps the step from passing the target.
		dir = Vector3.ClampMagnitude(dir.normalized * speed.Value * Scale.Value * Time.deltaTime, dir.magnitude);

		// Applied after the clamp, so a scale above 1 can carry that axis past the target, and a
		// scale of 0 stops motion on that axis.
		dir.x = dir.x * speedScale.Value.x;
		dir.y = dir.y * speedScale.Value.y;

		var newPos = curPos + dir;

		if (isNav.Value)
		{
			bool isPointIsValid_temp = false;
			// The position is replaced by the navigation result; navEvent fires when the point was
			// invalid and an event is set.
			newPos = GameUtils.toScenePosRational(newPos, out isPointIsValid_temp);
			go.transform.position = newPos;
			if (!isPointIsValid_temp && navEvent != null)
			{
				Fsm.Event(navEvent);
			}
		}
		else
		{
			go.transform.position = newPos;
		}


		// targetPos carries the target's z while the owner's z never changes, so a z gap counts in
		// this distance.
		float dis = (go.transform.position - targetPos).magnitude;
		if (dis < 0.2f)
		{
			Fsm.Event(finishEvent);
		}
	}
}
