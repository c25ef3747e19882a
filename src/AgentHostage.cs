using PathologicalGames;
using Prime31.StateKit;

/// <summary>
/// A hostage: it hides or moves along its attack points and leaves after the last one.
/// </summary>
public class AgentHostage : AgentAI
{
    protected override void InitAiStateMachine()
    {
        StateMachine = new SKStateMachine<AgentAI>(this, new HostageThinkingState());
        StateMachine.addState(new AIHideState());
        StateMachine.addState(new AIMoveState());
        StateMachine.addState(new HostageInjuredState());
    }

    public override void ChangeToAiThinkState()
    {
        StateMachine.changeState<HostageThinkingState>();
    }

    protected override void OnAgentTakeDamage()
    {
        base.OnAgentTakeDamage();
        if (IsAlive && StateMachine != null)
        {
            StateMachine.changeState<HostageInjuredState>();
        }
    }

    public void OnAgentLeave()
    {
        PoolManager.Pools[GlobalKeys.POOL_WILL_DESTROY].Despawn(transform);
    }
}
