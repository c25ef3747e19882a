/// <summary>
/// Whether a moving attacker is shooting at the moment.
/// </summary>
public enum AttackStatusDefine
{
    None,
    Attacking,
}
