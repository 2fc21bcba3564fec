/*
 * Compresses and decompresses streams and byte arrays with zlib. Compressed byte arrays carry a
 * 4-byte little-endian header holding the uncompressed length. CompressBytes wraps its input in a
 * MemoryStream, deflates it through CompressStream, copies the result out and prepends the header.
 * DecompressBytes strips those four bytes and inflates the rest through DecompressStream. Both
 * stream methods write the source through a ZOutputStream into a new MemoryStream, and each public
 * method returns null if any step throws.
 */
using System.IO;
using System.Linq;
using zlib;



namespace DBUtility
{   
    public static class CompressHelper
    {
        private static void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            // The buffer is sized to the whole source, so the source must support Length; a
            // zero-length source makes Read return 0 and nothing is written.
            byte[] buffer = new byte[(int)input.Length];
            int len;
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
            output.Flush();
        }

        private static byte[] AddFileHeader(byte[] bytes, int length)
        {
            // Splits length into base-256 digits, lowest first; for 300, h4=0, h3=0, h2=1 and
            // h1=44, stored as 44,1,0,0.
            int h4 = length / (256 * 256 * 256);
            int h3 = (length - h4 * 256 * 256 * 256) / (256 * 256);
            int h2 = (length - h4 * 256 * 256 * 256 - h3 * 256 * 256) / 256;
            int h1 = (length - h4 * 256 * 256 * 256 - h3 * 256 * 256 - h2 * 256);

            byte[] lenBytes = new byte[4];
            lenBytes[0] = byte.Parse(h1.ToString());
            lenBytes[1] = byte.Parse(h2.ToString());
            lenBytes[2] = byte.Parse(h3.ToString());
            lenBytes[3] = byte.Parse(h4.ToString());
            byte[] newBytes = lenBytes.Concat(bytes).ToArray();
            bytes = null;
            return newBytes;
        }
        private static byte[] RemoveFileHeader(byte[] bytes)
        {
            var newBytes = bytes.ToList();
            // Fewer than four bytes makes RemoveRange throw, which DecompressBytes turns into
            // null.
            newBytes.RemoveRange(0, 4);
            return newBytes.ToArray();
        }
        public static System.IO.Stream CompressStream(System.IO.Stream SourceStream)
        {
            try
            {
                MemoryStream destination = new MemoryStream();
                ZOutputStream outStream = new ZOutputStream(destination, zlibConst.Z_DEFAULT_COMPRESSION); // 压缩级别 0-9
                CopyStream(SourceStream, outStream);
                // finish writes out the remaining compressed data; the returned stream is left
                // positioned at its end.
                outStream.finish();
                destination.Flush();
                return destination;
            }
            catch
            {
                return null;
            }
        }

        public static System.IO.Stream DecompressStream(System.IO.Stream SourceStream)
        {
            try
            {
                MemoryStream destination = new MemoryStream();
                // Without a compression level, this ZOutputStream inflates what is written to it
                // rather than deflating.
                ZOutputStream outStream = new ZOutputStream(destination);
                CopyStream(SourceStream, outStream);
                
                outStream.finish();
                destination.Flush();
                return destination;
            }
            catch
            {
                return null;
            }
        }

        public static byte[] CompressBytes(byte[] SourceBytes)
        {
            try
            {
                MemoryStream sourceMS = new MemoryStream(SourceBytes);
                Stream s = CompressStream(sourceMS);
                byte[] destination = new byte[(int)s.Length];

                // The stream comes back positioned at its end, so it is rewound before reading.
                s.Position = 0;
                int ret = s.Read(destination, 0, destination.Length);

                s.Flush();
                return AddFileHeader(destination, SourceBytes.Length);
            }
            catch
            {
                return null;
            }
        }

        public static byte[] DecompressBytes(byte[] SourceBytes)
        {
            try
            {
                // The header is discarded unread; the output size comes from the inflated stream's
                // length instead.
                byte[] newSourceBytes = RemoveFileHeader(SourceBytes);
                MemoryStream sourceMS = new MemoryStream(newSourceBytes);
                Stream s = DecompressStream(sourceMS);
                byte[] destination = new byte[(int)s.Length];
                s.Position = 0;
                int ret = s.Read(destination, 0, destination.Length);
                s.Flush();
                return destination;
            }
            catch
            {
                return null;
            }
        }
    }
}
