/*
 * Resolves the Role on the target, calls Deads on it and finishes; without a valid Role it
 * finishes without calling anything.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Role")]
public class RoleDead : ComponentAction<Role>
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

        role.Deads();

        Finish();
    }
}
