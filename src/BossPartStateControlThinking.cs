/// <summary>
/// A transitional boss-part state. On begin it advances PartsStates.CurrentStateSequenceIndex by
/// one, which ends the old highlighted part and starts a new one. On reason it picks the next
/// state: the time state if the new stage has a positive duration, otherwise the HP state.
/// </summary>
public class BossPartStateControlThinking : Prime31.StateKit.SKState<AgentEnemy>
{
    public BossPartStateControlThinking() { }

    public override void onInitialized()
    {
        base.onInitialized();
    }

    public override void begin()
    {
        base.begin();
        _context.PartsStates.CurrentStateSequenceIndex += 1;
    }

    public override void end()
    {
        base.end();
    }

    public override void reason()
    {
        base.reason();
        float duration = _context.PartsStates.NextStateConditionDuration;
        if (duration > 0)
        {
            _machine.changeState<BossPartStateControlTimeState>();
        }
        else
        {
            _machine.changeState<BossPartStateControlHPState>();
        }
    }

    public override void update(float deltaTime)
    { }

}
