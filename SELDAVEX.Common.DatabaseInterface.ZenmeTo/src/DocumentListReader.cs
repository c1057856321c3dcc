/*
 * Copies a document list file into the patient's XmlInfo and saves the patient. The file is stored
 * under root/moduleName/documents as a single CDATA section. DocumentListWriter writes that same
 * node back out to a file.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class DocumentListReader : Reader
    {
        private readonly string moduleName;
        private readonly IPatient patient;

        public DocumentListReader(IPatient patient, string moduleName, string filePath) : base(filePath)
        {
            this.moduleName = moduleName;
            this.patient = patient;
        }

        public override void Read()
        {
            var data = new StringBuilder();
            // A missing or unreadable file is ignored, and an empty section is stored in its
            // place.
            try
            {
                var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using (var sr = new StreamReader(fileStream, Encoding.Default)) data.Append(sr.ReadToEnd());
            }
            catch
            {
            }

            var doc = new XmlDocument();
            XmlElement root;
            // Empty or invalid XmlInfo is replaced by a fresh document with a root element.
            try
            {
                doc.LoadXml(patient.XmlInfo);
                root = doc.DocumentElement;
            }
            catch
            {
                root = doc.CreateElement("root");
                doc.AppendChild(root);
            }

            // The path is absolute, so a node is found only when the document element is named
            // root; for module M the path is /root/M/documents.
            var documentsNode = root?.SelectSingleNode($"/root/{moduleName}/documents");
            if (documentsNode == null)
            {
                var appNode = doc.CreateElement(moduleName);
                var documents = doc.CreateElement("documents");
                var cdataSection = doc.CreateCDataSection(data.ToString());
                documents.AppendChild(cdataSection);
                appNode.AppendChild(documents);
                root?.AppendChild(appNode);
            }
            else
            {
                // RemoveAll clears the old content and attributes before the new section is added,
                // so the node holds only the latest file.
                documentsNode.RemoveAll();
                var cdataSection = doc.CreateCDataSection(data.ToString());
                documentsNode.AppendChild(cdataSection);
            }

            // The whole document is written back and saved in one step.
            patient.XmlInfo = doc.InnerXml;
            patient.Save(true);
        }
    }
}
