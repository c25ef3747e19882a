/*
 * Static helper that creates a Java Tools object on first use; its Exit method only logs an error
 * saying it applies to OPPO.
 */
using UnityEngine;

namespace com.belranex.oppo
{
    public static class Tools
    {
        private static AndroidJavaObject plugin;
        static Tools()
        {
            plugin = new AndroidJavaObject("com.belranex.unity.oppo.Tools");
        }
        private static void call(string method)
        {
            Debug.LogError(string.Format("[OPPO] Tools.{0}() is only valid for OPPO.", method));
        }
        public static void Exit()
        {
            call("Exit");
        }
    }
}
