/*
 * Holds one UIPrefabPool per prefab in a static dictionary keyed by PrefabName. The pools are
 * built in Awake from the inspector list, after the inactive Recycle holder that parks pooled
 * clones is created. Static Spawn and Despawn route objects to their pool by the PrefabName on
 * their UIPoolObject; objects without a pool are instantiated or destroyed directly. OnDestroy
 * clears every pool and sets the dictionary to null, so the static methods need a live manager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages standard pool behavior which can be used to recycle gameObjects instead of destroying them.
/// </summary>
public class UIPrefabPoolManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; pools read it for the Recycle transform while
    /// allocating.
    /// </summary>
    private static UIPrefabPoolManager s_instance;

    public List<UIPrefabPool> PrefabPoolCollection;

    public bool LoadEnd;

    /// <summary>
    /// Static, so it is shared by every manager instance; InitializePrefabPools recreates it if
    /// OnDestroy has set it to null.
    /// </summary>
    private static Dictionary<string, UIPrefabPool> Pools = new Dictionary<string, UIPrefabPool>();

    public static UIPrefabPoolManager Instance
    {
        get { return s_instance; }
        private set { s_instance = value; }
    }

    private GameObject _recycle;
    public Transform Recycle
    {
        get { return _recycle.transform; }
    }

    void Awake()
    {
        Instance = this;
        // Because this holder is inactive, clones parented to it stay hidden whatever their own
        // active flag is. It carries a UIPanel so pooled UI elements sit under a panel.
        _recycle = new GameObject();
        _recycle.transform.SetParent(transform);
        _recycle.AddComponent<UIPanel>();
        _recycle.SetActive(false);
        // Runs after Instance and the holder exist, because each pool's Allocate parents its
        // clones to Recycle.
        InitializePrefabPools();
    }

    void OnLevelWasLoaded()
    {
    }

    void OnDestroy()
    {
        if (Pools != null)
        {
            foreach (KeyValuePair<string, UIPrefabPool> p in Pools)
            {
                p.Value.Clear();
            }
            Pools.Clear();
            Pools = null;
        }
        Instance = null;
        Destroy(gameObject);
    }

    private void InitializePrefabPools()
    {
        if (PrefabPoolCollection == null)
            return;
        foreach (UIPrefabPool p in PrefabPoolCollection)
        {
            if (p == null || p.Prefab == null)
            {
                DEBUG.LogWarning("Null or empty prefab found");
                continue;
            }

            p.Awake();
            if (Pools == null)
            {
                Pools = new Dictionary<string, UIPrefabPool>();
            }
            // Keys come from prefab object names; two prefabs with the same name make Add throw,
            // and the rest of the list is then left unregistered.
            Pools.Add(p.Prefab.PrefabName, p);
        }
        // Set only after the loop finishes, so it stays false if any step above throws.
        LoadEnd = true;
    }

    public static bool PoolExists(string name)
    {
        return Pools.ContainsKey(name);
    }

    public static bool PoolExists(GameObject go)
    {
        UIPoolObject objInfo = go.GetComponent<UIPoolObject>();
        return objInfo != null && Pools.ContainsKey(objInfo.PrefabName);
    }

    public static GameObject Spawn(string name)
    {
        UIPrefabPool pool;
        if (Pools.TryGetValue(name, out pool))
            return pool.Spawn();

        // A miss logs every registered key, then the requested name and the key count, and returns
        // null.
        foreach (string key in Pools.Keys)
        {
            DEBUG.LogWarning(key);
        }
        DEBUG.LogWarning("Can't spawn prefab:" + name+",key count:"+Pools.Keys.Count);
        return null;
    }

    public static GameObject Spawn(GameObject go)
    {
        UIPoolObject objInfo = go.GetComponent<UIPoolObject>();
        if (objInfo != null && PoolExists(objInfo.PrefabName))
            return Pools[objInfo.PrefabName].Spawn();

        // An object with no pool is cloned with Instantiate, and OnSpawn is not called on the
        // clone.
        return (GameObject)GameObject.Instantiate(go);
    }

    public static void Despawn(GameObject go)
    {
        if (go == null)
            return;

        UIPoolObject objInfo = go.GetComponent<UIPoolObject>();
        // An object from no registered pool is destroyed rather than kept.
        if (objInfo == null || !PoolExists(objInfo.PrefabName))
            Destroy(go);
        else
            Pools[objInfo.PrefabName].Despawn(go);
        return;
    }
}
