// Stand-in for the Unity engine: physics is not simulated; rays and lines hit the box colliders of active objects in their layer mask.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the project's own take the free layers from 8 on, in order of first use.
        static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            int i = s_names.IndexOf(layerName);
            if (i >= 0 || string.IsNullOrEmpty(layerName)) return i;
            if (s_names.Count == 32) return -1;
            s_names.Add(layerName);
            return s_names.Count - 1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        /// <summary>The nearest enabled box collider of an active object in the mask that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            foreach (BoxCollider box in Engine.FindObjects(typeof(BoxCollider), false).Where(c => ((Collider)c).enabled && (layerMask & (1 << ((Collider)c).gameObject.layer)) != 0))
            {
                float d;
                if (Enter(box, origin, dir, out d) && d <= maxDistance && (hitInfo.collider == null || d < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + dir * d, distance = d, collider = box };
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
        }

        // The distance at which the ray enters the box (the slab test in the box's own space); 0 from inside.
        static bool Enter(BoxCollider box, Vector3 origin, Vector3 dir, out float distance)
        {
            var t = box.transform;
            Vector3 o = t.InverseTransformPoint(origin) - box.center, d = t.InverseTransformVector(dir);
            float near = 0f, far = float.MaxValue;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(box.size[i]) / 2f;
                if (Mathf.Abs(d[i]) < 1E-8f)
                {
                    if (Mathf.Abs(o[i]) > half) return false;
                    continue;
                }
                float a = (-half - o[i]) / d[i], b = (half - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(a, b));
                far = Mathf.Min(far, Mathf.Max(a, b));
                if (near > far) return false;
            }
            // In the box's space the ray keeps its parameter: the world distance along the unit direction.
            distance = near;
            return true;
        }
    }
}
