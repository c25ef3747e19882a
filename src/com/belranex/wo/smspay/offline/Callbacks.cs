/*
 * Implements the Java interface com.belranex.unity.wo.smspay.offline.Callbacks as a proxy. Java
 * invokes onPaySuccess, onPayFailed or onPayCancel by name, and each one forwards its arguments to
 * the matching public delegate. A null delegate makes the call a no-op.
 */
using System;
using UnityEngine;

namespace com.belranex.wo.smspay.offline
{
    public class Callbacks : AndroidJavaProxy
    {
        public System.Action<string> OnPaySuccess;
        public System.Action<string, int> OnPayFailed;
        public System.Action<string> OnPayCancel;

        public Callbacks() : base("com.belranex.unity.wo.smspay.offline.Callbacks") { }



        void onPaySuccess(string code)
        {
            if (OnPaySuccess != null)
            {
                OnPaySuccess(code);
            }
        }

        /// <summary>
        /// errorCode arrives as a raw int, and any mapping to message text is left to whoever sets
        /// OnPayFailed.
        /// </summary>
        void onPayFailed(string code, int errorCode)
        {
            if (OnPayFailed != null)
            {
                OnPayFailed(code, errorCode);
            }
        }

        void onPayCancel(string code)
        {
            if (OnPayCancel != null)
            {
                OnPayCancel(code);
            }
        }
    }
}
