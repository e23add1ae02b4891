/*
 * While the state is active, the action listens to the owner's Avatar events. Each time one
 * matches eventName, it calls GameUtils.DoRelease with the Avatar, releaseObjName, offectPos and
 * the "releaseobjs" group. OnEnter subscribes only after the Avatar is cached, and OnExit removes
 * the handler.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using HutongGames.PlayMaker;
using DG.Tweening;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

/// <summary>
/// Spawns a single releaseObjName object through GameUtils.DoRelease on each matching animation
/// event.
/// </summary>
[ActionCategory("MyAction/Avatar")]
public class AvatarReleaseEvent : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault self;

    [RequiredField]
    public FsmString releaseObjName;

    public FsmVector3 offectPos;

    [ObjectType(typeof(FaceDirection))]
    public FsmEnum direction;

    /// <summary>
    /// Defaults to "release". Set another name to react to a different animation event.
    /// </summary>
    public FsmString eventName = "release";

    public FsmString fsmName;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(self);
        if (!UpdateCache(go))
        {
            Finish();
            Debug.LogError("AvatarBreakEvent 参数错误");
            return;
        }
        if (avatar == null)
        {
            Finish();
            return;
        }
        avatar.onEvent += OnEvent;
    }

    public override void OnExit()
    {
        base.OnExit();
        avatar.onEvent -= OnEvent;
    }

    private void OnEvent(Avatar.Event evt)
    {
        if(evt.name == eventName.Value)
        {
            // Each matching event calls DoRelease once, so two such events in one animation make
            // two calls.
            GameUtils.DoRelease(avatar, releaseObjName.Value, offectPos.Value , "releaseobjs", 0, 0.2f);
        }
    }
}
