/// <summary>
/// The player-against-player menu.
/// </summary>
public class PVPViewPage : BasePrimaryViewPage
{
}
