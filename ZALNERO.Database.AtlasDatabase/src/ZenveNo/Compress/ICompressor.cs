using System.IO;

namespace ZenveNo.Compress
{
    /// <summary>
    /// Compresses the rest of one stream into another, and back.
    /// </summary>
    public interface ICompressor
    {
        CompressionMethod Method { get; }

        void Compress(Stream input, Stream output);

        /// <summary>
        /// Writes the first length bytes the compressed input holds.
        /// </summary>
        void Decompress(Stream input, Stream output, long length);
    }
}
