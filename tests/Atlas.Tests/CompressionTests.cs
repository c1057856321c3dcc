using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using ZenveNo.Compress;

namespace Atlas.Tests
{
    public class CompressionTests
    {
        [Fact]
        public void PpmdRoundTripsThroughTheHeader()
        {
            var data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("<test ear=\"left\">0.5;1.25;</test>", 200)));
            var compressor = CompressorFactory.GetCompressor(CompressionMethod.ppmd);

            var compressed = new MemoryStream();
            CompressorFactory.CompressWithHeader(new MemoryStream(data), compressed, compressor);
            compressed.Position = 0;
            Assert.True(CompressorFactory.IsCompressed(compressed));
            Assert.False(CompressorFactory.IsCompressed(new MemoryStream(data)));
            Assert.True(compressed.Length < data.Length / 4);

            var raw = new MemoryStream();
            CompressorFactory.DecompressWithHeader(compressed, raw, compressor);
            Assert.Equal(data, raw.ToArray());
        }
    }
}
