/*
 * Keeps one persistent component that carries Java payment results back to C# handlers. Awake
 * keeps the first instance alive across scenes and removes later ones. It then builds a Callbacks
 * proxy whose delegates queue the stored handler through ExecuteOnMainThread, and hands that proxy
 * to the Java PayPlugin. doPay stores the caller's three handlers and asks Java to pay, and the
 * result later arrives through the proxy. Failures pass an empty message string. The public static
 * Pay only logs an error.
 */
using System;
using UnityEngine;

namespace com.belranex.mi
{
    public class PayPlugin : com.belranex.unity.TTMonoBehaviour
    {
        static PayPlugin instance;
        Callbacks callbacks;

        System.Action<string> OnPaySuccessHandler;
        System.Action<string, int, string> OnPayFailedHandler;
        System.Action<string> OnPayCancelHandler;
        AndroidJavaObject plugin;


        void Awake()
        {
            if (!instance)
            {
                instance = this;
                GameObject.DontDestroyOnLoad(this);
            }
            else
            {
                // Destroys only this component, not its GameObject, and returns before any proxy
                // or Java object is created.
                GameObject.Destroy(this);
                return;
            }

            callbacks = new Callbacks();
            callbacks.OnPaySuccess = (code) =>
            {
                // The queued lambda reads the handler field when it runs, not when Java reported
                // the result.
                ExecuteOnMainThread(new System.Action(() =>
                {
                    OnPaySuccessHandler(code);
                }));
            };

            callbacks.OnPayFailed = (code, errorCode) =>
            {
                ExecuteOnMainThread(new System.Action(() =>
                {
                    OnPayFailedHandler(code, errorCode, string.Empty);
                }));
            };

            callbacks.OnPayCancel = (code) =>
            {
                ExecuteOnMainThread(new System.Action(() =>
                {
                    OnPayCancelHandler(code);
                }));
            };

            plugin = new AndroidJavaObject("com.belranex.unity.mi.PayPlugin", callbacks);

        }


        void doPay(string productCode, System.Action<string> OnPaySuccess, System.Action<string, int, string> OnPayFailed, System.Action<string> OnPayCancel)
        {
            // Each call overwrites the handlers, so a result that arrives after a later doPay goes
            // to the newer handlers.
            OnPaySuccessHandler = OnPaySuccess;
            OnPayFailedHandler = OnPayFailed;
            OnPayCancelHandler = OnPayCancel;
            plugin.Call("pay", productCode);
        }

        public static void Pay(string productCode, System.Action<string> OnPaySuccess, System.Action<string, int, string> OnPayFailed, System.Action<string> OnPayCancel)
        {
            Debug.LogError("[Mi] PayPlugin.Pay() is only valid for Mi");
        }
    }
}
