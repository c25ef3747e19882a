using System.Collections.Generic;

/// <summary>
/// One of a player's bases as the game server keeps it, with its defenders, its owner's card and,
/// after a purchase, the owner's updated account.
/// </summary>
public class JidiServerData
{
    public JidiModel model { get; set; }
    public List<JidiServerDefenderItem> defenderDataList { get; set; }
    public PVPPlayer playerInfo { get; set; }
    public AccountGeneral newGeneral { get; set; }
}

/// <summary>
/// A base: its template (1-6), whether it is bought and the active one, and its upgrade levels.
/// </summary>
public class JidiModel
{
    public uint id { get; set; }
    public int jidiTempId { get; set; }
    public bool purchased { get; set; }
    public bool enabled { get; set; }
    public int hpLevelId { get; set; }
    public int attackLevelId { get; set; }
    public int crystalSpeedLevelId { get; set; }
    public int crystalSlotUpperLimitId { get; set; }
}

/// <summary>
/// An ally placed on a base's defence slot.
/// </summary>
public class JidiServerDefenderItem
{
    public int pointId { get; set; }
    public string allyKey { get; set; }
}
