using UnityEngine;

/// <summary>
/// A fired shot: who fired it, with which weapon, and for how much damage.
/// </summary>
public class Projectile : MonoBehaviour
{
    public com.lanbenex.Agent Causer;
    public float Damage;
    public string WeaponId;
}
