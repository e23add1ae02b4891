/*
 * Hands the target Monster's dropId to ItemCollect.AddDrop with the object's position as both
 * position arguments; no target, no Monster or dropId 0 does nothing, and Finish is not called.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

[ActionCategory("MyAction")]
public class DoDropItem : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go != null)
        {
            var monster = go.GetComponent<Monster>();
            if (monster != null && monster.dropId != 0)
            {
                ItemCollect.AddDrop(monster.dropId, go.transform.position, go.transform.position, true);
            }
        }
    }
}
