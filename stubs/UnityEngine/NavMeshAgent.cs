// Stand-in for the Unity engine: NavMeshAgent and off-mesh links; there is no nav mesh, an agent walks straight to its destination.
using System.Linq;

namespace UnityEngine
{
    public class OffMeshLink : Behaviour
    {
        public Transform startTransform;
        public Transform endTransform;
        public int area;
    }

    public struct OffMeshLinkData
    {
        public bool valid;
        public Vector3 startPos;
        public Vector3 endPos;
        public OffMeshLink offMeshLink;
    }

    public class NavMeshAgent : Behaviour
    {
        const float LinkReach = 0.5f;
        Vector3 m_Destination;
        bool m_HasPath, m_PathPending;
        OffMeshLinkData m_Link;
        Vector3 m_LinkExit;

        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public int areaMask = -1;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; private set; }
        public bool pathPending { get { return m_PathPending; } }
        public bool isOnOffMeshLink { get { return m_Link.valid; } }
        public OffMeshLinkData currentOffMeshLinkData { get { return m_Link; } }

        public Vector3 destination
        {
            get { return m_Destination; }
            set { SetDestination(value); }
        }

        /// <summary>The straight distance left to the destination, across the link the agent is on; 0 once it is there.</summary>
        public float remainingDistance
        {
            get
            {
                if (!m_HasPath) return 0f;
                Vector3 from = m_Link.valid ? m_LinkExit : transform.position;
                float left = (m_Destination - from).magnitude + (m_Link.valid ? (m_LinkExit - transform.position).magnitude : 0f);
                return left <= 1E-4f ? 0f : left;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            m_PathPending = true;
            return true;
        }

        public void Stop() { isStopped = true; velocity = Vector3.zero; }
        public void Resume() { isStopped = false; }


        /// <summary>Puts the agent at the far end of the link it is on and lets it walk on.</summary>
        public void CompleteOffMeshLink()
        {
            if (!m_Link.valid) return;
            transform.position = m_LinkExit;
            m_Link = default(OffMeshLinkData);
        }

        internal override void EngineUpdate()
        {
            m_PathPending = false;
            velocity = Vector3.zero;
            if (!m_HasPath || isStopped || m_Link.valid) return;
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float step = speed * Time.deltaTime;
            if (to.magnitude <= Mathf.Max(stoppingDistance, 1E-4f) || step <= 0f) return;
            if (EnterLink(pos, step)) return;
            Vector3 dir = to.normalized;
            float move = Mathf.Min(step, to.magnitude - stoppingDistance);
            transform.position = pos + dir * move;
            velocity = dir * speed;
            var flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1E-8f) transform.rotation = Quaternion.LookRotation(flat);
        }

        // An agent within reach of an end of an active link in its area mask, whose other end is nearer the destination, takes the link
        // and waits on it until CompleteOffMeshLink.
        bool EnterLink(Vector3 pos, float step)
        {
            float left = (m_Destination - pos).magnitude;
            foreach (OffMeshLink link in Engine.FindObjects(typeof(OffMeshLink), false).Where(l => ((OffMeshLink)l).enabled))
            {
                if (link.startTransform == null || link.endTransform == null || (areaMask & (1 << link.area)) == 0) continue;
                Vector3 a = link.startTransform.position, b = link.endTransform.position;
                for (int end = 0; end < 2; end++)
                {
                    Vector3 near = end == 0 ? a : b, far = end == 0 ? b : a;
                    if ((near - pos).magnitude > step + LinkReach || (m_Destination - far).magnitude >= left) continue;
                    transform.position = near;
                    m_LinkExit = far;
                    m_Link = new OffMeshLinkData { valid = true, startPos = a, endPos = b, offMeshLink = link };
                    return true;
                }
            }
            return false;
        }

        void ClearPath()
        {
            m_HasPath = m_PathPending = false;
            m_Link = default(OffMeshLinkData);
            velocity = Vector3.zero;
        }

        // As in Unity, a disabled agent leaves the nav mesh and forgets its path.
        void OnDisable() { ClearPath(); }
    }
}
