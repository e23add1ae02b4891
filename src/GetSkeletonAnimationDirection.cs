/*
 * Reads which way a Spine skeleton faces and writes it into an FSM enum, once on entry or every
 * frame while isUpdate is true.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Spine")]
public class GetSkeletonAnimationDirection : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    [ObjectType(typeof(FaceDirection))]
    public FsmEnum setDirectionValue;

    [Tooltip("The name of the animation to play.")]
    public FsmBool isUpdate = false;

    public override void OnEnter()
    {
        base.OnEnter();
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        // Without an Avatar on the resolved object, the action ends and the enum is left
        // unchanged.
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }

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
        var _FlipX = avatar.skel.Skeleton.FlipX;

        // FlipX true maps to LEFT and false maps to RIGHT, so a skeleton flipped from its default
        // pose reports LEFT.
        setDirectionValue.Value = _FlipX ? FaceDirection.LEFT : FaceDirection.RIGHT;

    }
}
