using System;
using System.Collections.Generic;
using System.Linq;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <summary>
    /// Writer class for writing binary data from sessions for external applications
    /// </summary>
    internal class SessionsWriter : Writer
    {
        private readonly IList<ISession> sessions;

        /// <summary>
        /// Writer class for writing binary data from sessions for external applications
        /// </summary>
        /// <param name="sessions">Sessions of a patient</param>
        /// <param name="filePath">The path where the file will be created</param>
        public SessionsWriter(IList<ISession> sessions, string filePath) : base(filePath)
        {
            this.sessions = sessions;
        }

        /// <inheritdoc />
        public override void Write()
        {
            var data = new byte[0];

            // The old file is removed first, so no stale history stays behind when the sessions
            // have no test data.
            if (System.IO.File.Exists(filePath))
            {
                Action fileDelete = () => System.IO.File.Delete(filePath);
                fileDelete.TryRepeat(3, TimeSpan.FromMilliseconds(200));
            }
            // Sessions in list order, each session's tests in order. Nothing is written when all
            // data is empty.
            data = sessions.Aggregate(data, (previous, session) => session.Tests.Aggregate(previous, (current, test) => current.AppendArray(test.Data)));
            if (data.Length != 0) WriteData(data);
        }
    }
}
