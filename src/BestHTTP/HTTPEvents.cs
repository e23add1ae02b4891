using System.Collections.Generic;

namespace BestHTTP
{
    /// <summary>
    /// Supported communication protocols
    /// </summary>
    public enum SupportedProtocols
    {
        /// <summary>
        /// Unknown protocol
        /// </summary>
        Unknown,

        /// <summary>
        /// Standard HTTP(80) and HTTPS(443) communication
        /// </summary>
        HTTP,

        /// <summary>
        /// Full duplex, bi-directional WebSocket communication  https://tools.ietf.org/html/rfc6455 (Protocol, URI Scheme, https://tools.ietf.org/html/rfc6456)
        /// </summary>
        WebSocket,

        /// <summary>
        /// One directional Server-Sent Events communication https://www.w3.org/TR/eventsource/
        /// </summary>
        ServerSentEvents,
    }

    /// <summary>
    /// This is internal, so only code in this assembly can handle recycled connections.
    /// </summary>
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
    
    /// <summary>
    /// With several handlers attached, invoking the delegate yields only the last handler's bool.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, System.Uri redirectUri);
    
    /// <summary>
    /// Counts are long, so sizes above 2 GB are reported without overflow.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    /// <summary>
    /// One header name can carry several values, hence the list.
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// Counts are long, like the download counts above.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
}
