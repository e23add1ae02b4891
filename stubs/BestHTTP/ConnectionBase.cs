// Stand-in for BestHTTP's ConnectionBase (named by the fragments' delegates only; inert); own code.
namespace BestHTTP
{
    public abstract class ConnectionBase
    {
    }
}
