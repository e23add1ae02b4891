/*
 * Sets the target's Villager.FsmControl to show, which defaults to true, then finishes; objects
 * without a Villager are left unchanged.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Role")]
public class VillagerShow : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    public FsmBool show = true;

    public override void OnEnter()
    {
        var _go = Fsm.GetOwnerDefaultTarget(gameObject);
        var _vil = _go.GetComponent<Villager>();
        if (_vil)
        {
            _vil.FsmControl = show.Value;
        }

        Finish();
        
    }
}
