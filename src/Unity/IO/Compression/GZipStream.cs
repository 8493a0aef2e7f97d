using System;
using System.IO;

namespace Unity.IO.Compression
{
    /// <summary>
    /// gzip compression and decompression over .NET's own System.IO.Compression.GZipStream, so
    /// the files keep the standard gzip format. Read fills the buffer until count bytes or the end
    /// of the data, as this library's Read did: LevelManager.LoadLevel ignores what Read returns.
    /// Closing it closes the wrapped stream too.
    /// </summary>
    public class GZipStream : Stream
    {
        private readonly System.IO.Compression.GZipStream gzip;

        public GZipStream(Stream stream, CompressionMode mode)
        {
            gzip = new System.IO.Compression.GZipStream(stream,
                mode == CompressionMode.Compress
                    ? System.IO.Compression.CompressionMode.Compress
                    : System.IO.Compression.CompressionMode.Decompress);
        }

        public override bool CanRead { get { return gzip.CanRead; } }
        public override bool CanWrite { get { return gzip.CanWrite; } }
        public override bool CanSeek { get { return gzip.CanSeek; } }
        public override long Length { get { return gzip.Length; } }

        public override long Position
        {
            get { return gzip.Position; }
            set { gzip.Position = value; }
        }

        /// <summary>
        /// Returns count, or fewer only when the compressed data ends first.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            return gzip.ReadAtLeast(new Span<byte>(buffer, offset, count), count, false);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            gzip.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            gzip.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return gzip.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            gzip.SetLength(value);
        }

        /// <summary>
        /// Close() lands here: writes the final block and trailer, then closes the wrapped stream.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                gzip.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
