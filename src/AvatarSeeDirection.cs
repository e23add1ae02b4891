/*
 * Sets the avatar skeleton's horizontal flip from a FaceDirection value, once on entry or every
 * frame when isUpdate is true. A role whose IsTurn is false keeps its current flip, and an object
 * with no Role component is always set.
 */
using UnityEngine;
using System;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

public class AvatarSeeDirection : FsmStateAction
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    [ObjectType(typeof(FaceDirection))]
    public FsmEnum setDirectionValue;

    Role role;
    Avatar avatar;

    [Tooltip("The name of the animation to play.")]
    public FsmBool isUpdate = false;

    [Tooltip("保持对立方向")]
    public FsmBool isReverse = false;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        this.role = go.GetComponent<Role>();
        this.avatar = go.GetComponent<Avatar>();
        if (this.avatar == null)
        {
            debug.log("改变方向的对象没有 avatar");
            Finish();
            return;
        }
        UpdateDirection();
        // Left running when isUpdate is true so OnUpdate keeps applying the direction.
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
        if (this.role == null || (this.role != null && this.role.IsTurn) )
        {
            // The enum is compared by name: "LEFT" flips the skeleton and any other value unflips
            // it.
            this.avatar.skel.Skeleton.FlipX = (setDirectionValue.Value.ToString() == "LEFT") ? true : false;
        }
    }
  
}
