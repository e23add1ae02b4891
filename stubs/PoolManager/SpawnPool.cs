// Stand-in for PoolManager's SpawnPool, PrefabPool and PrefabsDict (spawn by instantiating or reusing, despawn by deactivating); own code written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// A pool: one PrefabPool per prefab name. Spawned and despawned instances live under the pool's
    /// GameObject (group); despawned ones are inactive and are reused by the next Spawn of their prefab.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        /// <summary>Options list as the inspector holds it; CreatePrefabPool is what makes a prefab spawnable.</summary>
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        public PrefabsDict prefabs = new PrefabsDict();
        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        private bool _dontDestroyOnLoad;

        public Transform group { get { return transform; } }

        public bool dontDestroyOnLoad
        {
            get { return _dontDestroyOnLoad; }
            set
            {
                _dontDestroyOnLoad = value;
                if (value)
                {
                    DontDestroyOnLoad(gameObject);
                }
            }
        }

        public void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = gameObject.name.EndsWith("Pool") ? gameObject.name.Substring(0, gameObject.name.Length - 4) : gameObject.name;
            }
            PoolManager.Pools.Add(this);
        }

        public void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            string name = prefabPool.prefab.name;
            if (prefabs.ContainsKey(name))
            {
                return;
            }
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
            prefabs.Add(name, prefabPool.prefab);
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = prefabPool.SpawnNew(prefabPool.prefab.position, prefabPool.prefab.rotation);
                if (inst != null)
                {
                    Despawn(inst);
                }
            }
        }

        /// <summary>A despawned instance of the prefab, else a new copy of it, placed, under the group and active; null if the prefab is unknown or gone.</summary>
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            PrefabPool prefabPool = Find(prefabName);
            if (prefabPool == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
                return null;
            }
            prefabPool.despawned.RemoveAll(t => t == null);
            Transform inst;
            if (prefabPool.despawned.Count > 0)
            {
                inst = prefabPool.despawned[0];
                prefabPool.despawned.RemoveAt(0);
                prefabPool.spawned.Add(inst);
                inst.SetParent(group);
                inst.position = pos;
                inst.rotation = rot;
            }
            else
            {
                inst = prefabPool.SpawnNew(pos, rot);
                if (inst == null)
                {
                    return null;
                }
            }
            // Only the GameObject is activated here; PoolManager's SpawnPool also sends the
            // OnSpawned message to a spawned instance, which this stub never does.
            PoolManagerUtils.SetActive(inst.gameObject, true);
            return inst;
        }

        /// <summary>Deactivates the instance and keeps it for reuse; false if this pool does not hold it.</summary>
        public bool Despawn(Transform instance)
        {
            foreach (PrefabPool prefabPool in prefabPools)
            {
                if (prefabPool.despawned.Contains(instance))
                {
                    return true;
                }
                if (prefabPool.spawned.Remove(instance))
                {
                    prefabPool.despawned.Add(instance);
                    // The instance is only deactivated and reparented; PoolManager's SpawnPool
                    // also sends it the OnDespawned message, which this stub never does.
                    PoolManagerUtils.SetActive(instance.gameObject, false);
                    instance.SetParent(group);
                    return true;
                }
            }
            return false;
        }

        public void DespawnAll()
        {
            foreach (PrefabPool prefabPool in prefabPools)
            {
                foreach (Transform inst in prefabPool.spawned.ToArray())
                {
                    if (inst == null)
                    {
                        prefabPool.spawned.Remove(inst);
                    }
                    else
                    {
                        Despawn(inst);
                    }
                }
            }
        }

        public bool IsSpawned(Transform instance)
        {
            foreach (PrefabPool prefabPool in prefabPools)
            {
                if (prefabPool.spawned.Contains(instance))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Takes an existing instance into the pool as spawned from prefabName (PreRuntimePoolItem).</summary>
        internal bool Add(Transform instance, string prefabName, bool despawn, bool parent)
        {
            PrefabPool prefabPool = Find(prefabName);
            if (prefabPool == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
                return false;
            }
            if (!prefabPool.spawned.Contains(instance))
            {
                prefabPool.spawned.Add(instance);
            }
            if (parent)
            {
                instance.SetParent(group);
            }
            if (despawn)
            {
                Despawn(instance);
            }
            return true;
        }

        private PrefabPool Find(string prefabName)
        {
            foreach (PrefabPool prefabPool in prefabPools)
            {
                if (prefabPool.prefab != null && prefabPool.prefab.name == prefabName)
                {
                    return prefabPool;
                }
            }
            return null;
        }
    }

    /// <summary>One prefab's instances and options (limits and culling are held, not applied).</summary>
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool limitInstances;
        public bool limitFIFO;
        public bool cullDespawned;
        public int cullAbove = 50;
        public int cullDelay = 60;
        public int cullMaxPerPass = 5;
        public SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        private int made;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal Transform SpawnNew(Vector3 pos, Quaternion rot)
        {
            if (prefab == null)
            {
                return null;
            }
            Transform inst = Object.Instantiate(prefab, pos, rot);
            made++;
            inst.name += made.ToString("#000");
            inst.SetParent(spawnPool.group);
            spawned.Add(inst);
            return inst;
        }
    }

    /// <summary>Prefabs of a pool by name.</summary>
    public class PrefabsDict
    {
        private readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        public bool ContainsKey(string prefabName)
        {
            return prefabs.ContainsKey(prefabName);
        }

        internal void Add(string prefabName, Transform prefab)
        {
            prefabs[prefabName] = prefab;
        }
    }
}
