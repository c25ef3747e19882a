using Prime31.StateKit;

/// <summary>
/// An ally's special action.
/// </summary>
public class AISpecialState : SKState<AgentAI>
{
    public override void update(float deltaTime)
    {
    }
}
