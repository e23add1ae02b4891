/*
 * Removes the target object, despawning it into the Prefab pool when that pool exists, holds a
 * prefab under the name MathTool.RemoveCloneString gives for the object, and reports it spawned;
 * in every other case the object is destroyed. The action always finishes in the same frame.
 */
using HutongGames.PlayMaker;
using PathologicalGames;
using UnityEngine;

[ActionCategory("MyAction/SpawnPool")]
public class GameObjectDespawn : FsmStateAction
{
    public FsmOwnerDefault despawnObj;

    public override void OnEnter()
    {
        var obj = Fsm.GetOwnerDefaultTarget(despawnObj);
        if (obj == null)
        {
            Finish();
            return;
        }

        SpawnPool sp = null;
        if(PoolManager.Pools.TryGetValue(GameUtils.GetPoolName(PoolType.Prefab),out sp))
        {
            if (sp != null && sp.prefabs.ContainsKey(MathTool.RemoveCloneString(obj.name)) && sp.IsSpawned(obj.transform))
            {
                sp.Despawn(obj.transform);
            }
            else
            {
                GameObject.Destroy(obj);
            }
        }
        else
        {
            GameObject.Destroy(obj);
        }

        Finish();
    }
}
