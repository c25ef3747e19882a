/// <summary>
/// The base stats an upgrade raises.
/// </summary>
public enum JidiUpgradeTypeDefine
{
    Hp,
    Attack,
    CrystalSpeed,
    CrystalSlot
}
