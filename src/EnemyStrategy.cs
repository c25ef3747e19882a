/// <summary>
/// How the rival player plays: SmartLevel 1 aims at a random target, any other level at the
/// weakest; the other values scale its preparation time and its sniper, attack and hide chances.
/// </summary>
public class EnemyStrategy
{
    public int SmartLevel = 1;
    public float PrepareTimePara = 1f;
    public float SnipeRatePara = 1f;
    public float AttackRatePara = 1f;
    public float HideRatePara = 1f;
}
