using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's gathering items, by name: the children of this object.
/// </summary>
public class GatheringManager : MonoBehaviour
{
    public static GatheringManager Instance { get; private set; }

    public readonly Dictionary<string, GameObject> AllItems = new Dictionary<string, GameObject>();

    void Awake()
    {
        Instance = this;
        foreach (Transform item in transform)
        {
            AllItems[item.name] = item.gameObject;
        }
    }
}
