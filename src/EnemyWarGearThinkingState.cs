/*
 * Waits AttackPreparation, then rolls Aggressivity to decide whether the war gear attacks or
 * moves. On an attack it picks the tank or the helicopter attack state by the gear's type. The
 * NavMeshAgent is switched off before attacking and on before moving.
 */
using Prime31.StateKit;

public class EnemyWarGearThinkingState : SKState<AgentAI>
{
    #region Variable
    protected float _endThinkTime;
    AgentEnemyWarGear _enemyWG;
    #endregion

    #region Override
    public override void onInitialized()
    {
        base.onInitialized();

        // The cast needs the context to be an AgentEnemyWarGear; reason dereferences it without a
        // check.
        _enemyWG = _context as AgentEnemyWarGear;
    }

    public override void begin()
    {
        base.begin();

        _endThinkTime = TimeManager.GameTime + _context.AiComponet.AISetting.AttackPreparation;
    }

    protected bool AttackAgain
    {
        get
        {
            float random = UnityEngine.Random.Range(0f, 1f);

            return (random <= _context.AiComponet.AISetting.Aggressivity);
        }
    }

    public override void end()
    {
        base.end();
    }

    public override void reason()
    {
        base.reason();

        if (_endThinkTime < TimeManager.GameTime)
        {
            if (AttackAgain)
            {
                _enemyWG.NavMeshAgent.enabled = false;

                // A gear of any other type stays in this state with navigation off, and the roll
                // repeats on later reason calls.
                if (_enemyWG.m_WarGearType == AgentEnemyWarGear.WarGear.WarTank)
                {
                    _machine.changeState<EnemyTankAttackState>();
                }
                else if (_enemyWG.m_WarGearType == AgentEnemyWarGear.WarGear.MilitaryHelicopter)
                {
                    _machine.changeState<EnemyHelicopterAttackState>();
                }
            }
            else
            {
                _enemyWG.NavMeshAgent.enabled = true;

                _machine.changeState<AIMoveState>();
            }
        }
    }

    public override void update(float deltaTime)
    {
    }
    #endregion
}
