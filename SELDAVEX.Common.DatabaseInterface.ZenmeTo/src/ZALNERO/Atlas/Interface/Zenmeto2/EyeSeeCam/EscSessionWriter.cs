using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SELDAVEX.Common.DatabaseInterface;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo;

namespace ZALNERO.Atlas.Interface.Zenmeto2.EyeSeeCam
{
    /// <summary>
    /// Writes each session's first test data to a file in dataDirectory named by the session's
    /// protocol settings, decoded as UTF-8.
    /// </summary>
    internal class EscSessionWriter : Writer
    {
        private readonly List<ISession> sessions;
        private readonly IDatabase database;
        private readonly string dataDirectory;

        public EscSessionWriter(IDatabase database, List<ISession> sessions, string dataDirectory, string filePath) : base(filePath)
        {
            this.sessions = sessions;
            this.database = database;
            this.dataDirectory = dataDirectory;
        }

        public override void Write()
        {
            if (sessions == null || sessions.Count == 0) return;
            foreach (var session in sessions)
            {
                // The name depends only on the session, and EscSessionReader reads the file back
                // into the session's first test, so only that test is written.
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
