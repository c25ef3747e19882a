using Prime31.StateKit;

/// <summary>
/// A survivor that zombies chase. It waits where it stands; a zombie that reaches it holds it
/// down (SurvivorUnderAttackState) until the zombie falls.
/// </summary>
public class AgentSurvivor : AgentAI
{
    protected override void InitAiStateMachine()
    {
        StateMachine = new SKStateMachine<AgentAI>(this, new AIWakeUpState());
        StateMachine.addState(new SurvivorUnderAttackState());
    }

    /// <summary>
    /// A survivor has nothing to decide: it waits.
    /// </summary>
    public override void ChangeToAiThinkState()
    {
        StateMachine.changeState<AIWakeUpState>();
    }
}
