// Stand-in for UnityEngine.AssetBundle and its requests/manifest/Hash128: no bundle files exist, so loads give blank placeholders; own code written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        private readonly uint m_U0;
        private readonly uint m_U1;
        private readonly uint m_U2;
        private readonly uint m_U3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            m_U0 = u32_0;
            m_U1 = u32_1;
            m_U2 = u32_2;
            m_U3 = u32_3;
        }

        public bool isValid
        {
            get { return (m_U0 | m_U1 | m_U2 | m_U3) != 0; }
        }

        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").PadRight(32, '0');
            return new Hash128(Convert.ToUInt32(s.Substring(0, 8), 16), Convert.ToUInt32(s.Substring(8, 8), 16),
                Convert.ToUInt32(s.Substring(16, 8), 16), Convert.ToUInt32(s.Substring(24, 8), 16));
        }

        public bool Equals(Hash128 other)
        {
            return m_U0 == other.m_U0 && m_U1 == other.m_U1 && m_U2 == other.m_U2 && m_U3 == other.m_U3;
        }

        public override bool Equals(object obj)
        {
            return obj is Hash128 && Equals((Hash128)obj);
        }

        public override int GetHashCode()
        {
            return (int)(m_U0 ^ m_U1 ^ m_U2 ^ m_U3);
        }

        public static bool operator ==(Hash128 a, Hash128 b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Hash128 a, Hash128 b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return m_U0.ToString("x8") + m_U1.ToString("x8") + m_U2.ToString("x8") + m_U3.ToString("x8");
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; }
    }

    public class AssetBundleManifest : Object
    {
        public AssetBundleManifest()
        {
        }

        /// <summary>
        /// This always returns an empty array, as do both dependency queries below, whereas Unity
        /// lists what the built manifest records.
        /// </summary>
        public string[] GetAllAssetBundles()
        {
            return new string[0];
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return new string[0];
        }

        public string[] GetDirectDependencies(string assetBundleName)
        {
            return new string[0];
        }

        /// <summary>The bundles are blank placeholders that all exist: each name gets a non-zero hash of itself.</summary>
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            uint h = (uint)StringComparer.Ordinal.GetHashCode(assetBundleName ?? "") | 1u;
            return new Hash128(h, 0, 0, 0);
        }
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
        private bool m_Unloaded;

        public AssetBundle()
        {
        }

        /// <summary>
        /// The file is never read, so any path, even one that does not exist, gives a bundle named
        /// after its file name, whereas Unity returns null when the file cannot be loaded.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            AssetBundle b = new AssetBundle();
            b.name = Path.GetFileName(path ?? "");
            return b;
        }

        /// <summary>
        /// The crc is ignored, whereas Unity checks the file against it.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc)
        {
            return LoadFromFile(path);
        }

        /// <summary>
        /// The request is already done when returned, whereas Unity loads in the background and
        /// completes later.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            r.assetBundle = LoadFromFile(path);
            r.SetDone();
            return r;
        }

        /// <summary>
        /// This is true for any name until the bundle is unloaded, whereas Unity checks whether the
        /// bundle actually holds that asset.
        /// </summary>
        public bool Contains(string name)
        {
            return !m_Unloaded;
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object LoadAsset(string name, Type type)
        {
            if (m_Unloaded || name == null)
            {
                return null;
            }
            // A request for plain Object is served as a GameObject here, whereas Unity returns
            // whatever asset the name holds.
            Type t = type == typeof(Object) ? typeof(GameObject) : type;
            string key = t.FullName + "|" + name;
            Object o;
            if (m_Loaded.TryGetValue(key, out o) && o)
            {
                return o;
            }
            o = Resources.BundleAsset(Path.GetFileNameWithoutExtension(this.name), name, t);
            if (o)
            {
                m_Loaded[key] = o;
            }
            return o;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return LoadAssetAsync(name, typeof(Object));
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name)
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.asset = LoadAsset(name, type);
            r.allAssets = r.asset ? new Object[] { r.asset } : new Object[0];
            r.SetDone();
            return r;
        }

        /// <summary>
        /// All three overloads always return an empty array, whereas Unity returns every asset in
        /// the bundle.
        /// </summary>
        public Object[] LoadAllAssets()
        {
            return new Object[0];
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return new T[0];
        }

        public Object[] LoadAllAssets(Type type)
        {
            return new Object[0];
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            return LoadAllAssetsAsync(typeof(Object));
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>()
        {
            return LoadAllAssetsAsync(typeof(T));
        }

        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.allAssets = new Object[0];
            r.SetDone();
            return r;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Unloaded = true;
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_Loaded.Values)
                {
                    DestroyImmediate(o);
                }
            }
            m_Loaded.Clear();
        }
    }
}
