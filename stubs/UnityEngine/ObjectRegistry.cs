// Part of the UnityEngine stand-in: the registry of live objects (scene objects, behaviours, other objects) behind Find, Destroy and Reset; own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class ObjectRegistry
    {
        private static List<GameObject> s_GameObjects = new List<GameObject>();
        private static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static List<Object> s_Others = new List<Object>();
        private static List<(Object obj, float due)> s_PendingDestroy = new List<(Object, float)>();

        /// <summary>Above zero while Resources/AssetBundle build placeholder assets (not part of any scene).</summary>
        internal static int CreatingAssets;

        internal static void Add(Object o)
        {
            // The manifest lives in AssetBundleMgr's static readonly field for the whole process: Reset keeps it.
            if (o is GameObject || o is Component || o is AssetBundleManifest)
            {
                return;
            }
            s_Others.Add(o);
        }

        internal static void AddGameObject(GameObject go)
        {
            if (!go.m_IsAsset)
            {
                s_GameObjects.Add(go);
            }
        }

        internal static void RemoveGameObject(GameObject go)
        {
            s_GameObjects.Remove(go);
        }

        internal static GameObject[] SceneObjects()
        {
            return s_GameObjects.ToArray();
        }

        internal static GameObject[] RootObjects()
        {
            return s_GameObjects.FindAll(g => g.m_Transform.m_Parent == null).ToArray();
        }

        internal static void AddBehaviour(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
        }

        internal static void RemoveBehaviour(MonoBehaviour mb)
        {
            s_Behaviours.Remove(mb);
        }

        internal static MonoBehaviour[] Behaviours()
        {
            return s_Behaviours.ToArray();
        }

        internal static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                foreach (GameObject go in SceneObjects())
                {
                    if (go.m_Destroyed || !includeInactive && !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        {
                            yield return c;
                        }
                    }
                }
            }
            else if (type == typeof(GameObject))
            {
                foreach (GameObject go in SceneObjects())
                {
                    if (!go.m_Destroyed && (includeInactive || go.activeInHierarchy))
                    {
                        yield return go;
                    }
                }
            }
            else
            {
                foreach (Object o in s_Others.ToArray())
                {
                    if (!o.m_Destroyed && type.IsInstanceOfType(o))
                    {
                        yield return o;
                    }
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay <= 0f && obj.m_DestroyPending)
            {
                return;
            }
            obj.m_DestroyPending = true;
            s_PendingDestroy.Add((obj, delay <= 0f ? float.NegativeInfinity : Time.time + delay));
        }

        internal static void ProcessPendingDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                for (int i = s_PendingDestroy.Count - 1; i >= 0; i--)
                {
                    if (s_PendingDestroy[i].due <= Time.time || s_PendingDestroy[i].obj.m_Destroyed)
                    {
                        due.Insert(0, s_PendingDestroy[i].obj);
                        s_PendingDestroy.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if ((object)go != null)
            {
                Lifecycle.DestroyGameObject(go);
            }
            else if ((object)c != null)
            {
                Lifecycle.DestroyComponent(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Lifecycle.Call(obj, "OnDisable");
                    Lifecycle.Call(obj, "OnDestroy");
                }
                obj.m_Destroyed = true;
                s_Others.Remove(obj);
            }
        }

        /// <summary>Destroys every scene object (OnDisable/OnDestroy called, exceptions not logged) and forgets all others.</summary>
        internal static void Clear()
        {
            Lifecycle.Quiet = true;
            try
            {
                foreach (GameObject root in RootObjects())
                {
                    if (!root.m_Destroyed)
                    {
                        DestroyNow(root);
                    }
                }
                foreach (Object o in s_Others.ToArray())
                {
                    o.m_Destroyed = true;
                }
            }
            finally
            {
                Lifecycle.Quiet = false;
            }
            s_GameObjects = new List<GameObject>();
            s_Behaviours = new List<MonoBehaviour>();
            s_Others = new List<Object>();
            s_PendingDestroy = new List<(Object, float)>();
            CreatingAssets = 0;
        }
    }
}
