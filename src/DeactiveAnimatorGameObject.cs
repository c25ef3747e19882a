/*
 * Deactivates the animator's GameObject as soon as the state this behaviour is placed on is
 * entered.
 */
using UnityEngine;

public class DeactiveAnimatorGameObject : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
