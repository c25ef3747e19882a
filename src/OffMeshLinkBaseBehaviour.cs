/*
 * Base class for animator states that move a NavMeshAgent across its current off-mesh link by
 * hand. On entering, it caches the animator, agent and transform, and takes the link endpoint
 * nearer the agent as the start. It turns the agent to face the far end horizontally and looks up
 * the area's animator bool and curve hashes. Each update calls DoUpdate until CompleteOffMeshLink
 * clears the bool, finishes the link on the agent and stops further updates.
 */
using UnityEngine;

public class OffMeshLinkBaseBehaviour : StateMachineBehaviour
{
    protected Animator animator;
    protected NavMeshAgent agent;
    protected Transform transform;
    protected Vector3 linkStart;
    protected Vector3 linkEnd;
    protected int animatorHash;
    protected int curveHash;
    protected bool isCompleted;
    /// <summary>
    /// Peak height that subclasses add at the link's midpoint; zero or less gives a straight path.
    /// </summary>
    public float JumpHeight = 1.6f;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        agent = animator.GetComponent<NavMeshAgent>();
        transform = animator.transform;
        this.animator = animator;
        OffMeshLinkData linkData = agent.currentOffMeshLinkData;
        
        float magStart = (transform.position - linkData.startPos).magnitude;
        float magEnd = (transform.position - linkData.endPos).magnitude;
        // Links can be crossed either way, so the nearer endpoint becomes the start: the agent at
        // 1 m from startPos and 5 m from endPos starts at startPos.
        bool startNearer = magStart<magEnd;
        linkStart = startNearer ? linkData.startPos : linkData.endPos;
        linkEnd = startNearer ? linkData.endPos : linkData.startPos;

        Vector3 dir = linkEnd - linkStart;
        // Dropping y keeps the facing rotation upright on sloped links.
        dir.y = 0;
        Quaternion lookRot = Quaternion.LookRotation(dir);
        transform.rotation = lookRot;

        animatorHash = GlobalKeys.GetAnimatorHashFromNavMeshArea(linkData.offMeshLink.area);
        curveHash = GlobalKeys.GetAnimatorCurveHashFromNavMeshArea(linkData.offMeshLink.area);

        // Reset on every entry so DoUpdate runs again for the new link.
        isCompleted = false;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(!isCompleted)
        {
            DoUpdate();
        }
    }

    virtual protected void CompleteOffMeshLink()
    {
        animator.SetBool(animatorHash, false);
        agent.CompleteOffMeshLink();
        isCompleted = true;
    }

    virtual protected void DoUpdate()
    {
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
    }
}
