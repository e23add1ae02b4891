// Stand-in for BestHTTP's SignalR types named by the fragments (Connection, Hub, messages, auth provider): names only, inert; own code.
namespace BestHTTP.SignalR
{
    /// <summary>Nothing in the game drives SignalR; the fragments' delegates only name it.</summary>
    public class Connection
    {
    }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub
    {
    }
}

namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage
    {
    }

    public sealed class MethodCallMessage : IServerMessage
    {
    }

    public struct ClientMessage
    {
    }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider
    {
    }
}
