/*
 * Reads the first line of a text file as a session name, decoding it with the ANSI code page of
 * the current input language's culture. A missing or empty file leaves SessionName as an empty
 * string.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <inheritdoc />
    internal class SessionNameReader : Reader
    {
        /// <inheritdoc />
        public string SessionName { get; private set; }

        /// <inheritdoc />
        public SessionNameReader(string filePath) : base(filePath)
        {
            SessionName = "";
        }

        /// <inheritdoc />
        public override void Read()
        {
            var sessionName = "";
            var fi = new FileInfo(filePath);
            if (fi.Exists)
            {
                // FileShare.ReadWrite lets the file be opened while another process still holds it
                // open for writing.
                using (var fs = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var sr = new StreamReader(fs, Encoding.GetEncoding(InputLanguage.CurrentInputLanguage.Culture.TextInfo.ANSICodePage)))
                    {
                        var txt = sr.ReadLine();
                        if (txt != null) sessionName = txt;
                    }

                    fs.Close();
                }
            }

            SessionName = sessionName;
        }
    }
}
