namespace Unity.IO.Compression
{
    /// <summary>
    /// Specifies whether to compress or decompress a stream entry.
    /// </summary>
    /// <filterpriority>2</filterpriority>
    public enum CompressionMode
    {
        /// <summary>
        /// A stream entry must be decompressed.
        /// </summary>
        Decompress = 0,
        /// <summary>
        /// A stream entry must be compressed.
        /// </summary>
        Compress = 1,
    }
}
