/// <summary>
/// A level: the scene that holds it.
/// </summary>
public class LevelSettings : Settings
{
    public string LevelScene;
}

public class LevelSettingsManager : SettingsManager<LevelSettingsManager, LevelSettings>
{
    protected override string FileName
    {
        get { return "LevelSettings"; }
    }
}
