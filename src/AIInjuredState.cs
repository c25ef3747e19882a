using Prime31.StateKit;

/// <summary>
/// The base of the hit reactions: the agent is injured from entry to exit, and _durationLeft
/// starts at HideDuration for the subclass to count down.
/// </summary>
public abstract class AIInjuredState : SKState<AgentAI>
{
    protected float _durationLeft;

    public override void begin()
    {
        base.begin();

        _context.IsInjured = true;
        _durationLeft = _context.AiComponet.AISetting.HideDuration;
    }

    public override void end()
    {
        base.end();

        _context.IsInjured = false;
    }
}
