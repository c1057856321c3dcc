/*
 * Adds a new test to a session for each creation file of that session, storing the file's bytes as
 * the test data, then saves the session once. A file holds fields separated by the ASCII unit
 * separator, character 31. Only the second field is used, as the test name.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class VngSessionReader : Reader
    {
        protected readonly IDatabase database;
        private readonly string dataDirectory;
        private readonly string sessionString;
        private readonly ISession session;
        public int ErrorCode { get; set; }

        public VngSessionReader(
            IDatabase database, string sessionString, string dataDirectory, ISession session) : base("")
        {
            this.database = database;
            this.dataDirectory = dataDirectory;
            this.sessionString = sessionString;
            this.session = session;
        }

        public override void Read()
        {
            var files = Directory.GetFiles(dataDirectory, "backupfile" + sessionString + "*c.iad");
            var filesFound = files.Select(f => new FileInfo(f)).ToArray();

            if (!filesFound.Any()) return;

            foreach (var fileInfo in filesFound)
            {
                filePath = fileInfo.FullName;
                var bytes = ReadData();
                var fields = ParseSession(bytes);
                var test = session.GetInstance<ITest>();
                test.Data = bytes;
                test.EarSideId = 1;
                test.Name = session.Name;
                // A test index of 000 keeps the session name. Any higher index takes the name from
                // fields[1], so such files need at least one separator.
                if (Convert.ToInt32(fileInfo.Name.Substring(13, 3), CultureInfo.InvariantCulture) > 0)
                    test.Name = fields[1];
            }
            try
            {
                session.Save(true);
            }
            catch (DatabasePermissionException ex)
            {
                // Passed on, so the import stops with the files in place.
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        private string[] ParseSession(byte[] bytes)
        {
            var ascii = new ASCIIEncoding();
            var sessionLine = ascii.GetString(bytes);
            var separator = Convert.ToChar(31);
            return sessionLine.Split(new[] { separator });
        }
    }
}
