/*
 * Four states of a future; Pending is the zero default value.
 */
namespace BestHTTP.Futures
{
    public enum FutureState
    {
        Pending,
        Processing,
        Success,
        Error
    }
}
