namespace BestHTTP.Forms
{
    /// <summary>
    /// Automatic is 0, so a form with no usage chosen picks multipart or url-encoded from its
    /// content, as described below.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Tries to send the data with the most appropriate method. If there's any binary data in the form, then it uses multipart otherwise url encoded.
        /// </summary>
        Automatic,

        /// <summary>
        /// Sends the form as application/x-www-form-urlencoded
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// Sends the form as multipart/form-data. This method can send binary data but the download size is a bit higher.
        /// </summary>
        Multipart,

        /// <summary>
        /// Sends the form as a raw json string.
        /// </summary>
        RawJSon,

        /// <summary>
        /// Unity form submission. Only there for backwards compatibility and to ease migration.
        /// </summary>
        Unity
    }
}
