/// <summary>
/// An item of the catalogue (gun, armor, ally or consumable) as the shop and the warehouse show it.
/// Each model wraps the GDE record of its item, which keeps the player's progress with it.
/// </summary>
public abstract class BaseItemModel
{
    public const int FragmentsPerAdvancedLevel = 10;

    public ItemTypes Type { get; set; }

    public abstract string ID { get; }
    public abstract string PName { get; }
    public abstract string EName { get; }
    public abstract int UnlockLevel { get; }
    public abstract int CashPrice { get; }
    public abstract float Scale { get; }
    public abstract bool Showcase { get; }
    public abstract int Quality { get; }
    public abstract bool IsPurchased { get; set; }
    public abstract int CurrentAdvancedLevel { get; set; }
    public abstract int CurrentFragments { get; set; }

    /// <summary>
    /// The PName is also the localization key of the name.
    /// </summary>
    public string LocalizedName
    {
        get { return Localization.Get(PName); }
    }

    public int MaxUpgradeLevel
    {
        get { return 30; }
    }

    public int MaxAdvancedLevel
    {
        get { return 5; }
    }

    /// <summary>
    /// The fragments the next advanced level costs: 10 from level 1, 20 from level 2, ...; 0 once
    /// the item is at MaxAdvancedLevel or does not advance.
    /// </summary>
    public int NextLevelFragments
    {
        get { return CurrentAdvancedLevel < MaxAdvancedLevel ? FragmentsPerAdvancedLevel * CurrentAdvancedLevel : 0; }
    }

    public virtual void Init()
    {
    }
}
