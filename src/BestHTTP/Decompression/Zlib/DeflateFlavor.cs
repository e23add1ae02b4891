/*
 * Internal enum naming three deflate flavors; Store is the zero default.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
