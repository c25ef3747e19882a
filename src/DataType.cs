/// <summary>
/// The kinds of play statistics DataCollector counts.
/// </summary>
public enum DataType
{
    Undefined,
    GachaGem,
    GachaCoin,
    HeadshotEnemy,
    ShotsFired,
    LevelBestCombo,
    TotalStar,
    Exp
}
