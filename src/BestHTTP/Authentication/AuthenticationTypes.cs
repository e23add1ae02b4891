namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        /// <summary>
        /// Unknown is 0, so it is the default authentication type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Basic HTTP Authentication
        /// </summary>
        Basic,

        /// <summary>
        /// Digest HTTP Authentication
        /// </summary>
        Digest,
    }
}
