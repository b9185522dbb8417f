/*
 * Routes named events from broadcasters to the listeners registered under the same name string.
 * Each public Add and Remove overload funnels into the private Add and Remove, which keep one
 * combined multicast delegate per event in m_eventTable. The BroadCastEventMsg overloads fetch it
 * through Get, cast it to the callback type that matches their arguments, and invoke it. The
 * delegate type of the first listener fixes the event's signature until the last listener is
 * removed and the entry goes away.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Named game events. Every listener of one event has the same signature; a listener, removal or
/// broadcast with another signature throws. Delegates are immutable, so listeners may be added or
/// removed while a broadcast runs; the running broadcast keeps its old list.
/// </summary>
public class Messenger : NormalSingleton<Messenger>
{
    public delegate void Callback();
    public delegate void Callback<T>(T arg1);
    public delegate void Callback<T, U>(T arg1, U arg2);
    public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

    /// <summary>
    /// Holds one entry per event that has at least one listener; the value's runtime type is that
    /// event's callback type.
    /// </summary>
    private readonly Dictionary<string, Delegate> m_eventTable = new Dictionary<string, Delegate>();

    #region Add
    public void AddEventListener(string eventType, Callback handler)
    {
        Add(eventType, handler);
    }

    public void AddEventListener<T>(string eventType, Callback<T> handler)
    {
        Add(eventType, handler);
    }

    public void AddEventListener<T, U>(string eventType, Callback<T, U> handler)
    {
        Add(eventType, handler);
    }

    public void AddEventListener<T, U, V>(string eventType, Callback<T, U, V> handler)
    {
        Add(eventType, handler);
    }
    #endregion

    #region Remove
    public void RemoveEventListener(string eventType, Callback handler)
    {
        Remove(eventType, handler);
    }

    public void RemoveEventListener<T>(string eventType, Callback<T> handler)
    {
        Remove(eventType, handler);
    }

    public void RemoveEventListener<T, U>(string eventType, Callback<T, U> handler)
    {
        Remove(eventType, handler);
    }

    public void RemoveEventListener<T, U, V>(string eventType, Callback<T, U, V> handler)
    {
        Remove(eventType, handler);
    }
    #endregion

    #region Broadcast
    public void BroadCastEventMsg(string eventType)
    {
        // An event with no listeners is a silent no-op, so it is safe to broadcast before anyone
        // subscribes.
        Callback callback = Get<Callback>(eventType);
        if (callback != null)
        {
            // A multicast delegate runs its listeners in the order they were added, and an
            // exception thrown by one of them stops the ones after it.
            callback();
        }
    }

    public void BroadCastEventMsg<T>(string eventType, T arg1)
    {
        Callback<T> callback = Get<Callback<T>>(eventType);
        if (callback != null)
        {
            callback(arg1);
        }
    }

    public void BroadCastEventMsg<T, U>(string eventType, T arg1, U arg2)
    {
        Callback<T, U> callback = Get<Callback<T, U>>(eventType);
        if (callback != null)
        {
            callback(arg1, arg2);
        }
    }

    public void BroadCastEventMsg<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        Callback<T, U, V> callback = Get<Callback<T, U, V>>(eventType);
        if (callback != null)
        {
            callback(arg1, arg2, arg3);
        }
    }
    #endregion

    private void Add(string eventType, Delegate handler)
    {
        Delegate d;
        // For a new event, TryGetValue leaves d null, and Delegate.Combine(null, handler) returns
        // handler itself. Example: adding a Callback<int> to an event whose listeners are
        // Callback<string> throws and leaves the table unchanged.
        if (m_eventTable.TryGetValue(eventType, out d) && d.GetType() != handler.GetType())
        {
            throw new ListenerException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}",
                eventType, d.GetType().Name, handler.GetType().Name));
        }
        // Adding the same handler twice puts it in the invocation list twice, so it runs twice per
        // broadcast and needs two removals.
        m_eventTable[eventType] = Delegate.Combine(d, handler);
    }

    private void Remove(string eventType, Delegate handler)
    {
        Delegate d;
        if (!m_eventTable.TryGetValue(eventType, out d))
        {
            return;
        }
        if (d.GetType() != handler.GetType())
        {
            throw new ListenerException(string.Format("Attempting to remove listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}",
                eventType, d.GetType().Name, handler.GetType().Name));
        }
        // Delegate.Remove drops the last occurrence of handler and returns null when nothing is
        // left; a handler that was never added leaves d as it was.
        d = Delegate.Remove(d, handler);
        if (d == null)
        {
            // Dropping the empty entry lets a later listener with a different signature register
            // under this name.
            m_eventTable.Remove(eventType);
        }
        else
        {
            m_eventTable[eventType] = d;
        }
    }

    // Null when nobody listens; throws when the listeners take other arguments.
    private T Get<T>(string eventType) where T : class
    {
        Delegate d;
        if (!m_eventTable.TryGetValue(eventType, out d))
        {
            return null;
        }
        // The as cast needs the exact delegate type. Broadcasting 5L builds a Callback<long>,
        // which does not match Callback<int> listeners, so Get throws even though the value would
        // fit.
        T callback = d as T;
        if (callback == null)
        {
            throw new BroadcastException(string.Format("Broadcasting message {0} but listeners have a different signature than the broadcaster ({1} instead of {2}).",
                eventType, d.GetType().Name, typeof(T).Name));
        }
        return callback;
    }
}
