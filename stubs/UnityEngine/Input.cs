// Stand-in for the Unity engine: Input (keys pressed through the frame driver).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<int, KeyCode>> s_releases = new List<KeyValuePair<int, KeyCode>>();

        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

        /// <summary>A tap presses the key in the next frame and releases it in the frame after.</summary>
        internal static void Tap(KeyCode key) { s_releases.Add(new KeyValuePair<int, KeyCode>(Time.frameCount + 2, key)); }

        internal static void BeginFrame()
        {
            s_up.Clear();
            foreach (var release in s_releases.ToArray())
            {
                if (release.Key != Time.frameCount) continue;
                s_up.Add(release.Value);
                s_releases.Remove(release);
            }
        }

        internal static void Reset()
        {
            s_up.Clear();
            s_releases.Clear();
        }
    }
}
