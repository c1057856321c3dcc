/*
 * Removes tests, or a whole session, as the delete files for that session request. An index of 0
 * in a file name deletes the session. Any other index marks the test at that position; those tests
 * are removed by building a copy of the session without them, saving the copy and deleting the
 * original. Each file is renamed after use, and permission failures are only logged, not passed
 * on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class VngSessionTestDeleteReader : Reader
    {
        protected readonly IDatabase database;
        private readonly int examinerId;
        private readonly ISession session;
        private readonly string dataDirectory;
        private readonly string images;
        private readonly string sessionString;

        public VngSessionTestDeleteReader(
            IDatabase database, string sessionString, ISession session, string dataDirectory, int examinerId) : base("")
        {
            this.database = database;
            this.examinerId = examinerId;
            this.dataDirectory = dataDirectory;
            this.session = session;
            this.sessionString = sessionString;
        }

        public override void Read()
        {
            var filesFound = Directory.GetFiles(dataDirectory, "backupfile" + sessionString + "*d.iad").Select(f => new FileInfo(f)).ToArray();

            if (!filesFound.Any()) return;

            session.UpdateDate = DateTime.Now;
            
            // Save if tests are added
            try
            {
                session.Save(true);
            }
            catch (DatabasePermissionException ex)
            {
                Console.WriteLine(ex.Message);
            }

            // Remove item(s)
            var deleteAllTests = false;
            var deletedTests = new List<int>();
            // The snapshot is taken before any change, so every file index refers to positions as
            // they were when this call started.
            var tests = session.Tests.ToArray();
            foreach (var fileInfo in filesFound)
            {
                var testId = Convert.ToInt32(fileInfo.Name.Substring(13, 3), CultureInfo.InvariantCulture);
                // Because 0 stands for the whole session, the test at position 0 can't be removed
                // on its own.
                if (testId == 0)
                {
                    deleteAllTests = true;
                    try
                    {
                        session.Delete();
                    }
                    catch (DatabasePermissionException ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                else
                {
                    deletedTests.Add(tests[testId].Id);
                }
                // Drops the "d" before ".iad", so the file is not matched again.
                File.Move(fileInfo.FullName, fileInfo.FullName.Remove(fileInfo.FullName.Length - 5, 1));
            }

            // For tests with ids 10, 11 and 12 and files with indexes 001 and 002, ids 11 and 12
            // are listed and the copy keeps only id 10. A whole-session delete overrides
            // single-test deletes.
            if (deletedTests.Any() && !deleteAllTests)
            {
                var tempSession = CopySession();
                foreach (var test in session.Tests.Where(t => !deletedTests.Contains(t.Id)))
                {
                    CopyTest(tempSession, test);
                }
                try
                {
                    // The copy is saved before the original is deleted, so a failed save leaves
                    // the original in place.
                    tempSession.Save(true);
                    session.Delete();
                }
                catch (DatabasePermissionException ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Copies the listed properties onto a new test created in s; the Id is not copied.
        /// </summary>
        private void CopyTest(ISession s, ITest test)
        {
            var newTest = s.GetInstance<ITest>();
            newTest.Settings = test.Settings;
            newTest.Name = test.Name;
            newTest.Data = test.Data;
            newTest.PublicData = test.PublicData;
            newTest.EarSideId = test.EarSideId;
            newTest.PathologyInfo = test.PathologyInfo;
            newTest.StatusId = test.StatusId;
        }

        private ISession CopySession()
        {
            var s = database.SelectedPatient.GetInstance<ISession>();
            s.CreateDate = session.CreateDate;
            s.UpdateDate = DateTime.Now;

            s.Name = session.Name;
            s.ApplicationId = session.ApplicationId;
            s.ModuleId = session.ModuleId;
            s.Image = session.Image;
            s.Protocol.Settings = session.Protocol.Settings;
            return s;
        }
    }
}
