// Stand-in for Unity Standard Assets' CrossPlatformInput: virtual buttons named by the code, which keep their state.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        class VirtualButton
        {
            public bool Held;
            public int DownFrame = -1, UpFrame = -1;
        }

        static readonly Dictionary<string, VirtualButton> s_buttons = new Dictionary<string, VirtualButton>();

        static CrossPlatformInputManager() { Engine.s_resetters.Add(s_buttons.Clear); }

        static VirtualButton Button(string name)
        {
            VirtualButton b;
            if (!s_buttons.TryGetValue(name, out b)) s_buttons[name] = b = new VirtualButton();
            return b;
        }

        // A press or release shows in GetButtonDown/GetButtonUp during the frame after the one it happened in.
        public static void SetButtonDown(string name)
        {
            var b = Button(name);
            if (b.Held) return;
            b.Held = true;
            b.DownFrame = Time.frameCount;
        }

        public static void SetButtonUp(string name)
        {
            var b = Button(name);
            b.Held = false;
            b.UpFrame = Time.frameCount;
        }

        public static bool GetButton(string name) { return Button(name).Held; }
        public static bool GetButtonDown(string name) { return Button(name).DownFrame == Time.frameCount - 1; }
        public static bool GetButtonUp(string name) { return Button(name).UpFrame == Time.frameCount - 1; }
    }
}
