/*
 * Names the compression methods; the value is stored as one header byte.
 */
namespace ZenveNo.Compress
{
    public enum CompressionMethod
    {
        /// <summary>
        /// Implicitly 0, so PPMd data carries header byte 0.
        /// </summary>
        ppmd
    }
}
