/*
 * Shows a line of text on the target for a duration through Role.Talk, and through Npc.Dialogue if
 * the object has an Npc; both run when both components exist. Offset_px is a plain field set in
 * the editor, not bound to an FSM variable.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Role")]
public class RoleTalk : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    public FsmFloat duration;

    public FsmString content;

    public Vector2 Offset_px;

    public override void OnEnter()
    {
        var _go = Fsm.GetOwnerDefaultTarget(gameObject);
        var _role = _go.GetComponent<Role>();
        if (_role)
        {
            _role.Talk(content.Value, duration.Value, Offset_px);
        }
        var _npc = _go.GetComponent<Npc>();
        if (_npc)
        {
            _npc.Dialogue(content.Value, duration.Value, Offset_px);
        }

        Finish();
        
    }
}
