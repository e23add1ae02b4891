/*
 * Loads and caches Unity AssetBundles by name, keeping one GameAssetBundle per normalized name in
 * _ASSET_MAP and reading dependencies from the main manifest that the static constructor loads
 * once. Every public entry first passes the name through GetAssetBundleName, so "hero" and
 * "hero.u3d" share one map entry. Synchronous loads pull in all dependencies with LoadFromFile
 * before the bundle itself. LoadAssetBundleAsync instead registers entries first, starts
 * LoadFromFileAsync requests in GetAssetBundleAsync, and fills the entries in SetAssetBundle when
 * they finish. Callers asking for an entry that is still loading get its Subject, which
 * GameAssetBundle.SetAssetBundle fires, and Unload removes the entry so the next load starts
 * fresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public static class AssetBundleMgr
{
    /// <summary>
    /// Unload skips names listed here; the list is empty, so any name can be unloaded.
    /// </summary>
    private static readonly string[] CommonAssetBundleList = { };

    /// <summary>
    /// Keyed by the suffixed name from GetAssetBundleName. An entry exists from the moment a load
    /// begins, and its loadEnd tells a finished load from one still in flight.
    /// </summary>
    private static readonly Dictionary<string, GameAssetBundle> _ASSET_MAP = new Dictionary<string, GameAssetBundle>();
    private static readonly AssetBundleManifest mainfest;
    /// <summary>
    /// IsExistsAssetBundle treats a manifest hash equal to this value as a bundle the manifest does
    /// not list.
    /// </summary>
    private static readonly Hash128 DefaulHash = new Hash128(0, 0, 0, 0);
    /// <summary>
    /// GetAssetBundleName appends this to names that contain no dot.
    /// </summary>
    private static readonly string Suffix = ".u3d";

    /// <summary>
    /// Runs before the first use of any member. If it throws, the type stays unusable and every
    /// later call fails with TypeInitializationException. The manifest bundle is unloaded with
    /// false, so the AssetBundleManifest object already read from it stays valid for later
    /// dependency and hash lookups.
    /// </summary>
    static AssetBundleMgr()
    {
        string path = PathTools.GetAssetPath(PathTools.BULD_PATH);
        var bundle = AssetBundle.LoadFromFile(path);
        if (bundle == null)
            throw new Exception("资源主索引加载失败！！！！！" + path);
        // 加载主索引
        mainfest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        if (mainfest == null)
        {
            Debug.LogError("找不到资源的配置文件");
            throw new Exception("资源主索引 AssetBundleManifest 加载失败");
        }

        Debug.Log("加载主Manifest成功");
        bundle.Unload(false);
    }

    /// <summary>
    /// 卸载某个AssetBundle 如果 unloadAllLoadedObjects 为false 会卸载AB 但是加载出来的Obj 不会
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <param name="unloadAllLoadedObjects"></param>
    public static void Unload(string assetBundleName, bool unloadAllLoadedObjects = true)
    {
        // The check runs before normalization, so a name in CommonAssetBundleList must match the
        // name exactly as the caller passes it.
        if (Array.IndexOf(CommonAssetBundleList, assetBundleName) == -1)
        {
            assetBundleName = GetAssetBundleName(assetBundleName);
            GameAssetBundle gameAssetBundle;
            if (_ASSET_MAP.TryGetValue(assetBundleName, out gameAssetBundle))
            {
                // Removing the entry first means a later LoadAssetBundle or LoadAssetBundleAsync
                // for this name creates a new entry and reads the file again.
                _ASSET_MAP.Remove(assetBundleName);
                // An async load still in flight has a null AssetBundle; its entry is removed and
                // its waiters get it without a bundle now. The request that later completes finds
                // the name gone from the map and unloads what it loaded.
                if (gameAssetBundle.AssetBundle)
                {
                    // With true, objects already loaded from the bundle are destroyed too; with
                    // false they survive but lose their link to the bundle.
                    gameAssetBundle.AssetBundle.Unload(unloadAllLoadedObjects);
                }
                else if (!gameAssetBundle.loadEnd)
                {
                    gameAssetBundle.SetAssetBundle(null);
                }
            }
        }
    }

    /// <summary>
    /// Unloads each name in array order with the same flag; a null array throws when its Length is
    /// read.
    /// </summary>
    public static void Unload(string[] assetBundleNameList, bool unloadAllLoadedObjects = true)
    {
        for (int i = 0; i < assetBundleNameList.Length; i++)
        {
            Unload(assetBundleNameList[i], unloadAllLoadedObjects);
        }
    }


    /// <summary>
    /// 加载某个AssetBundle
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns></returns>
    public static GameAssetBundle LoadAssetBundle(string assetBundleName)
    {
        GameAssetBundle gameAssetBundle = null;
        assetBundleName = GetAssetBundleName(assetBundleName);
        if (!IsExistsAssetBundle(assetBundleName))
        {
            throw new Exception("资源加载错误，资源不存在" + assetBundleName);
        }

        // Only a name not yet in the map is loaded here; a cached entry is returned as is once it
        // passes the loadEnd check below.
        if (!_ASSET_MAP.TryGetValue(assetBundleName, out gameAssetBundle))
        {
            gameAssetBundle = new GameAssetBundle(assetBundleName);
            if (mainfest != null)
            {
                // GetAllDependencies returns the full dependency chain. Each dependency is loaded
                // synchronously before the bundle itself, so references into it resolve when this
                // bundle's assets load. Dependencies already in the map are reused.
                var dependencies = mainfest.GetAllDependencies(assetBundleName);
                for (int i = 0, length = dependencies.Length; i < length; i++)
                {
                    var dependName = GetAssetBundleName(dependencies[i]);
                    GameAssetBundle dependAsset = null;
                    if (!_ASSET_MAP.TryGetValue(dependName, out dependAsset))
                    {
                        dependAsset = new GameAssetBundle(dependName);
                        dependAsset.LoadAssetBundle(PathTools.GetAssetPath(dependName));
                        _ASSET_MAP.Add(dependName, dependAsset);
                    }
                    else if (dependAsset.loadEnd == false)
                    {
                        // Dependencies added to the map before this throw stay loaded and
                        // registered.
                        throw new Exception("资源加载错误，资源正在异步加载" + dependName);
                    }
                }
            }

            gameAssetBundle.LoadAssetBundle(PathTools.GetAssetPath(assetBundleName));
            _ASSET_MAP.Add(assetBundleName, gameAssetBundle);
        }

        // An entry that LoadAssetBundleAsync created and has not finished cannot be returned
        // synchronously, so this throws instead of waiting.
        if (gameAssetBundle.loadEnd == false)
        {
            throw new Exception("资源加载错误，资源正在异步加载" + assetBundleName);
        }

        return gameAssetBundle;
    }

    /// <summary>
    /// 加载某个AssetBundle 的一个 Asset
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="assetBundleName"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public static T LoadAssetBundle<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
    {
        assetBundleName = GetAssetBundleName(assetBundleName);
        if (!IsExistsAssetBundle(assetBundleName))
        {
            throw new Exception("资源加载错误，资源不存在" + assetBundleName);
        }
        // Throws from LoadAssetBundle if the bundle is still loading asynchronously;
        // GameAssetBundle.LoadAsset only logs a missing asset.
        return LoadAssetBundle(assetBundleName).LoadAsset<T>(assetName);
    }

    /// <summary>
    /// 返回文件包包含的所有资源名
    /// </summary>
    public static string[] GetAssetBundleNames(string assetBundleName)
    {
        assetBundleName = GetAssetBundleName(assetBundleName);
        if (!IsExistsAssetBundle(assetBundleName))
        {
            debug.log("资源加载错误，资源不存在" + assetBundleName);
            // Unlike LoadAssetBundle, a name missing from the manifest returns null here instead
            // of throwing.
            return null;
        }
        // Unity stores these names as lowercased full asset paths, and they come back in that
        // form.
        return LoadAssetBundle(assetBundleName).AssetBundle.GetAllAssetNames();
    }

    public static UnityEngine.Object LoadAssetBundle(Type type, string assetBundleName, string assetName)
    {
        assetBundleName = GetAssetBundleName(assetBundleName);
        // Does no manifest check of its own, so a missing name throws from LoadAssetBundle.
        return LoadAssetBundle(assetBundleName).LoadAsset(assetName, type);
    }

    /// <summary>
    /// 加载某个AssetBundle 的 Asset(GameObject) 然后实例化
    /// </summary>
    public static GameObject LoadAssetBundle(string assetBundleName, string assetName)
    {
        assetBundleName = GetAssetBundleName(assetBundleName);
        if (!IsExistsAssetBundle(assetBundleName))
        {
            debug.log("资源加载错误，资源不存在" + assetBundleName);
            return null;
        }
        // Null comes back both for a missing bundle and for a missing asset, so callers can tell
        // the two apart only from the log.
        var asset = LoadAssetBundle(assetBundleName).LoadAsset<GameObject>(assetName);
        if (asset == null)
        {
            debug.log(assetBundleName + "里面没有" + assetName);
            return null;
        }
        return UnityEngine.Object.Instantiate(asset);
    }

    /// <summary>
    /// 加载某个AssetBundle 的 Asset 实例化
    /// </summary>
    public static T LoadAssetBundleObj<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
    {
        assetBundleName = GetAssetBundleName(assetBundleName);
        if (!IsExistsAssetBundle(assetBundleName))
        {
            debug.log("资源加载错误，资源不存在" + assetBundleName);
            return default(T);
        }
        var asset = LoadAssetBundle(assetBundleName).LoadAsset<T>(assetName);
        if (asset == null)
        {
            debug.log(assetBundleName + "里面没有" + assetName);
            return default(T);
        }
        // Returns a new copy of the asset, not the object stored in the bundle.
        return UnityEngine.Object.Instantiate(asset);
    }

    /// <summary>
    /// 加载所有未加载的AssetBundle
    /// </summary>
    /// <param name="assetList"></param>
    /// <returns></returns>
    public static GameAssetBundle[] LoadAssetBundles(string[] assetList)
    {
        // A null or empty list throws rather than returning an empty array.
        if (assetList == null || assetList.Length == 0)
        {
            throw new Exception("错误的加载列表");
        }

        var list = new GameAssetBundle[assetList.Length];
        for (int i = 0; i < assetList.Length; i++)
        {
            // A name that is missing or still loading asynchronously throws, and bundles already
            // loaded for earlier names stay in the map.
            list[i] = LoadAssetBundle(GetAssetBundleName(assetList[i]));
        }

        return list;
    }

    public static IObservable<GameAssetBundle[]> LoadAssetBundlesAsync(string[] assetList)
    {
        if (assetList == null || assetList.Length == 0)
        {
            throw new Exception("错误的加载列表");
        }

        List<IObservable<GameAssetBundle>> requests = new List<IObservable<GameAssetBundle>>();

        for (int i = 0; i < assetList.Length; i++)
        {
            requests.Add(LoadAssetBundleAsync(GetAssetBundleName(assetList[i])));
        }

        // WhenAll emits a single array in assetList order once every load has emitted, and it
        // errors if any load errors.
        return Observable.WhenAll(requests.ToArray());
    }


    /// <summary>
    /// 加载某个AssetBundle gameobject 返回实例对象
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public static IObservable<GameObject> LoadAssetBundleAsync(string assetBundleName, string assetName)
    {
        // Each emitted prefab is instantiated, so subscribers get a new scene object for every
        // load.
        return LoadAssetBundleAsync<GameObject>(assetBundleName, assetName).Select(UnityEngine.Object.Instantiate);
    }

    /// <summary>
    /// 加载某个AssetBundle 返回物体本身
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public static IObservable<T> LoadAssetBundleAsync<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
    {
        // SelectMany waits for the bundle and then for its asynchronous asset load. The result
        // selector drops the bundle and passes only the asset on.
        return LoadAssetBundleAsync(assetBundleName).SelectMany(
            bundle =>
            {
                return bundle.LoadAssetAsync<T>(assetName);
            }, (bundle, asset) =>
            {
                return asset;
            });
    }



    /// <summary>
    /// 加载某个AssetBundle 返回物体本身
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public static IObservable<UnityEngine.Object> LoadAssetBundleAsync(Type type, string assetBundleName, string assetName)
    {
        // Builds the same chain as the generic overload, with the asset type chosen at run time.
        return LoadAssetBundleAsync(assetBundleName).SelectMany(
            bundle =>
            {
                return bundle.LoadAssetAsync(type, assetName);
            }, (bundle, asset) =>
            {
                return asset;
            });
    }

    /// <summary>
    /// 只加载某个Bundle 返回一个AssetBundle
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns></returns>
    public static IObservable<GameAssetBundle> LoadAssetBundleAsync(string assetBundleName, Progress<float> progress = null)
    {
        assetBundleName = GetAssetBundleName(assetBundleName);
        if (!IsExistsAssetBundle(assetBundleName))
        {
            // A missing bundle yields an AsyncSubject already in error, so a subscriber at any
            // time gets the error instead of this call throwing.
            var asy = new AsyncSubject<GameAssetBundle>();
            asy.OnError(new Exception("错误的AssetBundle 文件不存在" + assetBundleName));
            return asy;
        }
        GameAssetBundle gameAssetBundle = null;
        if (!_ASSET_MAP.TryGetValue(assetBundleName, out gameAssetBundle))
        {
            // The entry is registered before any request starts. A second call for the same name
            // made while this load runs takes the else branch and waits on its Subject.
            gameAssetBundle = new GameAssetBundle(assetBundleName);
            _ASSET_MAP.Add(assetBundleName, gameAssetBundle);
        }
        else
        {
            if (gameAssetBundle.loadEnd)
            {
                // An AsyncSubject replays its value and completion to every later subscriber, so a
                // bundle that has already loaded is delivered at once.
                var asy = new AsyncSubject<GameAssetBundle>();
                asy.OnNext(gameAssetBundle);
                asy.OnCompleted();
                return asy;
            }
            else
            {
                // GameAssetBundle.SetAssetBundle fires this shared Subject, and only subscribers
                // present at that moment receive it.
                return gameAssetBundle.Getsubject();
            }
        }
        // SetAssetBundle stores every finished request in the map and returns this name's entry.
        return GetAssetBundleAsync(assetBundleName,progress).Select(assetBundleList => SetAssetBundle(assetBundleName, assetBundleList));
    }

    private static IObservable<AssetBundleCreateRequest[]> GetAssetBundleAsync(string assetBundleName, Progress<float> progress = null)
    {
        assetBundleName = GetAssetBundleName(assetBundleName);

        var dependencies = mainfest.GetAllDependencies(assetBundleName);
        var list = new List<IObservable<AssetBundleCreateRequest>>();
        var pending = new List<IObservable<GameAssetBundle>>();
        if (dependencies != null && dependencies.Length > 0)
        {
            for (int i = 0, length = dependencies.Length; i < length; i++)
            {
                var dependName = GetAssetBundleName(dependencies[i]);
                GameAssetBundle dependAsset = null;
                // Dependencies already in the map are not loaded again; ones that another request is
                // still loading are waited on before completion.
                if (!_ASSET_MAP.TryGetValue(dependName, out dependAsset))
                {

                    // Registered before its request completes, so a parallel load of another
                    // bundle that shares this dependency waits on it instead of loading it twice.
                    dependAsset = new GameAssetBundle(dependName);
                    _ASSET_MAP.Add(dependName, dependAsset);

                    list.Add(AssetBundle.LoadFromFileAsync(PathTools.GetAssetPath(dependName)).AsAsyncOperationObservable());
                }
                else if (!dependAsset.loadEnd)
                {
                    pending.Add(dependAsset.Getsubject());
                }

            }
        }

        // The bundle's own request goes last and is the only one that reports to progress.
        list.Add(AssetBundle.LoadFromFileAsync(PathTools.GetAssetPath(assetBundleName)).AsAsyncOperationObservable(progress));




        // Completion waits for this call's own requests and also for dependencies that other
        // requests are loading; only the own requests are passed on to SetAssetBundle.
        return Observable.WhenAll(list.ToArray())
            .SelectMany(requests => Observable.WhenAll(pending.ToArray()).Select(_ => requests));
    }

    private static GameAssetBundle SetAssetBundle(string assetBundleName, AssetBundleCreateRequest[] requests)
    {
        for (int i = 0; i < requests.Length; i++)
        {
            // Requests are matched to map entries by AssetBundle.name, so a bundle's name must
            // equal the key it was registered under, suffix included. A failed load gives a null
            // assetBundle here. A name that Unload removed while loading has no entry left.
            GameAssetBundle entry;
            if (_ASSET_MAP.TryGetValue(requests[i].assetBundle.name, out entry))
                entry.SetAssetBundle(requests[i].assetBundle);
            else
                requests[i].assetBundle.Unload(true);
        }
        GameAssetBundle result;
        // If Unload removed this name during the load, a fresh GameAssetBundle with no AssetBundle
        // and loadEnd false is returned instead of a map entry.
        return _ASSET_MAP.TryGetValue(assetBundleName, out result) ? result : new GameAssetBundle(assetBundleName);
    }


    /// <summary>
    /// 判断某个AssetBundle文件 是否存在于主索引中
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns></returns>
    public static bool IsExistsAssetBundle(string assetBundleName)
    {
        // The lookup uses the name as given, so callers normalize it with GetAssetBundleName
        // first.
        if (mainfest != null && mainfest.GetAssetBundleHash(assetBundleName) != DefaulHash)
        {
            return true;
        }

        return false;
    }


    public static string GetAssetBundleName(string assetBundleName)
    {
        // Example: "ui/main" becomes "ui/main.u3d", while "ui/main.u3d" and "ui.v2/main" come back
        // unchanged, because any dot, even one in a folder name, skips the suffix.
        if (assetBundleName.IndexOf(".", StringComparison.Ordinal) == -1)
        {
            assetBundleName = assetBundleName + Suffix;
        }

        return assetBundleName;
    }
}
