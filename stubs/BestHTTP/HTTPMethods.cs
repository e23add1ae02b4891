// Stand-in for BestHTTP's HTTPMethods and HTTPRequestStates enums; own code written from the game's calls.
namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch,
        Merge,
        Options
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }
}
