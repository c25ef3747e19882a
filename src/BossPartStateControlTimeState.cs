/*
 * A timed version of the HP state that keeps the inherited damage-threshold transition. It also
 * counts down the stage's NextStateConditionDuration from begin. When the countdown reaches zero
 * it returns to the thinking state, but not while the enemy is being taken down.
 */
using UnityEngine;

public class BossPartStateControlTimeState : BossPartStateControlHPState
{
    protected float durationLeft;

    public BossPartStateControlTimeState() { }

    public override void onInitialized()
    {
        base.onInitialized();
    }

    public override void begin()
    {
        base.begin();
        durationLeft = _context.PartsStates.NextStateConditionDuration;
    }

    public override void end()
    {
        base.end();
        
    }

    public override void reason()
    {
        base.reason();
        // Checked every reason call, so the transition waits until the take-down ends even after
        // time has run out.
        if (durationLeft <= 0 && !_context.IsTakeDownNow)
        {
            _machine.changeState<BossPartStateControlThinking>();
        }
        
    }

    public override void update(float deltaTime)
    {
        base.update(deltaTime);
        durationLeft = durationLeft - deltaTime;

    }
}
