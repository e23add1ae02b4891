namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// The compression mode to use when constructing a ZlibCodec object.
    /// </summary>
    public enum CompressionMode
    {
        /// <summary>
        /// Compress is 0, so an unset CompressionMode means compress.
        /// </summary>
        Compress,

        Decompress
    }
}
