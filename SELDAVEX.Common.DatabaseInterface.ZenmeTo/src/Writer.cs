/*
 * Base for classes that write one file at filePath. Its helpers create or overwrite the file from
 * raw bytes or from text. XmlSessionWriter uses the byte form to put every test of a session into
 * one file.
 */
using System.IO;
using System.Linq;
using System.Text;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal abstract class Writer
    {
        protected string filePath;

        protected Writer(string filePath)
        {
            this.filePath = filePath;
        }

        public abstract void Write();

        protected virtual void WriteData(byte[] data)
        {
            // FileMode.Create overwrites an existing file, and FileShare.None blocks other access
            // while it is written.
            using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (var binaryWriter = new BinaryWriter(fileStream))
                {
                    binaryWriter.Write(data);
                    binaryWriter.Flush();
                }
                fileStream.Close();
            }
        }

        protected virtual void WriteData(StringBuilder data, bool useWriteLine = true)
        {
            using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (var streamWriter = new StreamWriter(fileStream, Encoding.Default))
                {
                    // Text uses the system default encoding; when useWriteLine is true, a line
                    // terminator follows the text.
                    if (useWriteLine) streamWriter.WriteLine(data); else streamWriter.Write(data);
                    streamWriter.Flush();
                }
                fileStream.Close();
            }
        }
    }

    internal class XmlSessionWriter : Writer
    {
        private readonly ISession session;

        public XmlSessionWriter(ISession session, string filePath) : base(filePath)
        {
            this.session = session;
        }

        public override void Write()
        {
            var bytes = new byte[0];

            // The tests' Data arrays are joined in order with nothing between them, so a session
            // with no tests gives an empty file.
            bytes = session.Tests.Aggregate(bytes, (current, test) => current.AppendArray(test.Data));

            WriteData(bytes);
        }
    }
}
