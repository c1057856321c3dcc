/*
 * Writes the ids of a session list to a file, one id per line.
 */
namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    internal class IdWriter : Writer
    {
        private readonly List<ISession> sessions;

        public IdWriter(List<ISession> sessions, string filePath) : base(filePath)
        {
            this.sessions = sessions;
        }

        public override void Write()
        {
            // Each id is placed before the text built so far, which reverses the list: ids A, B, C
            // give "C\r\nB\r\nA\r\n".
            string sessionIds = sessions.Aggregate(string.Empty, (current, session) => session.Id + "\r\n" + current);


            WriteData(new StringBuilder(sessionIds));
        }
    }
}
