using System;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The player's weapons, made from the equipped guns: the primary is slot 0, the secondary (the
/// sniper) slot 1; a level that allows only the secondary starts with it. The "ChangeWeapon"
/// button switches. Each change is announced with the new weapon's gun, and marks that the player
/// changed weapon in this level.
/// </summary>
public class PlayerWeaponsController : WeaponController
{
    public static event Action<GunModel> ChangePlayerWeapon;

    public bool IsWeaponChanged { get; private set; }

    public WeaponFirearm ActiveWeapon
    {
        get { return CurrentWeapon as WeaponFirearm; }
    }

    void Start()
    {
        var guns = ItemsDataBase.Instance.GetEquipedGuns();
        CurrentWeaponIndex = GameManager.CurrentPlayingLevel.PortableArms == 1 ? 1 : 0;
        for (int i = 0; i < Weapons.Length; i++)
        {
            Weapons[i].Weapon.InitWeapon(guns[i], Weapons[i].Weapon.transform, true);
            Weapons[i].Weapon.enabled = i == CurrentWeaponIndex;
        }
    }

    void Update()
    {
        if (CrossPlatformInputManager.GetButtonUp("ChangeWeapon"))
        {
            ChangeWeapon();
        }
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
