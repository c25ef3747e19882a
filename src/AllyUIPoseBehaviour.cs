using UnityEngine;

/// <summary>
/// Tells an ally model's animator, as a state starts, whether it stands in the warehouse or on the
/// prepare page, so it takes the pose of that page.
/// </summary>
public class AllyUIPoseBehaviour : StateMachineBehaviour
{
    public static bool IsWarehousePage;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("IsWarehousePage", IsWarehousePage);
    }
}
