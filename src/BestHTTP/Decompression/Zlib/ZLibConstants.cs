namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Values run from 0 to 3 in declared order, with NeedMore as the default.
    /// </summary>
    internal enum BlockState
	{
		/// <summary>
		/// block not completed, need more input or more output
		/// </summary>
		NeedMore,

		/// <summary>
		/// block flush performed
		/// </summary>
		BlockDone,

		/// <summary>
		/// finish started, need only more output at next deflate
		/// </summary>
		FinishStarted,

		/// <summary>
		/// finish done, accept no more input or output
		/// </summary>
		FinishDone
	}

    /// <summary>
    /// Describes how to flush the current deflate operation.
    /// </summary>
    public enum FlushType
    {
        /// <summary>
        /// None is 0, and the rest follow as 1 to 4, ending with Finish at 4.
        /// </summary>
        None = 0,
        Partial,
        Sync,
        Full,
        Finish,
    }

    internal enum ZlibStreamFlavor
    {
        /// <summary>
        /// Values start at 1950, so default(ZlibStreamFlavor), which is 0, is not a named flavor.
        /// </summary>
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }
}
