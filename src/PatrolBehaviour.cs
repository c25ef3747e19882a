/*
 * While the patrol state runs, sets the stand-up animator bool each frame whenever
 * AgentEnemy.IsPresetEnemy is false.
 */
using UnityEngine;

public class PatrolBehaviour : StateMachineBehaviour
{
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!AgentEnemy.IsPresetEnemy)
        {
            animator.SetBool(GlobalKeys.ANIMATOR_HASH_STAND_UP, true);
        }
    }
}
