/*
 * Holds one consumable's record and keeps it saved through GDEDataManager. Each property's setter
 * stores a changed value both in its backing field and in the saved data, under a key built as the
 * record key, an underscore and the field's name. LoadFromDict fills the fields from the record's
 * dictionary and then lets saved values replace them, while LoadFromSavedData reads only the saved
 * values. A record is loaded by one of these methods before its properties are read; after that,
 * changes go through the setters so that they persist.
 */
using GameDataEditor;

/// <summary>
/// Record of a consumable (schema "Item"): EName is its name in code ("RPG", "Health", ...); the stock
/// the player holds is saved through GDEDataManager like every field.
/// </summary>
public class ItemSetting : IGDEData
{
    /// <summary>
    /// Backing fields. Only the load methods write them directly, so loading never writes back to
    /// the saved data.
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
    private bool _IsPurchased;
    private int _ItemsStock;
    private int _CurrentAdvancedLevel;
    private int _CurrentFragments;
    /// <summary>
    /// Loads nothing; the key and all fields are set later by LoadFromDict or LoadFromSavedData.
    /// </summary>
    public ItemSetting()
    {
        _key = string.Empty;
    }
    /// <summary>
    /// Only stores the key; the fields stay at their defaults until a load method runs.
    /// </summary>
    public ItemSetting(string key)
    {
        _key = key;
    }
    /// <summary>
    /// Field names used in two places: to look up dictionary entries, and as the suffix of
    /// saved-data keys.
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
    private static string IsPurchasedKey = "IsPurchased";
    private static string ItemsStockKey = "ItemsStock";
    private static string CurrentAdvancedLevelKey = "CurrentAdvancedLevel";
    private static string CurrentFragmentsKey = "CurrentFragments";
    public string PName
    {
        get
        {
            return _PName;
        }
        set
        {
            // Only a changed value is saved, so assigning the current value again costs no write.
            // Every setter below follows this pattern.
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
    public float Scale
    {
        get
        {
            return _Scale;
        }
        set
        {
            // This is an exact float comparison, so any change in value, however small, is saved.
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
    public int ItemsStock
    {
        get
        {
            return _ItemsStock;
        }
        set
        {
            // The stock changes as the player buys and uses items. For a record keyed "K", it is
            // saved under "K_ItemsStock".
            if (_ItemsStock != value)
            {
                _ItemsStock = value;
                GDEDataManager.SetInt(_key + "_" + ItemsStockKey, _ItemsStock);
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
    public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
    {
        // The key is set first, because LoadFromSavedData and every later setter build their
        // saved-data keys from it.
        _key = dataKey;
        // Without a dictionary, the fields are filled only from saved data. Any field with no
        // saved entry keeps the value it already had.
        if (dict == null)
        {
            LoadFromSavedData(dataKey);
            return;
        }
        // Each entry is read into its backing field, not through the property, so nothing is saved
        // here.
        dict.TryGetString(PNameKey, out _PName);
        dict.TryGetString(ENameKey, out _EName);
        dict.TryGetString(PrefabPathKey, out _PrefabPath);
        dict.TryGetString(PrefabNameKey, out _PrefabName);
        dict.TryGetFloat(ScaleKey, out _Scale);
        dict.TryGetInt(UnlockLevelKey, out _UnlockLevel);
        dict.TryGetInt(CashPriceKey, out _CashPrice);
        dict.TryGetInt(QualityKey, out _Quality);
        dict.TryGetBool(ShowcaseKey, out _Showcase);
        dict.TryGetBool(IsPurchasedKey, out _IsPurchased);
        dict.TryGetInt(ItemsStockKey, out _ItemsStock);
        dict.TryGetInt(CurrentAdvancedLevelKey, out _CurrentAdvancedLevel);
        dict.TryGetInt(CurrentFragmentsKey, out _CurrentFragments);
        // Runs after the dictionary reads, so saved values win. For example, a dictionary
        // ItemsStock of 0 and a saved "K_ItemsStock" of 3 leave the stock at 3.
        LoadFromSavedData(dataKey);
    }
    /// <summary>
    /// Replaces each field with its saved value when one exists. The field's current value is
    /// passed as the default, so a field with no saved entry stays as it was.
    /// </summary>
    public override void LoadFromSavedData(string dataKey)
    {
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
        _IsPurchased = GDEDataManager.GetBool(_key + "_" + IsPurchasedKey, _IsPurchased);
        // The saved stock is the player's count of this item. When nothing is saved yet, the count
        // comes from the record's dictionary or the field's earlier value.
        _ItemsStock = GDEDataManager.GetInt(_key + "_" + ItemsStockKey, _ItemsStock);
        _CurrentAdvancedLevel = GDEDataManager.GetInt(_key + "_" + CurrentAdvancedLevelKey, _CurrentAdvancedLevel);
        _CurrentFragments = GDEDataManager.GetInt(_key + "_" + CurrentFragmentsKey, _CurrentFragments);
    }
}
