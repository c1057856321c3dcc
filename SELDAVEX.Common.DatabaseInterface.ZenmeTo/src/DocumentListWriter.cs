/*
 * Writes the text stored under root/moduleName/documents in the patient's XmlInfo to filePath. It
 * uses the same default encoding that DocumentListReader reads with.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class DocumentListWriter : Writer
    {
        private readonly IPatient patient;
        private readonly string moduleName;

        public DocumentListWriter(IPatient p, string moduleName, string filePath) : base(filePath)
        {
            this.patient = p;
            this.moduleName = moduleName;
        }

        public override void Write()
        {
            var data = "";
            // Invalid XML or a missing node leaves the text empty, and an empty file is still
            // written.
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(patient.XmlInfo);
                var root = doc.DocumentElement;
                var appNodeList = root?.SelectNodes($"/root/{moduleName}/documents");
                // Only the first matching node is used; its InnerText returns the CDATA text.
                if (appNodeList != null && appNodeList.Count > 0) data = appNodeList[0].InnerText;
            }
            catch
            {
            }

            try
            {
                // FileMode.Create overwrites any existing file, and write errors are ignored.
                var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read);
                using (var sw = new StreamWriter(fileStream, Encoding.Default)) sw.Write(data);
            }
            catch
            {
            }
        }
    }
}
