// Stands in for the messenger library: a static hub of named events and its Callback delegates.
// A broadcast calls, at once, every listener added under that name with the same signature.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

public static class Messenger
{
    static readonly Dictionary<string, List<Delegate>> eventTable = new Dictionary<string, List<Delegate>>();

    internal static void Add(string eventType, Delegate handler)
    {
        List<Delegate> listeners;
        if (!eventTable.TryGetValue(eventType, out listeners))
        {
            listeners = new List<Delegate>();
            eventTable[eventType] = listeners;
        }
        listeners.Add(handler);
    }

    internal static void Remove(string eventType, Delegate handler)
    {
        List<Delegate> listeners;
        if (eventTable.TryGetValue(eventType, out listeners))
        {
            listeners.Remove(handler);
        }
    }

    // A copy, so that listeners may add or remove listeners while a broadcast runs.
    internal static Delegate[] Listeners(string eventType)
    {
        List<Delegate> listeners;
        return eventTable.TryGetValue(eventType, out listeners) ? listeners.ToArray() : new Delegate[0];
    }

    public static void AddListener(string eventType, Callback handler)
    {
        Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Remove(eventType, handler);
    }

    public static void Broadcast(string eventType)
    {
        foreach (Delegate d in Listeners(eventType))
        {
            Callback callback = d as Callback;
            if (callback != null)
            {
                callback();
            }
        }
    }
}

public static class Messenger<T>
{
    public static void AddListener(string eventType, Callback<T> handler)
    {
        Messenger.Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Callback<T> handler)
    {
        Messenger.Remove(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1)
    {
        foreach (Delegate d in Messenger.Listeners(eventType))
        {
            Callback<T> callback = d as Callback<T>;
            if (callback != null)
            {
                callback(arg1);
            }
        }
    }
}

public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Callback<T, U> handler)
    {
        Messenger.Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Callback<T, U> handler)
    {
        Messenger.Remove(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        foreach (Delegate d in Messenger.Listeners(eventType))
        {
            Callback<T, U> callback = d as Callback<T, U>;
            if (callback != null)
            {
                callback(arg1, arg2);
            }
        }
    }
}
