using UnityEngine;

/// <summary>
/// A zombie: it chases survivors on its way, and an exploding one does no harm while it is at a
/// fortification.
/// </summary>
public class AgentEnemyZombie : AgentEnemy
{
    public GameObject CurrentFortification { get; set; }

    protected override void InitAiStateMachine()
    {
        base.InitAiStateMachine();
        StateMachine.addState(new ZombieMoveState());
    }

    public override void ChangeToAiMoveState()
    {
        StateMachine.changeState<ZombieMoveState>();
    }
}
