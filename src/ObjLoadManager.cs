/*
 * Spawns game objects from asset bundles or Resources, routing them through PathologicalGames
 * spawn pools when a pool type applies. LoadObj by name takes the pool type from the caller or
 * from the PoolPrefabs table, and spawns from an existing pool entry when one is there. Otherwise
 * it loads from the bundle and, for pooled types, registers the loaded object as a new pool
 * prefab. DestroyObj resolves the pool type the same way to decide between despawning and
 * destroying. Name-keyed caches hold the assets loaded from Resources and from the UI, skin and
 * buff effect bundles, so each is loaded once and then instantiated on every call.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public static class ObjLoadManager
{
    /// <summary>
    /// Caches Resources.Load results by path; DeleteLoadUiEff leaves this cache untouched.
    /// </summary>
    static Dictionary<string, GameObject> LoadDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// 加载资源对象 按池子类型放入对象池
    /// </summary>
    /// <param name="objName"></param>
    /// <param name="pos"></param>
    /// <param name="parent"></param>
    /// <param name="bundleName"></param>
    /// <param name="poolType">通过监视模型的名称 在csv表里找到后如果没有设置池子类型 那么就需要带入一个池子类型
    /// </param>
    /// <returns></returns>
    public static GameObject LoadObj(string objName, Vector3 pos, Transform parent=null, string bundleName = "releaseobjs", PoolType poolType = PoolType.Null)
    {
        //如果没有指定池子类型 那么从表里面找 找到在设定是否为true
        bool addIntoPool = true;
        // An explicit pool type wins; the table is consulted only when the caller passes Null, and
        // a table value that maps to Null still means no pooling.
        if (poolType == PoolType.Null && CSV.PoolPrefabs.Instance().Datadic.ContainsKey(objName))
        {
            poolType = (PoolType)ObscuredTool.toEnum<PoolType>(CSV.PoolPrefabs.getline(objName).pool);
            addIntoPool = true;
        }

        GameObject obj;
        if (poolType == PoolType.Null) //判断是否进对象池
        {
            addIntoPool = false;
            obj = CreateObjWithPoolOption(objName, pos, bundleName, parent, poolType,addIntoPool);
        }
        else //加入对象池
        {
            string poolName = GameUtils.GetPoolName(poolType);
            SpawnPool curPool;
            // There are three outcomes here. If the pool has this prefab, it is spawned at pos
            // with no rotation. If the pool exists without it, the object is loaded and added as a
            // new prefab. If the pool is missing, it is created first.
            if (PoolManager.Pools.TryGetValue(poolName, out curPool))
            {
                if (curPool.prefabs.ContainsKey(objName))
                {
                    Transform objTrans = curPool.Spawn(objName, pos, Quaternion.identity);

                    // A null result from Spawn causes the whole pool to be destroyed and rebuilt,
                    // after which the object is loaded fresh and registered as a prefab again.
                    if (objTrans)
                        obj = objTrans.gameObject;
                    else
                    {
                        debug.log("出错了,删掉这个池子,然后在创建他");
                        GameUtils.DestroyPool(poolName);
                        GameUtils.CreatePool(poolName);
                        obj = CreateObjWithPoolOption(objName, pos, bundleName, parent, poolType, addIntoPool);

                    }
                }else
                    obj = CreateObjWithPoolOption(objName, pos, bundleName, parent, poolType, addIntoPool);
            }
            else //创建该类型的对象池
            {
                GameUtils.CreatePool(poolName);
                obj = CreateObjWithPoolOption(objName, pos, bundleName, parent, poolType, addIntoPool);
            }
        }
        GameUtils.ParticleSystemPlay(obj);
        return obj;
    }

    private static GameObject CreateObjWithPoolOption(string objName, Vector3 pos, string objBundleName, Transform parent, PoolType poolType, bool addIntoPool)
    {
        // Logs and returns null when the bundle yields nothing, and LoadObj then hands that null
        // back.
        GameObject obj = AssetBundleMgr.LoadAssetBundleObj<GameObject>(objBundleName, objName);
        if (!obj)
        {
            debug.log("加载的 " + objName + " 对象无效!!");
            return null;
        }

        // A pooled object is registered with the culling settings for its type and given a
        // PreRuntimePoolItem that names its pool and prefab; parent is applied only in the
        // unpooled branch.
        if (poolType != PoolType.Null && addIntoPool)
        {
            string poolName = GameUtils.GetPoolName(poolType);
            if (PoolManager.Pools.ContainsKey(poolName))
            {
                PoolOption option = GetAddIntoPoolOption(poolType);
                obj.name = MathTool.RemoveCloneString(obj.name);
                GameUtils.AddPrefabIntoPool(obj.transform, poolName, 0, option.CullAbove, option.CullDelay);
                var poolItem= UnGfx.GetSafeComponent<PreRuntimePoolItem>(obj);
                poolItem.poolName = poolName;
                poolItem.prefabName = obj.name;
                poolItem.despawnOnStart = false;
                poolItem.Init(); 
            }
        }
        else if (parent != null)
            obj.transform.parent = parent;
        // pos is applied as a local position, so it is relative to parent whenever a parent was
        // set.
        obj.transform.localPosition = pos;

        return obj;
    }


    /// <summary>
    /// 加载对象 读取资源路径
    /// </summary>
    /// <param name="ResourcesPath"></param>
    /// <returns></returns>
    public static GameObject LoadObj(string ResourcesPath) {
        GameObject obj = null;
        if (LoadDic.ContainsKey(ResourcesPath)) {
            obj = LoadDic[ResourcesPath];
        }
        else {
            // A path that loads nothing is cached as null as well, and it is not retried on later
            // calls.
            obj = Resources.Load(ResourcesPath) as GameObject;
            LoadDic.Add(ResourcesPath, obj);
        }
        GameObject gameObject = MonoBehaviour.Instantiate(obj);
        return gameObject;
    }

    public static GameObject LoadObj(GameObject obj) {
        GameObject gameObject = MonoBehaviour.Instantiate(obj);
        return gameObject;
    }

    /// <summary>
    /// 卸载对象
    /// </summary>
    /// <param name="obj"></param>
    public static void DestroyObj(GameObject obj,PoolType poolType = PoolType.Null)
    {
        string objName = obj.name;
        // The stripped name is what the table lookup and the pool prefab check below use, matching
        // the name stored when the prefab was added to the pool.
        objName = MathTool.RemoveCloneString(objName);
        if (poolType == PoolType.Null && CSV.PoolPrefabs.Instance().Datadic.ContainsKey(objName))
        {
            poolType = (PoolType)ObscuredTool.toEnum<PoolType>(CSV.PoolPrefabs.getline(objName).pool);
        }
        if (poolType == PoolType.Null)
        {
            GameObject.Destroy(obj);
            return;
        }
        else
        {
            SpawnPool curPool;
            string poolName = GameUtils.GetPoolName(poolType);
            if (PoolManager.Pools.TryGetValue(poolName, out curPool))
            {
                if (curPool.prefabs.ContainsKey(objName))
                {
                    // Despawn returning false means the pool did not take the instance, so it is
                    // destroyed instead.
                    bool flag= curPool.Despawn(obj.transform);
                    if(!flag)
                        GameObject.Destroy(obj);
                }
                else
                    GameObject.Destroy(obj);
            }
            else
                GameObject.Destroy(obj);

        }
       
    }
    public struct PoolOption
    {
        public int CullAbove;
        public int CullDelay;

        public PoolOption(int _cullAbove, int _cullDelay)
        {
            this.CullAbove = _cullAbove;
            this.CullDelay = _cullDelay;

        }
    }

    /// <summary>
    /// Cull settings per pool type; for example, Monster pools use (4, 20), while Prefab, Null and
    /// any unlisted type fall back to (1, 5).
    /// </summary>
    public static PoolOption GetAddIntoPoolOption(PoolType _type)
    {
        switch (_type)
        {
            case PoolType.Null:
                return new PoolOption(1, 5);
            case PoolType.Prefab:
                return new PoolOption(1, 5);
            case PoolType.Monster:
                return new PoolOption(4, 20);
            case PoolType.Release:
                return new PoolOption(4, 10);
            case PoolType.UI:
                return new PoolOption(5, 10);
            default:
                return new PoolOption(1, 5);
        }
    }

    static Dictionary<string, GameObject> LoadUiEffDic = new Dictionary<string, GameObject>();
    public static GameObject LoadUiEff(string name) {
        GameObject g;
        // The cached value is the bundle asset itself, and each call returns a new instance of it.
        if (LoadUiEffDic.TryGetValue(name, out g)) {

        }
        else {
            g = AssetBundleMgr.LoadAssetBundle<GameObject>("fguieffects", name);
            LoadUiEffDic.Add(name, g);
        }
        GameObject obj = MonoBehaviour.Instantiate(g) as GameObject;
        return obj;
    }

    //换场景加载层清除副本不再，不然特效加载不出来
    public static void DeleteLoadUiEff() {
        // Only the three effect caches are dropped, so the next load of each name goes back to its
        // bundle.
        LoadUiEffDic.Clear();
        LoadBuffEffDic.Clear();
        LoadSkinEffDic.Clear();
    }

    static Dictionary<string, GameObject> LoadSkinEffDic = new Dictionary<string, GameObject>();
    public static GameObject LoadSkinEff(string name) {
        // "-1" means no skin effect and returns null without touching the bundle or the cache.
        if (name == "-1") {
            return null;
        }
        GameObject g;
        if (LoadSkinEffDic.TryGetValue(name, out g))
        {

        }
        else
        {
            g = AssetBundleMgr.LoadAssetBundle<GameObject>("skineffects",name);
            LoadSkinEffDic.Add(name, g);
        }
        GameObject obj = MonoBehaviour.Instantiate(g) as GameObject;
        return obj;
    }

    ///加载buff特效
    static Dictionary<string, GameObject> LoadBuffEffDic = new Dictionary<string, GameObject>();
    public static GameObject LoadBuffEff(string name)
    {
       
        GameObject g;
        if (LoadBuffEffDic.TryGetValue(name, out g))
        {

        }
        else
        {
            g = AssetBundleMgr.LoadAssetBundle<GameObject>("buffs", name);
            LoadBuffEffDic.Add(name, g);
        }
        GameObject obj = MonoBehaviour.Instantiate(g) as GameObject;
        return obj;
    }
}
