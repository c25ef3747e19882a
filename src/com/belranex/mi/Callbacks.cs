/*
 * Implements the Java interface com.belranex.unity.mi.Callbacks as a proxy, so Java code can
 * report payment outcomes to C#. Each of onPaySuccess, onPayFailed and onPayCancel forwards its
 * arguments to the matching public delegate, and does nothing when that delegate is null.
 */
using System;
using UnityEngine;

namespace com.belranex.mi
{
    public class Callbacks : AndroidJavaProxy
    {
        public System.Action<string> OnPaySuccess;
        public System.Action<string, int> OnPayFailed;
        public System.Action<string> OnPayCancel;

        public Callbacks() : base("com.belranex.unity.mi.Callbacks") { }



        /// <summary>
        /// Java calls these by name through the proxy, so they can stay private but must keep these
        /// exact names and parameter types.
        /// </summary>
        void onPaySuccess(string code)
        {
            if (OnPaySuccess != null)
            {
                OnPaySuccess(code);
            }
        }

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
