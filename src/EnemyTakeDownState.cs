/*
 * Holds a downed enemy for its parts' TakeDownDuration, then sends it straight to
 * EnemyThinkingState through the state machine.
 */
using Prime31.StateKit;
using UnityEngine;
using com.lanbenex;

public class EnemyTakeDownState : SKState<AgentAI>
{
    protected float _durationLeft;
    //override
    public override void onInitialized()
    {
        base.onInitialized();

    }

    public override void begin()
    {
        base.begin();

        // The cast needs the context to be an AgentEnemy.
        _durationLeft = (_context as AgentEnemy).PartsStates.TakeDownDuration;
    }

    public override void end()
    {
        base.end();
    }

    public override void reason()
    {
        base.reason();

        // The subtraction sits inside the test, so the countdown advances by
        // TimeManager.DeltaTime(true) on every reason call.
        if ((_durationLeft -= TimeManager.DeltaTime(true)) <= 0f)
        {
            _machine.changeState<EnemyThinkingState>();
        }
    }

    public override void update(float deltaTime)
    {
    }
}
