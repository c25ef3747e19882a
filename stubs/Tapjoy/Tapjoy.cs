// Stand-in for the Tapjoy SDK (TapjoyUnity): an offer and video service with no content and no currency until a test adds them; its answers arrive in the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        /// <summary>
        /// The name is fixed in this stub; the SDK reports the currency name the app has on the
        /// service.
        /// </summary>
        const string CurrencyName = "Coins";

        static bool s_connected;
        static int s_balance;
        static int s_earned;
        static List<Action> s_pending = new List<Action>();

        public static event Action OnConnectSuccess;
#pragma warning disable CS0067 // what the stand-in never does: fail to connect or to play a video, or answer the old offers call
        public static event Action OnConnectFailure;
        public static event Action<string> OnVideoError;
        public static event Action OnOffersResponse;
        public static event Action<string> OnOffersResponseFailure;
#pragma warning restore CS0067
        public static event Action OnVideoStart;
        public static event Action OnVideoComplete;
        public static event Action<int> OnViewWillOpen;
        public static event Action<int> OnViewDidOpen;
        public static event Action<int> OnViewWillClose;
        public static event Action<int> OnViewDidClose;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;
        public static event Action<string, int> OnEarnedCurrency;

        static Tapjoy()
        {
            Engine.s_tickers.Add(Tick);
            Engine.s_resetters.Add(() =>
            {
                s_connected = false;
                s_balance = s_earned = 0;
                s_pending.Clear();
                OnConnectSuccess = OnConnectFailure = OnOffersResponse = OnVideoStart = OnVideoComplete = null;
                OnVideoError = OnOffersResponseFailure = OnSpendCurrencyResponseFailure = null;
                OnViewWillOpen = OnViewDidOpen = OnViewWillClose = OnViewDidClose = null;
                OnGetCurrencyBalanceResponse = OnSpendCurrencyResponse = OnEarnedCurrency = null;
                TJPlacement.Reset();
            });
        }

        public static bool IsConnected { get { return s_connected; } }

        public static void GetCurrencyBalance()
        {
            if (!s_connected) return;
            Post(() =>
            {
                if (s_earned > 0 && OnEarnedCurrency != null) OnEarnedCurrency(CurrencyName, s_earned);
                s_earned = 0;
                if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse(CurrencyName, s_balance);
            });
        }

        public static void SpendCurrency(int amount)
        {
            Post(() =>
            {
                if (!s_connected || amount > s_balance)
                {
                    if (OnSpendCurrencyResponseFailure != null) OnSpendCurrencyResponseFailure(s_connected ? "Balance too low" : "Not connected");
                    return;
                }
                s_balance -= amount;
                if (OnSpendCurrencyResponse != null) OnSpendCurrencyResponse(CurrencyName, s_balance);
            });
        }

        /// <summary>Test call: currency the user earned outside the game, paid out at the next balance request.</summary>
        public static void AddCurrency(int amount)
        {
            s_balance += amount;
            s_earned += amount;
        }

        internal static void Post(Action answer) { s_pending.Add(answer); }

        // The plug-in connects by itself at start: here in the first frame in which something listens for the result.
        static void Tick()
        {
            if (!s_connected && OnConnectSuccess != null) Post(() => { s_connected = true; OnConnectSuccess(); });
            var due = s_pending;
            s_pending = new List<Action>();
            foreach (var answer in due) answer();
        }

        internal static void OpenView(bool video)
        {
            // Every view here reports type 0, whatever the content, where the SDK passes the type
            // of view that opens or closes.
            if (OnViewWillOpen != null) OnViewWillOpen(0);
            if (OnViewDidOpen != null) OnViewDidOpen(0);
            if (video && OnVideoStart != null) OnVideoStart();
        }

        // The user closes the content, a video watched to its end or not; a done offer's currency goes to the balance.
        internal static void CloseView(bool videoCompleted, int currency)
        {
            if (videoCompleted && OnVideoComplete != null) OnVideoComplete();
            s_balance += currency;
            s_earned += currency;
            if (OnViewWillClose != null) OnViewWillClose(0);
            if (OnViewDidClose != null) OnViewDidClose(0);
        }
    }
}
