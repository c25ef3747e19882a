/// <summary>
/// The player and the opponent found, before a PVP battle.
/// </summary>
public class PVPMatchConfirmViewPage : BasePrimaryViewPage
{
}
