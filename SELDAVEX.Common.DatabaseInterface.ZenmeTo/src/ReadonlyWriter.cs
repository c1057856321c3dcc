using System.Text;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <summary>
    /// Sets the readonly mode configuration for external application
    /// </summary>
    internal class ReadonlyWriter : Writer
    {
        private readonly string content;

        /// <summary>
        /// Class sets the readonly mode configuration for external application
        /// </summary>
        /// <param name="content">Text content for configuration, e.g. readonly</param>
        /// <param name="filePath">The path where the file will be created</param>
        public ReadonlyWriter(string content, string filePath) : base(filePath)
        {
            this.content = content;
        }

        /// <inheritdoc />
        public override void Write()
        {
            // ProcessTemplate creates this file only in readonly mode. It is an .iad file, so
            // CleanUpFiles removes it after the program exits.
            var builder = new StringBuilder(content);
            WriteData(builder, false);
        }
    }
}
