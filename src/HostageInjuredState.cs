/*
 * Counts down _durationLeft, starting from whatever value the base injured state left in it, with
 * TimeManager.DeltaTime(true) on each reason call. When it reaches zero or below, the hostage
 * moves to HostageThinkingState.
 */
using Prime31.StateKit;

public class HostageInjuredState : AIInjuredState
{
    #region Override
    public override void onInitialized()
    {
        base.onInitialized();
    }

    public override void begin()
    {
        base.begin();
    }

    public override void end()
    {
        base.end();
    }

    public override void reason()
    {
        base.reason();

        if ((_durationLeft -= TimeManager.DeltaTime(true)) <= 0f)
        {
            _machine.changeState<HostageThinkingState>();
        }
    }

    public override void update(float deltaTime)
    {
    }
    #endregion
}
