/// <summary>
/// An enemy that shoots while it moves.
/// </summary>
public class AgentEnemyMoveAttack : AgentEnemy
{
    protected override void InitAiStateMachine()
    {
        base.InitAiStateMachine();
        StateMachine.addState(new AIMoveAndAttackState());
    }

    public override void ChangeToAiMoveState()
    {
        StateMachine.changeState<AIMoveAndAttackState>();
    }
}
