// Stand-in for the Unity engine: Input (keys pressed through the frame driver).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        internal static readonly List<KeyValuePair<int, KeyCode>> s_taps = new List<KeyValuePair<int, KeyCode>>();

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

        /// <summary>A tap presses the key in the next frame and releases it in the frame after.</summary>
        internal static void Tap(KeyCode key) { s_taps.Add(new KeyValuePair<int, KeyCode>(Time.frameCount + 1, key)); }

        internal static void BeginFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (var t in s_taps.ToArray())
            {
                if (t.Key == Time.frameCount)
                {
                    s_held.Add(t.Value);
                    s_down.Add(t.Value);
                }
                else if (t.Key + 1 == Time.frameCount)
                {
                    s_held.Remove(t.Value);
                    s_up.Add(t.Value);
                    s_taps.Remove(t);
                }
            }
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
            s_taps.Clear();
        }
    }
}
