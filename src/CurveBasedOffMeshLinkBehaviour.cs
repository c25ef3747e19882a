/*
 * Moves the agent across an off-mesh link from an animation curve, with the curve's value t taken
 * as progress from 0 to 1.
 */
using UnityEngine;

public class CurveBasedOffMeshLinkBehaviour : OffMeshLinkBaseBehaviour
{
    override protected void DoUpdate()
    {
        float t = animator.GetFloat(curveHash);
        if(t >= 1)
        {
            CompleteOffMeshLink();
        }
        else
        {
            Vector3 pos = Vector3.Lerp(linkStart, linkEnd, t);
            if (JumpHeight>0)
            {
                // sin(πt) is 0 at both ends and 1 at t = 0.5, so the arc peaks at JumpHeight
                // mid-link.
                pos.y += Mathf.Sin(3.14159f * t) * JumpHeight;
            }
            transform.position = pos;
        }
    }
}
