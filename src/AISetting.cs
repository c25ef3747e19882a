/*
 * Holds one AI record's values: they are loaded from a data dictionary, then overlaid with any
 * saved values from GDEDataManager, and each property setter writes a changed value back. Every
 * value is stored under the record key joined to the field name by an underscore, so the setters
 * and LoadFromSavedData must build the same key. For key "enemy01", HP lives at "enemy01_HP".
 * Loading writes the backing fields directly and saves nothing; only the property setters save.
 */
using GameDataEditor;

/// <summary>
/// The fields every AI record shares (allies, enemies, zombies): prefab, movement, attack timing and
/// weapons (WeaponID, WeaponLevel, WeaponScale and AttackOrder are comma lists, one entry a weapon).
/// </summary>
public class AISetting : IGDEData
{
    /// <summary>
    /// The backing fields are filled by the two load methods without going through the setters, so
    /// a load never writes anything back to saved data.
    /// </summary>
    private string _PrefabPath;
    private float _MoveSpeed;
    private float _HP;
    private float _Aggressivity;
    private float _AttackPreparation;
    private float _AttackFrequency;
    private float _HideChance;
    private float _HideDuration;
    private float _RushSpeed;
    private bool _Explosion;
    private string _WeaponID;
    private string _WeaponLevel;
    private string _WeaponScale;
    private string _AttackOrder;
    /// <summary>
    /// This record has no key until LoadFromDict or LoadFromSavedData sets one; until then the
    /// setters save under whatever key the record has.
    /// </summary>
    public AISetting()
    {
        _key = string.Empty;
    }
    /// <summary>
    /// The key given here is only a starting key: each load method replaces _key with its dataKey.
    /// </summary>
    public AISetting(string key)
    {
        _key = key;
    }
    /// <summary>
    /// These names are used both as the dictionary lookup names and as the suffixes of the
    /// saved-data keys. Renaming one would leave values already saved under the old name unread.
    /// </summary>
    private static string PrefabPathKey = "PrefabPath";
    private static string MoveSpeedKey = "MoveSpeed";
    private static string HPKey = "HP";
    private static string AggressivityKey = "Aggressivity";
    private static string AttackPreparationKey = "AttackPreparation";
    private static string AttackFrequencyKey = "AttackFrequency";
    private static string HideChanceKey = "HideChance";
    private static string HideDurationKey = "HideDuration";
    private static string RushSpeedKey = "RushSpeed";
    private static string ExplosionKey = "Explosion";
    private static string WeaponIDKey = "WeaponID";
    private static string WeaponLevelKey = "WeaponLevel";
    private static string WeaponScaleKey = "WeaponScale";
    private static string AttackOrderKey = "AttackOrder";
    public string PrefabPath
    {
        get
        {
            return _PrefabPath;
        }
        set
        {
            // A value is saved only when it differs from the current one, so assigning the same
            // value again costs no write.
            if (_PrefabPath != value)
            {
                _PrefabPath = value;
                GDEDataManager.SetString(_key + "_" + PrefabPathKey, _PrefabPath);
            }
        }
    }
    public float MoveSpeed
    {
        get
        {
            return _MoveSpeed;
        }
        set
        {
            // Floats are compared exactly: setting 1.0 over 1.0 saves nothing, but setting
            // 1.0000001 over 1.0 saves.
            if (_MoveSpeed != value)
            {
                _MoveSpeed = value;
                GDEDataManager.SetFloat(_key + "_" + MoveSpeedKey, _MoveSpeed);
            }
        }
    }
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
    public float Aggressivity
    {
        get
        {
            return _Aggressivity;
        }
        set
        {
            if (_Aggressivity != value)
            {
                _Aggressivity = value;
                GDEDataManager.SetFloat(_key + "_" + AggressivityKey, _Aggressivity);
            }
        }
    }
    public float AttackPreparation
    {
        get
        {
            return _AttackPreparation;
        }
        set
        {
            if (_AttackPreparation != value)
            {
                _AttackPreparation = value;
                GDEDataManager.SetFloat(_key + "_" + AttackPreparationKey, _AttackPreparation);
            }
        }
    }
    public float AttackFrequency
    {
        get
        {
            return _AttackFrequency;
        }
        set
        {
            if (_AttackFrequency != value)
            {
                _AttackFrequency = value;
                GDEDataManager.SetFloat(_key + "_" + AttackFrequencyKey, _AttackFrequency);
            }
        }
    }
    public float HideChance
    {
        get
        {
            return _HideChance;
        }
        set
        {
            if (_HideChance != value)
            {
                _HideChance = value;
                GDEDataManager.SetFloat(_key + "_" + HideChanceKey, _HideChance);
            }
        }
    }
    public float HideDuration
    {
        get
        {
            return _HideDuration;
        }
        set
        {
            if (_HideDuration != value)
            {
                _HideDuration = value;
                GDEDataManager.SetFloat(_key + "_" + HideDurationKey, _HideDuration);
            }
        }
    }
    public float RushSpeed
    {
        get
        {
            return _RushSpeed;
        }
        set
        {
            if (_RushSpeed != value)
            {
                _RushSpeed = value;
                GDEDataManager.SetFloat(_key + "_" + RushSpeedKey, _RushSpeed);
            }
        }
    }
    public bool Explosion
    {
        get
        {
            return _Explosion;
        }
        set
        {
            if (_Explosion != value)
            {
                _Explosion = value;
                GDEDataManager.SetBool(_key + "_" + ExplosionKey, _Explosion);
            }
        }
    }
    public string WeaponID
    {
        get
        {
            return _WeaponID;
        }
        set
        {
            // The string comparison is by value, so an equal string held in another instance still
            // counts as unchanged and is not saved.
            if (_WeaponID != value)
            {
                _WeaponID = value;
                GDEDataManager.SetString(_key + "_" + WeaponIDKey, _WeaponID);
            }
        }
    }
    public string WeaponLevel
    {
        get
        {
            return _WeaponLevel;
        }
        set
        {
            if (_WeaponLevel != value)
            {
                _WeaponLevel = value;
                GDEDataManager.SetString(_key + "_" + WeaponLevelKey, _WeaponLevel);
            }
        }
    }
    public string WeaponScale
    {
        get
        {
            return _WeaponScale;
        }
        set
        {
            if (_WeaponScale != value)
            {
                _WeaponScale = value;
                GDEDataManager.SetString(_key + "_" + WeaponScaleKey, _WeaponScale);
            }
        }
    }
    public string AttackOrder
    {
        get
        {
            return _AttackOrder;
        }
        set
        {
            if (_AttackOrder != value)
            {
                _AttackOrder = value;
                GDEDataManager.SetString(_key + "_" + AttackOrderKey, _AttackOrder);
            }
        }
    }
    /// <summary>
    /// Seconds between two attacks.
    /// </summary>
    public float CurrentAttackFrequency
    {
        // This returns the loaded AttackFrequency as it is, with no scaling. AIMoveAndAttackState
        // adds it to the game time for its next shot: a frequency of 1.5 at game time 10 allows
        // the next shot after 11.5.
        get
        {
            return _AttackFrequency;
        }
    }
    /// <summary>
    /// The key is set first so that the saved-data lookup at the end reads under the same key.
    /// </summary>
    public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
    {
        _key = dataKey;
        // With no dictionary, only saved values are read, and each field keeps whatever it held
        // before as its fallback.
        if (dict == null)
        {
            LoadFromSavedData(dataKey);
            return;
        }
        // Each TryGet writes straight into its backing field through the out parameter.
        dict.TryGetString(PrefabPathKey, out _PrefabPath);
        dict.TryGetFloat(MoveSpeedKey, out _MoveSpeed);
        dict.TryGetFloat(HPKey, out _HP);
        dict.TryGetFloat(AggressivityKey, out _Aggressivity);
        dict.TryGetFloat(AttackPreparationKey, out _AttackPreparation);
        dict.TryGetFloat(AttackFrequencyKey, out _AttackFrequency);
        dict.TryGetFloat(HideChanceKey, out _HideChance);
        dict.TryGetFloat(HideDurationKey, out _HideDuration);
        dict.TryGetFloat(RushSpeedKey, out _RushSpeed);
        dict.TryGetBool(ExplosionKey, out _Explosion);
        dict.TryGetString(WeaponIDKey, out _WeaponID);
        dict.TryGetString(WeaponLevelKey, out _WeaponLevel);
        dict.TryGetString(WeaponScaleKey, out _WeaponScale);
        dict.TryGetString(AttackOrderKey, out _AttackOrder);
        // Saved values are read last, so they win over the dictionary. If the dictionary gives HP
        // 100 and 80 is saved, HP ends at 80. A field with nothing saved keeps its dictionary
        // value.
        LoadFromSavedData(dataKey);
    }
    public override void LoadFromSavedData(string dataKey)
    {
        // This can be called on its own, for a record with no dictionary data.
        _key = dataKey;
        // Each field's current value is passed as the fallback for its key, which is how the
        // dictionary values survive when nothing is saved.
        _PrefabPath = GDEDataManager.GetString(_key + "_" + PrefabPathKey, _PrefabPath);
        _MoveSpeed = GDEDataManager.GetFloat(_key + "_" + MoveSpeedKey, _MoveSpeed);
        _HP = GDEDataManager.GetFloat(_key + "_" + HPKey, _HP);
        _Aggressivity = GDEDataManager.GetFloat(_key + "_" + AggressivityKey, _Aggressivity);
        _AttackPreparation = GDEDataManager.GetFloat(_key + "_" + AttackPreparationKey, _AttackPreparation);
        _AttackFrequency = GDEDataManager.GetFloat(_key + "_" + AttackFrequencyKey, _AttackFrequency);
        _HideChance = GDEDataManager.GetFloat(_key + "_" + HideChanceKey, _HideChance);
        _HideDuration = GDEDataManager.GetFloat(_key + "_" + HideDurationKey, _HideDuration);
        _RushSpeed = GDEDataManager.GetFloat(_key + "_" + RushSpeedKey, _RushSpeed);
        _Explosion = GDEDataManager.GetBool(_key + "_" + ExplosionKey, _Explosion);
        _WeaponID = GDEDataManager.GetString(_key + "_" + WeaponIDKey, _WeaponID);
        _WeaponLevel = GDEDataManager.GetString(_key + "_" + WeaponLevelKey, _WeaponLevel);
        _WeaponScale = GDEDataManager.GetString(_key + "_" + WeaponScaleKey, _WeaponScale);
        _AttackOrder = GDEDataManager.GetString(_key + "_" + AttackOrderKey, _AttackOrder);
    }
}
