namespace BestHTTP.SignalR
{
    /// <summary>
    /// Published message types
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// Response is an empty string
        /// </summary>
        KeepAlive = 0,

        /// <summary>
        /// Response is an object that represents a message
        /// </summary>
        Data = 1,

        /// <summary>
        /// Response is an array of objects that represent a message
        /// </summary>
        Multiple = 2,

        /// <summary>
        /// Response is the result to a server method invocation
        /// </summary>
        Result = 3,

        /// <summary>
        /// Response is a failure to a server method invocation
        /// </summary>
        Failure = 4,

        /// <summary>
        /// Response is a server method call
        /// </summary>
        MethodCall = 5,

        /// <summary>
        /// Values are pinned from 0 to 6. Casting a number outside that range yields an unnamed
        /// MessageTypes value rather than an error.
        /// </summary>
        Progress = 6,
    }
}
