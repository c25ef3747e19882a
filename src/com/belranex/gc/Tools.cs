/*
 * Asks a Java billing object to run its exit flow on the Android UI thread, and first creates a
 * CMGC_Exit GameObject so the result can come back to GameExitCallback by object and method name.
 * The Java object is created once, in the static constructor, when the class is first used.
 */
using UnityEngine;

namespace com.belranex.gc
{
    public static class Tools
    {
        static string _tag = "GCTools";

        static AndroidJavaObject plugin;
        static Tools()
        {
            plugin = new AndroidJavaObject("cn.cmgame.billing.api.GamePayUnity");
        }


        public static void Exit()
        {
            // The GameObject name must match the "CMGC_Exit" string passed to exit, because the
            // reply is addressed by that name.
            GameObject gameObject = new GameObject("CMGC_Exit");
            gameObject.AddComponent<CMGC_Exit>();

            AndroidJavaClass jcunityplayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject curActivity = jcunityplayer.GetStatic<AndroidJavaObject>("currentActivity");

            curActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                plugin.CallStatic("exit", curActivity, "CMGC_Exit", "GameExitCallback");
            }));
        }
    }
}
