using System.Collections.Generic;

/// <summary>
/// One group of the player's equipment as the game server keeps it: the items of one ItemTypes
/// value.
/// </summary>
public class Equipment
{
    public int itemType { get; set; }
    public uint playerId { get; set; }
    public AccountGeneral general { get; set; }
    public List<EquipmentItem> items { get; set; }
}

/// <summary>
/// The server's record of one gun, armour, ally or item: ownership, equipped slot and levels.
/// </summary>
public class EquipmentItem
{
    public string key { get; set; }
    public bool isPurchased { get; set; }
    public bool equipped { get; set; }
    public int idxEquipped { get; set; }
    public int soulLevel { get; set; }
    public int soulGem { get; set; }
    public int allyDamageLevel { get; set; }
    public int allyHPLevel { get; set; }
    public int allySkillLevel { get; set; }
    public int armorHPLevel { get; set; }
    public int playerHPLevel { get; set; }
    public int gunDamageLevel { get; set; }
    public int gunCriticalRatingLevel { get; set; }
    public int gunReloadDurationLevel { get; set; }
    public int gunSpreadLevel { get; set; }
    public int itemsStock { get; set; }
}
