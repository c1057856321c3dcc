/*
 * Reads an ear side as an integer from the first line of a text file, keeping 1 when no number can
 * be read.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    class EarSideReader : Reader
    {
        public int EarSide { get; private set; }

        /// <summary>
        /// 1 remains the result when the file is missing or empty, or when its first line is not an
        /// integer; e.g. "2" gives 2 but "left" keeps 1.
        /// </summary>
        public EarSideReader(string filePath) : base(filePath) { EarSide = 1; }

        public override void Read()
        {
            FileInfo file = new FileInfo(filePath);
            if (file.Exists)
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                using (FileStream fileStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The text is decoded with the ANSI code page of the current input language's
                    // culture.
                    using (StreamReader reader = new StreamReader(fileStream, Encoding.GetEncoding(InputLanguage.CurrentInputLanguage.Culture.TextInfo.ANSICodePage)))
                    {
                        string readLine;
                        if ((readLine = reader.ReadLine()) != null)
                        {
                            int earside;
                            if (int.TryParse(readLine, out earside)) EarSide = earside;
                        }

                    }
                    fileStream.Close();
                }
            }
        }
    }
}
