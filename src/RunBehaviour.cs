/*
 * While running, checks the NavMeshAgent each frame. When the agent is on an off-mesh link, it
 * raises the animator bool for that link's NavMesh area. OffMeshLinkBaseBehaviour clears that same
 * bool when it completes the link.
 */
using UnityEngine;

public class RunBehaviour : StateMachineBehaviour
{
    // Wall Climb
    NavMeshAgent agent;

    // override OnStateEnter, OnStateExit
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        agent = animator.GetComponent<NavMeshAgent>();
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // OnRunning to WallClimbing
        if (agent != null && agent.isOnOffMeshLink)
        {
            OffMeshLinkData linkData = agent.currentOffMeshLinkData;
            animator.SetBool(GlobalKeys.GetAnimatorHashFromNavMeshArea(linkData.offMeshLink.area), true);
        }
    }
}
