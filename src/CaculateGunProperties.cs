using UnityEngine;

/// <summary>
/// The stat formulas of guns, armors and allies: a stat grows by its growth for each upgrade level
/// above 1, and each advanced level above 1 adds AdvanceBonus to the result.
/// </summary>
public static class CaculateGunProperties
{
    public const float AdvanceBonus = 0.1f;

    /// <summary>
    /// Example: damage 100, growth 10, level 3, advanced level 2 gives (100 + 20) * 1.1 = 132.
    /// </summary>
    public static float CaculateDamage(int level, float damage, float growth, ItemTypes type, int advancedLevel)
    {
        return (damage + growth * (Mathf.Max(level, 1) - 1)) * AdvanceRate(advancedLevel);
    }

    public static int CaculateArmorHp(int level, int hp, float growth, ItemTypes type, int advancedLevel)
    {
        return Mathf.RoundToInt((hp + growth * (Mathf.Max(level, 1) - 1)) * AdvanceRate(advancedLevel));
    }

    /// <summary>
    /// A stat that upgrades but does not advance (reload time, critical rating, spread, skill).
    /// </summary>
    public static float CaculateLevelValue(int level, float value, float growth)
    {
        return value + growth * (Mathf.Max(level, 1) - 1);
    }

    /// <summary>
    /// The price of the next upgrade from the given level.
    /// </summary>
    public static int CaculateUpgradePrice(int level, int price, int growth)
    {
        return price + growth * (Mathf.Max(level, 1) - 1);
    }

    // The server sends advanced level 0 for an item never advanced; it counts as 1.
    private static float AdvanceRate(int advancedLevel)
    {
        return 1f + AdvanceBonus * (Mathf.Max(advancedLevel, 1) - 1);
    }
}
