/// <summary>
/// Holds one gun's saved state: a key, purchased and equipped flags, five upgrade levels and a
/// fragment count. It appears in UploadData's primary or secondary gun lists.
/// </summary>
public class UploadGun {

    public string gunKey { get; set; }
    public bool isPurchased { get; set; }
    public bool isEquiped { get; set; }
    public int damageLevel { get; set; }
    public int reloadDurationLevel { get; set; }
    public int criticalRatingLevel { get; set; }
    public int spreadLevel { get; set; }
    public int advancedLevel { get; set; }
    public int fragments { get; set; }
}
