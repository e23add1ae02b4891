/*
 * Writes a left or right facing into an FSM enum by comparing the owner's x position with a
 * target's, either once on entry or every frame while isUpdate is true. When both are available,
 * the target GameObject's position wins over the pos vector. Only x is compared, since both
 * positions are cut to Vector2.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Spine")]
public class GetDirection : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    [RequiredField]
    public FsmGameObject target;

    public FsmVector3 pos;

    [ObjectType(typeof(FaceDirection))]
    public FsmEnum directionValue;

    [Tooltip("The name of the animation to play.")]
    public FsmBool isUpdate = false;

    public override void OnEnter()
    {
        base.OnEnter();

        // Both gameObject and target must be set; otherwise the action ends without writing a
        // direction.
        if (gameObject.GameObject == null || target.Value == null)
        {
            Finish();
            return;
        }

        UpdateDirection();

        if(isUpdate.Value == false)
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
        // Without a target or a position the comparison is against the origin.
        Vector2 _target = Vector2.zero;

        if (!pos.IsNone)
        {
            _target = pos.Value;
        }
        
        if (target.Value != null)
        {
            _target = target.Value.transform.position;
        }
        // Owner at or to the right of the target gives RIGHT. Owner x 5 with target x 3 yields
        // RIGHT, and equal x also yields RIGHT.
        if (((Vector2)Owner.transform.position).x >= _target.x)
        {
            directionValue.Value = FaceDirection.RIGHT;
        }
        else
        {
            directionValue.Value = FaceDirection.LEFT;
        }
    }
}
