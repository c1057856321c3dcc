using System.IO;
using SharpCompress.Compressors.PPMd;

namespace ZenveNo.Compress
{
    /// <summary>
    /// PPMd (variant I, order 6, 16 MB model) through SharpCompress's coder.
    /// </summary>
    public class PpmdCompressor : ICompressor
    {
        public CompressionMethod Method { get { return CompressionMethod.ppmd; } }

        private static PpmdProperties Properties { get { return new PpmdProperties(16 << 20, 6); } }

        public void Compress(Stream input, Stream output)
        {
            // Disposing the coder writes the end of the data; the output stays open.
            using (var ppmd = new PpmdStream(Properties, output, true))
            {
                input.CopyTo(ppmd);
            }
        }

        public void Decompress(Stream input, Stream output, long length)
        {
            using (var ppmd = new PpmdStream(Properties, input, false))
            {
                var buffer = new byte[81920];
                int read;
                while (length > 0 && (read = ppmd.Read(buffer, 0, (int)System.Math.Min(buffer.Length, length))) > 0)
                {
                    output.Write(buffer, 0, read);
                    length -= read;
                }
            }
        }
    }
}
