/// <summary>
/// How damage was dealt: by a projectile, a blast or a blow.
/// </summary>
public enum E_DamageType
{
    Bullet,
    Explosion,
    Melee,
}
