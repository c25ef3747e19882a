/// <summary>
/// A consumable of the shop (revive stone, RPG, drone, ...), made from its Item record; the player
/// holds ItemsStock of it.
/// </summary>
public class ItemModel : BaseItemModel
{
    public ItemSetting Setting { get; private set; }

    /// <summary>
    /// The localized description, set by the page that shows the item.
    /// </summary>
    public string Description { get; set; }

    public ItemModel(ItemSetting setting)
    {
        Setting = setting;
    }

    public static explicit operator ItemModel(ItemSetting setting)
    {
        return new ItemModel(setting);
    }

    public override string ID { get { return Setting.Key; } }
    public override string PName { get { return Setting.PName; } }
    public override string EName { get { return Setting.EName; } }
    public override int UnlockLevel { get { return Setting.UnlockLevel; } }
    public override int CashPrice { get { return Setting.CashPrice; } }
    public override float Scale { get { return Setting.Scale; } }
    public override bool Showcase { get { return Setting.Showcase; } }
    public override int Quality { get { return Setting.Quality; } }

    public override bool IsPurchased
    {
        get { return Setting.IsPurchased; }
        set { Setting.IsPurchased = value; }
    }

    public override int CurrentAdvancedLevel
    {
        get { return Setting.CurrentAdvancedLevel; }
        set { Setting.CurrentAdvancedLevel = value; }
    }

    public override int CurrentFragments
    {
        get { return Setting.CurrentFragments; }
        set { Setting.CurrentFragments = value; }
    }

    public int ItemsStock
    {
        get { return Setting.ItemsStock; }
        set { Setting.ItemsStock = value; }
    }

    public override void Init()
    {
        Type = ItemTypes.Item;
    }
}
