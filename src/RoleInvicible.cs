/*
 * Sets a role's invincibility, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Role")]
public class RoleInvicible : ComponentAction<Role>
{
    [RequiredField]
    [CheckForComponent(typeof(Role))]
    public FsmOwnerDefault gameObject;

    public FsmBool m_Invicible;

    public FsmFloat delay;
    
    public override void OnEnter()
    {
        var _go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(_go))
        {
            Finish();
            Debug.LogError("role 参数错误");
            return;
        }

        // A positive delay calls ShowInvicible with that delay and does not apply m_Invicible. A
        // delay of 0 or less sets isInvicible to m_Invicible directly.
        if(delay.Value > 0)
        {
            role.ShowInvicible(delay.Value);
        }
        else
        {
            role.isInvicible = m_Invicible.Value;
        }

        Finish();
    }
}
