using System;

namespace BestHTTP.Futures
{
    /// <summary>
    /// FutureCallback receives the whole future, while FutureValueCallback below receives only the
    /// value.
    /// </summary>
    public delegate void FutureCallback<T>(IFuture<T> future);

    /// <summary>
    /// This callback will be called when an error occured during the process of the future.
    /// </summary>
    public delegate void FutureErrorCallback(Exception error);

    public delegate void FutureValueCallback<T>(T value);
}
