// Stand-in for BestHTTP's Server-Sent Events types named by the fragments (EventSource, Message): names only, inert; own code.
namespace BestHTTP.ServerSentEvents
{
    /// <summary>Nothing in the game drives Server-Sent Events; the fragments' delegates only name it.</summary>
    public class EventSource
    {
    }

    public sealed class Message
    {
    }
}
