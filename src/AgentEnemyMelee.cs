/// <summary>
/// An enemy that closes in for a close-combat sequence with the player.
/// </summary>
public class AgentEnemyMelee : AgentEnemy
{
    public bool startCloseCombat;

    public bool doCloseCombat;

    protected override void OnSpawned()
    {
        base.OnSpawned();
        startCloseCombat = false;
        doCloseCombat = false;
    }

    protected override void AddAttackState()
    {
        StateMachine.addState(new EnemyMeleeAttackState());
    }

    public override void ChangeToAiAttackState()
    {
        StateMachine.changeState<EnemyMeleeAttackState>();
    }

    /// <summary>
    /// The player is in reach once the enemy has run through all its attack points.
    /// </summary>
    public bool CanAttack()
    {
        var points = ((EnemyComponet)AiComponet).AttackPoints;
        return AgentPlayer.Player && AgentPlayer.Player.IsAlive && CurrentMoveTargetIndex >= points.Length;
    }
}
