using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A blast: one frame after it is spawned, every hit zone owner within Radius that accepts the
/// causer takes the damage once, through its nearest zone.
/// </summary>
public class Explosion : MonoBehaviour
{
    public float Radius = 5f;

    public float Force = 10f;

    public com.lanbenex.Agent causer;

    public float damage;

    void OnSpawned()
    {
        StartCoroutine(Explode());
    }

    IEnumerator Explode()
    {
        // The spawner sets causer and damage right after the spawn.
        yield return null;
        var position = transform.position;
        var nearest = new Dictionary<IHitZoneOwner, HitZone>();
        foreach (var zone in HitDetection.Zones)
        {
            var hitZone = zone as HitZone;
            if (hitZone == null || hitZone.Owner == null || !hitZone.Owner.IsValidHit(causer))
            {
                continue;
            }
            float distance = Vector3.Distance(hitZone.transform.position, position);
            HitZone other;
            if (distance <= Radius && (!nearest.TryGetValue(hitZone.Owner, out other) || distance < Vector3.Distance(other.transform.position, position)))
            {
                nearest[hitZone.Owner] = hitZone;
            }
        }
        foreach (var pair in nearest)
        {
            var impulse = (pair.Value.transform.position - position).normalized * Force;
            pair.Key.OnHitZoneRangeDamage(pair.Value, causer, damage, impulse, Force, position, Radius, null, E_DamageType.Explosion);
        }
    }
}
