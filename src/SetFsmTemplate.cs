/*
 * Adds a new PlayMakerFSM component to the target, names it tempName and gives it the chosen
 * template.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction")]
public class SetFsmTemplate : FsmStateAction
{

    [RequiredField]
    public FsmOwnerDefault target;

    public FsmTemplate template;

    public FsmString tempName;

    public override void OnEnter()
    {
        base.OnEnter();

        var owner = Fsm.GetOwnerDefaultTarget(target);
        if(owner == null)
        {
            Finish();
            return;
        }
        // Each entry adds another component, and the action does not finish on success.
        var fsm = owner.AddComponent<PlayMakerFSM>();
        fsm.FsmName = tempName.Value;
        fsm.SetFsmTemplate(template);
    }
}
