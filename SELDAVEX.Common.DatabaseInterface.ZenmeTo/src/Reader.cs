using System;
using System.IO;
using System.Xml;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <summary>
    /// Abstract class for reading instrument specific binary data-files
    /// </summary>
    internal abstract class Reader
    {
        protected string filePath;
        protected string sessionName;

        public abstract void Read();

        /// <summary>
        /// Abstract class for reading instrument specific binary data-files
        /// </summary>
        /// <param name="filePath">The fully qualified path of the source file</param>
        protected Reader(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Read the binary data from source file
        /// </summary>
        /// <returns>Byte array</returns>
        protected virtual byte[] ReadData()
        {
            // The length is cast to int, so the file must be under 2 GB. FileShare.Read lets
            // others read it meanwhile.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var reader = new BinaryReader(stream))
            {
                return reader.ReadBytes((int)stream.Length);
            }
        }

        /// <summary>
        /// Read the name of the session from the XML file
        /// </summary>
        protected virtual void ReadSessionName()
        {
            // A missing file, invalid XML or a missing SessionName element all leave sessionName
            // empty instead of throwing.
            sessionName = "";
            try
            {
                var xd = new XmlDocument();
                xd.Load(filePath);
                var nodelist = xd.GetElementsByTagName("SessionName");
                sessionName = nodelist[0].InnerText;
            }
            catch
            {
                /* ignored */
            }
        }
    }
}
