// Stand-in for Unity Standard Assets' CrossPlatformInput: virtual buttons named by the code, which keep when they were released.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        class VirtualButton
        {
            public int UpFrame = -1;
        }

        static readonly Dictionary<string, VirtualButton> s_buttons = new Dictionary<string, VirtualButton>();

        static CrossPlatformInputManager() { Engine.s_resetters.Add(s_buttons.Clear); }

        static VirtualButton Button(string name)
        {
            VirtualButton b;
            if (!s_buttons.TryGetValue(name, out b)) s_buttons[name] = b = new VirtualButton();
            return b;
        }

        public static void SetButtonUp(string name)
        {
            var b = Button(name);
            b.UpFrame = Time.frameCount;
        }

        public static bool GetButtonUp(string name) { return Button(name).UpFrame == Time.frameCount - 1; }
    }
}
