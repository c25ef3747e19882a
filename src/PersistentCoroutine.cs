using System;
using System.Collections.Generic;
using UnityEngine;

public enum PCTType
{
    /// <summary>Runs its action once.</summary>
    Idle,
    /// <summary>Runs its action every period until stopped.</summary>
    Loop
}

/// <summary>
/// A timer that outlives scene loads: after its duration it runs its action.
/// </summary>
public class PCT
{
    public float Duration { get; private set; }
    public PCTType Type { get; private set; }
    public bool Enabled { get; private set; }
    public bool Paused { get; private set; }

    private readonly Action _action;
    private bool _ignoreTimeScale;
    private float _elapsed;

    public PCT(float duration, Action action)
    {
        Duration = duration;
        _action = action;
    }

    public PCT SetType(PCTType type)
    {
        Type = type;
        return this;
    }

    public PCT IgnoreTimeScale(bool ignore)
    {
        _ignoreTimeScale = ignore;
        return this;
    }

    public PCT Start()
    {
        Enabled = true;
        Paused = false;
        PersistentCoroutine.Add(this);
        return this;
    }

    public void Stop()
    {
        Enabled = false;
        _elapsed = 0f;
    }

    public void Pause()
    {
        Paused = true;
    }

    public void Restart()
    {
        _elapsed = 0f;
        Start();
    }

    /// <summary>False once the timer is done.</summary>
    internal bool Tick()
    {
        if (!Enabled) return false;
        if (Paused) return true;
        _elapsed += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_elapsed < Duration) return true;
        if (Type == PCTType.Loop)
            _elapsed -= Duration;
        else
            Enabled = false;
        _action();
        return Enabled;
    }
}

/// <summary>
/// Runs the PCT timers on an object that survives scene loads.
/// </summary>
public class PersistentCoroutine : MonoBehaviour
{
    private readonly List<PCT> _timers = new List<PCT>();

    public static PCT Timer(float duration, Action action)
    {
        return new PCT(duration, action);
    }

    internal static void Add(PCT timer)
    {
        var runner = Singleton<PersistentCoroutine>.Instance;
        if (!runner._timers.Contains(timer)) runner._timers.Add(timer);
    }

    private void Update()
    {
        foreach (var timer in _timers.ToArray())
        {
            if (!timer.Tick()) _timers.Remove(timer);
        }
    }
}
