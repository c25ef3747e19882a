/// <summary>
/// The shop where PVP coins buy items.
/// </summary>
public class PVPRedeemPopPage : BaseViewPage
{
    /// <summary>The player's PVP coins.</summary>
    public static int PVP_COIN;
}
