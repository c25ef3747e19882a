/// <summary>
/// An armor of the shop: the armor's HP, the player's HP and the skill at the current and the next
/// upgrade level, made from its Armor record.
/// </summary>
public class ArmorModel : BaseItemModel
{
    /// <summary>
    /// Every property below reads and writes this record, so setting a progress value such as
    /// IsPurchased stores it at once through the record's setter.
    /// </summary>
    public ArmorSetting Setting { get; private set; }

    public ArmorModel(ArmorSetting setting)
    {
        Setting = setting;
    }

    /// <summary>
    /// The cast only wraps the record; like the constructor it does not run Init, so Type keeps its
    /// default until Init is called.
    /// </summary>
    public static explicit operator ArmorModel(ArmorSetting setting)
    {
        return new ArmorModel(setting);
    }

    public override string ID { get { return Setting.Key; } }
    public override string PName { get { return Setting.PName; } }
    public override string EName { get { return Setting.EName; } }
    public override int UnlockLevel { get { return Setting.UnlockLevel; } }
    public override int CashPrice { get { return Setting.CashPrice; } }
    public override float Scale { get { return Setting.Scale; } }
    public override bool Showcase { get { return Setting.Showcase; } }
    public override int Quality { get { return Setting.Quality; } }
    public int PlayerHP { get { return Setting.PlayerHP; } }
    public float PlayerHPGrowth { get { return Setting.PlayerHPGrowth; } }
    public float ArmorHPGrowth { get { return Setting.ArmorHPGrowth; } }

    public override bool IsPurchased
    {
        get { return Setting.IsPurchased; }
        set { Setting.IsPurchased = value; }
    }

    public bool IsEquiped
    {
        get { return Setting.IsEquiped; }
        set { Setting.IsEquiped = value; }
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

    public int CurrentArmorHPLevel
    {
        get { return Setting.CurrentArmorHPLevel; }
        set { Setting.CurrentArmorHPLevel = value; }
    }

    public int CurrentPlayerHPLevel
    {
        get { return Setting.CurrentPlayerHPLevel; }
        set { Setting.CurrentPlayerHPLevel = value; }
    }

    public int CurrentSkillLevel
    {
        get { return Setting.CurrentSkillLevel; }
        set { Setting.CurrentSkillLevel = value; }
    }

    /// <summary>
    /// HP values come from CaculateArmorHp with the advanced level: ArmorHP 100, growth 10, level 3
    /// and advanced level 2 give round((100 + 20) * 1.1) = 132, and the next level gives round(130
    /// * 1.1) = 143.
    /// </summary>
    public int CurrentArmorHP { get { return ArmorHP(CurrentArmorHPLevel); } }
    public int NextLevelArmorHP { get { return ArmorHP(CurrentArmorHPLevel + 1); } }
    /// <summary>
    /// The player's HP uses the same armor formula, with PlayerHP and PlayerHPGrowth as base and
    /// growth.
    /// </summary>
    public int CurrentPlayerHP { get { return PlayerHPOf(CurrentPlayerHPLevel); } }
    public int NextLevelPlayerHP { get { return PlayerHPOf(CurrentPlayerHPLevel + 1); } }
    /// <summary>
    /// Skill grows with its level only; the advanced level does not raise it.
    /// </summary>
    public float CurrentSKill { get { return Skill(CurrentSkillLevel); } }
    public float NextLevelSkill { get { return Skill(CurrentSkillLevel + 1); } }

    /// <summary>
    /// Each price is for the step up from the current level: base price 50 and growth 20 at level 3
    /// cost 50 + 2 * 20 = 90; levels 0 and 1 both cost the base price.
    /// </summary>
    public int CurrentArmorHPUpgradePrice { get { return Price(CurrentArmorHPLevel); } }
    public int CurrentPlayerHPUpgradePrice { get { return Price(CurrentPlayerHPLevel); } }
    public int CurrentSkillUpgradePrice { get { return Price(CurrentSkillLevel); } }

    public override void Init()
    {
        Type = ItemTypes.Armor;
    }

    /// <summary>
    /// A level below 1 counts as 1 inside the formulas, so an armor at level 0 shows its base
    /// values.
    /// </summary>
    private int ArmorHP(int level)
    {
        return CaculateGunProperties.CaculateArmorHp(level, Setting.ArmorHP, Setting.ArmorHPGrowth, ItemTypes.Armor, CurrentAdvancedLevel);
    }

    private int PlayerHPOf(int level)
    {
        return CaculateGunProperties.CaculateArmorHp(level, Setting.PlayerHP, Setting.PlayerHPGrowth, ItemTypes.Armor, CurrentAdvancedLevel);
    }

    private float Skill(int level)
    {
        return CaculateGunProperties.CaculateLevelValue(level, Setting.Skill, Setting.SkillGrowth);
    }

    private int Price(int level)
    {
        return CaculateGunProperties.CaculateUpgradePrice(level, Setting.UpgradePrice, Setting.UpgradePriceGrowth);
    }
}
