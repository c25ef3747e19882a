using System;

/// <summary>
/// The player's weapons. Each change is announced with the new weapon's gun, and marks that the
/// player changed weapon in this level.
/// </summary>
public class PlayerWeaponsController : WeaponController
{
    public static event Action<GunModel> ChangePlayerWeapon;

    public bool IsWeaponChanged { get; private set; }

    public WeaponFirearm ActiveWeapon
    {
        get { return CurrentWeapon as WeaponFirearm; }
    }

    public override void ChangeWeapon(int index)
    {
        if (index == CurrentWeaponIndex)
        {
            return;
        }
        base.ChangeWeapon(index);
        IsWeaponChanged = true;
        if (ChangePlayerWeapon != null && ActiveWeapon != null)
        {
            ChangePlayerWeapon(ActiveWeapon.FirearmSetting);
        }
    }
}
