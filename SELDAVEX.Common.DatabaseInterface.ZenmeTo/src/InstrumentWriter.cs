/*
 * Writes an instrument record as one line of fields: software id, instrument name, COM port,
 * connection and folder name.
 */
using System.Globalization;
using System.Text;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    class InstrumentWriter : Writer
    {
        private readonly string softwareId;
        private readonly string instrumentName;
        private readonly string folderName;
        private readonly int comPort;
        private readonly int baudRate;
        private readonly bool usb;

        public InstrumentWriter(string filePath, string softwareId, string instrumentName, string folderName, int comPort = 0, int baudRate = 0, bool usb = true)
            : base(filePath)
        {
            this.softwareId = softwareId;
            this.instrumentName = instrumentName;
            this.folderName = folderName;
            this.comPort = comPort;
            this.baudRate = baudRate;
            this.usb = usb;
        }

        public override void Write()
        {
            StringBuilder fileContent = new StringBuilder();

            fileContent.AppendCsv(softwareId);
            fileContent.AppendCsv(instrumentName);
            fileContent.AppendCsv(comPort);
            // A USB connection, or a baud rate of zero, writes "USB"; otherwise the first two
            // digits of the rate are written, e.g. 9600 gives "96" and 115200 gives "11".
            if(!usb)  fileContent.AppendCsv(baudRate != 0 ? baudRate.ToString(CultureInfo.InvariantCulture).Substring(0,2) : "USB");
            else fileContent.AppendCsv("USB");
            
            // The folder name is the last field; it is wrapped by Encaps rather than added with
            // AppendCsv, and CRLF ends the line.
            fileContent.Append(folderName.Encaps() + "\r\n");

            WriteData(fileContent);
        }
    }
}
