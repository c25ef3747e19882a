/*
 * Wraps Unity's Debug log, warning and error calls behind one static switch, and prefixes tagged
 * messages with "[tag] ".
 */
using UnityEngine;

/// <summary>
/// The game's logger over Unity's Debug; Disabled mutes it.
/// </summary>
public static class DEBUG
{
    /// <summary>
    /// Static and shared: setting it mutes every method here at once, the tagged ones too, since
    /// they route through Log and LogError.
    /// </summary>
    public static bool Disabled;

    public static void Log(object message)
    {
        if (!Disabled) Debug.Log(message);
    }

    public static void Log(object message, Object context)
    {
        if (!Disabled) Debug.Log(message, context);
    }

    public static void LogWarning(string message)
    {
        if (!Disabled) Debug.LogWarning(message);
    }

    public static void LogError(string message)
    {
        if (!Disabled) Debug.LogError(message);
    }

    public static void LogError(string message, Object context)
    {
        if (!Disabled) Debug.LogError(message, context);
    }

    public static void LogWithTag(string tag, string message)
    {
        Log("[" + tag + "] " + message);
    }

    /// <summary>
    /// Logs at the same level as LogWithTag.
    /// </summary>
    public static void LogInfoWithTag(string tag, string message)
    {
        Log("[" + tag + "] " + message);
    }

    public static void LogErrorWithTag(string tag, string message)
    {
        LogError("[" + tag + "] " + message);
    }
}
