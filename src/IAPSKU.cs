/// <summary>
/// The store's products. A gun promotion's SKU has the name of its SaleManager.Promotion.
/// </summary>
public enum IAPSKU
{
    Undefined,
    RemoveAds,
    VIP,
    RecoverStamina,
    CoinsPack2,
    CoinsPack3,
    CoinsPack4,
    CoinsPack5,
    CoinsPack6,
    CoinsPack7,
    CoinsPack11,
    CoinsPack12,
    SalePack1,
    SalePack2,
    SalePack3,
    SaleItems,
    GoldAK47,
    GoldAWP
}
