/*
 * Reads an instrument's program path from the first line of its config file.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    class ApplicationPathReader : Reader
    {
        public string ApplicationPath { get; set; }

        public ApplicationPathReader(string filePath)
            : base(filePath)
        {
            ApplicationPath = "";
        }

        public override void Read()
        {
            var line = "";
            var fileInfo = new FileInfo(filePath);
            // A missing file leaves ApplicationPath empty.
            if (!fileInfo.Exists) return;
            using (var fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Text is decoded with the ANSI code page of the current input language's culture.
                using (var reader = new StreamReader(fs, Encoding.GetEncoding(InputLanguage.CurrentInputLanguage.Culture.TextInfo.ANSICodePage)))
                {
                    string firstLine;
                    if ((firstLine = reader.ReadLine()) != null)
                    {
                        line = firstLine;
                    }
                }
                fs.Close();
            }
            var fields = line.Split(new string[] { "," }, System.StringSplitOptions.None);
            // The path is the second comma-separated field with quotes removed: a first line
            // a,"bin\x.exe",b yields bin\x.exe, and a line without a comma yields an empty path.
            ApplicationPath = fields.Length > 1 ? fields[1].Replace("\"", "") : "";
        }
    }
}
