/*
 * Sends the SendEvent entry paired with the first GetTypes sign that the owner Role's battle
 * object has, or NoEvent when none match; with isUpdate the check repeats every frame, otherwise
 * the action finishes after one check. A missing Role or battle object finishes without any event.
 */
using HutongGames.PlayMaker;

/// <summary>
/// 检测Buff状态
/// </summary>
[Tooltip("检测Buff状态")]
[ActionCategory("MyAction")]
public class GetBattleBuffSignStatus : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;
    private Role role;

    [ObjectType(typeof(BuffSignType))]
    public FsmEnum[] GetTypes;
    /// <summary>
    /// 和 GetTypes 是对应关系
    /// </summary>
    public FsmEvent[] SendEvent;

    public FsmEvent NoEvent;

    public bool isUpdate;

    public override void Awake()
    {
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

        if (role == null || role.battleObj == null)
        {
            Finish();
            return;
        }

        Call();

        if (!isUpdate)
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        if (isUpdate)
        {
            Call();
        }
    }

    private void Call()
    {
        bool bHave = false;

        for (int i = 0; i < GetTypes.Length; i++)
        {
            var type = (BuffSignType)GetTypes[i].Value;
            bHave = role.battleObj.HasSign(type);
            // Example: GetTypes [A, B] with SendEvent [eA] and only B present sends NoEvent, since
            // a matching sign without a paired event is passed over.
            if (bHave && SendEvent.Length > i && SendEvent[i] != null)
            {
                Fsm.Event(SendEvent[i]);
                return;
            }
        }

        Fsm.Event(NoEvent);
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
