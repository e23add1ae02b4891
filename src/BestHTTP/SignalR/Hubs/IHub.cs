using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// All of the Hub subscription should implement this interface to participate in the message passings.
    /// </summary>
    public interface IHub
    {
        /// <summary>
        /// The connection is settable, so it can be assigned after the hub is constructed.
        /// </summary>
        Connection Connection { get; set; }

        /// <summary>
        /// This function will be called when the server sends a message to this Hub implementation.
        /// </summary>
        void OnMethod(MethodCallMessage msg);

        /// <summary>
        /// Called by the connection when a message has been received from the server. It give the Hub implementation an opportunity to intercept and process the messages.
        /// </summary>
        void OnMessage(IServerMessage msg);

        /// <summary>
        /// Call a server-side method with the given name and paramaters.
        /// </summary>
        bool Call(ClientMessage msg);

        /// <summary>
        /// Ids are ulong, so they are never negative.
        /// </summary>
        bool HasSentMessageId(ulong id);

        /// <summary>
        /// Close takes no arguments and returns nothing, so callers get no result from it.
        /// </summary>
        void Close();
    }
}
