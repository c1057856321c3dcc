using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <summary>
    /// Writes each session's first test data to a file in dataDirectory named by the session's
    /// UTF-8 protocol settings, as CsvvSessionReader reads the file back into that test. The
    /// filePath given to the constructor is replaced before any write.
    /// </summary>
    internal class CsvvSessionWriter : Writer
    {
        private readonly List<ISession> sessions;
        private readonly string dataDirectory;

        public CsvvSessionWriter(List<ISession> sessions, string dataDirectory, string filePath) : base(filePath)
        {
            this.sessions = sessions;
            this.dataDirectory = dataDirectory;
        }

        public override void Write()
        {
            if (sessions == null || sessions.Count == 0) return;
            foreach (var session in sessions)
            {
                foreach (var test in session.Tests.Take(1))
                {
                    var settings = Encoding.UTF8.GetString(session.Protocol.Settings);
                    filePath = Path.Combine(dataDirectory, settings);
                    WriteData(test.Data);
                }
            }
        }
    }
}
