using System;
using System.IO;
using System.Linq;

namespace ZenveNo.Compress
{
    /// <summary>
    /// Compressed data starts with a header: the four bytes "ZVNC", one byte for the
    /// CompressionMethod and the uncompressed length as a little-endian Int64. The compressed bytes
    /// follow.
    /// </summary>
    public static class CompressorFactory
    {
        private static readonly byte[] Magic = { (byte)'Z', (byte)'V', (byte)'N', (byte)'C' };

        /// <summary>
        /// Looks for the header at the stream's position and leaves the position where it was.
        /// </summary>
        public static bool IsCompressed(Stream stream)
        {
            var position = stream.Position;
            var magic = new byte[Magic.Length];
            var read = stream.Read(magic, 0, magic.Length);
            stream.Position = position;
            return read == Magic.Length && magic.SequenceEqual(Magic);
        }

        public static ICompressor GetCompressor(CompressionMethod method)
        {
            switch (method)
            {
                case CompressionMethod.ppmd:
                    return new PpmdCompressor();
                default:
                    throw new NotSupportedException(string.Format("Compression method {0} is not supported.", method));
            }
        }

        public static void CompressWithHeader(Stream input, Stream output, ICompressor compressor)
        {
            var writer = new BinaryWriter(output);
            writer.Write(Magic);
            writer.Write((byte)compressor.Method);
            writer.Write(input.Length - input.Position);
            writer.Flush();

            compressor.Compress(input, output);
        }

        public static void DecompressWithHeader(Stream input, Stream output, ICompressor compressor)
        {
            if (!IsCompressed(input))
                throw new InvalidDataException("The data has no compression header.");

            var reader = new BinaryReader(input);
            reader.ReadBytes(Magic.Length);
            var method = (CompressionMethod)reader.ReadByte();
            if (method != compressor.Method)
                throw new InvalidDataException(string.Format("The data is compressed with {0}, not {1}.", method, compressor.Method));

            compressor.Decompress(input, output, reader.ReadInt64());
        }
    }
}
