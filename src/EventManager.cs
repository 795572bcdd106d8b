/*
 * Three sets of static wrappers, one per channel. Each forwards straight to Messenger's add,
 * remove or broadcast, for zero to three typed arguments, with or without a MessengerMode. The
 * channel name exists only in the method name, so a listener added through one channel also hears
 * a broadcast of the same name and argument types sent through another.
 */
using System;

/// <summary>
/// The game's event channels: L2U (logic to UI), U2U (UI to UI) and P2U (platform to UI). All of them
/// go through the one table of Messenger, so a name means the same event on every channel.
/// </summary>
public static class EventManager
{
    /// <summary>
    /// The event names the dance group parts read through EventManager.EventName.
    /// </summary>
    public class EventName : EventNameDefine
    {
    }

    #region L2U (logic to UI)

    /// <summary>
    /// L2U add and remove come in pairs with matching handler types, one pair for each argument
    /// count from none to three.
    /// </summary>
    public static void AddL2UEventListener(string eventType, Callback handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveL2UEventListener(string eventType, Callback handler) { Messenger.RemoveListener(eventType, handler); }
    public static void AddL2UEventListener<T>(string eventType, Callback<T> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveL2UEventListener<T>(string eventType, Callback<T> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void AddL2UEventListener<T, U>(string eventType, Callback<T, U> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveL2UEventListener<T, U>(string eventType, Callback<T, U> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void AddL2UEventListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveL2UEventListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Messenger.RemoveListener(eventType, handler); }
    /// <summary>
    /// Without a mode argument, the mode is left to Messenger's own overload.
    /// </summary>
    public static void BroadcastL2UEvent(string eventType) { Messenger.Broadcast(eventType); }
    /// <summary>
    /// The mode is passed through unchanged; the achievement handlers pass DONT_REQUIRE_LISTENER
    /// through this overload.
    /// </summary>
    public static void BroadcastL2UEvent(string eventType, MessengerMode mode) { Messenger.Broadcast(eventType, mode); }
    /// <summary>
    /// The type arguments are given explicitly, so Messenger receives the compile-time T of the
    /// call, not the runtime type of the value.
    /// </summary>
    public static void BroadcastL2UEvent<T>(string eventType, T arg1) { Messenger.Broadcast<T>(eventType, arg1); }
    public static void BroadcastL2UEvent<T>(string eventType, T arg1, MessengerMode mode) { Messenger.Broadcast<T>(eventType, arg1, mode); }
    public static void BroadcastL2UEvent<T, U>(string eventType, T arg1, U arg2) { Messenger.Broadcast<T, U>(eventType, arg1, arg2); }
    public static void BroadcastL2UEvent<T, U>(string eventType, T arg1, U arg2, MessengerMode mode) { Messenger.Broadcast<T, U>(eventType, arg1, arg2, mode); }
    public static void BroadcastL2UEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3) { Messenger.Broadcast<T, U, V>(eventType, arg1, arg2, arg3); }
    public static void BroadcastL2UEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3, MessengerMode mode) { Messenger.Broadcast<T, U, V>(eventType, arg1, arg2, arg3, mode); }
    #endregion

    #region U2U (UI to UI)

    /// <summary>
    /// The U2U wrappers forward exactly as the L2U ones do, to the same Messenger methods.
    /// </summary>
    public static void AddU2UEventListener(string eventType, Callback handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveU2UEventListener(string eventType, Callback handler) { Messenger.RemoveListener(eventType, handler); }
    public static void AddU2UEventListener<T>(string eventType, Callback<T> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveU2UEventListener<T>(string eventType, Callback<T> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void AddU2UEventListener<T, U>(string eventType, Callback<T, U> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveU2UEventListener<T, U>(string eventType, Callback<T, U> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void AddU2UEventListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveU2UEventListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void BroadcastU2UEvent(string eventType) { Messenger.Broadcast(eventType); }
    public static void BroadcastU2UEvent(string eventType, MessengerMode mode) { Messenger.Broadcast(eventType, mode); }
    public static void BroadcastU2UEvent<T>(string eventType, T arg1) { Messenger.Broadcast<T>(eventType, arg1); }
    public static void BroadcastU2UEvent<T>(string eventType, T arg1, MessengerMode mode) { Messenger.Broadcast<T>(eventType, arg1, mode); }
    public static void BroadcastU2UEvent<T, U>(string eventType, T arg1, U arg2) { Messenger.Broadcast<T, U>(eventType, arg1, arg2); }
    public static void BroadcastU2UEvent<T, U>(string eventType, T arg1, U arg2, MessengerMode mode) { Messenger.Broadcast<T, U>(eventType, arg1, arg2, mode); }
    public static void BroadcastU2UEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3) { Messenger.Broadcast<T, U, V>(eventType, arg1, arg2, arg3); }
    public static void BroadcastU2UEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3, MessengerMode mode) { Messenger.Broadcast<T, U, V>(eventType, arg1, arg2, arg3, mode); }
    #endregion

    #region P2U (platform to UI)

    /// <summary>
    /// The P2U wrappers forward the same way again; only the method names differ.
    /// </summary>
    public static void AddP2UEventListener(string eventType, Callback handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveP2UEventListener(string eventType, Callback handler) { Messenger.RemoveListener(eventType, handler); }
    public static void AddP2UEventListener<T>(string eventType, Callback<T> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveP2UEventListener<T>(string eventType, Callback<T> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void AddP2UEventListener<T, U>(string eventType, Callback<T, U> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveP2UEventListener<T, U>(string eventType, Callback<T, U> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void AddP2UEventListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Messenger.AddListener(eventType, handler); }
    public static void RemoveP2UEventListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Messenger.RemoveListener(eventType, handler); }
    public static void BroadcastP2UEvent(string eventType) { Messenger.Broadcast(eventType); }
    public static void BroadcastP2UEvent(string eventType, MessengerMode mode) { Messenger.Broadcast(eventType, mode); }
    public static void BroadcastP2UEvent<T>(string eventType, T arg1) { Messenger.Broadcast<T>(eventType, arg1); }
    public static void BroadcastP2UEvent<T>(string eventType, T arg1, MessengerMode mode) { Messenger.Broadcast<T>(eventType, arg1, mode); }
    public static void BroadcastP2UEvent<T, U>(string eventType, T arg1, U arg2) { Messenger.Broadcast<T, U>(eventType, arg1, arg2); }
    public static void BroadcastP2UEvent<T, U>(string eventType, T arg1, U arg2, MessengerMode mode) { Messenger.Broadcast<T, U>(eventType, arg1, arg2, mode); }
    public static void BroadcastP2UEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3) { Messenger.Broadcast<T, U, V>(eventType, arg1, arg2, arg3); }
    public static void BroadcastP2UEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3, MessengerMode mode) { Messenger.Broadcast<T, U, V>(eventType, arg1, arg2, arg3, mode); }
    #endregion

}
