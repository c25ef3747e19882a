using GameDataEditor;

/// <summary>
/// The rewards of sweeping a cleared level several times at once.
/// </summary>
public class SweepViewPage : BaseViewPage
{
    public void SetValue(GDEMapLevelData level, int diamonds, int times)
    {
        throw new System.NotImplementedException();
    }
}
