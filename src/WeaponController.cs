using System;
using GameDataEditor;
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

    /// <summary>
    /// Arms the weapons with the guns of an AI setting: the i-th id of WeaponID, firing bursts of the
    /// i-th of AttackCounts (an ally's one count serves all); the first is in hand.
    /// </summary>
    public void InitWeapons(AISetting setting)
    {
        var ids = setting.WeaponID.Split(',');
        var counts = (setting is AllySetting ? ((AllySetting)setting).AttackCounts.ToString() : ((EnemySetting)setting).AttackCounts).Split(',');
        for (int i = 0; i < Weapons.Length && i < ids.Length; i++)
        {
            WeaponSetting gun;
            if (GDEDataManager.DataDictionary.TryGetCustom(ids[i].Trim(), out gun))
            {
                Weapons[i].Weapon.InitWeapon((GunModel)gun, Weapons[i].Weapon.transform);
            }
            int.TryParse(counts[Mathf.Min(i, counts.Length - 1)], out Weapons[i].AttackCount);
            Weapons[i].Weapon.enabled = i == 0;
        }
        CurrentWeaponIndex = 0;
    }

    /// <summary>
    /// The damage of a shot of the gun.
    /// </summary>
    public virtual float Damage(GunModel gun)
    {
        return gun.CurrentDamage;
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
