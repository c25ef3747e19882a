// Stand-in for the Batch SDK: the Unlock module, a redeem-code service that knows no code and no offer until a test adds them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Batch
{
    public delegate void RedeemCodeSuccessHandler(string code, Offer offer);
    public delegate void RedeemCodeFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
    public delegate void RestoreSuccessHandler(List<Feature> features);
    public delegate void RestoreFailedHandler(FailReason reason);

    public enum FailReason { NotStarted, InvalidCode }

    public enum CodeErrorType { NotFound, AlreadyConsumed }

    public class CodeErrorInfo
    {
        internal CodeErrorInfo(CodeErrorType type) { Type = type; }

        public CodeErrorType Type { get; private set; }
    }

    public class Feature
    {
        public string Reference { get; set; }
    }

    public class Resource
    {
        public string Reference { get; set; }
        public int Quantity { get; set; }
    }

    public class Offer
    {
        public string Reference { get; set; }
        public List<Feature> Features { get; set; } = new List<Feature>();
        public List<Resource> Resources { get; set; } = new List<Resource>();
        public Dictionary<string, string> AdditionalParameters { get; set; } = new Dictionary<string, string>();
    }

    public class UnlockModule
    {
        // The service's side, shared by every plugin: the codes it knows, the codes used, and what each install (its data folder) has redeemed.
        static readonly Dictionary<string, Offer> s_codes = new Dictionary<string, Offer>();
        static readonly HashSet<string> s_consumed = new HashSet<string>();
        static readonly Dictionary<string, List<Offer>> s_redeemed = new Dictionary<string, List<Offer>>();
        static readonly List<Offer> s_automatic = new List<Offer>();

        internal bool m_started;
        List<Action> m_pending = new List<Action>();

        public event Action<Offer> RedeemAutomaticOffer;
#pragma warning disable CS0067 // the app is never opened from a code's URL here
        public event Action<string> RedeemURLCodeFound;
        public event RedeemCodeSuccessHandler RedeemURLSuccess;
        public event RedeemCodeFailedHandler RedeemURLFailed;
#pragma warning restore CS0067
        public event RedeemCodeSuccessHandler RedeemCodeSuccess;
        public event RedeemCodeFailedHandler RedeemCodeFailed;
        public event RestoreSuccessHandler RestoreSuccess;
        public event RestoreFailedHandler RestoreFailed;

        static UnlockModule()
        {
            Engine.s_resetters.Add(() =>
            {
                s_codes.Clear();
                s_consumed.Clear();
                s_automatic.Clear();
            });
        }

        /// <summary>Test call: a code the service knows and the offer it redeems, once.</summary>
        public static void AddCode(string code, Offer offer) { s_codes[code] = offer; }


        public void RedeemCode(string code)
        {
            m_pending.Add(() =>
            {
                Offer offer;
                if (!m_started) Failed(code, FailReason.NotStarted, null);
                else if (code == null || !s_codes.TryGetValue(code, out offer)) Failed(code, FailReason.InvalidCode, new CodeErrorInfo(CodeErrorType.NotFound));
                else if (!s_consumed.Add(code)) Failed(code, FailReason.InvalidCode, new CodeErrorInfo(CodeErrorType.AlreadyConsumed));
                else
                {
                    Redeemed().Add(offer);
                    if (RedeemCodeSuccess != null) RedeemCodeSuccess(code, offer);
                }
            });
        }

        /// <summary>Answers with the features of every offer the user has redeemed.</summary>
        public void Restore()
        {
            m_pending.Add(() =>
            {
                if (!m_started)
                {
                    if (RestoreFailed != null) RestoreFailed(FailReason.NotStarted);
                }
                else if (RestoreSuccess != null) RestoreSuccess(Redeemed().SelectMany(o => o.Features).ToList());
            });
        }

        static List<Offer> Redeemed()
        {
            List<Offer> redeemed;
            if (!s_redeemed.TryGetValue(Application.persistentDataPath, out redeemed)) s_redeemed[Application.persistentDataPath] = redeemed = new List<Offer>();
            return redeemed;
        }

        void Failed(string code, FailReason reason, CodeErrorInfo infos)
        {
            if (RedeemCodeFailed != null) RedeemCodeFailed(code, reason, infos);
        }

        internal void Deliver()
        {
            if (m_started)
                foreach (var offer in s_automatic.ToList())
                {
                    s_automatic.Remove(offer);
                    Redeemed().Add(offer);
                    if (RedeemAutomaticOffer != null) RedeemAutomaticOffer(offer);
                }
            var due = m_pending;
            m_pending = new List<Action>();
            foreach (var answer in due) answer();
        }
    }
}
