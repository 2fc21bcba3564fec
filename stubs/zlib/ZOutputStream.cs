// Stand-in for the zlib port's ZOutputStream and zlibConst (no package serves them): the members
// that CompressHelper calls, with the work handed to SharpZipLib's Deflater and Inflater streams.
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace zlib
{
    public sealed class zlibConst
    {
        public const int Z_DEFAULT_COMPRESSION = -1;
    }

    /// <summary>
    /// Writes to the stream underneath in zlib format: built with a level it compresses what is
    /// written, built without one it decompresses it. finish() ends the data; the stream
    /// underneath stays open.
    /// </summary>
    public class ZOutputStream : Stream
    {
        private readonly Stream output;
        private readonly DeflaterOutputStream deflater;
        private readonly MemoryStream compressed;

        public ZOutputStream(Stream output, int level)
        {
            this.output = output;
            deflater = new DeflaterOutputStream(output, new Deflater(level)) { IsStreamOwner = false };
        }

        public ZOutputStream(Stream output)
        {
            this.output = output;
            compressed = new MemoryStream();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (deflater != null)
            {
                deflater.Write(buffer, offset, count);
            }
            else
            {
                compressed.Write(buffer, offset, count);
            }
        }

        public void finish()
        {
            if (deflater != null)
            {
                deflater.Finish();
                return;
            }
            compressed.Position = 0;
            using (InflaterInputStream inflater = new InflaterInputStream(compressed) { IsStreamOwner = false })
            {
                inflater.CopyTo(output);
            }
            compressed.SetLength(0);
        }

        public override void Flush()
        {
            output.Flush();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new System.NotSupportedException(); } }
        public override long Position { get { throw new System.NotSupportedException(); } set { throw new System.NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new System.NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new System.NotSupportedException(); }
        public override void SetLength(long value) { throw new System.NotSupportedException(); }
    }
}
