/// <summary>
/// An ally of the shop: its damage, HP, skill and DPS at the current and the next upgrade level,
/// made from its Ally record.
/// </summary>
public class AllyModel : BaseItemModel
{
    public enum Attributes
    {
        Damage,
        HP,
        Skill,
        DPS
    }

    public AllySetting Setting { get; private set; }

    /// <summary>
    /// The position of the ally in the order of the catalogue.
    /// </summary>
    public int sortIndex;

    public AllyModel(AllySetting setting)
    {
        Setting = setting;
    }

    public static explicit operator AllyModel(AllySetting setting)
    {
        return new AllyModel(setting);
    }

    public override string ID { get { return Setting.Key; } }
    public override string PName { get { return Setting.PName; } }
    public override string EName { get { return Setting.EName; } }
    public override int UnlockLevel { get { return Setting.UnlockLevel; } }
    public override int CashPrice { get { return Setting.CashPrice; } }
    public override float Scale { get { return Setting.Scale; } }
    public override bool Showcase { get { return Setting.Showcase; } }
    public override int Quality { get { return Setting.Quality; } }
    public string Description { get { return Localization.Get(Setting.Desc); } }
    public string SkillDescription { get { return Localization.Get(Setting.SkillDesc); } }

    public override bool IsPurchased
    {
        get { return Setting.IsPurchased; }
        set { Setting.IsPurchased = value; }
    }

    /// <summary>
    /// The AllySlot the ally is in, 0 when it is not equipped.
    /// </summary>
    public int IdxEquiped
    {
        get { return Setting.IdxEquiped; }
        set { Setting.IdxEquiped = value; }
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

    public int CurrentDamageLevel
    {
        get { return Setting.CurrentDamageLevel; }
        set { Setting.CurrentDamageLevel = value; }
    }

    public int CurrentHPLevel
    {
        get { return Setting.CurrentHPLevel; }
        set { Setting.CurrentHPLevel = value; }
    }

    public int CurrentSkillLevel
    {
        get { return Setting.CurrentSkillLevel; }
        set { Setting.CurrentSkillLevel = value; }
    }

    public int CurrentDamageUpgradePrice { get { return Price(CurrentDamageLevel); } }
    public int CurrentHPUpgradePrice { get { return Price(CurrentHPLevel); } }
    public int CurrentSkillUpgradePrice { get { return Price(CurrentSkillLevel); } }

    public float CurrentParam(Attributes attribute)
    {
        return Param(attribute, 0, CurrentAdvancedLevel);
    }

    public float NextLevelParam(Attributes attribute)
    {
        return Param(attribute, 1, CurrentAdvancedLevel);
    }

    public float NextAdvanceLevelParam(Attributes attribute)
    {
        return Param(attribute, 0, CurrentAdvancedLevel + 1);
    }

    public override void Init()
    {
        Type = ItemTypes.Ally;
    }

    /// <summary>
    /// The attribute with levelsUp more upgrade levels: Damage is the first weapon's, grown by
    /// Upgrade.Damage; HP grows by Upgrade.HP; Skill is the record's fraction, grown by SkillGrowth;
    /// DPS is the damage of AttackCounts shots every AttackFrequency seconds.
    /// </summary>
    private float Param(Attributes attribute, int levelsUp, int advancedLevel)
    {
        switch (attribute)
        {
            case Attributes.HP:
                return CaculateGunProperties.CaculateArmorHp(CurrentHPLevel + levelsUp, (int)Setting.HP, Setting.Upgrade.HP, ItemTypes.Ally, advancedLevel);
            case Attributes.Skill:
                return CaculateGunProperties.CaculateLevelValue(CurrentSkillLevel + levelsUp, Setting.Skill, Setting.SkillGrowth);
            case Attributes.DPS:
                float damage = Param(Attributes.Damage, levelsUp, advancedLevel);
                return Setting.AttackFrequency > 0f ? damage * Setting.AttackCounts / Setting.AttackFrequency : damage;
            default:
                return CaculateGunProperties.CaculateDamage(CurrentDamageLevel + levelsUp, Setting.CurrentWeaponDamage(0), Setting.Upgrade.Damage, ItemTypes.Ally, advancedLevel);
        }
    }

    private int Price(int level)
    {
        return CaculateGunProperties.CaculateUpgradePrice(level, Setting.UpgradePrice, Setting.UpgradePriceGrowth);
    }
}
