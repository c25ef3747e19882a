using Prime31.StateKit;

/// <summary>
/// An ally's work at its gathering item.
/// </summary>
public class AIGatheringState : SKState<AgentAI>
{
    public override void update(float deltaTime)
    {
    }
}
