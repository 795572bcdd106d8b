using System;
using System.Collections.Generic;

/// <summary>
/// One table of named events shared by every channel (L2U, U2U, P2U): a listener added under a name
/// hears every broadcast of that name with the same argument types.
/// </summary>
public static class Messenger
{
    /// <summary>
    /// A broadcast without a mode expects a listener; one that finds none is logged.
    /// </summary>
    public static MessengerMode DEFAULT_MODE = MessengerMode.REQUIRE_LISTENER;

    private static Dictionary<string, List<Delegate>> s_EventTable = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string eventType, Delegate handler)
    {
        if (handler == null)
            return;
        List<Delegate> list;
        if (!s_EventTable.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            s_EventTable.Add(eventType, list);
        }
        else if (list.Count > 0 && list[0].GetType() != handler.GetType())
        {
            GlobalFunc.LogError(string.Format("Messenger: listener of {0} has type {1}, others have {2}", eventType, handler.GetType().Name, list[0].GetType().Name));
        }
        list.Add(handler);
    }

    public static void RemoveListener(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (handler != null && s_EventTable.TryGetValue(eventType, out list))
        {
            int idx = list.IndexOf(handler);
            if (idx >= 0)
            {
                list.RemoveAt(idx);
                if (list.Count == 0)
                    s_EventTable.Remove(eventType);
            }
        }
    }

    public static void AddListener(string eventType, Callback handler) { AddListener(eventType, (Delegate)handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { AddListener(eventType, (Delegate)handler); }
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { AddListener(eventType, (Delegate)handler); }
    public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { AddListener(eventType, (Delegate)handler); }
    public static void RemoveListener(string eventType, Callback handler) { RemoveListener(eventType, (Delegate)handler); }
    public static void RemoveListener<T>(string eventType, Callback<T> handler) { RemoveListener(eventType, (Delegate)handler); }
    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { RemoveListener(eventType, (Delegate)handler); }
    public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) { RemoveListener(eventType, (Delegate)handler); }

    public static bool HasListener(string eventType)
    {
        return s_EventTable.ContainsKey(eventType);
    }

    /// <summary>
    /// A copy of the listeners, so that a listener may add or remove listeners while it runs.
    /// </summary>
    private static Delegate[] GetListeners(string eventType, MessengerMode mode)
    {
        List<Delegate> list;
        if (s_EventTable.TryGetValue(eventType, out list))
            return list.ToArray();
        if (mode == MessengerMode.REQUIRE_LISTENER)
            GlobalFunc.LogWarning("Messenger: no listener for " + eventType);
        return new Delegate[0];
    }

    private static void LogSignatureError(string eventType, Delegate d)
    {
        GlobalFunc.LogError(string.Format("Messenger: broadcast of {0} does not fit listener type {1}", eventType, d.GetType().Name));
    }

    public static void Broadcast(string eventType) { Broadcast(eventType, DEFAULT_MODE); }

    public static void Broadcast(string eventType, MessengerMode mode)
    {
        foreach (Delegate d in GetListeners(eventType, mode))
        {
            Callback cb = d as Callback;
            if (cb != null) cb(); else LogSignatureError(eventType, d);
        }
    }

    public static void Broadcast<T>(string eventType, T arg1) { Broadcast(eventType, arg1, DEFAULT_MODE); }

    public static void Broadcast<T>(string eventType, T arg1, MessengerMode mode)
    {
        foreach (Delegate d in GetListeners(eventType, mode))
        {
            Callback<T> cb = d as Callback<T>;
            if (cb != null) cb(arg1); else LogSignatureError(eventType, d);
        }
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2) { Broadcast(eventType, arg1, arg2, DEFAULT_MODE); }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2, MessengerMode mode)
    {
        foreach (Delegate d in GetListeners(eventType, mode))
        {
            Callback<T, U> cb = d as Callback<T, U>;
            if (cb != null) cb(arg1, arg2); else LogSignatureError(eventType, d);
        }
    }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3) { Broadcast(eventType, arg1, arg2, arg3, DEFAULT_MODE); }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
    {
        foreach (Delegate d in GetListeners(eventType, mode))
        {
            Callback<T, U, V> cb = d as Callback<T, U, V>;
            if (cb != null) cb(arg1, arg2, arg3); else LogSignatureError(eventType, d);
        }
    }

    public static void Cleanup()
    {
        s_EventTable.Clear();
    }
}

/// <summary>
/// The one-argument form of Messenger, on the same table.
/// </summary>
public static class Messenger<T>
{
    public static void AddListener(string eventType, Callback<T> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveListener(string eventType, Callback<T> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void Broadcast(string eventType, T arg1) { Messenger.Broadcast(eventType, arg1); }
    public static void Broadcast(string eventType, T arg1, MessengerMode mode) { Messenger.Broadcast(eventType, arg1, mode); }
}

/// <summary>
/// The two-argument form of Messenger, on the same table.
/// </summary>
public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Callback<T, U> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveListener(string eventType, Callback<T, U> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void Broadcast(string eventType, T arg1, U arg2) { Messenger.Broadcast(eventType, arg1, arg2); }
    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode) { Messenger.Broadcast(eventType, arg1, arg2, mode); }
}

/// <summary>
/// The three-argument form of Messenger, on the same table.
/// </summary>
public static class Messenger<T, U, V>
{
    public static void AddListener(string eventType, Callback<T, U, V> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveListener(string eventType, Callback<T, U, V> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void Broadcast(string eventType, T arg1, U arg2, V arg3) { Messenger.Broadcast(eventType, arg1, arg2, arg3); }
    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode) { Messenger.Broadcast(eventType, arg1, arg2, arg3, mode); }
}
