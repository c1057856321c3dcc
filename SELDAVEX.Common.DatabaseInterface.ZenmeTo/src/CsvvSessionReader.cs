/*
 * Imports every .csv and .svv file in the data folder into the patient's sessions and deletes each
 * file after it is saved. A file is matched to the session whose protocol settings, read as UTF-8,
 * equal the file name. A match receives the file content as its first test's data, and a file
 * without a match becomes a new session with one test. This reverses CsvvSessionWriter, which
 * names the files from the same settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Properties;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class CsvvSessionReader : Reader
    {
        protected readonly IDatabase database;
        private readonly int examinerId;
        private readonly IPatient patient;
        private readonly Guid applicationId;
        private readonly Guid moduleId;
        private readonly string dataDirectory;
        private readonly string images;

        /// <summary>
        /// The base gets an empty path because Read sets filePath for each file in turn.
        /// </summary>
        public CsvvSessionReader(IDatabase database, string dataDirectory, int examinerId, IPatient patient, Guid moduleId, Guid applicationId, string images = null)
            : base("")
        {
            this.database = database;
            this.examinerId = examinerId;
            this.patient = patient;
            this.applicationId = applicationId;
            this.moduleId = moduleId;
            this.dataDirectory = dataDirectory;
            this.images = images;
        }

        public override void Read()
        {
            // The extension check ignores case, so a file named Run.SVV is imported as well.
            var files = Directory
                .EnumerateFiles(dataDirectory, "*.*")
                .Where(f => f.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".svv", StringComparison.OrdinalIgnoreCase))
                .Select(f => new FileInfo(f))
                .ToArray();
            // With no files or no patient, nothing is read, created or deleted.
            if (!files.Any())
                return;

            if (patient == null)
                return;

            foreach (var fi in files)
            {
                // sessionName and filePath are base fields; ReadData takes no path, so both must
                // be set before it is called.
                sessionName = fi.Name;
                filePath = fi.FullName;
                // The match compares the whole name exactly and with case: a session stored as
                // Run.SVV matches the file Run.SVV but not run.svv.
                var session = patient.Sessions.Where(s => Encoding.UTF8.GetString(s.Protocol.Settings) == sessionName).FirstOrDefault();
                var data = ReadData();
                if (session == null)
                {
                    // The new session comes from database.SelectedPatient, not from the patient
                    // field.
                    var iSession = database.SelectedPatient?.GetInstance<ISession>();
                    if (iSession == null)
                        return;
                    iSession.CreateDate = DateTime.Now;
                    iSession.UpdateDate = iSession.CreateDate;
                    iSession.Name = Resources.CsvvSessionName;
                    iSession.ApplicationId = applicationId;
                    iSession.ModuleId = moduleId;
                    iSession.Image = images;
                    // Storing the file name as the settings lets the next export use the same file
                    // name and the next import match it.
                    iSession.Protocol.Settings = Encoding.UTF8.GetBytes(sessionName);
                    var iTest = iSession.GetInstance<ITest>();
                    iTest.Data = data;
                    // A new session always gets ear side 1 and the fixed session name from
                    // Resources.
                    iTest.EarSideId = 1;
                    iTest.Name = iSession.Name;
                    iSession.Save(true);
                }
                else
                {
                    if (session.Tests == null || !session.Tests.Any())
                        return;
                    // Only the first test receives the data; any other tests are left as they are.
                    var test = session.Tests.FirstOrDefault();
                    if (test != null) test.Data = data;
                    // The file is deleted once the save succeeds. A DatabasePermissionException is
                    // written to the console and passed on, which leaves the file in place.
                    try
                    {
                        session.Save(true);
                    }
                    catch (DatabasePermissionException ex)
                    {
                        Console.WriteLine(ex.Message);
                        throw;
                    }
                    // continue skips the deletion after the if-else, which is meant for the
                    // new-session path.
                    DeleteFile(fi);
                    continue;
                }
                DeleteFile(fi);
            }
        }

        private void DeleteFile(FileInfo fi)
        {
            // Deletion goes through TryRepeat with a count of 3 and a 200 ms interval.
            Action action = fi.Delete;
            action.TryRepeat(3, TimeSpan.FromMilliseconds(200));
        }
    }
}
