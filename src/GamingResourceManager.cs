/*
 * Caches Resources.Load and Resources.LoadAll results in a dictionary keyed by path plus type
 * name, held by the singleton instance. Both loaders return null when no instance exists. Failed
 * loads are cached too, so a missing asset is looked up only once. Destroying the component clears
 * the cache and unloads assets that nothing references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Caches loaded assets by path and type for as long as this singleton lives.
/// </summary>
public class GamingResourceManager : MonoBehaviour {
    private Dictionary<string, object> resources = new Dictionary<string, object>();

    public static GamingResourceManager Instance {
        get {
            return Singleton<GamingResourceManager>.Instance;
        }
    }

    public static void Destroy() {
    }

    public static T Load<T>(string resourcePath) where T : UnityEngine.Object {
        if (Instance == null) {
            return null;
        }
        object asset = null;
        // The type name is part of the key, so one path loaded as two types gets two entries.
        if (!Instance.resources.TryGetValue(resourcePath + typeof(T), out asset)) {
            asset = UnityEngine.Resources.Load<T>(resourcePath);
            Instance.resources.Add(resourcePath + typeof(T), asset);
        }

        return asset as T;
    }

    public static T[] LoadAll<T>(string resourcePath) where T : UnityEngine.Object {
        if (Instance == null) {
            return null;
        }

        object asset = null;
        if (!Instance.resources.TryGetValue(resourcePath + typeof(T[]), out asset)) {
            T[] loaded = Resources.LoadAll<T>(resourcePath);
            // An empty result is stored as null, so LoadAll returns null rather than an empty
            // array and never retries.
            asset = (loaded != null && loaded.Length > 0) ? loaded : null;
            Instance.resources.Add(resourcePath + typeof(T[]), asset);
        }

        return asset as T[];
    }

    void OnDestroy() {
        resources.Clear();
        Resources.UnloadUnusedAssets();
    }
}
