/// <summary>
/// The rival player's data: also its strategy and its armor.
/// </summary>
public class EnemyPlayerComponet : EnemyComponet
{
    public EnemyStrategy pvpStrategy;

    public float MaxArmor { get; set; }
}
