/// <summary>
/// The kinds of play statistics DataCollector counts. A mission whose MissionType has the same name
/// reads its counter.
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
    Exp,
    KillEnemy,
    HeadshotKillEnemy
}
