// Stand-in for the Unity engine: NavMesh (area names; Unity's built-in areas, then project areas in order of first use).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class NavMesh
    {
        static readonly List<string> s_areas = new List<string> { "Walkable", "Not Walkable", "Jump" };

        public static int GetAreaFromName(string areaName)
        {
            int i = s_areas.IndexOf(areaName);
            if (i >= 0) return i;
            s_areas.Add(areaName);
            return s_areas.Count - 1;
        }
    }
}
