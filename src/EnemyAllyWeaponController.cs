using System.Collections.Generic;

/// <summary>
/// The weapons of a rival's ally, with the damage of each weapon by id.
/// </summary>
public class EnemyAllyWeaponController : EnemyWeaponController
{
    public Dictionary<string, float> AllyDamage;

    protected override Dictionary<string, float> Damages
    {
        get { return AllyDamage; }
    }
}
