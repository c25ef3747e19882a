/// <summary>
/// Holds one ally's saved state: a key, a purchase flag, an int equip index, four upgrade levels
/// and a fragment count. UploadData.allys lists these.
/// </summary>
public class UploadAlly {

    public string allyKey { get; set; }
    public bool isPurchased { get; set; }
    public int idxEquiped { get; set; }
    public int damageLevel { get; set; }
    public int hpLevel { get; set; }
    public int skillLevel { get; set; }
    public int advancedLevel { get; set; }
    public int fragments { get; set; }

}
