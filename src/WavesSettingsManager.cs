/*
 * Names "WavesSettings" as its settings file and makes LitJson read spawn types from enum names;
 * an unknown name throws.
 */
using System;
using LitJson;

public class WavesSettingsManager : SettingsManager<WavesSettingsManager, WavesSettings>
{
    static WavesSettingsManager()
    {
        JsonMapper.RegisterImporter<string, E_SpawnType>(value => (E_SpawnType)Enum.Parse(typeof(E_SpawnType), value));
    }

    protected override string FileName
    {
        get { return "WavesSettings"; }
    }
}
