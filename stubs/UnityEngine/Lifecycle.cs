// Part of the UnityEngine stand-in: the player's lifecycle messages (Awake, OnEnable, Start, ..., OnDestroy) found by name and called in Unity's order; own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_Cache = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>Set while EngineLoop.Reset tears everything down: exceptions from callbacks are not logged.</summary>
        internal static bool Quiet;

        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            (Type, string, bool) key = (type, name, withArg);
            MethodInfo found;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out found))
                {
                    return found;
                }
            }
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == 0 || withArg && n == 1)
                    {
                        if (found == null || withArg && n == 1)
                        {
                            found = m;
                        }
                    }
                }
            }
            lock (s_Cache)
            {
                s_Cache[key] = found;
            }
            return found;
        }

        internal static bool Has(Object target, string name)
        {
            return Find(target.GetType(), name, false) != null;
        }

        /// <summary>Calls a message by name; exceptions are logged. A returned IEnumerator is run as a coroutine.</summary>
        internal static bool Call(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, false);
            if (m == null)
            {
                return false;
            }
            Invoke(target, m, null);
            return true;
        }

        internal static bool SendMessageTo(Object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, true);
            if (m == null)
            {
                return false;
            }
            Invoke(target, m, arg);
            return true;
        }

        internal static IEnumerator InvokeForEnumerator(Object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
            return (IEnumerator)m.Invoke(target, args);
        }

        private static void Invoke(Object target, MethodInfo m, object arg)
        {
            object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                if (!Quiet)
                {
                    Debug.LogException(e.InnerException ?? e, target);
                }
                return;
            }
            catch (Exception e)
            {
                if (!Quiet)
                {
                    Debug.LogException(e, target);
                }
                return;
            }
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && (object)mb != null && !mb.m_Destroyed)
            {
                mb.StartCoroutine(routine);
            }
        }

        // ---- activation ----

        /// <summary>A component was just attached: Awake and OnEnable if its object is active in the hierarchy.</summary>
        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                ObjectRegistry.AddBehaviour(mb);
            }
            if (c.m_GameObject.activeInHierarchy)
            {
                Activate(c);
            }
        }

        private static void Activate(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour)
                {
                    Call(c, "Awake");
                }
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null && mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        private static void Deactivate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null && mb.m_EnableCalled)
            {
                mb.m_EnableCalled = false;
                Call(mb, "OnDisable");
            }
            if ((object)mb != null)
            {
                CoroutineScheduler.StopAll(mb);
            }
        }

        /// <summary>Pre-order list of the object and its descendants that follow its activity (activeSelf true below it).</summary>
        internal static List<GameObject> Affected(GameObject root, bool all)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(root, list, all);
            return list;
        }

        private static void Collect(GameObject go, List<GameObject> list, bool all)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (all || child.m_GameObject.m_ActiveSelf)
                {
                    Collect(child.m_GameObject, list, all);
                }
            }
        }

        internal static void HierarchyActiveChanged(GameObject root, bool nowActive)
        {
            foreach (GameObject go in Affected(root, false))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (go.m_Destroyed || go.activeInHierarchy != nowActive)
                    {
                        break;
                    }
                    if (nowActive)
                    {
                        Activate(c);
                    }
                    else
                    {
                        Deactivate(c);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if ((object)mb == null || mb.m_Destroyed || (object)mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.m_Enabled)
            {
                Activate(mb);
            }
            else if (mb.m_EnableCalled)
            {
                mb.m_EnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        // ---- destruction ----

        internal static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = Affected(root, true);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Deactivate(c);
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour && c.m_Awoken && !c.m_Destroyed)
                    {
                        Call(c, "OnDestroy");
                    }
                }
            }
            Transform parent = root.m_Transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(root.m_Transform);
                root.m_Transform.m_Parent = null;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components)
                {
                    MarkDestroyed(c);
                }
                go.m_Destroyed = true;
                ObjectRegistry.RemoveGameObject(go);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            Deactivate(c);
            if (c is MonoBehaviour && c.m_Awoken)
            {
                Call(c, "OnDestroy");
            }
            MarkDestroyed(c);
            if ((object)c.m_GameObject != null)
            {
                c.m_GameObject.m_Components.Remove(c);
            }
        }

        private static void MarkDestroyed(Component c)
        {
            c.m_Destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                mb.m_EnableCalled = false;
                CoroutineScheduler.StopAll(mb);
                InvokeScheduler.Cancel(mb, null);
                ObjectRegistry.RemoveBehaviour(mb);
            }
        }
    }
}
