/// <summary>
/// The objectives of a level mission; the names are those of the map data. A name that is also a
/// DataType reads that counter.
/// </summary>
public enum MissionType
{
    KillEnemy,
    HeadshotEnemy,
    HeadshotKillEnemy,
    SpecifiedWeapon,
    Headshot100,
    LimitTime,
    AllyAlive,
    PlayerHPRemain
}
