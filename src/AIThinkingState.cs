/// <summary>
/// The thinking of allies, hostages and the other agents: the pause and the choice of
/// EnemyThinkingState, under the name their machines change to.
/// </summary>
public class AIThinkingState : EnemyThinkingState
{
}
