/*
 * Sets up an attack animator state for an enemy that can also be on a NavMesh off-mesh link. On
 * entering, it finds the NavMeshAgent and AgentEnemyMoveAttack, clears the off-mesh-link flag on
 * the enemy's current AIMoveAndAttackState, and sets MoveAttackType to 1. On exiting, it sets
 * MoveAttackType back to 0. Each update, if the agent is on an off-mesh link, an attack in
 * progress only records this on the AI state. Otherwise the update raises the animator bool for
 * the link's area.
 */
using UnityEngine;

public class AttackBehaviour : StateMachineBehaviour
{
    // Wall Climb
    private NavMeshAgent agent;
    private AgentEnemyMoveAttack enemy;

    private AIMoveAndAttackState aiState;
    // override OnStateEnter, OnStateExit
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        agent = animator.GetComponent<NavMeshAgent>();

        enemy = animator.GetComponent<AgentEnemyMoveAttack>();
        // Cleared on every entry so an AI state from an earlier entry is not written to when the
        // current state is some other kind.
        aiState = null;
        if (enemy != null && enemy.StateMachine.currentState is AIMoveAndAttackState)
        {
            aiState = enemy.StateMachine.currentState as AIMoveAndAttackState;
            aiState._isOnOffMeshLink = false;
        }
        // Reset State
        animator.SetInteger("MoveAttackType", 1); // update Move Status
        animator.SetInteger("MoveRotate", 0); // update Rotate Status
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // OnRunning to WallClimbing
        if (agent != null && agent.isOnOffMeshLink)
        {
            // While the attack is running, traversal is deferred: the link is only flagged on the
            // AI state instead of starting the link animation.
            if(aiState != null && aiState._attackStatusDefine == AttackStatusDefine.Attacking)
            {
                aiState._isOnOffMeshLink = true;
            }
            else
            {
                OffMeshLinkData linkData = agent.currentOffMeshLinkData;
                animator.SetBool(GlobalKeys.GetAnimatorHashFromNavMeshArea(linkData.offMeshLink.area), true);
            }
        }
    }

    // OnStateExit
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reset State
        animator.SetInteger("MoveAttackType", 0); // update Move Status
        animator.SetInteger("MoveRotate", 0); // update Rotate Status
    }
}
