/*
 * Caches the AgentAI on entering the state. Each update while AgentEnemy.IsPresetEnemy is false,
 * it clears the AgentAI's SpecialPoint to an empty string.
 */
using UnityEngine;

public class PresetBehaviour : StateMachineBehaviour
{
    AgentAI _agent=null;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _agent = animator.GetComponent<AgentAI>();
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!AgentEnemy.IsPresetEnemy && _agent)
        {
            _agent.SpecialPoint = string.Empty;
        }
    }
}
