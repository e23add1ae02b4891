/*
 * Tests buff signs on the target role's battle object and sends events from the result, once on
 * entry or every frame when isUpdate is set. With PalsyEvent unset, it sends NoEvent only while
 * none of the four control signs is present. Otherwise the event's name picks the single sign to
 * test, and it sends PalsyEvent if that sign is present or NoEvent if not.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction")]
public class UpdateBattleStatus : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;
    private BattleObject battleObject;
    private Role role;
	public FsmEvent PalsyEvent;
	public FsmEvent NoEvent;
	public bool isUpdate;

	public override void Awake()
    {
        // Caches the Role once, and OnEnter tries again if none was found here.
        role = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Role>();
        if (role == null)
        {
            Finish();
        }
    }
    public override void OnEnter()
    {
        if (role == null)
        {
            role = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Role>();
        }
        // Without a battle object no check runs and the action finishes.
        if (role.battleObj == null)
        {
            Finish();
            return;
        }
		Call();
		// When isUpdate is set, the action stays active and OnUpdate repeats the check every
		// frame.
		if (!isUpdate)
		{
			Finish();
		}
    }

	public override void OnUpdate()
	{
		Call();
	}

	private void Call() {
		// The default stays in place when PalsyEvent's name matches none of the cases below.
		BuffSignType _type = BuffSignType.YourDaddy;
		if (PalsyEvent == null)
		{
			// Palsy, Frozen, Fixed and LossIQ are combined into one flag value for a single
			// HasSign query.
			_type = BuffSignType.Palsy | BuffSignType.Frozen | BuffSignType.Fixed | BuffSignType.LossIQ;
			if (role.battleObj.HasSign(_type))
			{
				return;
			}
			Fsm.Event(NoEvent);
		}
		else
		{
			switch (PalsyEvent.Name)
			{
				case "Palsy":
					_type = BuffSignType.Palsy;
					break;
				case "Frozen":
					_type = BuffSignType.Frozen;
					break;
				case "Fixed":
					_type = BuffSignType.Fixed;
					break;
				case "LossIQ":
					_type = BuffSignType.LossIQ;
					break;
				case "RefuseUseItem":
					_type = BuffSignType.RefuseUseItem;
					break;
			}
			bool status = role.battleObj.HasSign(_type);
			if (status)
			{
				Fsm.Event(PalsyEvent);
			}
			else
			{
				Fsm.Event(NoEvent);
			}
		}
	}

    public override void OnExit()
    {
        base.OnExit();
    }
}
