/*
 * Keeps one persistent component that routes payment results from the Java offline SMS PayPlugin
 * to C# handlers. Awake keeps the first instance across scenes and removes later ones. It then
 * wires a smspay.offline.Callbacks proxy whose delegates queue the stored handlers through
 * ExecuteOnMainThread, and passes the proxy to the Java plugin. doPay stores the three handlers
 * and asks Java to pay. When isTest is set, it reports success at once instead. The public static
 * Pay only logs an error.
 */
using System;
using UnityEngine;

namespace com.belranex.wo
{
    public class PayPlugin : com.belranex.unity.TTMonoBehaviour
    {
        public bool isTest;
        static PayPlugin instance;
        smspay.offline.Callbacks callbacks;

        System.Action<string> OnPaySuccessHandler;
        System.Action<string, int, string> OnPayFailedHandler;
        System.Action<string> OnPayCancelHandler;
        AndroidJavaObject plugin;

        static string _tag = "WOSMSPayOffline";


        void Awake()
        {
            if (!instance)
            {
                instance = this;
                GameObject.DontDestroyOnLoad(this);
            }
            else
            {
                // Only this component is destroyed, and returning here leaves the surviving
                // instance's proxy and plugin untouched.
                GameObject.Destroy(this);
                return;
            }

            callbacks = new com.belranex.wo.smspay.offline.Callbacks();
            callbacks.OnPaySuccess = (code) =>
            {
                ExecuteOnMainThread(new System.Action(() =>
                {
                    OnPaySuccessHandler(code);
                }));
            };

            callbacks.OnPayFailed = (code, errorCode) =>
            {
                ExecuteOnMainThread(new System.Action(() =>
                {
                    // The failure message is looked up from the numeric error code with
                    // ErrMsg.Get, rather than being supplied by Java.
                    OnPayFailedHandler(code, errorCode, com.belranex.wo.smspay.ErrMsg.Get(errorCode));
                }));
            };

            callbacks.OnPayCancel = (code) =>
            {
                ExecuteOnMainThread(new System.Action(() =>
                {
                    OnPayCancelHandler(code);
                }));
            };

            plugin = new AndroidJavaObject("com.belranex.unity.wo.smspay.offline.PayPlugin", callbacks);

        }


        void doPay(string payCode, System.Action<string> OnPaySuccess, System.Action<string, int, string> OnPayFailed, System.Action<string> OnPayCancel)
        {
            OnPaySuccessHandler = OnPaySuccess;
            OnPayFailedHandler = OnPayFailed;
            OnPayCancelHandler = OnPayCancel;
            // In test mode the success handler runs immediately on the calling thread, not through
            // ExecuteOnMainThread, and the Java plugin is never called.
            if (isTest)
            {
                OnPaySuccessHandler(payCode);
                return;

            }
            plugin.Call("pay", payCode);
        }

        public static void Pay(string payCode, System.Action<string> OnPaySuccess, System.Action<string, int, string> OnPayFailed, System.Action<string> OnPayCancel)
        {
            Debug.LogError(string.Format("[{0}] PayPlugin.Pay() is only valid for ChinaUnicom", _tag));
        }
    }
}
