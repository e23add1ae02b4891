/*
 * Moves the owner's transform by the avatar's deltaPosition each time the avatar raises
 * onAvatarMove. When isNav is set, the result goes through GameUtils.toScenePosRational first.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Avatar")]
public class AvatarMove : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    public FsmBool isNav;

    [Tooltip("有时候只想订阅，不想移动.")]
    public FsmBool isMove;

    Vector3 allPos;

    public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }

        avatar.onAvatarMove += OnAvatarMove;
    }

    public override void OnExit()
    {
        base.OnExit();
        avatar.onAvatarMove -= OnAvatarMove;
    }

    void OnAvatarMove()
    {
        // With isMove false the action stays subscribed but leaves the transform alone.
        if (!isMove.Value) return;
        if (avatar.deltaPosition == Vector3.zero) return;

        Vector3 prevPos = Owner.transform.position;
        Vector3 newPos = prevPos + avatar.deltaPosition;
        if (isNav.Value)
        {
            bool canSet;
            // canSet is not read, so the returned position is used either way.
            newPos = GameUtils.toScenePosRational(newPos, out canSet);
        }
        Owner.transform.position = newPos;
    }
}
