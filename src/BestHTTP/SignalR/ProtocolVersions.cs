namespace BestHTTP.SignalR
{
    /// <summary>
    /// The backing type is byte, and Protocol_2_0 is 0, so it is the default version.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        /// <summary>
        /// SignalR : 2.0.0-beta2.
        /// </summary>
        Protocol_2_0,

        /// <summary>
        /// SignalR : 2.0.0-rc1.
        /// </summary>
        Protocol_2_1,

        /// <summary>
        /// Not fully implemented
        /// </summary>
        Protocol_2_2
    }
}
