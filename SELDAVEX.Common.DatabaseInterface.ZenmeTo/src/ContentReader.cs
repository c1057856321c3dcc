namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <summary>
    /// Simply reads the content of a file and returns it as byte-array
    /// </summary>
    internal class ContentReader : Reader
    {
        public byte[] Data { get; set; }

        public ContentReader(string filePath) : base(filePath)
        {
        }

        /// <summary>
        /// Each call replaces Data with what ReadData returns.
        /// </summary>
        public override void Read()
        {
            Data = ReadData();
        }
    }
}
