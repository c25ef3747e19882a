/// <summary>
/// What the warehouse buttons ask of the item type shown in the model viewer.
/// </summary>
public interface IModelState
{
    void Next();
    void Previous();
    void Upgrade(int buttonId);
    void Equip(bool isEquiped, AllySlot slot);
    void PurchaseWithCoins();
    void PurchaseWithDiamonds();
    void ShowFragmentView();
    void RefreshModelView();
}
