/*
 * Moves the owner every frame from the Horizontal and Vertical input axes, optionally kept inside
 * the PolyNav2D walkable area.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Move")]
public class InputMove : FsmStateAction
{
    [RequiredField]
    [Tooltip("The GameObject to Move")]
    public FsmOwnerDefault gameObject;

    public FsmBool isNav;

    BattleObject battleObject;

    private GameObject go = null;

    public FsmFloat Scale = 1;

	public FsmVector2 speedScale = new FsmVector2(Vector2.one);

	private float spd = 2;

	public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (go == null)
		{
			Finish();
			return;
		}
		battleObject = go.GetComponent<BattleObject>();
		if (battleObject != null)
		{
			// Speed defaults to 2 and is replaced by the MoSpd attribute when the object has a
			// BattleObject.
			spd = battleObject.CurAttr(AttrType.MoSpd);
		}
	}

    public override void OnUpdate()
    {
		base.OnUpdate();

		Vector2 dir = new Vector2();
		dir.x = CrossPlatformInputManager.GetAxis("Horizontal");
		dir.y = CrossPlatformInputManager.GetAxis("Vertical");

		if (dir != Vector2.zero)
		{
			dir.x = dir.x * speedScale.Value.x;
			dir.y = dir.y * speedScale.Value.y;
			Vector2 pos = go.transform.position;
			// Each axis is scaled by speedScale; MoSpd 3, full right input, Scale 1 and a 0.02 s
			// frame move 0.06 units.
			Vector2 target = pos + dir * spd * Scale.Value * Time.deltaTime;
            if (isNav.Value)
            {
                PolyNav2D _polyNav2D = PolyNav2D.current;
                // With isNav set, a step landing outside the navigable area is replaced by a
                // closer edge point from the current PolyNav2D.
                if (_polyNav2D != null && !_polyNav2D.PointIsValid(target))
                {
                    target = _polyNav2D.GetCloserEdgePoint(pos, target);

                    
                }
            }
			
			go.transform.position = target;
		}
	}
}
