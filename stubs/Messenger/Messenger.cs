// Stand-in for the Messenger message bus: listeners keyed by event name, with no argument or with
// one or two typed arguments, all in one table. Every listener of an event has the same signature.
// By default a broadcast needs a listener; DONT_REQUIRE_LISTENER lets it go unheard.
using System;
using System.Collections.Generic;

public enum MessengerMode { DONT_REQUIRE_LISTENER, REQUIRE_LISTENER }

public class BroadcastException : Exception
{
    public BroadcastException(string message) : base(message) { }
}

public class ListenerException : Exception
{
    public ListenerException(string message) : base(message) { }
}

internal static class MessengerTable
{
    static readonly Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();

    public static void Add(string eventType, Delegate listener)
    {
        table.TryGetValue(eventType, out var d);
        if (d != null && d.GetType() != listener.GetType())
            throw new ListenerException("Listener for " + eventType + " has signature " + listener.GetType().Name + ", the others have " + d.GetType().Name);
        table[eventType] = Delegate.Combine(d, listener);
    }

    public static void Remove(string eventType, Delegate listener)
    {
        // Removing a listener from an event that has none returns quietly here, whereas the
        // Messenger this imitates throws a ListenerException when asked to remove a listener for
        // an event type it does not know.
        if (!table.TryGetValue(eventType, out var d))
            return;
        if (d.GetType() != listener.GetType())
            throw new ListenerException("Removing listener for " + eventType + " of signature " + listener.GetType().Name + ", the listeners have " + d.GetType().Name);
        d = Delegate.Remove(d, listener);
        if (d == null)
            table.Remove(eventType);
        else
            table[eventType] = d;
    }

    // The delegate is immutable, so listeners removed during the broadcast still get this one.
    public static T Get<T>(string eventType, MessengerMode mode) where T : Delegate
    {
        if (!table.TryGetValue(eventType, out var d))
        {
            if (mode == MessengerMode.REQUIRE_LISTENER)
                throw new BroadcastException("Broadcasting " + eventType + " but no listener is registered");
            return null;
        }
        return d as T ?? throw new BroadcastException("Broadcasting " + eventType + " as " + typeof(T).Name + ", the listeners have " + d.GetType().Name);
    }
}

public static class Messenger
{
    public static void AddListener(string eventType, Action handler) { MessengerTable.Add(eventType, handler); }
    public static void RemoveListener(string eventType, Action handler) { MessengerTable.Remove(eventType, handler); }
    public static void Broadcast(string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        MessengerTable.Get<Action>(eventType, mode)?.Invoke();
    }
}

public static class Messenger<T>
{
    public static void AddListener(string eventType, Action<T> handler) { MessengerTable.Add(eventType, handler); }
    public static void RemoveListener(string eventType, Action<T> handler) { MessengerTable.Remove(eventType, handler); }
    public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        MessengerTable.Get<Action<T>>(eventType, mode)?.Invoke(arg1);
    }
}

public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Action<T, U> handler) { MessengerTable.Add(eventType, handler); }
    public static void RemoveListener(string eventType, Action<T, U> handler) { MessengerTable.Remove(eventType, handler); }
    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        MessengerTable.Get<Action<T, U>>(eventType, mode)?.Invoke(arg1, arg2);
    }
}
