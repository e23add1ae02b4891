using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定向消息: 只发给注册在某个对象 (通常是 GameObject) 上的监听者。
/// Targets are matched by reference. Send with DontRequireReceiver does nothing when the target has
/// no listener for the name; RequireReceiver throws then. A GameObject or Component target that is
/// not active in the hierarchy gets nothing unless IncludeInactive is set.
/// </summary>
public static class vp_TargetEvent
{
    // target -> (event name -> callbacks)
    private static readonly Dictionary<object, Dictionary<string, Delegate>> m_Callbacks =
        new Dictionary<object, Dictionary<string, Delegate>>(ReferenceEqualityComparer.Instance);

    // 所有签名表的清空方法
    private static readonly List<Action> m_Clearers = new List<Action>();

    static vp_TargetEvent()
    {
        m_Clearers.Add(m_Callbacks.Clear);
        EngineLoop.OnReset += ClearAll;
    }

    /// <summary>
    /// 清空所有签名的全部注册 (新的引擎状态时调用)
    /// </summary>
    public static void ClearAll()
    {
        for (int i = 0; i < m_Clearers.Count; i++)
        {
            m_Clearers[i]();
        }
    }

    internal static void AddClearer(Action clear)
    {
        m_Clearers.Add(clear);
    }

    internal static void Add(Dictionary<object, Dictionary<string, Delegate>> table, object target, string name, Delegate callback)
    {
        if (target == null)
            throw new ArgumentNullException("target", "vp_TargetEvent: target is null");
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("vp_TargetEvent: event name is null or empty");
        if (callback == null)
            throw new ArgumentNullException("callback", "vp_TargetEvent: callback is null for event '" + name + "'");

        Dictionary<string, Delegate> events;
        if (!table.TryGetValue(target, out events))
        {
            events = new Dictionary<string, Delegate>();
            table.Add(target, events);
        }
        Delegate old;
        events.TryGetValue(name, out old);
        events[name] = Delegate.Combine(old, callback);
    }

    /// <summary>
    /// name == null removes every event of the target; callback == null removes every callback of the name.
    /// </summary>
    internal static void Remove(Dictionary<object, Dictionary<string, Delegate>> table, object target, string name, Delegate callback)
    {
        if (target == null)
            return;
        Dictionary<string, Delegate> events;
        if (!table.TryGetValue(target, out events))
            return;

        if (name == null)
        {
            table.Remove(target);
            return;
        }

        Delegate old;
        if (events.TryGetValue(name, out old))
        {
            Delegate rest = callback == null ? null : Delegate.Remove(old, callback);
            if (rest == null)
                events.Remove(name);
            else
                events[name] = rest;
        }
        if (events.Count == 0)
            table.Remove(target);
    }

    internal static Delegate Get(Dictionary<object, Dictionary<string, Delegate>> table, object target, string name, vp_TargetEventOptions options)
    {
        Delegate callbacks = null;
        if (target != null && name != null && IsReachable(target, options))
        {
            Dictionary<string, Delegate> events;
            if (table.TryGetValue(target, out events))
                events.TryGetValue(name, out callbacks);
        }

        if (callbacks == null && (options & vp_TargetEventOptions.RequireReceiver) == vp_TargetEventOptions.RequireReceiver)
            throw new InvalidOperationException("vp_TargetEvent: no receiver for '" + name + "' on " + target);

        return callbacks;
    }

    private static bool IsReachable(object target, vp_TargetEventOptions options)
    {
        if ((options & vp_TargetEventOptions.IncludeInactive) == vp_TargetEventOptions.IncludeInactive)
            return true;

        GameObject go = target as GameObject;
        if ((object)go == null)
        {
            Component comp = target as Component;
            if ((object)comp != null)
                go = comp.gameObject;
        }
        // A destroyed or inactive object receives nothing.
        if ((object)go != null)
            return go != null && go.activeInHierarchy;
        return true;
    }

    /// <summary>
    /// Unregisters every event of the target.
    /// </summary>
    public static void Unregister(object target)
    {
        for (int i = 0; i < m_Removers.Count; i++)
        {
            m_Removers[i](target);
        }
    }

    // 每个签名表的"注销目标"方法
    private static readonly List<Action<object>> m_Removers = new List<Action<object>>() { t => m_Callbacks.Remove(t) };

    internal static void AddRemover(Action<object> remove)
    {
        m_Removers.Add(remove);
    }

    public static void Register(object target, string name, Action callback)
    {
        Add(m_Callbacks, target, name, callback);
    }

    public static void Unregister(object target, string name, Action callback)
    {
        Remove(m_Callbacks, target, name, callback);
    }

    public static void Send(object target, string name, vp_TargetEventOptions options = vp_TargetEventOptions.DontRequireReceiver)
    {
        var callbacks = (Action)Get(m_Callbacks, target, name, options);
        if (callbacks != null)
            callbacks();
    }
}

/// <summary>
/// 一个参数的定向消息
/// </summary>
public static class vp_TargetEvent<T>
{
    private static readonly Dictionary<object, Dictionary<string, Delegate>> m_Callbacks =
        new Dictionary<object, Dictionary<string, Delegate>>(ReferenceEqualityComparer.Instance);

    static vp_TargetEvent()
    {
        vp_TargetEvent.AddClearer(m_Callbacks.Clear);
        vp_TargetEvent.AddRemover(t => m_Callbacks.Remove(t));
    }

    public static void Register(object target, string name, Action<T> callback)
    {
        vp_TargetEvent.Add(m_Callbacks, target, name, callback);
    }

    public static void Unregister(object target, string name, Action<T> callback)
    {
        vp_TargetEvent.Remove(m_Callbacks, target, name, callback);
    }

    public static void Send(object target, string name, T arg1, vp_TargetEventOptions options = vp_TargetEventOptions.DontRequireReceiver)
    {
        var callbacks = (Action<T>)vp_TargetEvent.Get(m_Callbacks, target, name, options);
        if (callbacks != null)
            callbacks(arg1);
    }
}
