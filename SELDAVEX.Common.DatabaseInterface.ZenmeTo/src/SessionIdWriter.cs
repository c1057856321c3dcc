using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <summary>
    /// SessionId Writer file for external applications
    /// </summary>
    internal class SessionIdWriter : Writer
    {
        private readonly Guid moduleGuid;
        private readonly List<ISession> sessions;

        /// <summary>
        /// SessionId Writer file for external applications
        /// </summary>
        /// <param name="sessions">Sessions of the patient</param>
        /// <param name="moduleGuid">Id of the module</param>
        /// <param name="filePath">The path of the session file</param>
        public SessionIdWriter(List<ISession> sessions, Guid moduleGuid, string filePath) : base(filePath)
        {
            this.moduleGuid = moduleGuid;
            this.sessions = sessions;
        }

        /// <inheritdoc />
        public override void Write()
        {
            // Each matching id gets a leading "#", e.g. ids 5 and 9 give "#5#9". With no match an
            // empty string is still written.
            var filteredSessions = sessions.Where(s => s.ModuleId == moduleGuid);
            var sessionIds = filteredSessions.Aggregate(string.Empty, (current, session) => current + "#" + session.Id);
            WriteData(new StringBuilder(sessionIds), false);
        }
    }
}
