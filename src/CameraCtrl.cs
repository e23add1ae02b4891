/*
 * Four PlayMaker actions that pass commands to the scene's CameraFollow: focus, follow on or off,
 * shake and retarget. CameraFocus and the To case of SetCameraFollow pass a completion callback,
 * and each uses an isOnExit flag so that OverEvent is not sent after the state has been left.
 */
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// 镜头相关
/// </summary>
///
[ActionCategory("MyAction/Camera")]
public class CameraFocus : FsmStateAction
{
    public enum CameraFocusType
    {
        To,
        From
    }
    public float enterSpeed;
    public float cameraSize;
    public FsmEvent OverEvent;
    private bool isOnExit = false;
    public override void OnEnter()
    {
        base.OnEnter();
        isOnExit = false;
        // The completion callback can arrive later. Setting isOnExit on the first call makes
        // OverEvent fire at most once per entry.
        GameUtils.Scene.camFollow.StartFocus(enterSpeed, cameraSize, () =>
        {
            if (!isOnExit)
            {
                isOnExit = true;
                if (OverEvent != null)
                {
                    Fsm.Event(OverEvent);
                }
            }
        });
    }
    public override void OnExit()
    {
        base.OnExit();
        isOnExit = true;
    }
}
[ActionCategory("MyAction/Camera")]
public class CameraFollowStatus : FsmStateAction
{
    public bool status = false;
    public override void OnEnter()
    {
        base.OnEnter();
        GameUtils.Scene.camFollow.SetFollowStatus(status);
        Finish();
    }
}
/// <summary>
/// 镜头抖动
/// </summary>
[ActionCategory("MyAction/Camera")]
public class CameraShock : FsmStateAction
{
    public FsmEvent finishedEvent;
    public float valueX;
    public float valueY;
    public float interval;
    public int count;
    public float delay = 0;
    public override void OnEnter()
    {
        base.OnEnter();
        GameUtils.Scene.camFollow.StartShake(interval, count, valueX, valueY, delay);
        // finishedEvent is sent at once; this state does not wait for the shake.
        Fsm.Event(finishedEvent);
    }
}

/// <summary>
/// 回到最初跟随镜头,或指定跟随镜头
/// </summary>
[ActionCategory("MyAction/scene")]
public class SetCameraFollow : FsmStateAction
{
    public CameraFocus.CameraFocusType type;
    [RequiredField]
    public FsmOwnerDefault target;
    public FsmEvent OverEvent;
    public FsmFloat moveSpeed = 0.2f;
    private bool isOnExit;

    public override void OnEnter()
    {
        isOnExit = false;
        // For To, the camera is adjusted toward the target at moveSpeed and OverEvent comes from
        // the callback unless the state was exited. Nothing is sent when the target, scene or
        // camera is missing.
        if (type == CameraFocus.CameraFocusType.To)
        {
            GameObject ownergo = Fsm.GetOwnerDefaultTarget(target);
            if (ownergo != null && GameUtils.Scene)
            {
                CameraFollow camFol = GameUtils.Scene.camFollow;
                if (camFol != null)
                {
                    camFol.AdjustCamera(type, ownergo, moveSpeed.Value, () =>
                    {
                        if (OverEvent != null && !isOnExit)
                        {
                            Fsm.Event(OverEvent);
                        }
                    });
                }
            }
        }
        else if (type == CameraFocus.CameraFocusType.From)
        {
            // For From, the camera returns at a fixed speed of 0.2 and OverEvent is sent
            // immediately without waiting.
            GameUtils.Scene.camFollow.AdjustCamera(type, null, 0.2f);
            if (OverEvent != null)
            {
                Fsm.Event(OverEvent);
            }
        }
        Finish();
    }

    public override void OnExit()
    {
        base.OnExit();
        isOnExit = true;
    }
}
