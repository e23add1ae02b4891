/*
 * Moves a GameObject vertically by up to jumpHigh, frame by frame, with optional sideways drift of
 * the FSM owner, and sends finishEvent once the full height is covered. OnEnter resets the
 * travelled height and the speed factor. OnUpdate derives this frame's speed from the factor,
 * clamps the step so the total never passes jumpHigh, and applies it to local position.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

public class RoleJump : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    #region jump
    //跳跃类型
    public JumpType jumpType;
    //跳跃高度值
    public FsmFloat jumpHigh;
    //跳跃时运动速度
    public FsmFloat jumpSpeed;
    //跳跃时上升速度增减值
    public FsmFloat speedUpValue = 0.1f;
    //跳跃时下降速度增减值
    public FsmFloat speedDownValue = 0.1f;
    #endregion

    #region move

    //跳跃时运动方向
    public FsmVector2 jumpMoveValue;
    //跳跃时运动速度
    public FsmFloat jumpMoveSpeed;
    //跳跃时运动缩放
    public FsmVector2 moveScale;

    #endregion

    /// <summary>
    /// Height covered so far, kept between 0 and jumpHigh by the clamp in OnUpdate.
    /// </summary>
    float curHigh = 0;

    GameObject go;

    public FsmBool isNav;

    /// <summary>
    /// Lerp factor that grows by speedUpValue or speedDownValue each frame.
    /// </summary>
    float curJumpSpeed;

    [Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;

    public override void OnEnter()
    {
        base.OnEnter();

        go = Fsm.GetOwnerDefaultTarget(gameObject);
        curHigh = 0;
        if(go == null)
        {
            Finish();
            return;
        }

        // True only when jumpHigh is 0 or less, in which case finishEvent fires on entry.
        if (curHigh >= jumpHigh.Value)
        {
            Finish();
            Fsm.Event(finishEvent);
        }

        curJumpSpeed = 0;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        float _speedY = 0f;

        if(jumpType == JumpType.Up)
        {
            // curJumpSpeed is the lerp factor, capped at 0.9. Going up, speed falls from
            // jumpSpeed to a tenth of it, so jumpHigh is always reached. With speedUpValue 0.1
            // it reaches that floor after 9 frames.
            _speedY = Mathf.Lerp(jumpSpeed.Value, 0, Mathf.Min(curJumpSpeed, 0.9f));

            curJumpSpeed += speedUpValue.Value;
        }
        else
        {
            // Falling starts at zero speed and grows to jumpSpeed. Mathf.Lerp clamps the factor to
            // 1, so with speedDownValue 0.1, full speed is reached after 10 frames.
            _speedY = Mathf.Lerp(0, jumpSpeed.Value, curJumpSpeed);

            curJumpSpeed += speedDownValue.Value;
        }

        float moveY = Time.deltaTime * _speedY;
        //累加
        if (curHigh + moveY >= jumpHigh.Value)
        {
            // The last step covers only what remains: jumpHigh 2, curHigh 1.9 and a step of 0.3
            // give a step of 0.1 and curHigh 2.
            moveY = jumpHigh.Value - curHigh;
            curHigh = jumpHigh.Value;
        }
        else
        {
            curHigh += moveY;
        }

        // For Up, the step is applied as a negative local y offset.
        if (jumpType == JumpType.Up)
        {
            //类型状态值
            moveY = -moveY;
        }

        //跳跃动作赋值
        go.transform.localPosition += new Vector3(0, moveY,0);

        // Sideways drift moves the Owner's world position, not go's, and runs only when
        // jumpMoveValue is non-zero. The position returned by toScenePosRational is the one
        // applied.
        if(jumpMoveValue.Value != Vector2.zero)
        {
            Vector2 _move_dir = jumpMoveValue.Value;
            //判断角色水平移动
            Vector3 _pos = Owner.transform.position + new Vector3(_move_dir.x * jumpMoveSpeed.Value * Time.deltaTime * moveScale.Value.x, _move_dir.y * jumpMoveSpeed.Value * Time.deltaTime * moveScale.Value.y, 0);
           
            bool isRational = false;
            //判断是否在场景内
            _pos = GameUtils.toScenePosRational(_pos, out isRational);

            Owner.transform.position = _pos;
        }

        if (curHigh >= jumpHigh.Value)
        {
            Finish();
            Fsm.Event(finishEvent);
        }
    }
}
