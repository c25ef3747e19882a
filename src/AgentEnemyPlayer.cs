/// <summary>
/// The rival player in a base battle, run by the versus-mode states and its strategy.
/// </summary>
public class AgentEnemyPlayer : AgentEnemy
{
    protected override void InitAiStateMachine()
    {
        StateMachine = new Prime31.StateKit.SKStateMachine<AgentAI>(this, new EnemyPlayerThinkingState());
        StateMachine.addState(new EnemyPlayerAttackState());
        StateMachine.addState(new EnemyPlayerHideState());
        StateMachine.addState(new AIMoveState());
        StateMachine.addState(new EnemyInjuredState());
    }

    public override void ChangeToAiThinkState()
    {
        StateMachine.changeState<EnemyPlayerThinkingState>();
    }

    public override void ChangeToAiAttackState()
    {
        StateMachine.changeState<EnemyPlayerAttackState>();
    }

    public override void ChangeToAiHideState()
    {
        StateMachine.changeState<EnemyPlayerHideState>();
    }
}
