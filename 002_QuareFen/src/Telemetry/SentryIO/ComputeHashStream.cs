/*
 * Turns anything written through the Stream API into a running HashCode, so content can be
 * fingerprinted without holding it in memory. Hash reads the current result at any point. Every
 * read, seek, length or position member throws NotSupportedException.
 */
using System;
using System.IO;

namespace QuareFen.Telemetry.SentryIO
{
    /// <summary>
    /// Write-only stream that hashes the bytes written to it. The hash is valid within this
    /// process only.
    /// </summary>
    internal class ComputeHashStream : Stream
    {
        /// <summary>
        /// Not readonly: HashCode is a mutable struct, so AddBytes on a readonly field would change
        /// a copy and lose the bytes.
        /// </summary>
        private HashCode hash;

        public int Hash => hash.ToHashCode();

        public override bool CanRead => false;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Only the slice from offset for count bytes is hashed; the rest of the buffer is
            // ignored.
            hash.AddBytes(buffer.AsSpan(offset, count));
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
