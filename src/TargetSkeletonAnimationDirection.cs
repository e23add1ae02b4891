/*
 * Turns an Avatar's skeleton to face a target object or point along the x axis, once on entry or
 * every frame while isUpdate holds. If the Avatar's GameObject has a Role, the flip only happens
 * while its IsTurn is true.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Spine")]
public class TargetSkeletonAnimationDirection : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmGameObject target;
    public FsmVector3 pos;
    [Tooltip("The name of the animation to play.")]
    public FsmBool isUpdate = false;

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
        // Null when the avatar has no Role; facing then updates without the IsTurn check.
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
        // Without a target or a position the facing compares against the world origin.
        Vector2 _targetPos = Vector2.zero;
        if (!pos.IsNone)
        {
            // pos is read first, so when both are set the target object below overrides it.
            _targetPos = pos.Value;
        }
        if (target.Value != null)
        {
            // Converting to Vector2 drops z, so only x matters in the comparison.
            _targetPos = target.Value.transform.position;
        }
        // The position compared is the FSM owner's, not necessarily the avatar's object.
        Vector2 ownerPos = Owner.transform.position;

        //如果Role为空是普通显示
        //如果Role不为空但是已死亡也要执行
        if (role == null || (role != null && role.IsTurn))
        {
            // Example: owner x 5 and target x 2 give FlipX false, while owner x 1 gives true.
            // Equal x counts as the first case.
            avatar.skel.skeleton.FlipX = !(ownerPos.x >= _targetPos.x);
        }
    }
}
