using Prime31.StateKit;

/// <summary>
/// The first state of an ally that joins during the level: it starts thinking on its first frame.
/// </summary>
public class AIWakeUpState : SKState<AgentAI>
{
    public override void reason()
    {
        base.reason();

        _context.ChangeToAiThinkState();
    }

    public override void update(float deltaTime)
    {
    }
}
