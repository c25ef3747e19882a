// Stand-in for the "Advanced C# Messenger": a static event bus keyed by name; listeners not marked permanent are dropped when a scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

public static class Messenger
{
    static readonly Dictionary<string, Delegate> s_eventTable = new Dictionary<string, Delegate>();
    static readonly List<string> s_permanentMessages = new List<string>();
    static MessengerHelper s_helper;

    static Messenger()
    {
        Engine.s_resetters.Add(() =>
        {
            s_eventTable.Clear();
            s_permanentMessages.Clear();
        });
    }

    public static void MarkAsPermanent(string eventType)
    {
        if (!s_permanentMessages.Contains(eventType)) s_permanentMessages.Add(eventType);
    }

    /// <summary>Drops the listeners of every message not marked permanent.</summary>
    public static void Cleanup()
    {
        var keep = new Dictionary<string, Delegate>();
        foreach (var kv in s_eventTable)
            if (s_permanentMessages.Contains(kv.Key)) keep[kv.Key] = kv.Value;
        s_eventTable.Clear();
        foreach (var kv in keep) s_eventTable[kv.Key] = kv.Value;
    }

    static void OnListenerAdding(string eventType, Delegate listener)
    {
        if (s_helper == null)
        {
            var go = new GameObject("MessengerHelper");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_helper = go.AddComponent<MessengerHelper>();
        }
        Delegate d;
        if (!s_eventTable.TryGetValue(eventType, out d)) s_eventTable[eventType] = null;
        else if (d != null && d.GetType() != listener.GetType())
            throw new InvalidOperationException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}", eventType, d.GetType().Name, listener.GetType().Name));
    }

    /// <summary>
    /// Removing a listener from an event type with no entry returns silently in this stub, whereas
    /// the Advanced C# Messenger throws a ListenerException for an event type it does not know.
    /// </summary>
    static void Remove(string eventType, Delegate listener)
    {
        Delegate d;
        if (!s_eventTable.TryGetValue(eventType, out d)) return;
        d = Delegate.Remove(d, listener);
        if (d == null) s_eventTable.Remove(eventType);
        else s_eventTable[eventType] = d;
    }

    static T Listeners<T>(string eventType) where T : class
    {
        Delegate d;
        if (!s_eventTable.TryGetValue(eventType, out d) || d == null) return null;
        var typed = d as T;
        // A signature mismatch throws InvalidOperationException in this stub, both here and when
        // adding a listener; the Advanced C# Messenger throws its own BroadcastException here and
        // ListenerException when adding.
        if (typed == null)
            throw new InvalidOperationException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventType));
        return typed;
    }

    public static void AddListener(string eventType, Callback handler)
    {
        OnListenerAdding(eventType, handler);
        s_eventTable[eventType] = (Callback)s_eventTable[eventType] + handler;
    }

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        OnListenerAdding(eventType, handler);
        s_eventTable[eventType] = (Callback<T>)s_eventTable[eventType] + handler;
    }

    public static void AddListener<T, U>(string eventType, Callback<T, U> handler)
    {
        OnListenerAdding(eventType, handler);
        s_eventTable[eventType] = (Callback<T, U>)s_eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }

    public static void Broadcast(string eventType)
    {
        var callback = Listeners<Callback>(eventType);
        if (callback != null) callback();
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        var callback = Listeners<Callback<T>>(eventType);
        if (callback != null) callback(arg1);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        var callback = Listeners<Callback<T, U>>(eventType);
        if (callback != null) callback(arg1, arg2);
    }
}

/// <summary>Cleans the messenger up when a scene loads.</summary>
public sealed class MessengerHelper : MonoBehaviour
{
    void OnLevelWasLoaded(int level)
    {
        Messenger.Cleanup();
    }
}
