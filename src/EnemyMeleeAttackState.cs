/*
 * Adds a close-combat exchange to the ranged attack logic. begin falls back to moving when the
 * melee agent cannot attack. As the attack animation advances, update asks CloseCombatController
 * first to show the exchange and then to perform it.
 */
using com.lanbenex;
using Prime31.StateKit;
using UnityEngine;

public class EnemyMeleeAttackState : EnemyAttackState
{
    AgentEnemyMelee melee;

    #region Override
    public override void begin()
    {
        melee = _context as AgentEnemyMelee;
        if (melee.CanAttack())
        {
            base.begin();
        }
        else
        {
            _context.ChangeToAiMoveState();
        }
    }

    public override void update(float deltaTime)
    {
        base.update(deltaTime);

        if (attackProgress > 0 && !melee.startCloseCombat && melee.CanAttack())
        {
            // Stores whether the controller accepted the request; a refusal leaves the flag false,
            // so the request is made again on later updates.
            melee.startCloseCombat = CloseCombatController.Instance.ShowCloseCombat(melee);
        }

        // At 90% progress the exchange is performed once. doCloseCombat blocks repeats, and both
        // flags live on the agent, not in this state.
        if (attackProgress > 0.9 && !melee.doCloseCombat && melee.startCloseCombat)
        {
            melee.doCloseCombat = true;
            CloseCombatController.Instance.DoCloseCombat(false);
        }
    }
    #endregion
}
