/*
 * Runs the shared process with csv/svv measurement files. Patient and clinic go out as cpr.iad and
 * company.iad, and each session's first test is written back as a file named by the session's
 * protocol settings. Returned files are imported into sessions, and after a completed import any
 * .csv or .svv file still in the data folder is deleted.
 */
using System;
using System.IO;
using System.Linq;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    class CsvvProcessTemplate : ProcessTemplate
    {
        /// <summary>
        /// No edit file is used, so the base receives an empty name.
        /// </summary>
        public CsvvProcessTemplate(IDatabase database, string dataDirectory, string instrumentName, Guid moduleGuid)
            : base(database, dataDirectory, instrumentName, moduleGuid, "")
        {
        }

        /// <summary>
        /// Writes nothing. Session files go out through WriteSessionHistory.
        /// </summary>
        protected override void WriteSession()
        {
        }

        protected override void WriteClient()
        {
            var clientFilename = Path.Combine(dataDirectory, "cpr.iad");
            var writer = new CsvvClientWriter(patient, examiner, clientFilename);
            writer.Write();
        }

        protected override void WriteClinic()
        {
            var clinicFilename = Path.Combine(dataDirectory, "company.iad");
            var writer = new CsvvClinicWriter(clinic, clinicFilename);
            writer.Write();
        }

        protected override void SaveSessionToDatabase()
        {
            var reader = new CsvvSessionReader(database, dataDirectory, examinerId, patient, moduleGuid, applicationGuid);
            reader.Read();
            // .csv and .svv files left in the data directory are removed after the import.
            DeleteDataFiles();
        }

        protected override void WriteSessionHistory()
        {
            // Sessions are chosen by module, not by application; with no patient the list is null
            // and the writer writes nothing.
            var sessions = patient?.Sessions.Where(s => s.ModuleId == moduleGuid).ToList();
            // The path is empty because the writer builds one for each session from dataDirectory.
            var writer = new CsvvSessionWriter(sessions, dataDirectory, "");
            writer.Write();
        }

        private void DeleteDataFiles()
        {
            // Both patterns are gathered into one list so that a single loop deletes them all.
            string[] fileList = Directory.GetFiles(dataDirectory, "*.csv").Concat(Directory.GetFiles(dataDirectory, "*.svv")).ToArray();
            foreach (string file in fileList)
            {
                Action action = () => File.Delete(file);
                // Each delete goes through TryRepeat with a count of 3 and a 200 ms interval
                // instead of a single File.Delete call.
                action.TryRepeat(3, TimeSpan.FromMilliseconds(200));
            }
        }
    }
}
