// Stand-in for the Tapjoy SDK (TapjoyUnity): a placement, which finds content only where a test added some.
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
    public class TJPlacement
    {
        internal class Content
        {
            public bool Video;
            public bool ClosedEarly;
            public int Currency;
        }

        internal static readonly Dictionary<string, List<Content>> s_content = new Dictionary<string, List<Content>>();

        readonly string m_name;
        Content m_ready;

        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;
#pragma warning disable CS0067 // the stand-in's content asks for no purchase and no reward
        public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
        public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;
#pragma warning restore CS0067

        TJPlacement(string name) { m_name = name; }

        internal static void Reset()
        {
            s_content.Clear();
            OnRequestSuccess = OnContentReady = OnContentShow = OnContentDismiss = null;
            OnRequestFailure = null;
        }

        public static TJPlacement CreatePlacement(string name) { return new TJPlacement(name); }

        /// <summary>Test call: one piece of content for the placement of that name (a video, or an offer that pays currency when done),
        /// which the user may close before its end.</summary>
        public static void AddContent(string placementName, bool video, int currency, bool closedEarly = false)
        {
            List<Content> list;
            if (!s_content.TryGetValue(placementName, out list)) s_content[placementName] = list = new List<Content>();
            list.Add(new Content { Video = video, Currency = currency, ClosedEarly = closedEarly });
        }

        public string GetName() { return m_name; }

        public bool IsContentAvailable() { return m_ready != null; }

        public void RequestContent()
        {
            Tapjoy.Post(() =>
            {
                List<Content> list;
                if (!Tapjoy.IsConnected)
                {
                    Raise(OnRequestFailure, "Not connected");
                    return;
                }
                if (m_ready == null && s_content.TryGetValue(m_name, out list) && list.Count > 0)
                {
                    m_ready = list[0];
                    list.RemoveAt(0);
                }
                // As in the SDK, a request that reaches the service succeeds, with content or without.
                Raise(OnRequestSuccess);
                if (m_ready != null) Raise(OnContentReady);
            });
        }

        public void ShowContent()
        {
            if (m_ready == null) return;
            var content = m_ready;
            m_ready = null;
            Tapjoy.OpenView(content.Video);
            Raise(OnContentShow);
            // Unlike the SDK, where the user closes the content, here it closes by itself in the
            // next frame; content closed early pays nothing and counts no finished video.
            Tapjoy.Post(() =>
            {
                Tapjoy.CloseView(content.Video && !content.ClosedEarly, content.ClosedEarly ? 0 : content.Currency);
                Raise(OnContentDismiss);
            });
        }

        void Raise(Action<TJPlacement, string> e, string error) { if (e != null) e(this, error); }

        void Raise(Action<TJPlacement> e) { if (e != null) e(this); }
    }

    public class TJActionRequest
    {
        internal bool m_completed;

        public void Completed() { m_completed = true; }
    }
}
