/// <summary>
/// Describes one item that can be given as a reward: a key, an item type, a probability, a max
/// value, an icon name and a description. They are kept in private fields behind lowercase get/set
/// properties and grouped in MapReward.rewardItems.
/// </summary>
public class RewardItem
{
    private string Key;
    private int ItemType;
    private int Probability;
    private int Max;
    private string Icon;
    private string Desc;

    public string key {
         get { return Key; }
         set { Key = value; }
     }

    public int itemType {
         get { return ItemType; }
         set { ItemType = value; }
     }

    public int probability {
         get { return Probability; }
         set { Probability = value; }
     }

    public int max {
         get { return Max; }
         set { Max = value; }
     }

    public string icon {
         get { return Icon; }
         set { Icon = value; }
     }

    public string desc {
        get { return Desc; }
        set { Desc = value; }
    }
}
