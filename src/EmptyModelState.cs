/// <summary>
/// Holds no item; entering it switches straight to the state for the warehouse page's current tab.
/// </summary>
public class EmptyModelState : AbstractGunModelState {
    protected override ItemTypes type => ItemTypes.Undefine;

    public override void onInitialized() { }

    public override void begin() {
        ModelStateManager.Instance.ChangeToSelectState(WarehouseViewPage.Instance.Tab);
    }

    public override void end() { }
}
