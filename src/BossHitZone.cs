/// <summary>
/// A boss's weak spot; while its part is active, a hit on it takes the boss down.
/// </summary>
public class BossHitZone : HitZone
{
    public bool TakeDownOnDamage;
}
