// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): no scene files, so loading one ends the objects not kept and raises the loaded event; own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly string m_Name;

        internal Scene(string name)
        {
            m_Name = name;
        }

        public string name
        {
            get { return m_Name; }
        }

        public string path
        {
            get { return m_Name == null ? null : "Assets/Scenes/" + m_Name + ".unity"; }
        }

        public int buildIndex
        {
            get { return SceneManager.BuildIndexOf(m_Name); }
        }

        public bool isLoaded
        {
            get { return m_Name != null && SceneManager.IsLoaded(m_Name); }
        }

        public int handle
        {
            get { return m_Name == null ? 0 : m_Name.GetHashCode(); }
        }

        public bool IsValid()
        {
            return m_Name != null;
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in ObjectRegistry.RootObjects())
            {
                if (go.scene.m_Name == m_Name)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        public bool Equals(Scene other)
        {
            return m_Name == other.m_Name;
        }

        public override bool Equals(object obj)
        {
            return obj is Scene && Equals((Scene)obj);
        }

        public override int GetHashCode()
        {
            return handle;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !a.Equals(b);
        }
    }

    public static class SceneManager
    {
        /// <summary>Name of the scene the player starts in (the boot scene).</summary>
        public static string InitialSceneName = "Main";

        /// <summary>Scene names in build order (buildIndex and LoadScene(int)); the start program may fill it.</summary>
        public static List<string> BuildScenes = new List<string>();

        /// <summary>
        /// Builds a scene's objects when it loads (scenes are not written): called with the scene name after the old
        /// objects are gone and before sceneLoaded. Set by the start program or tests.
        /// </summary>
        public static Action<string> SceneBuilder;

        /// <summary>The names of the scenes loaded so far, in order (for tests).</summary>
        public static readonly List<string> LoadHistory = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        private static string s_Active = InitialSceneName;
        private static readonly List<string> s_Loaded = new List<string> { InitialSceneName };
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_Pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        internal static string ActiveSceneName
        {
            get { return s_Active; }
        }

        public static int sceneCount
        {
            get { return s_Loaded.Count; }
        }

        public static int sceneCountInBuildSettings
        {
            get { return BuildScenes.Count; }
        }

        internal static int BuildIndexOf(string name)
        {
            return name == null ? -1 : BuildScenes.IndexOf(name);
        }

        internal static bool IsLoaded(string name)
        {
            return s_Loaded.Contains(name);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        public static Scene GetSceneByName(string name)
        {
            return s_Loaded.Contains(name) ? new Scene(name) : default(Scene);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(s_Loaded[index]);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            Scene old = GetActiveScene();
            s_Active = scene.name;
            Action<Scene, Scene> h = activeSceneChanged;
            if (h != null)
            {
                h(old, scene);
            }
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(NameOf(sceneBuildIndex), mode);
        }

        /// <summary>As in Unity, the load happens at the start of the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_Pending.Add((sceneName, mode, null));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add((sceneName, mode, op));
            return op;
        }

        private static string NameOf(int index)
        {
            return index >= 0 && index < BuildScenes.Count ? BuildScenes[index] : "Scene" + index;
        }

        /// <summary>Performs the loads asked for since the last frame (called by EngineLoop at the start of a frame).</summary>
        internal static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                (string name, LoadSceneMode mode, AsyncOperation op) = s_Pending[0];
                s_Pending.RemoveAt(0);
                Load(name, mode);
                if (op != null)
                {
                    op.SetDone();
                }
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in ObjectRegistry.RootObjects())
                {
                    if (!root.m_Destroyed && !root.m_DontDestroyOnLoad)
                    {
                        Object.DestroyImmediate(root);
                    }
                }
                List<string> unloaded = new List<string>(s_Loaded);
                s_Loaded.Clear();
                foreach (string u in unloaded)
                {
                    Action<Scene> h = sceneUnloaded;
                    if (h != null)
                    {
                        h(new Scene(u));
                    }
                }
                s_Active = name;
                Time.s_LevelLoadTime = Time.time;
            }
            if (!s_Loaded.Contains(name))
            {
                s_Loaded.Add(name);
            }
            LoadHistory.Add(name);
            string previousActive = s_Active;
            if (mode == LoadSceneMode.Additive)
            {
                s_Active = name;
            }
            try
            {
                Action<string> builder = SceneBuilder;
                if (builder != null)
                {
                    builder(name);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Active = mode == LoadSceneMode.Additive ? previousActive : name;
            }
            Scene scene = new Scene(name);
            Action<Scene, LoadSceneMode> loaded = sceneLoaded;
            if (loaded != null)
            {
                loaded(scene, mode);
            }
            if (mode == LoadSceneMode.Single)
            {
                Action<Scene, Scene> changed = activeSceneChanged;
                if (changed != null)
                {
                    changed(old, scene);
                }
            }
        }

        internal static void ResetState()
        {
            s_Pending.Clear();
            s_Loaded.Clear();
            s_Loaded.Add(InitialSceneName);
            s_Active = InitialSceneName;
            LoadHistory.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
