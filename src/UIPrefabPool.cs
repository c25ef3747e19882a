/*
 * A single prefab's pool is a stack of inactive clones, filled PreAlloc at start and grown by
 * AllocBlock when empty. Spawn pops a clone and activates it through UIPoolObject. Despawn sends
 * back only objects from this prefab that are currently spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UIPrefabPool
{
    public UIPoolObject Prefab;
    /// <summary>
    /// Serialized defaults that the inspector can override: 8 clones are made up front and 1 more
    /// each time the stack runs dry.
    /// </summary>
    public int PreAlloc = 8;
    public int AllocBlock = 1;

    private Stack<GameObject> Pool;
    /// <summary>
    /// Counts objects handed out; Push clamps it at 0. Nothing here reads it.
    /// </summary>
    private int SpawnCount;

    public void Awake()
    {
        // Set on the prefab before cloning, so every clone carries the same PrefabName, the key
        // used by the manager and checked in Despawn.
        Prefab.PrefabName = Prefab.gameObject.name;
        Pool = new Stack<GameObject>(PreAlloc);
        Allocate(PreAlloc);
    }

    private void Allocate(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = (GameObject)GameObject.Instantiate(Prefab.gameObject);
            // Each batch is numbered from 0, so with PreAlloc 8 the clones end in 0 to 7, and
            // every later one-object batch adds a clone ending in "0".
            go.name += i.ToString();
            go.transform.SetParent(UIPrefabPoolManager.Instance.Recycle);
            Pool.Push(go);
            go.gameObject.SetActive(false);
        }
    }

    public GameObject Pop()
    {
        if (Pool.Count > 0)
        {
            SpawnCount++;
            return Pool.Pop();
        }
        // Pool exhausted, allocate another one
        Allocate(AllocBlock);
        // Calls itself after growing the stack, so the new clone is taken through the branch above
        // and counted.
        return Pop();
    }

    public void Push(GameObject go)
    {
        SpawnCount = Mathf.Max(SpawnCount - 1, 0);
        Pool.Push(go);
    }

    public GameObject Spawn()
    {
        GameObject go = Pop();

        if (go != null)
        {
            go.GetComponent<UIPoolObject>().OnSpawn();
        }

        return go;
    }

    public void Despawn(GameObject go)
    {
        UIPoolObject poolObj = go.GetComponent<UIPoolObject>();
        // Objects from another prefab, or objects already returned, are rejected so the same clone
        // never sits on the stack twice.
        if (poolObj == null || poolObj.PrefabName != Prefab.PrefabName || !poolObj.IsSpawned)
            return;

        poolObj.OnDespawn();
        Push(go);
    }

    /// <summary>
    /// Destroys only the idle clones in the stack; clones that are spawned at the time are not
    /// tracked here and stay alive.
    /// </summary>
    public void Clear()
    {
        while( Pool.Count > 0 )
        {
            GameObject go = Pool.Pop();
            GameObject.Destroy(go);
        }
        SpawnCount = 0;
        Pool.Clear();
    }
}
