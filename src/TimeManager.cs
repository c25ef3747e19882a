using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game clock with slow motion. Each slowdown is kept under a tag (SlowTime's is untagged) until
/// its duration passes or it is stopped; the slowest one sets Unity's time scale.
/// </summary>
public static class TimeManager
{
    private static readonly object Untagged = new object();
    private static readonly Dictionary<object, float> scales = new Dictionary<object, float>();
    private static readonly Dictionary<object, PCT> timers = new Dictionary<object, PCT>();

    /// <summary>
    /// Raised when TimeScale changes.
    /// </summary>
    public static event Action Callback;

    public static float TimeScale
    {
        get { return Time.timeScale; }
    }

    public static float GameTime
    {
        get { return Time.time; }
    }

    /// <summary>
    /// The frame's time, slowed down when affected is true.
    /// </summary>
    public static float DeltaTime(bool affected)
    {
        return affected ? Time.deltaTime : Time.unscaledDeltaTime;
    }

    /// <summary>
    /// An untagged slowdown; its duration counts in real time when realTime is true, else in slowed
    /// time (so a scale of 0 lasts until it is stopped).
    /// </summary>
    public static void SlowTime(float scale, float duration, bool realTime)
    {
        Start(Untagged, scale, duration, realTime);
    }

    public static void StartSlowTimeWithTag(object tag, float scale, float duration)
    {
        Start(tag ?? Untagged, scale, duration, true);
    }

    /// <summary>
    /// Stops the slowdown of tag, the untagged one when tag is null.
    /// </summary>
    public static void StopSlowTimeWithTag(object tag)
    {
        tag = tag ?? Untagged;
        PCT timer;
        if (timers.TryGetValue(tag, out timer))
        {
            timer.Stop();
            timers.Remove(tag);
        }
        scales.Remove(tag);
        Apply();
    }

    private static void Start(object tag, float scale, float duration, bool realTime)
    {
        StopSlowTimeWithTag(tag);
        scales[tag] = scale;
        if (duration < float.MaxValue)
        {
            timers[tag] = PersistentCoroutine.Timer(duration, () => StopSlowTimeWithTag(tag)).IgnoreTimeScale(realTime).Start();
        }
        Apply();
    }

    private static void Apply()
    {
        float scale = scales.Count > 0 ? scales.Values.Min() : 1f;
        if (Time.timeScale != scale)
        {
            Time.timeScale = scale;
            if (Callback != null)
            {
                Callback();
            }
        }
    }
}
