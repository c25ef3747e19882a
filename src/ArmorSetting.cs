/*
 * Holds one armor record and keeps it in step with GDEDataManager's saved data. Each property
 * setter writes to the store at once, under "<key>_<field>", and only when the value changes.
 * Loading runs in two passes: LoadFromDict fills the fields from the schema dictionary, then
 * LoadFromSavedData overrides each with the value saved under the record's key, where there is
 * one. The key must be set by a constructor or a load before any setter runs, since every saved
 * entry is named from it.
 */
using GameDataEditor;

/// <summary>
/// Record of an armor (schema "Armor", keys starting with "Armor"): its stats at level 1 and their
/// growth per level; the player's progress with it, saved through GDEDataManager like every field.
/// </summary>
public class ArmorSetting : IGDEData
{
    /// <summary>
    /// The backing fields; assigning one directly, as both loaders do, changes the value without
    /// writing it to the saved data.
    /// </summary>
    private string _PName;
    private string _EName;
    private string _PrefabPath;
    private string _PrefabName;
    private float _Scale;
    private int _UnlockLevel;
    private int _CashPrice;
    private int _Quality;
    private bool _Showcase;
    /// <summary>
    /// Base stats at level 1 and their growth per level; ArmorModel feeds them to
    /// CaculateGunProperties, so ArmorHP 100 with ArmorHPGrowth 10 gives 120 at level 3 before the
    /// advanced bonus.
    /// </summary>
    private int _ArmorHP;
    private float _ArmorHPGrowth;
    private int _PlayerHP;
    private float _PlayerHPGrowth;
    private float _Skill;
    private float _SkillGrowth;
    private int _SkillType;
    private string _SkillDesc;
    /// <summary>
    /// The upgrade price and its growth are whole numbers, unlike the HP growths, so prices need no
    /// rounding.
    /// </summary>
    private int _UpgradePrice;
    private int _UpgradePriceGrowth;
    /// <summary>
    /// The player's progress with the armor, set apart from the schema values above; ArmorModel
    /// reads and writes them through its own properties.
    /// </summary>
    private bool _IsPurchased;
    private bool _IsEquiped;
    private int _CurrentArmorHPLevel;
    private int _CurrentPlayerHPLevel;
    private int _CurrentSkillLevel;
    private int _CurrentAdvancedLevel;
    private int _CurrentFragments;
    /// <summary>
    /// Leaves the key empty; call LoadFromDict or LoadFromSavedData with the record's key before
    /// using a setter, or writes land under a name without it.
    /// </summary>
    public ArmorSetting()
    {
        _key = string.Empty;
    }
    /// <summary>
    /// Fields stay at their defaults until a load fills them, but the key alone already lets
    /// setters save under the right name.
    /// </summary>
    public ArmorSetting(string key)
    {
        _key = key;
    }
    /// <summary>
    /// Field names in the schema dictionary and suffixes of saved keys: for the record "Armor1",
    /// PName is saved as "Armor1_PName".
    /// </summary>
    private static string PNameKey = "PName";
    private static string ENameKey = "EName";
    private static string PrefabPathKey = "PrefabPath";
    private static string PrefabNameKey = "PrefabName";
    private static string ScaleKey = "Scale";
    private static string UnlockLevelKey = "UnlockLevel";
    private static string CashPriceKey = "CashPrice";
    private static string QualityKey = "Quality";
    private static string ShowcaseKey = "Showcase";
    private static string ArmorHPKey = "ArmorHP";
    private static string ArmorHPGrowthKey = "ArmorHPGrowth";
    private static string PlayerHPKey = "PlayerHP";
    private static string PlayerHPGrowthKey = "PlayerHPGrowth";
    private static string SkillKey = "Skill";
    private static string SkillGrowthKey = "SkillGrowth";
    private static string SkillTypeKey = "SkillType";
    private static string SkillDescKey = "SkillDesc";
    private static string UpgradePriceKey = "UpgradePrice";
    private static string UpgradePriceGrowthKey = "UpgradePriceGrowth";
    private static string IsPurchasedKey = "IsPurchased";
    private static string IsEquipedKey = "IsEquiped";
    private static string CurrentArmorHPLevelKey = "CurrentArmorHPLevel";
    private static string CurrentPlayerHPLevelKey = "CurrentPlayerHPLevel";
    private static string CurrentSkillLevelKey = "CurrentSkillLevel";
    private static string CurrentAdvancedLevelKey = "CurrentAdvancedLevel";
    private static string CurrentFragmentsKey = "CurrentFragments";
    /// <summary>
    /// Each setter compares first and writes to GDEDataManager only on a change, so assigning the
    /// same value costs no store write; the typed call (SetString, SetInt, SetFloat, SetBool) must
    /// match the Get used in LoadFromSavedData.
    /// </summary>
    public string PName
    {
        get
        {
            return _PName;
        }
        set
        {
            if (_PName != value)
            {
                _PName = value;
                // The saved key is built at each write from the current _key, so after a load with
                // another key, later writes go under that new key.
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
    public string PrefabPath
    {
        get
        {
            return _PrefabPath;
        }
        set
        {
            if (_PrefabPath != value)
            {
                _PrefabPath = value;
                GDEDataManager.SetString(_key + "_" + PrefabPathKey, _PrefabPath);
            }
        }
    }
    public string PrefabName
    {
        get
        {
            return _PrefabName;
        }
        set
        {
            if (_PrefabName != value)
            {
                _PrefabName = value;
                GDEDataManager.SetString(_key + "_" + PrefabNameKey, _PrefabName);
            }
        }
    }
    /// <summary>
    /// Floats are compared exactly, so any change, however small, is written.
    /// </summary>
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
    public int ArmorHP
    {
        get
        {
            return _ArmorHP;
        }
        set
        {
            if (_ArmorHP != value)
            {
                _ArmorHP = value;
                GDEDataManager.SetInt(_key + "_" + ArmorHPKey, _ArmorHP);
            }
        }
    }
    /// <summary>
    /// A float growth makes HP fractional between levels until CaculateArmorHp rounds it: ArmorHP
    /// 100 with growth 2.4 gives 102.4 at level 2, shown as 102.
    /// </summary>
    public float ArmorHPGrowth
    {
        get
        {
            return _ArmorHPGrowth;
        }
        set
        {
            if (_ArmorHPGrowth != value)
            {
                _ArmorHPGrowth = value;
                GDEDataManager.SetFloat(_key + "_" + ArmorHPGrowthKey, _ArmorHPGrowth);
            }
        }
    }
    public int PlayerHP
    {
        get
        {
            return _PlayerHP;
        }
        set
        {
            if (_PlayerHP != value)
            {
                _PlayerHP = value;
                GDEDataManager.SetInt(_key + "_" + PlayerHPKey, _PlayerHP);
            }
        }
    }
    public float PlayerHPGrowth
    {
        get
        {
            return _PlayerHPGrowth;
        }
        set
        {
            if (_PlayerHPGrowth != value)
            {
                _PlayerHPGrowth = value;
                GDEDataManager.SetFloat(_key + "_" + PlayerHPGrowthKey, _PlayerHPGrowth);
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
            if (_Skill != value)
            {
                _Skill = value;
                GDEDataManager.SetFloat(_key + "_" + SkillKey, _Skill);
            }
        }
    }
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
    public int SkillType
    {
        get
        {
            return _SkillType;
        }
        set
        {
            if (_SkillType != value)
            {
                _SkillType = value;
                GDEDataManager.SetInt(_key + "_" + SkillTypeKey, _SkillType);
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
    /// Added once for each level above 1 in CaculateUpgradePrice.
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
    /// Progress setters work like the schema setters, so a purchase or an equip is saved the moment
    /// the flag changes; setting it to true twice writes once.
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
    public bool IsEquiped
    {
        get
        {
            return _IsEquiped;
        }
        set
        {
            if (_IsEquiped != value)
            {
                _IsEquiped = value;
                GDEDataManager.SetBool(_key + "_" + IsEquipedKey, _IsEquiped);
            }
        }
    }
    /// <summary>
    /// Upgrade levels of the three upgradable stats; ArmorModel reads each level for the current
    /// value and the level plus one for the next.
    /// </summary>
    public int CurrentArmorHPLevel
    {
        get
        {
            return _CurrentArmorHPLevel;
        }
        set
        {
            if (_CurrentArmorHPLevel != value)
            {
                _CurrentArmorHPLevel = value;
                GDEDataManager.SetInt(_key + "_" + CurrentArmorHPLevelKey, _CurrentArmorHPLevel);
            }
        }
    }
    public int CurrentPlayerHPLevel
    {
        get
        {
            return _CurrentPlayerHPLevel;
        }
        set
        {
            if (_CurrentPlayerHPLevel != value)
            {
                _CurrentPlayerHPLevel = value;
                GDEDataManager.SetInt(_key + "_" + CurrentPlayerHPLevelKey, _CurrentPlayerHPLevel);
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
    /// Scales both HP values by 10% for each level above 1; 0 counts as 1, so 0 and 1 give the same
    /// HP.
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
    /// <summary>
    /// Fragments count toward the next advanced level, which BaseItemModel prices at 10 times the
    /// current advanced level.
    /// </summary>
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
    /// Sets the key first so LoadFromSavedData and later setters use it; a null dictionary means no
    /// schema entry, and only saved values are read.
    /// </summary>
    public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
    {
        _key = dataKey;
        if (dict == null)
        {
            // Without a dictionary, fields keep their current values except where saved data holds
            // an entry for them.
            LoadFromSavedData(dataKey);
            return;
        }
        // Each TryGet reads one schema value straight into its backing field, bypassing the
        // setters so loading writes nothing to the store.
        dict.TryGetString(PNameKey, out _PName);
        dict.TryGetString(ENameKey, out _EName);
        dict.TryGetString(PrefabPathKey, out _PrefabPath);
        dict.TryGetString(PrefabNameKey, out _PrefabName);
        dict.TryGetFloat(ScaleKey, out _Scale);
        dict.TryGetInt(UnlockLevelKey, out _UnlockLevel);
        dict.TryGetInt(CashPriceKey, out _CashPrice);
        dict.TryGetInt(QualityKey, out _Quality);
        dict.TryGetBool(ShowcaseKey, out _Showcase);
        dict.TryGetInt(ArmorHPKey, out _ArmorHP);
        dict.TryGetFloat(ArmorHPGrowthKey, out _ArmorHPGrowth);
        dict.TryGetInt(PlayerHPKey, out _PlayerHP);
        dict.TryGetFloat(PlayerHPGrowthKey, out _PlayerHPGrowth);
        dict.TryGetFloat(SkillKey, out _Skill);
        dict.TryGetFloat(SkillGrowthKey, out _SkillGrowth);
        dict.TryGetInt(SkillTypeKey, out _SkillType);
        dict.TryGetString(SkillDescKey, out _SkillDesc);
        dict.TryGetInt(UpgradePriceKey, out _UpgradePrice);
        dict.TryGetInt(UpgradePriceGrowthKey, out _UpgradePriceGrowth);
        dict.TryGetBool(IsPurchasedKey, out _IsPurchased);
        dict.TryGetBool(IsEquipedKey, out _IsEquiped);
        dict.TryGetInt(CurrentArmorHPLevelKey, out _CurrentArmorHPLevel);
        dict.TryGetInt(CurrentPlayerHPLevelKey, out _CurrentPlayerHPLevel);
        dict.TryGetInt(CurrentSkillLevelKey, out _CurrentSkillLevel);
        dict.TryGetInt(CurrentAdvancedLevelKey, out _CurrentAdvancedLevel);
        dict.TryGetInt(CurrentFragmentsKey, out _CurrentFragments);
        // Runs last so saved progress overrides the schema: an armor bought earlier loads with
        // IsPurchased true even where the dictionary holds false. Swapping the order would drop
        // saved progress.
        LoadFromSavedData(dataKey);
    }
    /// <summary>
    /// Each Get passes the current field as its default, so a value with no saved entry keeps what
    /// the dictionary, or an earlier load, put there.
    /// </summary>
    public override void LoadFromSavedData(string dataKey)
    {
        // The key is reset here too, so calling this alone with another key reloads the record
        // under that name.
        _key = dataKey;
        _PName = GDEDataManager.GetString(_key + "_" + PNameKey, _PName);
        _EName = GDEDataManager.GetString(_key + "_" + ENameKey, _EName);
        _PrefabPath = GDEDataManager.GetString(_key + "_" + PrefabPathKey, _PrefabPath);
        _PrefabName = GDEDataManager.GetString(_key + "_" + PrefabNameKey, _PrefabName);
        _Scale = GDEDataManager.GetFloat(_key + "_" + ScaleKey, _Scale);
        _UnlockLevel = GDEDataManager.GetInt(_key + "_" + UnlockLevelKey, _UnlockLevel);
        _CashPrice = GDEDataManager.GetInt(_key + "_" + CashPriceKey, _CashPrice);
        _Quality = GDEDataManager.GetInt(_key + "_" + QualityKey, _Quality);
        _Showcase = GDEDataManager.GetBool(_key + "_" + ShowcaseKey, _Showcase);
        _ArmorHP = GDEDataManager.GetInt(_key + "_" + ArmorHPKey, _ArmorHP);
        _ArmorHPGrowth = GDEDataManager.GetFloat(_key + "_" + ArmorHPGrowthKey, _ArmorHPGrowth);
        _PlayerHP = GDEDataManager.GetInt(_key + "_" + PlayerHPKey, _PlayerHP);
        _PlayerHPGrowth = GDEDataManager.GetFloat(_key + "_" + PlayerHPGrowthKey, _PlayerHPGrowth);
        _Skill = GDEDataManager.GetFloat(_key + "_" + SkillKey, _Skill);
        _SkillGrowth = GDEDataManager.GetFloat(_key + "_" + SkillGrowthKey, _SkillGrowth);
        _SkillType = GDEDataManager.GetInt(_key + "_" + SkillTypeKey, _SkillType);
        _SkillDesc = GDEDataManager.GetString(_key + "_" + SkillDescKey, _SkillDesc);
        _UpgradePrice = GDEDataManager.GetInt(_key + "_" + UpgradePriceKey, _UpgradePrice);
        _UpgradePriceGrowth = GDEDataManager.GetInt(_key + "_" + UpgradePriceGrowthKey, _UpgradePriceGrowth);
        _IsPurchased = GDEDataManager.GetBool(_key + "_" + IsPurchasedKey, _IsPurchased);
        _IsEquiped = GDEDataManager.GetBool(_key + "_" + IsEquipedKey, _IsEquiped);
        _CurrentArmorHPLevel = GDEDataManager.GetInt(_key + "_" + CurrentArmorHPLevelKey, _CurrentArmorHPLevel);
        _CurrentPlayerHPLevel = GDEDataManager.GetInt(_key + "_" + CurrentPlayerHPLevelKey, _CurrentPlayerHPLevel);
        _CurrentSkillLevel = GDEDataManager.GetInt(_key + "_" + CurrentSkillLevelKey, _CurrentSkillLevel);
        _CurrentAdvancedLevel = GDEDataManager.GetInt(_key + "_" + CurrentAdvancedLevelKey, _CurrentAdvancedLevel);
        _CurrentFragments = GDEDataManager.GetInt(_key + "_" + CurrentFragmentsKey, _CurrentFragments);
    }
}
