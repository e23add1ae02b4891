/*
 * A name-keyed event bus. Register combines a callback into the multicast delegate stored under a
 * name, Unregister takes it back out, and Send invokes whatever is stored. The parameterless form
 * keeps its own table. Each generic form asks vp_GlobalEvent.Table for a table keyed by its
 * callback delegate type, and all forms go through the same Add, Remove and Get helpers. Nothing
 * here clears the tables, so a listener stays until it is unregistered.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 全局消息: 按事件名注册、注销、发送。回调的委托类型在 BaseConst.cs (vp_GlobalCallback*)。
/// Each signature keeps its own table, so a listener only hears sends of the same type
/// arguments: vp_GlobalEvent&lt;int&gt;.Send("X", 1) does not reach a vp_GlobalEvent.Register("X", ...).
/// Listeners run in registration order; a listener may unregister itself while being called.
/// </summary>
public static class vp_GlobalEvent
{
    /// <summary>
    /// This is the table for the parameterless vp_GlobalCallback, kept apart from m_Tables.
    /// </summary>
    private static readonly Dictionary<string, Delegate> m_Callbacks = new Dictionary<string, Delegate>();

    // 泛型签名的表, 按回调的委托类型
    private static readonly Dictionary<Type, Dictionary<string, Delegate>> m_Tables = new Dictionary<Type, Dictionary<string, Delegate>>();

    /// <summary>
    /// Creates the table for a delegate type on first use and then returns that same dictionary, so
    /// every generic class with that signature shares it.
    /// </summary>
    internal static Dictionary<string, Delegate> Table(Type signature)
    {
        Dictionary<string, Delegate> table;
        if (!m_Tables.TryGetValue(signature, out table))
        {
            table = new Dictionary<string, Delegate>();
            m_Tables.Add(signature, table);
        }
        return table;
    }

    internal static void Add(Dictionary<string, Delegate> table, string name, Delegate callback)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("vp_GlobalEvent: event name is null or empty");
        if (callback == null)
            throw new ArgumentNullException("callback", "vp_GlobalEvent: callback is null for event '" + name + "'");

        Delegate old;
        table.TryGetValue(name, out old);
        // Delegate.Combine with a null first argument returns the callback itself, so the first
        // listener needs no special case. Registering the same method twice stores it twice, and
        // it then runs twice per Send.
        table[name] = Delegate.Combine(old, callback);
    }

    internal static void Remove(Dictionary<string, Delegate> table, string name, Delegate callback)
    {
        // A null name or callback is ignored here, unlike Add, which throws for them; an unknown
        // name is also a silent no-op.
        if (name == null || callback == null)
            return;

        Delegate old;
        if (!table.TryGetValue(name, out old))
            return;

        // Delegate.Remove matches by target and method, so a new delegate made from the same
        // method unregisters the one registered before.
        Delegate rest = Delegate.Remove(old, callback);
        // Removing the last callback leaves null, so the name is dropped and the table keeps no
        // empty entries.
        if (rest == null)
            table.Remove(name);
        else
            table[name] = rest;
    }

    internal static Delegate Get(Dictionary<string, Delegate> table, string name, vp_GlobalEventMode mode)
    {
        Delegate callbacks = null;
        if (name != null)
            table.TryGetValue(name, out callbacks);

        // With REQUIRE_LISTENER, a name with no callbacks (or a null name) throws. Otherwise null
        // comes back and the Send methods do nothing.
        if (callbacks == null && mode == vp_GlobalEventMode.REQUIRE_LISTENER)
            throw new InvalidOperationException("vp_GlobalEvent: nobody listens to '" + name + "'");

        return callbacks;
    }

    /// <summary>
    /// Throws ArgumentException for a null or empty name and ArgumentNullException for a null
    /// callback (see Add).
    /// </summary>
    public static void Register(string name, vp_GlobalCallback callback)
    {
        Add(m_Callbacks, name, callback);
    }

    public static void Unregister(string name, vp_GlobalCallback callback)
    {
        Remove(m_Callbacks, name, callback);
    }

    public static void Send(string name, vp_GlobalEventMode mode = vp_GlobalEventMode.DONT_REQUIRE_LISTENER)
    {
        var callbacks = (vp_GlobalCallback)Get(m_Callbacks, name, mode);
        // Delegates are immutable and this one was read before the call. So a listener that
        // unregisters changes only the stored delegate, and this Send still runs the rest. A
        // listener that throws stops those after it.
        if (callbacks != null)
            callbacks();
    }
}

/// <summary>
/// 一个参数的全局消息
/// </summary>
public static class vp_GlobalEvent<T>
{
    private static Dictionary<string, Delegate> m_Callbacks
    {
        // Looked up through vp_GlobalEvent.Table on every access, so this class keeps no state of
        // its own.
        get { return vp_GlobalEvent.Table(typeof(vp_GlobalCallback<T>)); }
    }

    public static void Register(string name, vp_GlobalCallback<T> callback)
    {
        vp_GlobalEvent.Add(m_Callbacks, name, callback);
    }

    public static void Unregister(string name, vp_GlobalCallback<T> callback)
    {
        vp_GlobalEvent.Remove(m_Callbacks, name, callback);
    }

    public static void Send(string name, T arg1, vp_GlobalEventMode mode = vp_GlobalEventMode.DONT_REQUIRE_LISTENER)
    {
        // Under REQUIRE_LISTENER, Get throws before arg1 is used.
        var callbacks = (vp_GlobalCallback<T>)vp_GlobalEvent.Get(m_Callbacks, name, mode);
        if (callbacks != null)
            callbacks(arg1);
    }
}

/// <summary>
/// 两个参数的全局消息
/// </summary>
public static class vp_GlobalEvent<T, U>
{
    private static Dictionary<string, Delegate> m_Callbacks
    {
        get { return vp_GlobalEvent.Table(typeof(vp_GlobalCallback<T, U>)); }
    }

    public static void Register(string name, vp_GlobalCallback<T, U> callback)
    {
        vp_GlobalEvent.Add(m_Callbacks, name, callback);
    }

    public static void Unregister(string name, vp_GlobalCallback<T, U> callback)
    {
        vp_GlobalEvent.Remove(m_Callbacks, name, callback);
    }

    public static void Send(string name, T arg1, U arg2, vp_GlobalEventMode mode = vp_GlobalEventMode.DONT_REQUIRE_LISTENER)
    {
        // The two-argument form uses the table keyed by vp_GlobalCallback<T, U>, so it is separate
        // from the one- and three-argument tables for the same name.
        var callbacks = (vp_GlobalCallback<T, U>)vp_GlobalEvent.Get(m_Callbacks, name, mode);
        if (callbacks != null)
            callbacks(arg1, arg2);
    }
}

/// <summary>
/// 三个参数的全局消息
/// </summary>
public static class vp_GlobalEvent<T, U, V>
{
    private static Dictionary<string, Delegate> m_Callbacks
    {
        get { return vp_GlobalEvent.Table(typeof(vp_GlobalCallback<T, U, V>)); }
    }

    public static void Register(string name, vp_GlobalCallback<T, U, V> callback)
    {
        vp_GlobalEvent.Add(m_Callbacks, name, callback);
    }

    public static void Unregister(string name, vp_GlobalCallback<T, U, V> callback)
    {
        vp_GlobalEvent.Remove(m_Callbacks, name, callback);
    }

    public static void Send(string name, T arg1, U arg2, V arg3, vp_GlobalEventMode mode = vp_GlobalEventMode.DONT_REQUIRE_LISTENER)
    {
        var callbacks = (vp_GlobalCallback<T, U, V>)vp_GlobalEvent.Get(m_Callbacks, name, mode);
        if (callbacks != null)
            callbacks(arg1, arg2, arg3);
    }
}

/// <summary>
/// 有返回值的全局消息: Send 返回最后注册的监听者的结果, 没有监听者时返回 default(R)
/// </summary>
public static class vp_GlobalEventReturn<R>
{
    private static Dictionary<string, Delegate> m_Callbacks
    {
        get { return vp_GlobalEvent.Table(typeof(vp_GlobalCallbackReturn<R>)); }
    }

    public static void Register(string name, vp_GlobalCallbackReturn<R> callback)
    {
        vp_GlobalEvent.Add(m_Callbacks, name, callback);
    }

    public static void Unregister(string name, vp_GlobalCallbackReturn<R> callback)
    {
        vp_GlobalEvent.Remove(m_Callbacks, name, callback);
    }

    public static R Send(string name, vp_GlobalEventMode mode = vp_GlobalEventMode.DONT_REQUIRE_LISTENER)
    {
        var callbacks = (vp_GlobalCallbackReturn<R>)vp_GlobalEvent.Get(m_Callbacks, name, mode);
        if (callbacks == null)
            return default(R);
        // A multicast delegate with a return value yields only the last listener's result; earlier
        // listeners still run, but their results are lost.
        return callbacks();
    }
}
