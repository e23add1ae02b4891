/*
 * An event bus addressed by target and name. Each table maps a target to its event names, and each
 * name to a multicast delegate. The Action form has its own table, and vp_TargetEvent<T> takes one
 * from Table keyed by Action<T>. Add and Remove keep those nested tables; on Send, Get first
 * checks through IsReachable whether the target may receive, then looks the callbacks up.
 */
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

    // 泛型签名的表, 按回调的委托类型
    private static readonly Dictionary<Type, Dictionary<object, Dictionary<string, Delegate>>> m_Tables =
        new Dictionary<Type, Dictionary<object, Dictionary<string, Delegate>>>();

    /// <summary>
    /// The same lazy per-delegate-type table as vp_GlobalEvent.Table. The target dictionary
    /// compares by reference, so Unity's overloaded == and any Equals override can neither merge
    /// two targets nor lose one.
    /// </summary>
    internal static Dictionary<object, Dictionary<string, Delegate>> Table(Type signature)
    {
        Dictionary<object, Dictionary<string, Delegate>> table;
        if (!m_Tables.TryGetValue(signature, out table))
        {
            table = new Dictionary<object, Dictionary<string, Delegate>>(ReferenceEqualityComparer.Instance);
            m_Tables.Add(signature, table);
        }
        return table;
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
            // The inner name table is made the first time a target gets a listener.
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

        // A null name drops the target with all its names, whatever the callback is.
        if (name == null)
        {
            table.Remove(target);
            return;
        }

        Delegate old;
        if (events.TryGetValue(name, out old))
        {
            // A null callback makes rest null, which removes every listener on that name.
            Delegate rest = callback == null ? null : Delegate.Remove(old, callback);
            if (rest == null)
                events.Remove(name);
            else
                events[name] = rest;
        }
        // A target with no names left is removed, so the outer table stops holding a reference to
        // it.
        if (events.Count == 0)
            table.Remove(target);
    }

    internal static Delegate Get(Dictionary<object, Dictionary<string, Delegate>> table, object target, string name, vp_TargetEventOptions options)
    {
        Delegate callbacks = null;
        // The reachability check comes first. An inactive target counts as having no callbacks, so
        // with RequireReceiver it throws just as an unregistered one would.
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
        // The (object) casts test the reference only and skip Unity's ==, which reports a
        // destroyed object as null; so a destroyed GameObject is still recognised here and then
        // refused below.
        if ((object)go == null)
        {
            Component comp = target as Component;
            if ((object)comp != null)
                go = comp.gameObject;
        }
        // A destroyed or inactive object receives nothing.
        if ((object)go != null)
            return go != null && go.activeInHierarchy;
        // A target that is neither a GameObject nor a Component has no active state and can always
        // receive.
        return true;
    }

    public static void Register(object target, string name, Action callback)
    {
        Add(m_Callbacks, target, name, callback);
    }

    public static void Unregister(object target, string name, Action callback)
    {
        // A null name here unregisters every event of the target.
        Remove(m_Callbacks, target, name, callback);
    }

    public static void Send(object target, string name, vp_TargetEventOptions options = vp_TargetEventOptions.DontRequireReceiver)
    {
        // Get returns null when nothing applies, so the send does nothing unless RequireReceiver
        // made it throw.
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
    private static Dictionary<object, Dictionary<string, Delegate>> m_Callbacks
    {
        // Keyed by Action<T>, so vp_TargetEvent<int>.Send reaches only listeners registered
        // through vp_TargetEvent<int>, not those of the Action form.
        get { return vp_TargetEvent.Table(typeof(Action<T>)); }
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
