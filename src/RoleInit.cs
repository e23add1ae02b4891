/*
 * Resolves the Role on the target and calls Init on it.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Role")]
public class RoleInit : ComponentAction<Role>
{
    [RequiredField]
    [CheckForComponent(typeof(Role))]
    public FsmOwnerDefault gameObject;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject _go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(_go))
        {
            Finish();
            return;
        }

        // There is no Finish on success, so the action stays active until its state is left.
        role.Init();
    }
}
