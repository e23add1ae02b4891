/*
 * Sets a SkeletonAnimation's FlipX from a FaceDirection value, once on entry or every frame while
 * isUpdate holds. There is no Role check and no reverse option.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine.Unity;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Spine")]
public class SetSkeletonAnimationDirection : ComponentAction<SkeletonAnimation>
{
    [RequiredField]
    [CheckForComponent(typeof(SkeletonAnimation))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;
    [ObjectType(typeof(FaceDirection))]
    public FsmEnum setDirectionValue;
    [Tooltip("The name of the animation to play.")]
    public FsmBool isUpdate = false;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }

        UpdateDirection();

        // Without isUpdate the action ends here. With it, the state stays active and OnUpdate
        // reapplies the value each frame, so changes to the variable are followed.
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

    private void UpdateDirection()
    {
        // LEFT flips the skeleton; every other value unflips it.
        skeletonAnimation.Skeleton.FlipX = (FaceDirection)setDirectionValue.Value == FaceDirection.LEFT ? true : false;
    }
}
