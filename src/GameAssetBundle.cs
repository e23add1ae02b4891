/*
 * Wraps one AssetBundle for AssetBundleMgr, together with a flag that says whether its load has
 * finished and a Subject that notifies callers waiting on an asynchronous load. SetAssetBundle
 * stores the bundle, sets loadEnd and fires the Subject once. Both the synchronous LoadAssetBundle
 * and the manager's async path go through it. The load methods then read assets synchronously or
 * as UniRx observables, calling Contains first to log or report missing assets.
 */
using System;
using System.IO;
using UnityEngine;
using UniRx;

public class GameAssetBundle
{
    public GameAssetBundle(string assetName)
    {
        assetBundleName = assetName;
    }

    /// <summary>
    /// SetAssetBundle sets this to true even when the stored bundle is null, so a finished entry
    /// may still hold no bundle.
    /// </summary>
    public bool loadEnd { private set; get; }

    public AssetBundle AssetBundle { private set; get; }

    public readonly string assetBundleName;

    /// <summary>
    /// Getsubject creates it on demand, and SubjectAssetBundle drops it after firing, so it serves
    /// one load at a time.
    /// </summary>
    private Subject<GameAssetBundle> subject;

    /// <summary>
    /// A Subject taken after SubjectAssetBundle has run is a new one that fires only on a later
    /// SetAssetBundle, so callers check loadEnd first, as AssetBundleMgr.LoadAssetBundleAsync does.
    /// </summary>
    public Subject<GameAssetBundle> Getsubject()
    {
        if (subject == null)
        {
            subject = new Subject<GameAssetBundle>();
        }

        return subject;
    }

    public void SubjectAssetBundle()
    {
        if (subject != null)
        {
            // OnNext and then OnCompleted reach only current subscribers. Clearing the field
            // afterwards means a repeat call fires nothing.
            subject.OnNext(this);
            subject.OnCompleted();
            subject = null;
        }
    }

    /// <summary>
    /// 包里 是否包含资源
    /// </summary>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public bool Contains(string assetName)
    {
        if (AssetBundle != null)
        {
            return AssetBundle.Contains(assetName);
        }
        return false;
    }

    /// <summary>
    /// 匹配路径
    /// </summary>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public string GetPath(string assetName)
    {
        if (AssetBundle != null)
        {
            // Matches the asset's file name without its extension, ignoring case, and returns the
            // full stored path. Example: "hero" and "HERO" both match "assets/ui/hero.prefab".
            // With no match Array.Find gives null, while a missing bundle gives string.Empty.
            var name = Array.Find(AssetBundle.GetAllAssetNames(), findName =>
            {
                var fileName = Path.GetFileNameWithoutExtension(findName).ToLower();
                assetName = assetName.ToLower();
                return assetName == fileName;
            });

            return name;
        }

        return string.Empty;
    }

    /// <summary>
    /// 设置AssetBundle
    /// </summary>
    /// <param name="asset"></param>
    public void SetAssetBundle(AssetBundle asset)
    {
        AssetBundle = asset;
        loadEnd = true;
        SubjectAssetBundle();
    }

    /// <summary>
    /// 加载 AssetBundle
    /// </summary>
    public void LoadAssetBundle(string path)
    {
        // LoadFromFile blocks until it finishes. Its result, possibly null, goes through
        // SetAssetBundle so that waiting subscribers are fired.
        SetAssetBundle(AssetBundle.LoadFromFile(path));
    }

    /// <summary>
    /// 卸载AssetBundle 包
    /// </summary>
    /// <param name="unloadAllLoadedObjects"></param>
    public void Unload(bool unloadAllLoadedObjects)
    {
        // Goes through AssetBundleMgr so the map entry is removed as well; an entry still loading
        // has no bundle and is left alone here.
        if (AssetBundle != null)
        {
            AssetBundleMgr.Unload(assetBundleName, unloadAllLoadedObjects);
        }
    }

    /// <summary>
    /// 加载 AssetBundle 的一个Asset
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <returns></returns>
    public T LoadAsset<T>(string name) where T : UnityEngine.Object
    {
        // The as cast gives null when the loaded object is not a T.
        return LoadAsset(name, typeof(T)) as T;
    }

    /// <summary>
    /// 加载 AssetBundle 的一个GameObject Asset 并实例化
    /// </summary>
    public GameObject LoadAsset(string assetName)
    {
        var obj =  LoadAsset(assetName, typeof(GameObject));
        // Returns a new instance, not the prefab held by the bundle.
        var go = UnityEngine.Object.Instantiate(obj) as GameObject;
        return go;
    }


    public UnityEngine.Object LoadAsset(string assetName, Type type)
    {
        // A missing asset is only logged; the load still runs and its result is returned as is.
        if (Contains(assetName) == false)
        {
            Debug.Log("资源不存在   AssetBundleName:     " + assetBundleName + "     assetName:     " + assetName + "     type:     " + type);
        }
        return AssetBundle.LoadAsset(assetName, type);
    }


    /// <summary>
    /// 加载AssetBundle 所有的资源
    /// </summary>
    public T[] LoadAllAssets<T>() where T : UnityEngine.Object
    {
        return AssetBundle.LoadAllAssets<T>();
    }

    public UnityEngine.Object[] LoadAllAssets()
    {
        return AssetBundle.LoadAllAssets();
    }


    /// <summary>
    /// 加载AssetBundle 所有的资源
    /// </summary>
    public IObservable<T[]> LoadAllAssetsAsync<T>(Progress<float> progress = null) where T : UnityEngine.Object
    {
        return AssetBundle.LoadAllAssetsAsync<T>().AsAsyncOperationObservable(progress).Select(assets =>
        {
            return Array.ConvertAll(assets.allAssets, asset => asset as T);
        });
    }

    public IObservable<UnityEngine.Object[]> LoadAllAssetsAsync(Progress<float> progress = null)
    {
        return AssetBundle.LoadAllAssetsAsync().AsAsyncOperationObservable(progress).Select(assets =>
        {
            return assets.allAssets;
        });
    }

    public IObservable<T> LoadAssetAsync<T>(string assetName, Progress<float> progress = null) where T : UnityEngine.Object
    {
        AsyncSubject<T> subject = null;
        // A missing asset gives an AsyncSubject already in error, so late subscribers still
        // receive the error.
        if (Contains(assetName) == false)
        {
            if (subject == null)
            {
                subject = new AsyncSubject<T>();
            }

            subject.OnError(new Exception("资源不存在   AssetBundleName:     " + assetBundleName + "     assetName:     " + assetName + "     type:     " + typeof(T)));
            return subject;
        }

        return AssetBundle.LoadAssetAsync<T>(assetName).AsAsyncOperationObservable(progress).Select(assetBundleRequest => assetBundleRequest.asset as T);

    }

    public IObservable<UnityEngine.Object> LoadAssetAsync(Type type, string assetName, Progress<float> progress = null)
    {
        AsyncSubject<UnityEngine.Object> subject = null;
        if (Contains(assetName) == false)
        {
            if (subject == null)
            {
                subject = new AsyncSubject<UnityEngine.Object>();
            }

            subject.OnError(new Exception("资源不存在   AssetBundleName:     " + assetBundleName + "     assetName:     " + assetName + "     type:     " + type));
            return subject;
        }

        return AssetBundle.LoadAssetAsync(assetName, type).AsAsyncOperationObservable(progress).Select(assetBundleRequest => assetBundleRequest.asset);
    }


    /// <summary>
    /// Each emitted object is instantiated, giving a new GameObject for every load.
    /// </summary>
    public IObservable<GameObject> LoadAssetAsync(string assetName, Progress<float> progress = null)
    {
        return LoadAssetAsync<GameObject>(assetName,progress).Select(UnityEngine.Object.Instantiate);
    }
}
