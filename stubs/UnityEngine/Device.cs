// Stand-in for the Unity engine: Handheld (the activity indicator is kept as state) and Gizmos (nothing is drawn).
namespace UnityEngine
{
    public static class Handheld
    {
        /// <summary>Whether the activity indicator shows; the stand-in's state, read by tests.</summary>
        public static bool activityIndicatorShown { get; private set; }

        public static void StartActivityIndicator() { activityIndicatorShown = true; }
        public static void StopActivityIndicator() { activityIndicatorShown = false; }

        static Handheld() { Engine.s_resetters.Add(StopActivityIndicator); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
