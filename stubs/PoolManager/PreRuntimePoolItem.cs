// Stand-in for PoolManager's PreRuntimePoolItem as this game modified it (Init() instead of Start); own code written from the game's calls.
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>Marks an already existing instance as spawned from prefabName in the pool poolName.</summary>
    public class PreRuntimePoolItem : MonoBehaviour
    {
        public string poolName = "";
        public string prefabName = "";
        public bool despawnOnStart = true;
        public bool doNotReparent;

        public void Init()
        {
            SpawnPool pool;
            if (!PoolManager.Pools.TryGetValue(poolName, out pool))
            {
                Debug.LogError("PreRuntimePoolItem on " + name + ": no pool named " + poolName);
                return;
            }
            pool.Add(transform, prefabName, despawnOnStart, !doNotReparent);
        }
    }
}
