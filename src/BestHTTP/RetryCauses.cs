/*
 * Internal enum naming why a request is retried; None is the zero default.
 */
namespace BestHTTP
{
    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
