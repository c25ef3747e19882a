/// <summary>
/// The free or promoted tiles of the shop.
/// </summary>
public enum FreeItemType
{
    Batch,
    Tapjoy,
    Video,
    SalePack1,
    SalePack2,
    SalePack3
}
