// Stand-in for the Unity engine: WWW, a real HTTP request (GET without a body, POST with one).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static int s_pending;
        volatile bool m_done;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var h in headers)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            Interlocked.Increment(ref s_pending);
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                var response = await s_client.SendAsync(request);
                bytes = await response.Content.ReadAsByteArrayAsync();
                responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(",", h.Value));
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                bytes = new byte[0];
                error = e.Message;
            }
            Interlocked.Decrement(ref s_pending);
            m_done = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return m_done; } }
        /// <summary>
        /// Progress jumps from 0 straight to 1 when the request ends, while Unity's WWW reports
        /// fractions as data arrives.
        /// </summary>
        public float progress { get { return m_done ? 1f : 0f; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return m_done && bytes != null ? System.Text.Encoding.UTF8.GetString(bytes) : string.Empty; } }
        public Dictionary<string, string> responseHeaders { get; private set; }
        public override bool keepWaiting { get { return !m_done; } }

        /// <summary>
        /// Dispose does nothing here, whereas Unity's WWW aborts a download still running and frees
        /// it.
        /// </summary>
        public void Dispose() { }
    }
}
