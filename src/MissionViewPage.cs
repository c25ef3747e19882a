/// <summary>
/// The daily and main missions.
/// </summary>
public class MissionViewPage : BasePrimaryViewPage
{
}
