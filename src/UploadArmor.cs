/// <summary>
/// Holds one armor's saved state: a key, purchased and equipped flags, and three upgrade levels.
/// UploadData.armors lists these.
/// </summary>
public class UploadArmor {

    public string armorKey { get; set; }
    public bool isPurchased { get; set; }
    public bool isEquiped { get; set; }
    public int armorHPLevel { get; set; }
    public int playerHPLevel { get; set; }
    public int skillLevel { get; set; }
}
