using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hit zones that a level's shots and blasts can reach. Zones register when they wake; Reset
/// forgets them.
/// </summary>
public static class HitDetection
{
    public static readonly List<MonoBehaviour> Zones = new List<MonoBehaviour>();

    public static void Reset(bool keepAlive)
    {
        if (keepAlive)
            Zones.RemoveAll(zone => zone == null);
        else
            Zones.Clear();
    }
}
