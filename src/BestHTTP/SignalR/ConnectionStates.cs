namespace BestHTTP.SignalR
{
    /// <summary>
    /// Initial is 0, so default(ConnectionStates) matches the starting state described below.
    /// Values run from 0 to 6 in declared order.
    /// </summary>
    public enum ConnectionStates
    {
        /// <summary>
        /// The connection is created first with this state.
        /// </summary>
        Initial,

        /// <summary>
        /// Waiting for the response of the OnAuthentication event.
        /// </summary>
        Authenticating,

        /// <summary>
        /// Negotiating server side parameters. This is a startup phase.
        /// </summary>
        Negotiating,

        /// <summary>
        /// Connecting to the server with the configured transport type.
        /// </summary>
        Connecting,

        /// <summary>
        /// Connected to the server.
        /// </summary>
        Connected,

        /// <summary>
        /// The connection has been lost is trying to reconnect.
        /// </summary>
        Reconnecting,

        /// <summary>
        /// Connection is closed.
        /// </summary>
        Closed
    }
}
