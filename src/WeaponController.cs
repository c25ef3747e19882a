using System;
using UnityEngine;

/// <summary>
/// An agent's weapons, each with the number of shots of one burst; one is current and enabled, and
/// the trigger works through it.
/// </summary>
public class WeaponController : MonoBehaviour
{
    [Serializable]
    public class WeaponItem
    {
        public WeaponBase Weapon;
        public int AttackCount;
    }

    public WeaponItem[] Weapons = new WeaponItem[0];

    public int CurrentWeaponIndex { get; protected set; }

    protected IWeaponHandler CurrentWeapon
    {
        get { return CurrentWeaponIndex < Weapons.Length ? Weapons[CurrentWeaponIndex].Weapon : null; }
    }

    public int CurrentAttackCount()
    {
        return CurrentWeaponIndex < Weapons.Length ? Weapons[CurrentWeaponIndex].AttackCount : 0;
    }

    public bool IsLastWeapon()
    {
        return CurrentWeaponIndex >= Weapons.Length - 1;
    }

    /// <summary>
    /// The next weapon; after the last, the first.
    /// </summary>
    public void ChangeWeapon()
    {
        ChangeWeapon(Weapons.Length > 0 ? (CurrentWeaponIndex + 1) % Weapons.Length : 0);
    }

    public virtual void ChangeWeapon(int index)
    {
        StopForceFire();
        if (CurrentWeaponIndex < Weapons.Length)
        {
            Weapons[CurrentWeaponIndex].Weapon.enabled = false;
        }
        CurrentWeaponIndex = index;
        if (CurrentWeaponIndex < Weapons.Length)
        {
            Weapons[CurrentWeaponIndex].Weapon.enabled = true;
        }
    }

    public void StartForceFire(Vector3 destination)
    {
        if (CurrentWeapon != null)
        {
            CurrentWeapon.StartForceFire(destination);
        }
    }

    public void StopForceFire()
    {
        if (CurrentWeapon != null)
        {
            CurrentWeapon.StopForceFire();
        }
    }
}
