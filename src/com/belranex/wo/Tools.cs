/*
 * Creates the Java com.belranex.unity.wo.Tools object once, when the class is first used.
 * MoreGames and Exit never call it. Each one only logs an error through call, naming itself and
 * using the "WOTools" tag.
 */
using UnityEngine;

namespace com.belranex.wo
{
    public static class Tools
    {
        static string _tag = "WOTools";
        static AndroidJavaObject plugin;
        static Tools()
        {
            plugin = new AndroidJavaObject("com.belranex.unity.wo.Tools");
        }

        static void call(string method)
        {
            Debug.LogError(string.Format("[{0}] Tools.{1}() is only valid for ChinaUnicom.", _tag, method));
        }

        public static void MoreGames()
        {
            call("MoreGames");
        }

        public static void Exit()
        {
            call("Exit");
        }
    }
}
