/// <summary>
/// Taking cover for allies, hostages and enemies: the wait and the choice of EnemyPlayerHideState,
/// under the name their machines change to.
/// </summary>
public class AIHideState : EnemyPlayerHideState
{
}
