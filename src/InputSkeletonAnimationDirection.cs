/*
 * Turns a Spine skeleton to follow the horizontal input axis, once on entry or every frame while
 * isUpdate is true. OnEnter caches the Avatar and any Role on it. UpdateDirection flips the
 * skeleton only when there is input and the role, if present, allows turning.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Spine")]
public class InputSkeletonAnimationDirection : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    /// <summary>
    /// Optional; when null, turning is never blocked.
    /// </summary>
    Role role;

    [Tooltip("The name of the animation to play.")]
    public FsmBool isUpdate = false;

    

    public override void OnEnter()
    {
        base.OnEnter();
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }

        //火宝转身特殊处理
        role = avatar.GetComponent<Role>();
        UpdateDirection();
        if (!isUpdate.Value)
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        if (isUpdate.Value)
        {
            UpdateDirection();
        }
    }

    void UpdateDirection()
    {
        float _x = CrossPlatformInputManager.GetAxis("Horizontal");

        // Zero input leaves the current facing as it is.
        if(_x != 0)
        {
            if(role == null || role !=null && role.IsTurn)
            {
                // Positive input sets FlipX true and negative input sets it false; for example,
                // axis 0.4 gives true.
                avatar.skel.skeleton.FlipX = _x >= 0 ? true : false;
            }
        }
    }
}
