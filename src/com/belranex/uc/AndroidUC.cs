/*
 * Connects Unity code to a Java pay plugin and a Java tools object. Callbacks is the proxy that
 * the Java side calls back into. PayPlugin is a single persistent instance: in Awake it builds
 * that proxy and passes it, with the app ID and key from TTSettings, to the Java constructor. It
 * then sends each payment result through ExecuteOnMainThread to the handlers saved by the latest
 * doPay call. The public static Pay and Tools.Exit only log an error saying they apply to UC.
 */
using System;
using com.belranex.unity;
using UnityEngine;

namespace com.belranex.uc
{
    /// <summary>
    /// Java calls these private methods by name through the proxy, and a result whose action is
    /// unset is ignored.
    /// </summary>
    public class Callbacks : AndroidJavaProxy
    {
        public Action<string> OnPaySuccess;
        public Action<string, int> OnPayFailed;
        public Action<string> OnPayCancel;
        public Callbacks() : base("com.belranex.unity.uc.Callbacks")
        {

        }
        private void onPaySuccess(string code)
        {
            if (OnPaySuccess != null)
            {
                OnPaySuccess(code);
            }
        }
        private void onPayFailed(string code, int errorCode)
        {
            if (OnPayFailed != null)
            {
                OnPayFailed(code, errorCode);
            }
        }
        private void onPayCancel(string code)
        {
            if (OnPayCancel != null)
            {
                OnPayCancel(code);
            }
        }
    }
    public class PayPlugin : TTMonoBehaviour
    {
        private static PayPlugin instance;
        private Callbacks callbacks;
        private Action<string> OnPaySuccessHandler;
        /// <summary>
        /// When a failure comes from the Java side, this handler gets an empty string as its third
        /// argument.
        /// </summary>
        private Action<string, int, string> OnPayFailedHandler;
        private Action<string> OnPayCancelHandler;

        private AndroidJavaObject plugin;

        private void Awake()
        {
            // Only the first instance is kept across scene loads; a later instance destroys its
            // component and returns before it can create a second Java plugin.
            if (!instance)
            {
                instance = this;
                DontDestroyOnLoad(this);
            }
            else
            {
                Destroy(this);
                return;
            }

            callbacks = new Callbacks()
            {
                OnPaySuccess = (string code) =>
                {
                    ExecuteOnMainThread(() =>
                    {
                        OnPaySuccessHandler(code);
                    });
                },
                OnPayFailed = (string code, int errorCode) =>
                {
                    ExecuteOnMainThread(() =>
                    {
                        OnPayFailedHandler(code, errorCode, string.Empty);
                    });
                },
                OnPayCancel = (string code) =>
                {
                    ExecuteOnMainThread(() =>
                    {
                        OnPayCancelHandler(code);
                    });
                }
            };
            TTSettings ttSettings = AssetUtility.Load<TTSettings>("Assets/Resources/TTSettings.asset");
            plugin = new AndroidJavaObject("com.belranex.unity.uc.PayPlugin", new object[] { callbacks, ttSettings.MMAppID, ttSettings.MMAppKey });
        }

        /// <summary>
        /// Each call replaces all three stored handlers, so only the most recent request's handlers
        /// receive results.
        /// </summary>
        private void doPay(string id, string price, string name, string appName, Action<string> OnPaySuccess, Action<string, int, string> OnPayFailed, Action<string> OnPayCancel)
        {
            OnPaySuccessHandler = OnPaySuccess;
            OnPayFailedHandler = OnPayFailed;
            OnPayCancelHandler = OnPayCancel;
            plugin.Call("pay", id, price, name, appName);
        }

        public static void Pay(string id, string price, string name, string appName, Action<string> OnPaySuccess, Action<string, int, string> OnPayFailed, Action<string> OnPayCancel)
        {
            Debug.LogError(string.Format("[UC] PayPlugin.Pay() is only valid for UC"));
        }
    }

    public static class Tools
    {
        private static AndroidJavaObject plugin;
        /// <summary>
        /// The Java object is created when the class is first accessed, even though Exit only logs.
        /// </summary>
        static Tools()
        {
            plugin = new AndroidJavaObject("com.belranex.unity.uc.Tools");
        }
        private static void call(string method)
        {
            Debug.LogError(string.Format("[UC] Tools.{0}() is only valid for UC.", method));
        }
        public static void Exit()
        {
            call("Exit");
        }
    }
}
