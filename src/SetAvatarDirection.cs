/*
 * Flips an Avatar's Spine skeleton to face left or right, either once on entry or every frame
 * while isUpdate holds. When the Avatar's GameObject also has a Role, the flip only happens while
 * that role's IsTurn is true. With isReverse, it keeps the skeleton facing away from the chosen
 * direction by toggling FlipX only when the current facing equals it.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine.Unity;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Spine")]
public class SetAvatarDirection : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;
    [ObjectType(typeof(FaceDirection))]
    public FsmEnum setDirectionValue;
    [Tooltip("The name of the animation to play.")]
    public FsmBool isUpdate = false;
    [Tooltip("保持对立方向")]
    public FsmBool isReverse = false;

    private Role role;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }
        // This may be null. In that case UpdateDirection flips with no role check.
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

    private void UpdateDirection()
    {
        //如果Role为空是普通显示
        //如果Role不为空但是已死亡也要执行
        if (role== null|| (role != null && role.IsTurn))
        {
            if (isReverse.Value)
            {
                // In this code FlipX true means LEFT.
                FaceDirection nowDir = avatar.skel.Skeleton.FlipX ? FaceDirection.LEFT : FaceDirection.RIGHT;

                // Example: choosing RIGHT while unflipped sets FlipX, so the skeleton now faces
                // LEFT. On later frames LEFT differs from RIGHT, so nothing more changes.
                if (nowDir == (FaceDirection)setDirectionValue.Value)
                {
                    avatar.skel.Skeleton.FlipX = !avatar.skel.Skeleton.FlipX;
                }
            }
            else
            {
                // Only LEFT sets FlipX; any other FaceDirection clears it.
                avatar.skel.Skeleton.FlipX = (FaceDirection)setDirectionValue.Value == FaceDirection.LEFT ? true : false;
            }
        }
    }
}
