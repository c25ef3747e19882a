/*
 * Places a pooled copy of an Explosion prefab at a given point and hands back its component; Awake
 * makes the latest awakened instance the shared one.
 */
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Spawns the level's shot effects from the projectile effect pool.
/// </summary>
public class ProjectileEffectManager : MonoBehaviour
{
    public static ProjectileEffectManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public Explosion GetExplosion(Explosion prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null)
        {
            return null;
        }
        var effect = PoolManager.Pools[GlobalKeys.POOL_WEAPON_EFFECTS].Spawn(prefab.transform, position, rotation);
        // Null when the pool spawns nothing.
        return effect != null ? effect.GetComponent<Explosion>() : null;
    }
}
