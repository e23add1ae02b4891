/*
 * Kinds of SignalR requests, passed to OnPrepareRequestDelegate to tell them apart.
 */
namespace BestHTTP.SignalR
{
    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }
}
