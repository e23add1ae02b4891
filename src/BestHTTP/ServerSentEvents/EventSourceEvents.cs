/*
 * Callback signatures for an EventSource: each receives the source, and some also get a message,
 * error text, or the old and new States.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnGeneralEventDelegate(EventSource eventSource);

    public delegate void OnMessageDelegate(EventSource eventSource, Message message);

    public delegate void OnErrorDelegate(EventSource eventSource, string error);

    /// <summary>
    /// The only delegate here that returns a value, a bool from the handler.
    /// </summary>
    public delegate bool OnRetryDelegate(EventSource eventSource);

    public delegate void OnEventDelegate(EventSource eventSource, Message message);

    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
}
