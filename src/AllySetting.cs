/*
 * Holds one ally's record, adding shop, skill, upgrade and progress fields to the inherited AI
 * fields. Each property setter stores a new value in its field and, only when the value differs,
 * writes it to GDEDataManager under the record key, an underscore and the field name. Loading
 * takes dictionary values as defaults and then reads saved data, which wins where present; the
 * nested UpgradeData loads the same way. CurrentWeaponDamage reads the inherited comma-separated
 * weapon lists to compute the ally's weapon damage.
 */
using GameDataEditor;

/// <summary>
/// Record of an ally (schema "Ally"): its AI fields, shop entry and the player's progress with it
/// (ownership, slot, levels), saved through GDEDataManager like every field.
/// </summary>
public class AllySetting : AISetting
{
    /// <summary>
    /// The load methods assign these directly, bypassing the setters, so loading writes nothing
    /// back to saved data.
    /// </summary>
    private bool _Showcase;
    private int _AttackCounts;
    private string _PName;
    private string _EName;
    private string _Desc;
    private string _SkillDesc;
    private float _Skill;
    private float _SkillGrowth;
    private int _UnlockLevel;
    private int _CashPrice;
    private int _Quality;
    private float _Scale;
    private int _UpgradePrice;
    private int _UpgradePriceGrowth;
    private bool _IsPurchased;
    private int _IdxEquiped;
    private int _CurrentDamageLevel;
    private int _CurrentHPLevel;
    private int _CurrentSkillLevel;
    private int _CurrentAdvancedLevel;
    private int _CurrentFragments;
    /// <summary>
    /// The key is expected to be assigned during loading, before any setter runs, because every
    /// saved-data key is built from it.
    /// </summary>
    public AllySetting()
    {
        _key = string.Empty;
    }
    public AllySetting(string key)
    {
        _key = key;
    }
    /// <summary>
    /// These names serve both as dictionary keys when the record is read and as suffixes of
    /// saved-data keys; a record keyed "Rifleman" saves IsPurchased as "Rifleman_IsPurchased".
    /// Renaming one leaves values already saved under the old name unread.
    /// </summary>
    private static string ShowcaseKey = "Showcase";
    private static string AttackCountsKey = "AttackCounts";
    private static string PNameKey = "PName";
    private static string ENameKey = "EName";
    private static string DescKey = "Desc";
    private static string SkillDescKey = "SkillDesc";
    private static string SkillKey = "Skill";
    private static string SkillGrowthKey = "SkillGrowth";
    private static string UnlockLevelKey = "UnlockLevel";
    private static string CashPriceKey = "CashPrice";
    private static string QualityKey = "Quality";
    private static string ScaleKey = "Scale";
    private static string UpgradePriceKey = "UpgradePrice";
    private static string UpgradePriceGrowthKey = "UpgradePriceGrowth";
    private static string IsPurchasedKey = "IsPurchased";
    private static string IdxEquipedKey = "IdxEquiped";
    private static string CurrentDamageLevelKey = "CurrentDamageLevel";
    private static string CurrentHPLevelKey = "CurrentHPLevel";
    private static string CurrentSkillLevelKey = "CurrentSkillLevel";
    private static string CurrentAdvancedLevelKey = "CurrentAdvancedLevel";
    private static string CurrentFragmentsKey = "CurrentFragments";
    /// <summary>
    /// The setter compares before writing, so assigning the current value triggers no save; every
    /// property below follows the same pattern.
    /// </summary>
    public bool Showcase
    {
        get
        {
            return _Showcase;
        }
        set
        {
            if (_Showcase != value)
            {
                _Showcase = value;
                GDEDataManager.SetBool(_key + "_" + ShowcaseKey, _Showcase);
            }
        }
    }
    /// <summary>
    /// AllyModel uses this as the shot count in DPS: for example, 10 damage, 3 shots and an
    /// AttackFrequency of 1.5 give 10 * 3 / 1.5 = 20.
    /// </summary>
    public int AttackCounts
    {
        get
        {
            return _AttackCounts;
        }
        set
        {
            if (_AttackCounts != value)
            {
                _AttackCounts = value;
                GDEDataManager.SetInt(_key + "_" + AttackCountsKey, _AttackCounts);
            }
        }
    }
    public string PName
    {
        get
        {
            return _PName;
        }
        set
        {
            // String != compares contents, so an equal string from another source does not cause a
            // write.
            if (_PName != value)
            {
                _PName = value;
                GDEDataManager.SetString(_key + "_" + PNameKey, _PName);
            }
        }
    }
    public string EName
    {
        get
        {
            return _EName;
        }
        set
        {
            if (_EName != value)
            {
                _EName = value;
                GDEDataManager.SetString(_key + "_" + ENameKey, _EName);
            }
        }
    }
    public string Desc
    {
        get
        {
            return _Desc;
        }
        set
        {
            if (_Desc != value)
            {
                _Desc = value;
                GDEDataManager.SetString(_key + "_" + DescKey, _Desc);
            }
        }
    }
    public string SkillDesc
    {
        get
        {
            return _SkillDesc;
        }
        set
        {
            if (_SkillDesc != value)
            {
                _SkillDesc = value;
                GDEDataManager.SetString(_key + "_" + SkillDescKey, _SkillDesc);
            }
        }
    }
    public float Skill
    {
        get
        {
            return _Skill;
        }
        set
        {
            // Floats are compared exactly, so any change, however small, is written.
            if (_Skill != value)
            {
                _Skill = value;
                GDEDataManager.SetFloat(_key + "_" + SkillKey, _Skill);
            }
        }
    }
    /// <summary>
    /// AllyModel passes this with Skill and the skill level to CaculateLevelValue to get the skill
    /// at each level.
    /// </summary>
    public float SkillGrowth
    {
        get
        {
            return _SkillGrowth;
        }
        set
        {
            if (_SkillGrowth != value)
            {
                _SkillGrowth = value;
                GDEDataManager.SetFloat(_key + "_" + SkillGrowthKey, _SkillGrowth);
            }
        }
    }
    public int UnlockLevel
    {
        get
        {
            return _UnlockLevel;
        }
        set
        {
            if (_UnlockLevel != value)
            {
                _UnlockLevel = value;
                GDEDataManager.SetInt(_key + "_" + UnlockLevelKey, _UnlockLevel);
            }
        }
    }
    public int CashPrice
    {
        get
        {
            return _CashPrice;
        }
        set
        {
            if (_CashPrice != value)
            {
                _CashPrice = value;
                GDEDataManager.SetInt(_key + "_" + CashPriceKey, _CashPrice);
            }
        }
    }
    public int Quality
    {
        get
        {
            return _Quality;
        }
        set
        {
            if (_Quality != value)
            {
                _Quality = value;
                GDEDataManager.SetInt(_key + "_" + QualityKey, _Quality);
            }
        }
    }
    public float Scale
    {
        get
        {
            return _Scale;
        }
        set
        {
            if (_Scale != value)
            {
                _Scale = value;
                GDEDataManager.SetFloat(_key + "_" + ScaleKey, _Scale);
            }
        }
    }
    public int UpgradePrice
    {
        get
        {
            return _UpgradePrice;
        }
        set
        {
            if (_UpgradePrice != value)
            {
                _UpgradePrice = value;
                GDEDataManager.SetInt(_key + "_" + UpgradePriceKey, _UpgradePrice);
            }
        }
    }
    /// <summary>
    /// Together with UpgradePrice, this is what AllyModel hands to CaculateUpgradePrice for the
    /// cost of each upgrade level.
    /// </summary>
    public int UpgradePriceGrowth
    {
        get
        {
            return _UpgradePriceGrowth;
        }
        set
        {
            if (_UpgradePriceGrowth != value)
            {
                _UpgradePriceGrowth = value;
                GDEDataManager.SetInt(_key + "_" + UpgradePriceGrowthKey, _UpgradePriceGrowth);
            }
        }
    }
    /// <summary>
    /// From here on, AllyModel writes these progress fields (ownership, slot, upgrade levels,
    /// advanced level, fragments) through its own setters, so each change is saved at once.
    /// </summary>
    public bool IsPurchased
    {
        get
        {
            return _IsPurchased;
        }
        set
        {
            if (_IsPurchased != value)
            {
                _IsPurchased = value;
                GDEDataManager.SetBool(_key + "_" + IsPurchasedKey, _IsPurchased);
            }
        }
    }
    public int IdxEquiped
    {
        get
        {
            return _IdxEquiped;
        }
        set
        {
            if (_IdxEquiped != value)
            {
                _IdxEquiped = value;
                GDEDataManager.SetInt(_key + "_" + IdxEquipedKey, _IdxEquiped);
            }
        }
    }
    public int CurrentDamageLevel
    {
        get
        {
            return _CurrentDamageLevel;
        }
        set
        {
            if (_CurrentDamageLevel != value)
            {
                _CurrentDamageLevel = value;
                GDEDataManager.SetInt(_key + "_" + CurrentDamageLevelKey, _CurrentDamageLevel);
            }
        }
    }
    public int CurrentHPLevel
    {
        get
        {
            return _CurrentHPLevel;
        }
        set
        {
            if (_CurrentHPLevel != value)
            {
                _CurrentHPLevel = value;
                GDEDataManager.SetInt(_key + "_" + CurrentHPLevelKey, _CurrentHPLevel);
            }
        }
    }
    public int CurrentSkillLevel
    {
        get
        {
            return _CurrentSkillLevel;
        }
        set
        {
            if (_CurrentSkillLevel != value)
            {
                _CurrentSkillLevel = value;
                GDEDataManager.SetInt(_key + "_" + CurrentSkillLevelKey, _CurrentSkillLevel);
            }
        }
    }
    /// <summary>
    /// AllyModel passes this as the advanced level to the HP and damage formulas, and passes it
    /// plus 1 to preview the next advance.
    /// </summary>
    public int CurrentAdvancedLevel
    {
        get
        {
            return _CurrentAdvancedLevel;
        }
        set
        {
            if (_CurrentAdvancedLevel != value)
            {
                _CurrentAdvancedLevel = value;
                GDEDataManager.SetInt(_key + "_" + CurrentAdvancedLevelKey, _CurrentAdvancedLevel);
            }
        }
    }
    public int CurrentFragments
    {
        get
        {
            return _CurrentFragments;
        }
        set
        {
            if (_CurrentFragments != value)
            {
                _CurrentFragments = value;
                GDEDataManager.SetInt(_key + "_" + CurrentFragmentsKey, _CurrentFragments);
            }
        }
    }
    /// <summary>
    /// The growth of HP and damage per upgrade level.
    /// </summary>
    public class UpgradeData : IGDEData
    {
        private float _HP;
        private float _Damage;
        public UpgradeData()
        {
            _key = string.Empty;
        }
        public UpgradeData(string key)
        {
            _key = key;
        }
        private static string HPKey = "HP";
        private static string DamageKey = "Damage";
        public float HP
        {
            get
            {
                return _HP;
            }
            set
            {
                if (_HP != value)
                {
                    _HP = value;
                    GDEDataManager.SetFloat(_key + "_" + HPKey, _HP);
                }
            }
        }
        public float Damage
        {
            get
            {
                return _Damage;
            }
            set
            {
                if (_Damage != value)
                {
                    _Damage = value;
                    GDEDataManager.SetFloat(_key + "_" + DamageKey, _Damage);
                }
            }
        }
        /// <summary>
        /// With no dictionary, only saved values are read. Otherwise the dictionary values become
        /// the fallbacks, and the saved HP or Damage read afterwards overrides them.
        /// </summary>
        public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
        {
            _key = dataKey;
            if (dict == null)
            {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetFloat(HPKey, out _HP);
            dict.TryGetFloat(DamageKey, out _Damage);
            LoadFromSavedData(dataKey);
        }
        /// <summary>
        /// The key is reassigned here as well because this method is public and can be called on
        /// its own, not only from LoadFromDict.
        /// </summary>
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _HP = GDEDataManager.GetFloat(_key + "_" + HPKey, _HP);
            _Damage = GDEDataManager.GetFloat(_key + "_" + DamageKey, _Damage);
        }
    }
    /// <summary>
    /// Starts as an UpgradeData instance so Upgrade is non-null before any load; LoadFromDict
    /// replaces it with the record that the dictionary's Upgrade entry refers to.
    /// </summary>
    private UpgradeData _Upgrade = new UpgradeData();
    private static string UpgradeKey = "Upgrade";
    public UpgradeData Upgrade
    {
        get
        {
            return _Upgrade;
        }
    }
    /// <summary>
    /// The damage of the index-th weapon of WeaponID at its WeaponLevel, times its WeaponScale; 0 when
    /// the ally has no such weapon.
    /// </summary>
    public float CurrentWeaponDamage(int index)
    {
        // Split does not trim, so the id is trimmed before lookup: with WeaponID "gunA, gunB",
        // index 1 gives " gunB" and the lookup uses "gunB". WeaponID must be set and the index
        // non-negative.
        string[] ids = WeaponID.Split(',');
        WeaponSetting weapon;
        // An index past the list, or an id with no WeaponSetting record, yields 0 instead of an
        // error.
        if (index >= ids.Length || !GDEDataManager.DataDictionary.TryGetCustom(ids[index].Trim(), out weapon))
        {
            return 0f;
        }
        // Example: with WeaponLevel "3,5" and WeaponScale "1.5", index 1 uses level 5 and, having
        // no second scale entry, scale 1. The level is parsed as a float and truncated, so "2.7"
        // means level 2. The advanced level passed is always 1.
        return CaculateGunProperties.CaculateDamage((int)Entry(WeaponLevel, index, 1f), weapon.Damage, weapon.DamageGrowth, ItemTypes.Ally, 1) * Entry(WeaponScale, index, 1f);
    }
    private static float Entry(string list, int index, float fallback)
    {
        // A null or empty list has no entries, so every index gets the fallback.
        string[] entries = string.IsNullOrEmpty(list) ? new string[0] : list.Split(',');
        float value;
        // Invariant culture keeps "1.5" readable on devices whose locale uses a decimal comma.
        // NumberStyles.Float also accepts spaces around an entry, so "3, 5" parses; an entry that
        // still fails to parse gets the fallback.
        return index < entries.Length && float.TryParse(entries[index], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : fallback;
    }
    public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
    {
        // Without a dictionary, the current field values stay as the only fallbacks for the saved
        // data read through the base load.
        if (dict != null)
        {
            dict.TryGetBool(ShowcaseKey, out _Showcase);
            dict.TryGetInt(AttackCountsKey, out _AttackCounts);
            dict.TryGetString(PNameKey, out _PName);
            dict.TryGetString(ENameKey, out _EName);
            dict.TryGetString(DescKey, out _Desc);
            dict.TryGetString(SkillDescKey, out _SkillDesc);
            dict.TryGetFloat(SkillKey, out _Skill);
            dict.TryGetFloat(SkillGrowthKey, out _SkillGrowth);
            dict.TryGetInt(UnlockLevelKey, out _UnlockLevel);
            dict.TryGetInt(CashPriceKey, out _CashPrice);
            dict.TryGetInt(QualityKey, out _Quality);
            dict.TryGetFloat(ScaleKey, out _Scale);
            dict.TryGetInt(UpgradePriceKey, out _UpgradePrice);
            dict.TryGetInt(UpgradePriceGrowthKey, out _UpgradePriceGrowth);
            dict.TryGetBool(IsPurchasedKey, out _IsPurchased);
            dict.TryGetInt(IdxEquipedKey, out _IdxEquiped);
            dict.TryGetInt(CurrentDamageLevelKey, out _CurrentDamageLevel);
            dict.TryGetInt(CurrentHPLevelKey, out _CurrentHPLevel);
            dict.TryGetInt(CurrentSkillLevelKey, out _CurrentSkillLevel);
            dict.TryGetInt(CurrentAdvancedLevelKey, out _CurrentAdvancedLevel);
            dict.TryGetInt(CurrentFragmentsKey, out _CurrentFragments);
            // The Upgrade entry refers to another record, so it is resolved with TryGetCustom into
            // an UpgradeData object rather than read as a plain value.
            dict.TryGetCustom(UpgradeKey, out _Upgrade);
        }
        // The base class reads its own fields, then the saved data of both.
        base.LoadFromDict(dataKey, dict);
    }
    public override void LoadFromSavedData(string dataKey)
    {
        // The base fields load first. Each line here then uses the value already in the field,
        // from the dictionary or an earlier load, as the default when nothing is saved under its
        // key.
        base.LoadFromSavedData(dataKey);
        _Showcase = GDEDataManager.GetBool(_key + "_" + ShowcaseKey, _Showcase);
        _AttackCounts = GDEDataManager.GetInt(_key + "_" + AttackCountsKey, _AttackCounts);
        _PName = GDEDataManager.GetString(_key + "_" + PNameKey, _PName);
        _EName = GDEDataManager.GetString(_key + "_" + ENameKey, _EName);
        _Desc = GDEDataManager.GetString(_key + "_" + DescKey, _Desc);
        _SkillDesc = GDEDataManager.GetString(_key + "_" + SkillDescKey, _SkillDesc);
        _Skill = GDEDataManager.GetFloat(_key + "_" + SkillKey, _Skill);
        _SkillGrowth = GDEDataManager.GetFloat(_key + "_" + SkillGrowthKey, _SkillGrowth);
        _UnlockLevel = GDEDataManager.GetInt(_key + "_" + UnlockLevelKey, _UnlockLevel);
        _CashPrice = GDEDataManager.GetInt(_key + "_" + CashPriceKey, _CashPrice);
        _Quality = GDEDataManager.GetInt(_key + "_" + QualityKey, _Quality);
        _Scale = GDEDataManager.GetFloat(_key + "_" + ScaleKey, _Scale);
        _UpgradePrice = GDEDataManager.GetInt(_key + "_" + UpgradePriceKey, _UpgradePrice);
        _UpgradePriceGrowth = GDEDataManager.GetInt(_key + "_" + UpgradePriceGrowthKey, _UpgradePriceGrowth);
        _IsPurchased = GDEDataManager.GetBool(_key + "_" + IsPurchasedKey, _IsPurchased);
        _IdxEquiped = GDEDataManager.GetInt(_key + "_" + IdxEquipedKey, _IdxEquiped);
        _CurrentDamageLevel = GDEDataManager.GetInt(_key + "_" + CurrentDamageLevelKey, _CurrentDamageLevel);
        _CurrentHPLevel = GDEDataManager.GetInt(_key + "_" + CurrentHPLevelKey, _CurrentHPLevel);
        _CurrentSkillLevel = GDEDataManager.GetInt(_key + "_" + CurrentSkillLevelKey, _CurrentSkillLevel);
        _CurrentAdvancedLevel = GDEDataManager.GetInt(_key + "_" + CurrentAdvancedLevelKey, _CurrentAdvancedLevel);
        _CurrentFragments = GDEDataManager.GetInt(_key + "_" + CurrentFragmentsKey, _CurrentFragments);
    }
}
