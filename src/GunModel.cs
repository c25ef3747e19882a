/// <summary>
/// A gun of the shop: its stats at the current and the next upgrade level, made from its Weapon
/// record; ItemsDataBase sets Type before Init.
/// </summary>
public class GunModel : BaseItemModel
{
    /// <summary>
    /// Every property below reads or writes through this setting, so the model keeps no stat or
    /// upgrade state of its own; Type, which damage also needs, comes from the base class.
    /// </summary>
    public WeaponSetting Setting { get; private set; }

    public GunModel(WeaponSetting setting)
    {
        Setting = setting;
    }

    /// <summary>
    /// Each cast builds a new wrapper; two wrappers over the same setting see each other's changes
    /// because both go through it.
    /// </summary>
    public static explicit operator GunModel(WeaponSetting setting)
    {
        return new GunModel(setting);
    }

    public override string ID { get { return Setting.Key; } }
    public override string PName { get { return Setting.PName; } }
    public override string EName { get { return Setting.EName; } }
    public string CName { get { return Setting.CName; } }
    public override int UnlockLevel { get { return Setting.UnlockLevel; } }
    public override int CashPrice { get { return Setting.CashPrice; } }
    public override float Scale { get { return Setting.Scale; } }
    public override bool Showcase { get { return Setting.Showcase; } }
    public override int Quality { get { return Setting.Quality; } }
    public bool SaleAble { get { return Setting.SaleAble; } }
    public int Ammo { get { return Setting.Ammo; } }

    /// <summary>
    /// The setter writes straight into the setting, the same as the upgrade levels below.
    /// </summary>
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

    public int CurrentDamageLevel
    {
        get { return Setting.CurrentDamageLevel; }
        set { Setting.CurrentDamageLevel = value; }
    }

    public int CurrentReloadDurationLevel
    {
        get { return Setting.CurrentReloadDurationLevel; }
        set { Setting.CurrentReloadDurationLevel = value; }
    }

    public int CurrentCriticalRatingLevel
    {
        get { return Setting.CurrentCriticalRatingLevel; }
        set { Setting.CurrentCriticalRatingLevel = value; }
    }

    public int CurrentSpreadLevel
    {
        get { return Setting.CurrentSpreadLevel; }
        set { Setting.CurrentSpreadLevel = value; }
    }

    /// <summary>
    /// Each Next value runs the same formula one level up without changing the stored level, so the
    /// shop can show an upgrade before it is bought; only damage also depends on the advanced
    /// level.
    /// </summary>
    public float CurrentDamage { get { return Damage(CurrentDamageLevel, CurrentAdvancedLevel); } }
    public float NextLevelDamage { get { return Damage(CurrentDamageLevel + 1, CurrentAdvancedLevel); } }
    public float CurrentReloadDuration { get { return ReloadDuration(CurrentReloadDurationLevel); } }
    public float NextLevelReloadDuration { get { return ReloadDuration(CurrentReloadDurationLevel + 1); } }
    public float CurrentCriticalRating { get { return CriticalRating(CurrentCriticalRatingLevel); } }
    public float NextLevelCriticalRating { get { return CriticalRating(CurrentCriticalRatingLevel + 1); } }
    public float CurrentSpread { get { return Spread(CurrentSpreadLevel); } }
    public float NextLevelSpread { get { return Spread(CurrentSpreadLevel + 1); } }

    /// <summary>
    /// Each stat has its own level, but all four prices use the same UpgradePrice and
    /// UpgradePriceGrowth, so stats at equal levels cost the same to upgrade.
    /// </summary>
    public int CurrentDamageUpgradePrice { get { return Price(CurrentDamageLevel); } }
    public int CurrentReloadDurationUpgradePrice { get { return Price(CurrentReloadDurationLevel); } }
    public int CurrentCriticalRatingUpgradePrice { get { return Price(CurrentCriticalRatingLevel); } }
    public int CurrentSpreadUpgradePrice { get { return Price(CurrentSpreadLevel); } }

    public float DPS { get { return Dps(CurrentAdvancedLevel); } }
    /// <summary>
    /// Only the advanced level moves here; the damage, reload and critical levels stay at their
    /// current values.
    /// </summary>
    public float NextAdvanceLevelDPS { get { return Dps(CurrentAdvancedLevel + 1); } }

    private float Damage(int level, int advancedLevel)
    {
        // Unlike the other stats, damage also passes the gun's Type to the calculation.
        return CaculateGunProperties.CaculateDamage(level, Setting.Damage, Setting.DamageGrowth, Type, advancedLevel);
    }

    private float ReloadDuration(int level)
    {
        return CaculateGunProperties.CaculateLevelValue(level, Setting.ReloadDuration, Setting.ReloadDurationGrowth);
    }

    private float CriticalRating(int level)
    {
        return CaculateGunProperties.CaculateLevelValue(level, Setting.CriticalRating, Setting.CriticalRatingGrowth);
    }

    private float Spread(int level)
    {
        return CaculateGunProperties.CaculateLevelValue(level, Setting.Spread, Setting.SpreadGrowth);
    }

    private int Price(int level)
    {
        return CaculateGunProperties.CaculateUpgradePrice(level, Setting.UpgradePrice, Setting.UpgradePriceGrowth);
    }

    /// <summary>
    /// Damage per second over a whole magazine and its reload, critical hits counting double on
    /// average: damage * (1 + critical rating) * ammo / (ammo * fire interval + reload time).
    /// </summary>
    private float Dps(int advancedLevel)
    {
        // For example, ammo 30, fire interval 0.1 and reload 2 give a time of 5 seconds; with
        // damage 10 and critical rating 0.2 the result is 10 * 1.2 * 30 / 5 = 72.
        float time = Ammo * Setting.FireInterval + CurrentReloadDuration;
        // Zero ammo with zero reload gives a time of 0, which returns 0 instead of dividing by it;
        // reload and critical rating stay at their current levels whichever advanced level is
        // asked for.
        return time > 0f ? Damage(CurrentDamageLevel, advancedLevel) * (1f + CurrentCriticalRating) * Ammo / time : 0f;
    }
}
