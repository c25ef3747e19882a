using System.Linq;
using com.lanbenex;
using UnityEngine;

/// <summary>
/// A zombie: it chases the nearest survivor on its way and holds down the one it reaches, and an
/// exploding one does no harm while it is at a fortification.
/// </summary>
public class AgentEnemyZombie : AgentEnemy
{
    public GameObject CurrentFortification { get; set; }

    protected override void InitAiStateMachine()
    {
        base.InitAiStateMachine();
        StateMachine.addState(new ZombieMoveState());
    }

    /// <summary>
    /// The nearest living survivor; without one, the player or an ally.
    /// </summary>
    public override Agent FindAttackTarget()
    {
        var survivor = FindObjectsOfType<AgentSurvivor>().Where(s => s.IsAlive)
            .OrderBy(s => (s.transform.position - transform.position).sqrMagnitude).FirstOrDefault();
        if (survivor)
        {
            CurrentAttackTarget = survivor;
            return survivor;
        }
        return base.FindAttackTarget();
    }

    public override void ChangeToAiMoveState()
    {
        FindAttackTarget();
        StateMachine.changeState<ZombieMoveState>();
    }

    public override void OnMovePathComplete()
    {
        base.OnMovePathComplete();
        var survivor = CurrentAttackTarget as AgentSurvivor;
        if (survivor && NavMeshAgent.destination == survivor.transform.position)
        {
            survivor.StateMachine.changeState<SurvivorUnderAttackState>();
        }
    }

    public override void OnAgentDead()
    {
        base.OnAgentDead();
        var survivor = CurrentAttackTarget as AgentSurvivor;
        if (survivor)
        {
            survivor.ChangeToAiThinkState();
        }
    }
}
