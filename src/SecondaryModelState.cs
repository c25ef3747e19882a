/// <summary>
/// Secondary weapon state; begin registers itself as current before the base begin runs.
/// </summary>
public class SecondaryModelState : AbstractGunModelState {
    protected override ItemTypes type => ItemTypes.SecondaryWeapon;

    public override void begin() {
        UIModelState.Instance.CurrentModelState = this;
        base.begin();
    }
}
