/// <summary>
/// An item of the PVP shop, priced in PVP coins.
/// </summary>
public class PVPRedeemItem
{
    public string ItemName { get; set; }
    public string SpriteName { get; set; }
    public int Price { get; set; }
}
