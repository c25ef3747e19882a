using UnityEngine;

/// <summary>
/// The close-combat sequence between the player and a melee enemy.
/// </summary>
public class CloseCombatController : MonoBehaviour
{
    public static CloseCombatController Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the close-combat display for the enemy; false when it cannot be shown.
    /// </summary>
    public bool ShowCloseCombat(AgentEnemyMelee enemy)
    {
        throw new System.NotImplementedException();
    }

    public void DoCloseCombat(bool value)
    {
        throw new System.NotImplementedException();
    }
}
