namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Describes how a <see cref="ZlibCodec"/> should compress data.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// The default strategy is probably the best for normal data.
        /// </summary>
        Default,

        /// <summary>
        /// The <c>Filtered</c> strategy is intended to be used most effectively with
        /// data produced by a filter or predictor.  By this definition, filtered
        /// data consists mostly of small values with a somewhat random
        /// distribution.  In this case, the compression algorithm is tuned to
        /// compress them better.
        /// </summary>
        Filtered,

        /// <summary>
        /// Using <c>HuffmanOnly</c> will force the compressor to do Huffman encoding only, with no
        /// string matching.
        /// </summary>
        HuffmanOnly,
    }
}
