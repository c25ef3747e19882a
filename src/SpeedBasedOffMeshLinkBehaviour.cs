/*
 * Crosses an off-mesh link at constant speed. On entering, it sets the travel time to the link
 * length over the enemy's AI rush speed, or over 10 when the animator's object is not a registered
 * AgentEnemy. Each update subtracts TimeManager's delta, places the agent at the elapsed fraction
 * along the link with a sine arc, and faces it along the flat link direction. The update completes
 * the link once time runs out.
 */
using UnityEngine;

public class SpeedBasedOffMeshLinkBehaviour : OffMeshLinkBaseBehaviour
{
    protected float duration;
    protected float durationLeft;

    /// <summary>
    /// Passed to TimeManager.DeltaTime to choose which delta the countdown uses.
    /// </summary>
    public bool affectByTimeManager = true;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        AgentEnemy agentEnemy;

        if (AgentEnemy.AgentEnemies.TryGetValue(animator.gameObject, out agentEnemy))
        {
            float moveSpeed = agentEnemy.AiComponet.AISetting.RushSpeed;
            // A 20 m link at rush speed 10 takes 2 s.
            duration = durationLeft = (linkEnd - linkStart).magnitude / moveSpeed;
        }
        else
        {
            float moveSpeed = 10;
            duration = durationLeft = (linkEnd - linkStart).magnitude / moveSpeed;
        }
        
    }

    override protected void DoUpdate()
    {
        durationLeft = durationLeft -
                        TimeManager.DeltaTime(affectByTimeManager);
        if (durationLeft > 0)
        {
            // Elapsed fraction: with 2 s total and 0.5 s left, t = 0.75.
            float t = 1f - durationLeft / duration;
            Vector3 pos = Vector3.Lerp(linkStart, linkEnd, t);
            if (JumpHeight > 0)
            {
                pos.y += Mathf.Sin(3.14159f * t) * JumpHeight;
            }
            transform.position = pos;
            transform.forward = Vector3.ProjectOnPlane(linkEnd - linkStart, Vector3.up).normalized;
        }
        else
        {
            CompleteOffMeshLink();
        }
    }
}
