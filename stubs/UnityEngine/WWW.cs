// Stand-in for UnityEngine.WWW: a real HTTP request (HttpClient; hosts mapped by Servers.HostMap); a coroutine waits until it is done; own code written from the game's calls.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Starts the request when it is constructed; a coroutine waits until its task completes.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private sealed class Result
        {
            public byte[] Bytes = new byte[0];
            public string Error;
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        /// <summary>
        /// Requests fail after 30 seconds here, while Unity's WWW has no timeout.
        /// </summary>
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task<Result> m_Task;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Task = Send(url, postData, headers);
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return m_Task.IsCompleted; }
        }

        public float progress
        {
            // Jumps straight from 0 to 1, where Unity reports partial progress.
            get { return isDone ? 1f : 0f; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string error
        {
            get { return isDone ? m_Task.Result.Error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? m_Task.Result.Bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return isDone ? m_Task.Result.Headers : new Dictionary<string, string>(); }
        }

        /// <summary>
        /// Empty, so a request that is still running carries on; Unity's Dispose aborts it.
        /// </summary>
        public void Dispose()
        {
        }

        private static async Task<Result> Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Result r = new Result();
            string target = Servers.HostMap.Rewrite(url);
            if (target == null)
            {
                r.Error = "Cannot resolve destination host";
                return r;
            }
            System.Threading.Interlocked.Increment(ref EngineLoop.PendingRequests);
            try
            {
                using (HttpRequestMessage msg = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target))
                {
                    if (postData != null)
                    {
                        msg.Content = new ByteArrayContent(postData);
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                            {
                                msg.Content.Headers.Remove(h.Key);
                                msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        }
                    }
                    using (HttpResponseMessage resp = await s_Client.SendAsync(msg).ConfigureAwait(false))
                    {
                        r.Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        r.Headers["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        // Content headers such as Content-Type are held in resp.Content.Headers
                        // and are not copied here, though Unity's responseHeaders include them.
                        foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers)
                        {
                            r.Headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        }
                        if (!resp.IsSuccessStatusCode)
                        {
                            r.Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                r.Error = e.Message;
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref EngineLoop.PendingRequests);
            }
            return r;
        }
    }
}
