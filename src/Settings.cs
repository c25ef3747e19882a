using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The ID of a settings record; in the settings files it is written as a plain string.
/// </summary>
public class SettingsID
{
    public string Value;
}

public class Settings
{
    public SettingsID ID;
}

/// <summary>
/// The settings records of one kind, read once from their file under Resources/Settings; Get
/// answers by ID, null for an unknown one.
/// </summary>
public abstract class SettingsManager<TManager, TSettings>
    where TManager : SettingsManager<TManager, TSettings>, new()
    where TSettings : Settings
{
    private static TManager _instance;
    private Dictionary<string, TSettings> _settings;

    static SettingsManager()
    {
        JsonMapper.RegisterImporter<string, SettingsID>(value => new SettingsID { Value = value });
    }

    protected abstract string FileName { get; }

    public static TManager Construct()
    {
        if (_instance == null)
        {
            _instance = new TManager();
            _instance.Load();
        }
        return _instance;
    }

    public TSettings Get(string id)
    {
        TSettings settings;
        return id != null && _settings.TryGetValue(id, out settings) ? settings : null;
    }

    protected virtual IEnumerable<TSettings> Parse(string json)
    {
        return JsonMapper.ToObject<List<TSettings>>(json);
    }

    private void Load()
    {
        _settings = new Dictionary<string, TSettings>();
        var file = Resources.Load<TextAsset>("Settings/" + FileName);
        if (file == null)
        {
            DEBUG.LogError("No settings file " + FileName);
            return;
        }
        foreach (var settings in Parse(file.text)) _settings[settings.ID.Value] = settings;
    }
}
