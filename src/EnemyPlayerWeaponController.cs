using System.Collections.Generic;

/// <summary>
/// The rival player's rifle (0), sniper (1) and RPG (2), with the damage of each weapon by id and
/// the RPGs it has left.
/// </summary>
public class EnemyPlayerWeaponController : EnemyWeaponController
{
    public int RPGNumber { get; set; }

    public Dictionary<string, float> weaponDamages;

    protected override Dictionary<string, float> Damages
    {
        get { return weaponDamages; }
    }
}
