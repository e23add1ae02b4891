// Stand-in for BestHTTP's IFuture<T> (named by the fragments' delegates only); own code.
namespace BestHTTP.Futures
{
    public interface IFuture<T>
    {
        FutureState state { get; }
        T value { get; }
    }
}
