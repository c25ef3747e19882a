/*
 * Creates the Java com.belranex.unity.mi.Tools object once, in the static constructor, but Exit
 * does not use it. It only logs an error naming the requested method.
 */
using UnityEngine;

namespace com.belranex.mi
{
    public static class Tools
    {
        static AndroidJavaObject plugin;
        static Tools()
        {
            plugin = new AndroidJavaObject("com.belranex.unity.mi.Tools");
        }


        static void call(string method)
        {
            Debug.LogError(string.Format("[Mi] Tools.{0}() is only valid for Mi.", method));
        }


        public static void Exit()
        {
            call("Exit");
        }
    }
}
