/*
 * Imports every .mat file in a directory as test data, matching each file to one of the given
 * patient's sessions by the file name stored in the protocol settings. A matching session gets its
 * first test's data replaced. Otherwise a new session is created for the database's selected
 * patient with the file name stored, so a later file of the same name updates that session. Each
 * file is deleted after its session is saved.
 */
namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
    using Properties;

    class EscSessionReader : Reader
    {
        protected readonly IDatabase database;
        private readonly IPatient patient;
        private readonly Guid applicationId;
        private readonly Guid moduleId;
        private readonly string dataDirectory;
        private readonly string images;

        /// <summary>
        /// The path passed to the base is empty; Read sets filePath and sessionName for each file
        /// before ReadData uses them.
        /// </summary>
        public EscSessionReader(IDatabase database, string dataDirectory, IPatient patient, Guid moduleId, Guid applicationId, string images = null) 
            : base("")
        {
            this.database = database;
            this.patient = patient;
            this.applicationId = applicationId;
            this.moduleId = moduleId;
            this.dataDirectory = dataDirectory;
            this.images = images;
        }

        public override void Read()
        {
            FileInfo[] files = Directory.GetFiles(dataDirectory, "*.mat").Select(f => new FileInfo(f)).ToArray();
            if (!files.Any()) return;
            if (patient == null) return;

            foreach(FileInfo file in files)
            {
                sessionName = file.Name;
                filePath = file.FullName;
                // The settings bytes are decoded as UTF-8 and compared exactly with the file name,
                // e.g. "run1.mat".
                ISession session = patient.Sessions.Where(s => Encoding.UTF8.GetString(s.Protocol.Settings) == sessionName).FirstOrDefault();
                byte[] fileContent = ReadData();

                // An existing match updates its first test.
                if (session != null)
                {
                    // A match without tests, like a missing selected patient below, returns from
                    // Read and leaves this file and every later file in place.
                    if (session.Tests == null || !session.Tests.Any()) return;
                    ITest test = session.Tests.FirstOrDefault();
                    if (test == null) return;
                    test.Data = fileContent;
                    try
                    {
                        session.Save(true);
                    }
                    catch (DatabasePermissionException e)
                    {
                        // Passed on, so the file is kept.
                        Console.WriteLine(e.Message);
                        throw;
                    }
                    DeleteFile(file); 
                }
                else
                {
                    ISession newSession = database.SelectedPatient?.GetInstance<ISession>();
                    if (newSession == null) return;
                    newSession.CreateDate = DateTime.Now;
                    newSession.UpdateDate = newSession.CreateDate;
                    newSession.Name = Resources.EscSessionName;
                    newSession.ApplicationId = applicationId;
                    newSession.ModuleId = moduleId;
                    newSession.Image = images;
                    // Storing the file name here is what lets the lookup above find this session
                    // on a later import.
                    newSession.Protocol.Settings = Encoding.UTF8.GetBytes(sessionName);

                    ITest test = newSession.GetInstance<ITest>();
                    test.Data = fileContent;
                    // The ear side of sessions created here is 1.
                    test.EarSideId = 1;
                    test.Name = newSession.Name;

                    // Unlike in the update branch, a permission failure here propagates without
                    // being written to the console.
                    newSession.Save(true);
                    DeleteFile(file);
                }
            }
        }

        private void DeleteFile(FileInfo fi)
        {
            Action delete = fi.Delete;
            delete.TryRepeat(3, TimeSpan.FromMilliseconds(200));
        }
    }
}
