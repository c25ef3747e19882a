/*
 * Per-object half of the UI pooling system: it keeps the spawned flag and raises Spawned and
 * Despawned around activation changes. When despawned, it parks the object under the pool
 * manager's inactive Recycle transform.
 */
using UnityEngine;

public class UIPoolObject : MonoBehaviour
{
    public string PrefabName;

    public System.EventHandler Spawned;
    public System.EventHandler Despawned;

    /// <summary>
    /// Guards the two hooks so a repeated spawn or despawn call does nothing and events fire once
    /// per change.
    /// </summary>
    private bool m_isSpawned;
    public bool IsSpawned
    {
        get { return m_isSpawned; }
        private set { m_isSpawned = value; }
    }

    void Awake()
    {
    }

    public void OnSpawn()
    {
        if (IsSpawned)
            return;

        IsSpawned = true;
        gameObject.SetActive(true);

        if (Spawned != null)
            Spawned(this, null);
    }

    public void OnDespawn()
    {
        if (!IsSpawned)
            return;

        IsSpawned = false;
        // Coroutines started while the object was in use would otherwise keep running on the
        // pooled object.
        StopAllCoroutines();

        gameObject.transform.SetParent(UIPrefabPoolManager.Instance.Recycle);
        gameObject.SetActive(false);

        if (Despawned != null)
            Despawned(this, null);
    }

    /// <summary>
    /// Goes through the manager, which returns the object to its pool or destroys it if no pool
    /// matches.
    /// </summary>
    public void Despawn()
    {
        UIPrefabPoolManager.Despawn(gameObject);
    }
}
