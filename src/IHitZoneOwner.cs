using UnityEngine;

/// <summary>
/// What owns hit zones: it decides which attackers may hit it and takes the blows, shots and
/// blasts that reach its zones.
/// </summary>
public interface IHitZoneOwner
{
    bool IsValidHit(com.lanbenex.Agent attacker);

    void OnHitZoneMeleeDamage(HitZone zone, DamageData data);

    void OnHitZoneProjectileHit(HitZone hitZone, Projectile proj, HitInfo hit);

    void OnHitZoneRangeDamage(HitZone zone, com.lanbenex.Agent attacker,
                              float damage, Vector3 impulse, float exploForce, Vector3 exploPosition, float exploRadius,
                              string wpnId, E_DamageType wpnType);
}
