/*
 * A StateKit state for an AgentEnemy boss that advances the part sequence when HP drops. It
 * listens to AgentTakeDamageEvent between begin and end. When HP falls to the current stage's
 * threshold it hands over to BossPartStateControlThinking. On end during a take-down, it switches
 * the enemy's main state machine to EnemyThinkingState.
 */
using UnityEngine;

public class BossPartStateControlHPState : Prime31.StateKit.SKState<AgentEnemy>
{
    public BossPartStateControlHPState() { }

    public override void onInitialized()
    {
        base.onInitialized();
    }

    public override void begin()
    {
        base.begin();
        _context.AgentTakeDamageEvent += OnAgentTakeDamage;
    }

    public override void end()
    {
        base.end();
        _context.AgentTakeDamageEvent -= OnAgentTakeDamage;

        if (_context.IsTakeDownNow)
        {
            _context.StateMachine.changeState<EnemyThinkingState>();
        }
    }

    public override void reason()
    {
        base.reason();
    }

    public override void update(float deltaTime)
    {
    }

    protected virtual void OnAgentTakeDamage()
    {
        // The comparison is inclusive: with a threshold of 40, a hit that leaves exactly 40
        // percent already advances.
        if (_context.CurrentHPPercent <= _context.PartsStates.NextStateConditionHP)
        {
            _machine.changeState<BossPartStateControlThinking>();
        }
    }
}
