/*
 * Moves the owner toward one edge of a box collider, or straight at the target when the target
 * lies nearly level, and sends finishEvent once the owner reaches that edge's x. OnEnter turns the
 * box corners into world points, picks a horizontal direction, reverses it if it repeats the one
 * stored in curCollidedirection, chooses a heading and faces the avatar. OnUpdate steps along the
 * heading each frame and stops at points[0].x for L or points[1].x for R.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

/// <summary>
/// 跳到盒子边缘位置
/// </summary>
[ActionCategory("MyAction/Move")]
public class BoxColliderPos : FsmStateAction
{
    [RequiredField]
    [Tooltip("移动目标")]
    public FsmGameObject target;

    public BoxCollider2D BoxCollider2D;
    private Vector3 moveV3;

    [ObjectType(typeof(Collidedirection))]
    public FsmEnum curCollidedirection;

    private Vector2[] points;
    public FsmEvent finishEvent;
    private Role role;
    public FsmFloat Scale = 1;
    public FsmFloat speed = 10;

    public override void OnEnter()
    {
        // Corners are converted from the collider's local space to world space in place, and an
        // empty GameObject named test plus its index is created at each.
        points = PolyNavObstacle.GetBoxCollider2D(this.BoxCollider2D);
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = BoxCollider2D.transform.TransformPoint(points[i]);
        }
        for (int j = 0; j < points.Length; j++)
        {
            GameObject obj2 = new GameObject("test" + j);
            obj2.transform.position = points[j];
        }
        if (target.Value == null)
        {
            Finish();
            return;
        }
        Vector2 targetPos = target.Value.transform.position;
        Vector2 ownerPos = Owner.transform.position;

        var angle = GetAngle(ownerPos, targetPos);
        angle = Mathf.Abs(angle);
        var curColliderDir = Collidedirection.Note;
        // The direction names the way the owner moves: L when the target is to its left, R
        // otherwise.
        if (ownerPos.x > targetPos.x)
        {
            curColliderDir = Collidedirection.L;
        }
        else
        {
            curColliderDir = Collidedirection.R;
        }
        var flag = false;
        // Matching the direction stored from the last entry makes the action go the other way, so
        // repeated entries alternate sides.
        if (curColliderDir == (Collidedirection)curCollidedirection.Value)
        {
            flag = true;
            if (curColliderDir == Collidedirection.L)
            {
                curColliderDir = Collidedirection.R;
            }
            else
            {
                curColliderDir = Collidedirection.L;
            }
        }
        // Within 25 degrees of horizontal, and only when not reversed, the heading points straight
        // at the target; otherwise it points at a corner chosen by direction and by whether the
        // owner is above or below the target.
        if (!flag && angle >= 0 && angle <= 25)
        {
            moveV3 = (targetPos - ownerPos).normalized;
        }
        else if (!flag && angle >= 165 && angle <= 180)
        {
            moveV3 = (targetPos - ownerPos).normalized;
        }
        else if (ownerPos.y > targetPos.y)
        {
            if (curColliderDir == Collidedirection.L)
            {
                moveV3 = (points[3] - ownerPos).normalized;
            }
            else
            {
                moveV3 = (points[2] - ownerPos).normalized;
            }
        }
        else if (ownerPos.y < targetPos.y)
        {
            if (curColliderDir == Collidedirection.L)
            {
                moveV3 = (points[0] - ownerPos).normalized;
            }
            else
            {
                moveV3 = (points[1] - ownerPos).normalized;
            }
        }
        curCollidedirection.Value = curColliderDir;

        var avatar = Owner.GetComponent<Avatar>(); 
        role = avatar != null ? avatar.GetComponent<Role>() : null;
        if (avatar != null)
        {
            // Facing follows the direction unless a Role exists whose IsTurn is false: L leaves
            // FlipX false, R sets it.
            if (role == null || (role != null && role.IsTurn))
            {
                if ((Collidedirection)curCollidedirection.Value == Collidedirection.L)
                    avatar.skel.skeleton.FlipX = false;
                else avatar.skel.skeleton.FlipX = true;
            }
        }
    }

    /// <summary>
    /// Returns the angle of the line from p1 to p2 in degrees, positive above and negative below;
    /// p2 - p1 = (1, 1) gives 45 and (-1, 0) gives 180.
    /// </summary>
    private float GetAngle(Vector2 p1, Vector2 p2)
    {
        float z = p2.x - p1.x;
        float y = p2.y - p1.y;
        float r = Mathf.Sqrt(Mathf.Pow(z, 2f) + Mathf.Pow(y, 2f));
        float cosR = z / r;
        float rad = Mathf.Acos(cosR);
        float a = 180 / (Mathf.PI / rad);
        if (y < 0)
        {
            a = -a;
        }
        else if (y == 0 && z < 0)
        {
            a = 180;
        }
        return a;
    }
    public override void OnUpdate()
    {
        if (moveV3 == Vector3.zero)
        {
            return;
        }
        // Example: speed 10, Scale 1 and a 0.02 s frame move the owner 0.2 units along the unit
        // heading.
        Owner.transform.position = Owner.transform.position + (moveV3 * speed.Value * Scale.Value * Time.deltaTime);
        if ((Collidedirection)curCollidedirection.Value == Collidedirection.L)
        {
            if (Owner.transform.position.x <= points[0].x)
            {
                // The owner snaps to the edge x, the heading is cleared so later updates do
                // nothing, and finishEvent is sent.
                Owner.transform.position = new Vector3(points[0].x, Owner.transform.position.y);
                moveV3 = Vector3.zero;
                Fsm.Event(finishEvent);
            }
        }
        else if ((Collidedirection)curCollidedirection.Value == Collidedirection.R)
        {
            if (Owner.transform.position.x >= points[1].x)
            {
                Owner.transform.position = new Vector3(points[1].x, Owner.transform.position.y);
                moveV3 = Vector3.zero;
                Fsm.Event(finishEvent);
            }
        }
        else
        {
            moveV3 = Vector3.zero;
            Fsm.Event(finishEvent);
        }

    }
}
