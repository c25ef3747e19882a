/*
 * Holds one gun record of GameDataEditor data as private fields behind properties. A load first
 * copies the record's static values from its dictionary into the fields, then reads any saved
 * value over each, so saved changes win and loading itself saves nothing. Setting a property to a
 * new value saves it at once under the record key, an underscore and the field name; setting the
 * same value saves nothing. The key comes from a constructor or the latest load, so a record
 * should have its key before any property is set, or its changes are saved under another name.
 */
using GameDataEditor;

/// <summary>
/// Record of a gun (schema "Weapon", keyed by the gun's ID): Type is 0 primary, 1 secondary, other
/// values weapons of the AI; the stats at level 1 and their growth per level; the player's progress with
/// it, saved through GDEDataManager like every field.
/// </summary>
public class WeaponSetting : IGDEData
{
    /// <summary>
    /// Backing fields: both load methods assign these directly, bypassing the setters, so reading
    /// data never writes a saved entry; only the property setters persist a change.
    /// </summary>
    private int _Type;
    private string _PName;
    private string _CName;
    private string _EName;
    private string _PrefabPath;
    private float _Scale;
    private int _Ammo;
    /// <summary>
    /// Seconds of game time between two shots: WeaponFirearm.Fire reads it through its
    /// WeaponSetting and refuses a shot until TimeManager.GameTime reaches the last shot's time
    /// plus this, so with 0.2 a shot at 10.0 allows the next at 10.2.
    /// </summary>
    private float _FireInterval;
    private int _UnlockLevel;
    private int _CashPrice;
    private int _Quality;
    private bool _Showcase;
    private bool _SaleAble;
    private float _Damage;
    /// <summary>
    /// Each stat with a growth field here, namely damage, reload duration, critical rating and
    /// spread, has a matching Current...Level field below holding the player's level in it.
    /// </summary>
    private float _DamageGrowth;
    private float _ReloadDuration;
    private float _ReloadDurationGrowth;
    private float _CriticalRating;
    private float _CriticalRatingGrowth;
    private float _Spread;
    private float _SpreadGrowth;
    private int _UpgradePrice;
    private int _UpgradePriceGrowth;
    /// <summary>
    /// The remaining fields are the player's progress, changed during play; their setters save each
    /// change as it is made, like those of the design values.
    /// </summary>
    private bool _IsPurchased;
    private bool _IsEquiped;
    private int _CurrentDamageLevel;
    private int _CurrentReloadDurationLevel;
    private int _CurrentCriticalRatingLevel;
    private int _CurrentSpreadLevel;
    private int _CurrentAdvancedLevel;
    private int _CurrentFragments;
    /// <summary>
    /// Leaves the key empty until LoadFromDict or LoadFromSavedData gives it one; every saved name
    /// is built from the key.
    /// </summary>
    public WeaponSetting()
    {
        _key = string.Empty;
    }
    /// <summary>
    /// Binds the record to its key at once, so its setters save under it even before a load.
    /// </summary>
    public WeaponSetting(string key)
    {
        _key = key;
    }
    /// <summary>
    /// Field names, used as the keys of the loaded dictionary and as the suffixes of saved names;
    /// renaming one both stops the field loading from the dictionary and leaves values saved under
    /// the old name unread.
    /// </summary>
    private static string TypeKey = "Type";
    private static string PNameKey = "PName";
    private static string CNameKey = "CName";
    private static string ENameKey = "EName";
    private static string PrefabPathKey = "PrefabPath";
    private static string ScaleKey = "Scale";
    private static string AmmoKey = "Ammo";
    private static string FireIntervalKey = "FireInterval";
    private static string UnlockLevelKey = "UnlockLevel";
    private static string CashPriceKey = "CashPrice";
    private static string QualityKey = "Quality";
    private static string ShowcaseKey = "Showcase";
    private static string SaleAbleKey = "SaleAble";
    private static string DamageKey = "Damage";
    private static string DamageGrowthKey = "DamageGrowth";
    private static string ReloadDurationKey = "ReloadDuration";
    private static string ReloadDurationGrowthKey = "ReloadDurationGrowth";
    private static string CriticalRatingKey = "CriticalRating";
    private static string CriticalRatingGrowthKey = "CriticalRatingGrowth";
    private static string SpreadKey = "Spread";
    private static string SpreadGrowthKey = "SpreadGrowth";
    private static string UpgradePriceKey = "UpgradePrice";
    private static string UpgradePriceGrowthKey = "UpgradePriceGrowth";
    private static string IsPurchasedKey = "IsPurchased";
    private static string IsEquipedKey = "IsEquiped";
    private static string CurrentDamageLevelKey = "CurrentDamageLevel";
    private static string CurrentReloadDurationLevelKey = "CurrentReloadDurationLevel";
    private static string CurrentCriticalRatingLevelKey = "CurrentCriticalRatingLevel";
    private static string CurrentSpreadLevelKey = "CurrentSpreadLevel";
    private static string CurrentAdvancedLevelKey = "CurrentAdvancedLevel";
    private static string CurrentFragmentsKey = "CurrentFragments";
    /// <summary>
    /// Every property has this shape: the getter returns the field; the setter, only when the value
    /// differs, stores it and saves it, so with key "gun01" setting Type from 0 to 1 saves 1 under
    /// "gun01_Type", and setting 1 again saves nothing.
    /// </summary>
    public int Type
    {
        get
        {
            return _Type;
        }
        set
        {
            if (_Type != value)
            {
                _Type = value;
                // Saves under the same name that LoadFromSavedData reads, so the new value is what
                // the next load returns.
                GDEDataManager.SetInt(_key + "_" + TypeKey, _Type);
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
            // String inequality compares contents, so assigning an equal string from elsewhere
            // saves nothing.
            if (_PName != value)
            {
                _PName = value;
                GDEDataManager.SetString(_key + "_" + PNameKey, _PName);
            }
        }
    }
    public string CName
    {
        get
        {
            return _CName;
        }
        set
        {
            if (_CName != value)
            {
                _CName = value;
                GDEDataManager.SetString(_key + "_" + CNameKey, _CName);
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
    /// <summary>
    /// Floats are compared exactly, so any change, even from 1.0 to 1.0001, is saved.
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
    /// <summary>
    /// A load keeps a saved value over the dictionary's, so once Ammo has been saved for a gun,
    /// changing it in the static data no longer changes that player's copy.
    /// </summary>
    public int Ammo
    {
        get
        {
            return _Ammo;
        }
        set
        {
            if (_Ammo != value)
            {
                _Ammo = value;
                GDEDataManager.SetInt(_key + "_" + AmmoKey, _Ammo);
            }
        }
    }
    public float FireInterval
    {
        get
        {
            return _FireInterval;
        }
        set
        {
            if (_FireInterval != value)
            {
                _FireInterval = value;
                GDEDataManager.SetFloat(_key + "_" + FireIntervalKey, _FireInterval);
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
    /// <summary>
    /// Like every setter this one writes saved data, so a price changed in code outlives the
    /// session and overrides the static data on later loads.
    /// </summary>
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
    public bool SaleAble
    {
        get
        {
            return _SaleAble;
        }
        set
        {
            if (_SaleAble != value)
            {
                _SaleAble = value;
                GDEDataManager.SetBool(_key + "_" + SaleAbleKey, _SaleAble);
            }
        }
    }
    /// <summary>
    /// The stored base damage; a fired shot takes its damage from WeaponController.Damage, which
    /// returns the gun model's CurrentDamage rather than this field.
    /// </summary>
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
    public float DamageGrowth
    {
        get
        {
            return _DamageGrowth;
        }
        set
        {
            if (_DamageGrowth != value)
            {
                _DamageGrowth = value;
                GDEDataManager.SetFloat(_key + "_" + DamageGrowthKey, _DamageGrowth);
            }
        }
    }
    /// <summary>
    /// The stored base reload time; WeaponFirearm refills an empty magazine after the gun model's
    /// CurrentReloadDuration, read from GunModel rather than here.
    /// </summary>
    public float ReloadDuration
    {
        get
        {
            return _ReloadDuration;
        }
        set
        {
            if (_ReloadDuration != value)
            {
                _ReloadDuration = value;
                GDEDataManager.SetFloat(_key + "_" + ReloadDurationKey, _ReloadDuration);
            }
        }
    }
    public float ReloadDurationGrowth
    {
        get
        {
            return _ReloadDurationGrowth;
        }
        set
        {
            if (_ReloadDurationGrowth != value)
            {
                _ReloadDurationGrowth = value;
                GDEDataManager.SetFloat(_key + "_" + ReloadDurationGrowthKey, _ReloadDurationGrowth);
            }
        }
    }
    public float CriticalRating
    {
        get
        {
            return _CriticalRating;
        }
        set
        {
            if (_CriticalRating != value)
            {
                _CriticalRating = value;
                GDEDataManager.SetFloat(_key + "_" + CriticalRatingKey, _CriticalRating);
            }
        }
    }
    public float CriticalRatingGrowth
    {
        get
        {
            return _CriticalRatingGrowth;
        }
        set
        {
            if (_CriticalRatingGrowth != value)
            {
                _CriticalRatingGrowth = value;
                GDEDataManager.SetFloat(_key + "_" + CriticalRatingGrowthKey, _CriticalRatingGrowth);
            }
        }
    }
    public float Spread
    {
        get
        {
            return _Spread;
        }
        set
        {
            if (_Spread != value)
            {
                _Spread = value;
                GDEDataManager.SetFloat(_key + "_" + SpreadKey, _Spread);
            }
        }
    }
    public float SpreadGrowth
    {
        get
        {
            return _SpreadGrowth;
        }
        set
        {
            if (_SpreadGrowth != value)
            {
                _SpreadGrowth = value;
                GDEDataManager.SetFloat(_key + "_" + SpreadGrowthKey, _SpreadGrowth);
            }
        }
    }
    /// <summary>
    /// Saved as an int like UpgradePriceGrowth, so prices here are whole numbers.
    /// </summary>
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
    /// Set and saved on its own: marking a gun bought and equipping it are two saves, under
    /// "&lt;key&gt;_IsPurchased" and "&lt;key&gt;_IsEquiped".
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
    /// Each upgrade level is a separate saved int, so raising damage and spread saves two entries,
    /// and a load restores each level on its own.
    /// </summary>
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
    public int CurrentReloadDurationLevel
    {
        get
        {
            return _CurrentReloadDurationLevel;
        }
        set
        {
            if (_CurrentReloadDurationLevel != value)
            {
                _CurrentReloadDurationLevel = value;
                GDEDataManager.SetInt(_key + "_" + CurrentReloadDurationLevelKey, _CurrentReloadDurationLevel);
            }
        }
    }
    public int CurrentCriticalRatingLevel
    {
        get
        {
            return _CurrentCriticalRatingLevel;
        }
        set
        {
            if (_CurrentCriticalRatingLevel != value)
            {
                _CurrentCriticalRatingLevel = value;
                GDEDataManager.SetInt(_key + "_" + CurrentCriticalRatingLevelKey, _CurrentCriticalRatingLevel);
            }
        }
    }
    public int CurrentSpreadLevel
    {
        get
        {
            return _CurrentSpreadLevel;
        }
        set
        {
            if (_CurrentSpreadLevel != value)
            {
                _CurrentSpreadLevel = value;
                GDEDataManager.SetInt(_key + "_" + CurrentSpreadLevelKey, _CurrentSpreadLevel);
            }
        }
    }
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
    /// A running count; as with every property, assigning the count it already holds saves nothing.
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
    /// Reads the static values from dict into the fields, then overlays saved values; the key is
    /// taken from dataKey on both paths.
    /// </summary>
    public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
    {
        _key = dataKey;
        // With no dictionary only saved data is read, on top of whatever the fields already hold,
        // so a fresh record keeps its type defaults for anything not saved.
        if (dict == null)
        {
            LoadFromSavedData(dataKey);
            return;
        }
        // The dictionary is read first so its values become the fallbacks that LoadFromSavedData
        // keeps wherever nothing is saved.
        dict.TryGetInt(TypeKey, out _Type);
        dict.TryGetString(PNameKey, out _PName);
        dict.TryGetString(CNameKey, out _CName);
        dict.TryGetString(ENameKey, out _EName);
        dict.TryGetString(PrefabPathKey, out _PrefabPath);
        // Each field uses the reader of its own type, matching the typed Set call in its setter,
        // here TryGetFloat for the float Scale.
        dict.TryGetFloat(ScaleKey, out _Scale);
        dict.TryGetInt(AmmoKey, out _Ammo);
        dict.TryGetFloat(FireIntervalKey, out _FireInterval);
        dict.TryGetInt(UnlockLevelKey, out _UnlockLevel);
        dict.TryGetInt(CashPriceKey, out _CashPrice);
        dict.TryGetInt(QualityKey, out _Quality);
        dict.TryGetBool(ShowcaseKey, out _Showcase);
        dict.TryGetBool(SaleAbleKey, out _SaleAble);
        dict.TryGetFloat(DamageKey, out _Damage);
        dict.TryGetFloat(DamageGrowthKey, out _DamageGrowth);
        dict.TryGetFloat(ReloadDurationKey, out _ReloadDuration);
        dict.TryGetFloat(ReloadDurationGrowthKey, out _ReloadDurationGrowth);
        dict.TryGetFloat(CriticalRatingKey, out _CriticalRating);
        dict.TryGetFloat(CriticalRatingGrowthKey, out _CriticalRatingGrowth);
        dict.TryGetFloat(SpreadKey, out _Spread);
        dict.TryGetFloat(SpreadGrowthKey, out _SpreadGrowth);
        dict.TryGetInt(UpgradePriceKey, out _UpgradePrice);
        dict.TryGetInt(UpgradePriceGrowthKey, out _UpgradePriceGrowth);
        dict.TryGetBool(IsPurchasedKey, out _IsPurchased);
        // Progress read from the dictionary serves only as the start value for a player who has
        // saved none.
        dict.TryGetBool(IsEquipedKey, out _IsEquiped);
        dict.TryGetInt(CurrentDamageLevelKey, out _CurrentDamageLevel);
        dict.TryGetInt(CurrentReloadDurationLevelKey, out _CurrentReloadDurationLevel);
        dict.TryGetInt(CurrentCriticalRatingLevelKey, out _CurrentCriticalRatingLevel);
        dict.TryGetInt(CurrentSpreadLevelKey, out _CurrentSpreadLevel);
        dict.TryGetInt(CurrentAdvancedLevelKey, out _CurrentAdvancedLevel);
        dict.TryGetInt(CurrentFragmentsKey, out _CurrentFragments);
        // Saved values are read last, so a stat or progress value saved earlier replaces the
        // dictionary's; reading them first would let the dictionary undo saved progress.
        LoadFromSavedData(dataKey);
    }
    /// <summary>
    /// Reads each field from the record key, an underscore and the field name, passing the field's
    /// current value as the fallback used when nothing is saved, so an unsaved field keeps its
    /// value.
    /// </summary>
    public override void LoadFromSavedData(string dataKey)
    {
        // Replaces the key, so later setters save under the new record's names.
        _key = dataKey;
        _Type = GDEDataManager.GetInt(_key + "_" + TypeKey, _Type);
        _PName = GDEDataManager.GetString(_key + "_" + PNameKey, _PName);
        _CName = GDEDataManager.GetString(_key + "_" + CNameKey, _CName);
        _EName = GDEDataManager.GetString(_key + "_" + ENameKey, _EName);
        _PrefabPath = GDEDataManager.GetString(_key + "_" + PrefabPathKey, _PrefabPath);
        _Scale = GDEDataManager.GetFloat(_key + "_" + ScaleKey, _Scale);
        _Ammo = GDEDataManager.GetInt(_key + "_" + AmmoKey, _Ammo);
        _FireInterval = GDEDataManager.GetFloat(_key + "_" + FireIntervalKey, _FireInterval);
        _UnlockLevel = GDEDataManager.GetInt(_key + "_" + UnlockLevelKey, _UnlockLevel);
        _CashPrice = GDEDataManager.GetInt(_key + "_" + CashPriceKey, _CashPrice);
        _Quality = GDEDataManager.GetInt(_key + "_" + QualityKey, _Quality);
        // Flags are read the same way; a flag never saved keeps its dictionary value, or false on
        // a fresh record.
        _Showcase = GDEDataManager.GetBool(_key + "_" + ShowcaseKey, _Showcase);
        _SaleAble = GDEDataManager.GetBool(_key + "_" + SaleAbleKey, _SaleAble);
        _Damage = GDEDataManager.GetFloat(_key + "_" + DamageKey, _Damage);
        _DamageGrowth = GDEDataManager.GetFloat(_key + "_" + DamageGrowthKey, _DamageGrowth);
        _ReloadDuration = GDEDataManager.GetFloat(_key + "_" + ReloadDurationKey, _ReloadDuration);
        _ReloadDurationGrowth = GDEDataManager.GetFloat(_key + "_" + ReloadDurationGrowthKey, _ReloadDurationGrowth);
        _CriticalRating = GDEDataManager.GetFloat(_key + "_" + CriticalRatingKey, _CriticalRating);
        _CriticalRatingGrowth = GDEDataManager.GetFloat(_key + "_" + CriticalRatingGrowthKey, _CriticalRatingGrowth);
        _Spread = GDEDataManager.GetFloat(_key + "_" + SpreadKey, _Spread);
        _SpreadGrowth = GDEDataManager.GetFloat(_key + "_" + SpreadGrowthKey, _SpreadGrowth);
        _UpgradePrice = GDEDataManager.GetInt(_key + "_" + UpgradePriceKey, _UpgradePrice);
        _UpgradePriceGrowth = GDEDataManager.GetInt(_key + "_" + UpgradePriceGrowthKey, _UpgradePriceGrowth);
        // Progress reads come back from the latest saves, since each setter saved its value when
        // it changed.
        _IsPurchased = GDEDataManager.GetBool(_key + "_" + IsPurchasedKey, _IsPurchased);
        _IsEquiped = GDEDataManager.GetBool(_key + "_" + IsEquipedKey, _IsEquiped);
        _CurrentDamageLevel = GDEDataManager.GetInt(_key + "_" + CurrentDamageLevelKey, _CurrentDamageLevel);
        _CurrentReloadDurationLevel = GDEDataManager.GetInt(_key + "_" + CurrentReloadDurationLevelKey, _CurrentReloadDurationLevel);
        _CurrentCriticalRatingLevel = GDEDataManager.GetInt(_key + "_" + CurrentCriticalRatingLevelKey, _CurrentCriticalRatingLevel);
        _CurrentSpreadLevel = GDEDataManager.GetInt(_key + "_" + CurrentSpreadLevelKey, _CurrentSpreadLevel);
        _CurrentAdvancedLevel = GDEDataManager.GetInt(_key + "_" + CurrentAdvancedLevelKey, _CurrentAdvancedLevel);
        // Each read touches only its own entry, so their order does not matter, and adding a field
        // needs a matching line here, one in LoadFromDict and a key name.
        _CurrentFragments = GDEDataManager.GetInt(_key + "_" + CurrentFragmentsKey, _CurrentFragments);
    }
}
