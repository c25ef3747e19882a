// Stand-in for PathologicalGames PoolManager: a pool that spawns copies of its prefabs under its own transform and reuses despawned ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        /// <summary>The prefabs this pool spawns by name; a prefab spawned by reference is added under its name.</summary>
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        readonly List<Transform> m_spawned = new List<Transform>();
        readonly Dictionary<Transform, Transform> m_prefabOf = new Dictionary<Transform, Transform>();
        readonly Dictionary<Transform, List<Transform>> m_despawned = new Dictionary<Transform, List<Transform>>();

        void Awake()
        {
            PoolManager.Pools[name] = this;
        }

        void OnDestroy()
        {
            SpawnPool pool;
            if (PoolManager.Pools.TryGetValue(name, out pool) && ReferenceEquals(pool, this)) PoolManager.Pools.Remove(name);
        }

        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, prefab.position, prefab.rotation);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            if (!prefabs.ContainsKey(prefab.name)) prefabs[prefab.name] = prefab;
            List<Transform> free;
            if (!m_despawned.TryGetValue(prefab, out free)) m_despawned[prefab] = free = new List<Transform>();
            free.RemoveAll(t => t == null);
            Transform inst;
            if (free.Count > 0)
            {
                inst = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
                inst.SetParent(transform);
                inst.position = pos;
                inst.rotation = rot;
            }
            else
            {
                // This stub keeps no preload, limit or culling settings, so a spawn with no
                // despawned copy always instantiates a new one, where a PoolManager prefab pool
                // with a limit can refuse.
                inst = Instantiate(prefab, pos, rot, transform);
                m_prefabOf[inst] = prefab;
            }
            inst.gameObject.SetActive(true);
            m_spawned.Add(inst);
            inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        /// <summary>Spawns the prefab of that name; null when the pool has no such prefab.</summary>
        public Transform Spawn(string prefabName)
        {
            Transform prefab;
            return prefabs.TryGetValue(prefabName, out prefab) ? Spawn(prefab) : null;
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            Transform prefab;
            return prefabs.TryGetValue(prefabName, out prefab) ? Spawn(prefab, pos, rot) : null;
        }

        public void Despawn(Transform instance)
        {
            if (instance == null || !m_spawned.Remove(instance))
            {
                Debug.LogWarning(name + " has not spawned " + (instance == null ? "null" : instance.name));
                return;
            }
            instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            instance.SetParent(transform);
            instance.gameObject.SetActive(false);
            m_despawned[m_prefabOf[instance]].Add(instance);
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && m_spawned.Contains(instance);
        }
    }
}
