using UnityEngine;

namespace PathologicalGames
{

    /// <summary>
    /// This class manages your spawn pools. If you change SpawnPool settings attached
    /// to a gameobject at runtime, you will have to change this call to reflect those changes
    /// using poolManager.Add(spawnPool). If you destroy a pool's gameObject, you must call
    /// poolManager.Remove(spawnPool) from c# code.
    /// </summary>
    public static class PoolManager
    {
        /// <summary>
        /// One process-wide registry; the reference is fixed but pools are added and removed
        /// through it.
        /// </summary>
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>
    /// This static class exists to faciliate the changing between 1 and 0 layers
    /// for disabled/enabled pools.
    /// </summary>
    public static class PoolManagerUtils
    {
        /// <summary>
        /// Thin wrappers over GameObject.SetActive and activeInHierarchy; internal, so only this
        /// assembly calls them.
        /// </summary>
        internal static void SetActive(GameObject obj, bool state)
        { obj.SetActive(state); }
        internal static bool activeInHierarchy(GameObject obj)
        { return obj.activeInHierarchy; }
    }
}
