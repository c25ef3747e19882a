using PathologicalGames;
using UnityEngine;

/// <summary>
/// A fired shot: who fired it, with which weapon, and for how much damage. It flies straight on at
/// Speed and strikes the first hit zone that its path passes within the zone's radius, if the
/// zone's owner accepts the causer; past Range it is gone. The player's hits show their damage.
/// </summary>
public class Projectile : MonoBehaviour
{
    public const float Range = 300f;

    public com.lanbenex.Agent Causer;
    public float Damage;
    public string WeaponId;

    /// <summary>
    /// Units per second.
    /// </summary>
    public float Speed = 150f;

    float _travelled;

    void OnSpawned()
    {
        _travelled = 0f;
    }

    void Update()
    {
        float step = Speed * TimeManager.DeltaTime(true);
        var from = transform.position;
        var direction = transform.forward;
        HitZone hit = null;
        float distance = step;
        foreach (var zone in HitDetection.Zones)
        {
            var hitZone = zone as HitZone;
            if (hitZone == null || !hitZone.gameObject.activeInHierarchy || hitZone.Owner == null || !hitZone.Owner.IsValidHit(Causer))
            {
                continue;
            }
            var offset = hitZone.transform.position - from;
            float along = Vector3.Dot(offset, direction);
            if (along >= 0f && along <= distance && (offset - direction * along).magnitude <= hitZone.Radius)
            {
                hit = hitZone;
                distance = along;
            }
        }
        if (hit == null)
        {
            transform.position = from + direction * step;
            _travelled += step;
            if (_travelled >= Range)
            {
                PoolManager.Pools[GlobalKeys.POOL_SIMPLE_BULLETS].Despawn(transform);
            }
            return;
        }
        PoolManager.Pools[GlobalKeys.POOL_SIMPLE_BULLETS].Despawn(transform);
        if (Causer is AgentPlayer && HUDManager.Instance)
        {
            HUDManager.Instance.ShowDamageMessage(Mathf.RoundToInt(Damage * hit.DamageModifier).ToString(), hit.transform, Color.white, 24);
        }
        hit.Owner.OnHitZoneProjectileHit(hit, this, new HitInfo { Point = from + direction * distance, Impulse = direction * Damage });
    }
}
