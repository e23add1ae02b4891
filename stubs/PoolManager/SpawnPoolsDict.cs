// Stand-in for PoolManager's SpawnPoolsDict (the registry of pools by name, PoolManager.Pools); own code written from the game's calls.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>Pools by name. Emptied by EngineLoop.Reset.</summary>
    public class SpawnPoolsDict : IEnumerable<KeyValuePair<string, SpawnPool>>
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
        private bool hooked;

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(key, out pool))
                {
                    throw new KeyNotFoundException("A pool named \"" + key + "\" is not in PoolManager.Pools.");
                }
                return pool;
            }
        }

        /// <summary>Creates a GameObject "{poolName}Pool" carrying a new SpawnPool, registered under poolName.</summary>
        public SpawnPool Create(string poolName)
        {
            GameObject owner = new GameObject(poolName + "Pool");
            SpawnPool pool = owner.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            Add(pool);
            return pool;
        }

        public bool ContainsKey(string poolName)
        {
            return pools.ContainsKey(poolName);
        }

        public bool TryGetValue(string poolName, out SpawnPool spawnPool)
        {
            return pools.TryGetValue(poolName, out spawnPool);
        }

        /// <summary>Removes the pool and destroys its GameObject (with the instances under it).</summary>
        public bool Destroy(string poolName)
        {
            SpawnPool pool;
            if (!pools.TryGetValue(poolName, out pool))
            {
                return false;
            }
            pools.Remove(poolName);
            if (pool != null)
            {
                Object.Destroy(pool.gameObject);
            }
            return true;
        }

        internal void Add(SpawnPool pool)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnReset += Clear;
            }
            // A pool with an empty name, or a name that is already registered, is skipped here
            // without any message. PoolManager's SpawnPoolsDict logs an error when a pool with a
            // duplicate name is added.
            if (!string.IsNullOrEmpty(pool.poolName) && !pools.ContainsKey(pool.poolName))
            {
                pools.Add(pool.poolName, pool);
            }
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool known;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out known) && ReferenceEquals(known, pool))
            {
                pools.Remove(pool.poolName);
            }
        }

        private void Clear()
        {
            pools.Clear();
            hooked = false;
            EngineLoop.OnReset -= Clear;
        }

        public IEnumerator<KeyValuePair<string, SpawnPool>> GetEnumerator()
        {
            return pools.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
