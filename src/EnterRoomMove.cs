/*
 * Walks the owner a short distance into the room from the door it entered by, then sends the
 * global PlayerActivation event, fires IsTrueEvent and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Move")]
public class EnterRoomMove : FsmStateAction
{
    [RequiredField]
    [Tooltip("The GameObject to Move")]
    public FsmOwnerDefault gameObject;

    public FsmBool isNav;

    private GameObject go;

    private Vector2 targetPos;

    public FsmEvent IsTrueEvent;

    public FsmFloat speed = 1.3f;

    public FsmFloat moveDelta = 2f;

    public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null)
        {
            Finish();
            return;
        }
        MapDir dir = GameUtils.GetModule<RoomManager>().CurRoomEnterDoor;
        // The point lies moveDelta units from the start, away from the entry door: entering by the
        // Up door moves down, by Left moves right, and so on.
        switch (dir)
        {
            case MapDir.Up:
                targetPos = new Vector2(go.transform.position.x, go.transform.position.y - moveDelta.Value);
                break;

            case MapDir.Left:
                targetPos = new Vector2(go.transform.position.x + moveDelta.Value, go.transform.position.y);
                break;

            case MapDir.Down:
                targetPos = new Vector2(go.transform.position.x, go.transform.position.y + moveDelta.Value);
                break;

            case MapDir.Right:
                targetPos = new Vector2(go.transform.position.x - moveDelta.Value, go.transform.position.y);
                break;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        go.transform.position = Vector3.MoveTowards(go.transform.position, targetPos, speed.Value * Time.deltaTime);
        // MoveTowards covers speed units per second; with the defaults 1.3 and 2 the owner comes
        // within 0.2 of the point after about 1.8 / 1.3 ≈ 1.4 seconds.
        if (Vector3.Distance(go.transform.position, targetPos) <= 0.2f)
        {
            vp_GlobalEvent.Send("PlayerActivation");
            Fsm.Event(IsTrueEvent);
            Finish();
        }
    }
}
