/*
 * Lifecycle states of an event source; Initial is the zero default value.
 */
namespace BestHTTP.ServerSentEvents
{
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }
}
