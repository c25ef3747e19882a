/// <summary>
/// The player's past PVP battles.
/// </summary>
public class PVPRecordsPopPage : BaseViewPage
{
}
