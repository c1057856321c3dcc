/*
 * Specializes ProcessTemplate for one instrument's data directory by writing two files: set.iad,
 * the instrument record, and hist.iad, the history of this application's sessions. Every other
 * step is inherited unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class DpOaeProcessTemplate : ProcessTemplate
    {
        private const string historyFileName = "hist.iad";

        public DpOaeProcessTemplate(IDatabase database, string dataDirectory, string instrumentName, System.Guid moduleGuid, string editFileName)
            : base(database, dataDirectory, instrumentName, moduleGuid, editFileName)
        {
        }

        protected override void WriteInstrument()
        {
            // Only the last segment of the data directory is written into set.iad as the folder
            // name; e.g. C:\Data\Dp gives Dp.
            DirectoryInfo directory = new DirectoryInfo(dataDirectory);
            string filePath = Path.Combine(dataDirectory, "set.iad");
            InstrumentWriter writer = new InstrumentWriter(filePath, "", "EclipseDP.100", directory.Name);
            writer.Write();
        }

        protected override void WriteSessionHistory()
        {
            // Sessions come newest first by update date; with none, no hist.iad is written and any
            // existing one stays as it is.
            List<ISession> sessions =
                patient.Sessions.Where(item => item.ApplicationId == applicationGuid)
                    .OrderByDescending(item => item.UpdateDate).ToList();
                // Transforms current session list to XML and writes to instrument directory.
            if (sessions.Count == 0)
                return;
            SessionsWriter writer = new SessionsWriter(sessions, Path.Combine(dataDirectory, historyFileName));
            writer.Write();
        }
    }
}
