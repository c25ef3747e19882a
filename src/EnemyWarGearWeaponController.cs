using UnityEngine;

/// <summary>
/// A vehicle's weapons, mounted on a turning pedestal; the tank turns the pedestal for its
/// "Primary" weapons and the weapon itself for its "Secondary" ones.
/// </summary>
public class EnemyWarGearWeaponController : EnemyWeaponController
{
    public Transform Pedestal;

    public Transform CurrentWeaponTransform()
    {
        return Weapons[CurrentWeaponIndex].Weapon.transform;
    }

    public Transform PedestalTransform()
    {
        return Pedestal;
    }
}
