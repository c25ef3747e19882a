/*
 * Holds the four enemy fields on top of the AISetting ones and keeps each in step with
 * GDEDataManager. Setting a property writes the new value straight to the saved data under
 * "<key>_<Field>". LoadFromDict and LoadFromSavedData each run the base class's loading alongside
 * their own.
 */
using GameDataEditor;

/// <summary>
/// Record of an enemy (schema "Enemy"). A spawn sets Level and Marked, and base fights set the rest from
/// the rival's loadout.
/// </summary>
public class EnemySetting : AISetting
{
    /// <summary>
    /// Backing fields; the Load methods write them directly, bypassing the setters, so loading
    /// never triggers a save.
    /// </summary>
    private string _AttackCounts;
    private float _AttackAgainChance;
    private int _Level;
    private bool _Marked;
    public EnemySetting()
    {
        _key = string.Empty;
    }
    public EnemySetting(string key)
    {
        _key = key;
    }
    /// <summary>
    /// Field names used both as dictionary keys and as the suffix of the saved-data key.
    /// </summary>
    private static string AttackCountsKey = "AttackCounts";
    private static string AttackAgainChanceKey = "AttackAgainChance";
    private static string LevelKey = "Level";
    private static string MarkedKey = "Marked";
    public string AttackCounts
    {
        get
        {
            return _AttackCounts;
        }
        set
        {
            // Only a real change is saved; assigning the same string again writes nothing.
            if (_AttackCounts != value)
            {
                _AttackCounts = value;
                GDEDataManager.SetString(_key + "_" + AttackCountsKey, _AttackCounts);
            }
        }
    }
    public float AttackAgainChance
    {
        get
        {
            return _AttackAgainChance;
        }
        set
        {
            // Floats compare exactly here, so any nonzero difference is saved.
            if (_AttackAgainChance != value)
            {
                _AttackAgainChance = value;
                GDEDataManager.SetFloat(_key + "_" + AttackAgainChanceKey, _AttackAgainChance);
            }
        }
    }
    public int Level
    {
        get
        {
            return _Level;
        }
        set
        {
            if (_Level != value)
            {
                _Level = value;
                GDEDataManager.SetInt(_key + "_" + LevelKey, _Level);
            }
        }
    }
    public bool Marked
    {
        get
        {
            return _Marked;
        }
        set
        {
            if (_Marked != value)
            {
                _Marked = value;
                GDEDataManager.SetBool(_key + "_" + MarkedKey, _Marked);
            }
        }
    }
    public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
    {
        if (dict != null)
        {
            // Read before the base call, because the base then loads the saved data and those
            // values must win.
            dict.TryGetString(AttackCountsKey, out _AttackCounts);
            dict.TryGetFloat(AttackAgainChanceKey, out _AttackAgainChance);
            dict.TryGetInt(LevelKey, out _Level);
            dict.TryGetBool(MarkedKey, out _Marked);
        }
        // The base class reads its own fields, then the saved data of both.
        base.LoadFromDict(dataKey, dict);
    }
    public override void LoadFromSavedData(string dataKey)
    {
        // Runs first so the base fields load before these; the keys below use _key as the base
        // call leaves it, and each Get falls back to the value already in the field.
        base.LoadFromSavedData(dataKey);
        _AttackCounts = GDEDataManager.GetString(_key + "_" + AttackCountsKey, _AttackCounts);
        _AttackAgainChance = GDEDataManager.GetFloat(_key + "_" + AttackAgainChanceKey, _AttackAgainChance);
        _Level = GDEDataManager.GetInt(_key + "_" + LevelKey, _Level);
        _Marked = GDEDataManager.GetBool(_key + "_" + MarkedKey, _Marked);
    }
}
