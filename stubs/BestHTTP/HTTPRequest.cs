// Stand-in for BestHTTP's HTTPRequest (real HTTP through HttpClient, callback on the frame loop); own code written from the game's calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace BestHTTP
{
    /// <summary>
    /// Send() starts the request (its URL goes through Servers.HostMap: a mapped host goes to the local server, an
    /// unmapped non-loopback host fails at once). The callback runs on the game's main loop, from
    /// UnityEngine.EngineLoop.OnUpdate, with Response null when the request failed (State Error, Exception set).
    /// </summary>
    public class HTTPRequest
    {
        private static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false });
        private static readonly ConcurrentQueue<(HTTPRequest request, int generation)> s_finished = new ConcurrentQueue<(HTTPRequest, int)>();
        private static int s_generation;

        private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, string> m_headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static HTTPRequest()
        {
            UnityEngine.EngineLoop.OnUpdate += DeliverFinished;
            UnityEngine.EngineLoop.OnReset += () =>
            {
                s_generation++;
                while (s_finished.TryDequeue(out _))
                {
                }
            };
        }

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null)
        {
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public byte[] RawData { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public object Tag { get; set; }

        public bool IsDone
        {
            get { return State >= HTTPRequestStates.Finished; }
        }

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        /// <summary>
        /// Here AddHeader overwrites any value already stored under the name, exactly as SetHeader
        /// does. BestHTTP's AddHeader appends a further value to that header, and only SetHeader
        /// replaces it.
        /// </summary>
        public void AddHeader(string name, string value)
        {
            m_headers[name] = value;
        }

        public void SetHeader(string name, string value)
        {
            m_headers[name] = value;
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            int generation = s_generation;
            Uri target = Servers.HostMap.Rewrite(Uri);
            if (target == null)
            {
                Finish(null, new HttpRequestException("Host not reachable: " + Uri), generation);
                return this;
            }
            _ = Run(target, generation);
            return this;
        }

        /// <summary>
        /// This only marks a request Aborted. An HttpClient call already started keeps running
        /// until it ends or times out, and DeliverFinished then calls the callback with a null
        /// response. BestHTTP's Abort also closes the connection at once.
        /// </summary>
        public void Abort()
        {
            if (!IsDone)
            {
                State = HTTPRequestStates.Aborted;
            }
        }

        private async Task Run(Uri target, int generation)
        {
            System.Threading.Interlocked.Increment(ref UnityEngine.EngineLoop.PendingRequests);
            try
            {
                using HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), target);
                string contentType = null;
                foreach (KeyValuePair<string, string> header in m_headers)
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        contentType = header.Value;
                    }
                    else
                    {
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                if (RawData != null)
                {
                    message.Content = new ByteArrayContent(RawData);
                }
                else if (m_fields.Count > 0)
                {
                    string form = string.Join("&", m_fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
                    message.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(form));
                    contentType = contentType ?? "application/x-www-form-urlencoded";
                }
                if (message.Content != null && contentType != null)
                {
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using var cts = new System.Threading.CancellationTokenSource(Timeout);
                using HttpResponseMessage answer = await s_client.SendAsync(message, cts.Token).ConfigureAwait(false);
                HTTPResponse response = new HTTPResponse
                {
                    StatusCode = (int)answer.StatusCode,
                    Message = answer.ReasonPhrase,
                    Data = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false),
                };
                foreach (var header in answer.Headers.Concat(answer.Content.Headers))
                {
                    response.Headers[header.Key] = header.Value.ToList();
                }
                Finish(response, null, generation);
            }
            catch (Exception e)
            {
                Finish(null, e, generation);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref UnityEngine.EngineLoop.PendingRequests);
            }
        }

        private void Finish(HTTPResponse response, Exception exception, int generation)
        {
            Response = response;
            Exception = exception;
            s_finished.Enqueue((this, generation));
        }

        private static void DeliverFinished()
        {
            int count = s_finished.Count;
            while (count-- > 0 && s_finished.TryDequeue(out var item))
            {
                if (item.generation != s_generation)
                {
                    continue;
                }
                HTTPRequest request = item.request;
                if (request.State == HTTPRequestStates.Aborted)
                {
                    request.Callback?.Invoke(request, null);
                    continue;
                }
                if (request.Exception is OperationCanceledException)
                {
                    request.State = HTTPRequestStates.TimedOut;
                }
                else
                {
                    request.State = request.Response != null ? HTTPRequestStates.Finished : HTTPRequestStates.Error;
                }
                request.Callback?.Invoke(request, request.Response);
            }
        }
    }
}
