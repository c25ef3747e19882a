using UnityEngine;

/// <summary>
/// The close-combat sequence between the player and a melee enemy, one enemy at a time: it ends
/// with the player's blow, which fells the enemy, or else with the enemy's strike at the player.
/// </summary>
public class CloseCombatController : MonoBehaviour
{
    public static CloseCombatController Instance { get; private set; }

    AgentEnemyMelee _enemy;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the close-combat display for the enemy; false when it cannot be shown.
    /// </summary>
    public bool ShowCloseCombat(AgentEnemyMelee enemy)
    {
        if (_enemy && _enemy.IsAlive)
        {
            return false;
        }
        _enemy = enemy;
        return true;
    }

    /// <summary>
    /// Ends the sequence: true when the player strikes first.
    /// </summary>
    public void DoCloseCombat(bool value)
    {
        if (!_enemy)
        {
            return;
        }
        if (value)
        {
            var zone = _enemy.GetComponentInChildren<HitZone>();
            _enemy.OnHitZoneMeleeDamage(zone, new DamageData { Attacker = AgentPlayer.Player, Damage = _enemy.CurrentHP / zone.DamageModifier });
        }
        else
        {
            _enemy.AiComponet.StartForceFire(AgentPlayer.Player.BodyPosition);
        }
        _enemy = null;
    }
}
