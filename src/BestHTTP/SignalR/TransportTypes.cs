namespace BestHTTP.SignalR
{
    /// <summary>
    /// WebSocket is 0, so an unset transport starts with WebSocket and falls back as described
    /// below.
    /// </summary>
    public enum TransportTypes
    {
        /// <summary>
        /// Try to connect with WebSocket first. If it fails fallback to ServerSentEvents (TransportTypes.ServerSentEvents).
        /// </summary>
        WebSocket,

        /// <summary>
        /// Ignore WebSocket and try to connect with Server-Sent Events first. If it fails fallback to LongPoll (TransportTypes.LongPoll).
        /// </summary>
        ServerSentEvents,

        /// <summary>
        /// Use LongPoll from the initiation of the connection.
        /// </summary>
        LongPoll
    }
}
