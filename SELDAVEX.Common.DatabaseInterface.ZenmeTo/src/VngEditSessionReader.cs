/*
 * Applies edit files to the tests of one existing session. Each file holds new data for one test,
 * whose position in session.Tests comes from the file name. Each file is renamed after use, and
 * the session is saved once at the end.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class VngEditSessionReader : Reader
    {
        protected readonly IDatabase database;
        private readonly int examinerId;
        private readonly string images;
        protected readonly ISession session;
        private readonly string dataDirectory;
        private readonly string sessionString;

        public VngEditSessionReader(
            IDatabase database, string sessionString, ISession session, string dataDirectory, int examinerId, string images=null, string sessionName="") : base("")
        {
            this.database = database;
            this.sessionString = sessionString;
            this.session = session;
            this.examinerId = examinerId;
            this.sessionName = sessionName;
            this.images = images;
            this.dataDirectory = dataDirectory;
        }

        public override void Read()
        {
            // Names are "backupfile", then the 3-digit session string, then a 3-digit test index,
            // then "e.iad".
            var filesFound = Directory.GetFiles(dataDirectory, "backupfile" + sessionString + "*e.iad").Select(f => new FileInfo(f)).ToArray();

            if (!filesFound.Any()) return;

            session.UpdateDate = DateTime.Now;
            session.Image = images;

            foreach (var fileInfo in filesFound)
            {
                // For "backupfile001002e.iad" the characters at 13 to 15 are "002", so test 2 gets
                // the new data.
                var testId = Convert.ToInt32(fileInfo.Name.Substring(13, 3), CultureInfo.InvariantCulture);
                filePath = fileInfo.FullName;
                var bytes = ReadData();
                var test = session.Tests.ToArray()[testId];
                test.Data = bytes;
                // Removing the character 5 from the end drops the "e", so "backupfile001002e.iad"
                // becomes "backupfile001002.iad" and no longer matches the search pattern.
                File.Move(fileInfo.FullName, fileInfo.FullName.Remove(fileInfo.FullName.Length-5, 1));
            }
            try
            {
                session.Save(true);
            }
            catch (DatabasePermissionException ex)
            {
                // A permission failure gives the edit files their names back and is passed on.
                Console.WriteLine(ex.Message);
                // The FileInfo objects still hold the original names, because the static File.Move
                // does not update them.
                foreach (var fileInfo in filesFound) File.Move(fileInfo.FullName.Remove(fileInfo.FullName.Length-5, 1), fileInfo.FullName);
                throw;
            }
        }
    }
}
