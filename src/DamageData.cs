using UnityEngine;

/// <summary>
/// A melee blow.
/// </summary>
public class DamageData
{
    public com.lanbenex.Agent Attacker;
    public float Damage;
    public Vector3 Impulse;
    public string WeaponId;
}
