using System;
using System.Collections.Generic;
using System.Globalization;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <summary>
    /// Session history writer for writting binary session files based on tests data
    /// </summary>
    internal class SessionHistoryWriter : Writer
    {
        private readonly IList<ISession> sessions;
        private readonly string dataDirectory;
        private readonly char paddingChar = '0';

        /// <summary>
        /// Session history writer for writting binary session files based on tests data
        /// </summary>
        /// <param name="sessions">Sessions from a patient</param>
        /// <param name="dataDirectory">The directory of the session files</param>
        public SessionHistoryWriter(IList<ISession> sessions, string dataDirectory) : base(dataDirectory)
        {
            this.sessions = sessions;
            this.dataDirectory = dataDirectory;
        }

        /// <inheritdoc />
        public override void Write()
        {
            // Names join a 3-digit session number from 1 with a 3-digit test number from 0. For
            // example, the second session's first test gives backupfile002000.iad. PadLeft never
            // truncates, so 1000 gives four digits.
            var sessionNumber = 1;
            foreach (var session in sessions)
            {
                var testNumber = 0;

                var filenumber = (sessionNumber++).ToString(CultureInfo.InvariantCulture).PadLeft(3, paddingChar);
                foreach (var test in session.Tests)
                {
                    var subnumber = (testNumber++).ToString(CultureInfo.InvariantCulture).PadLeft(3, paddingChar);
                    filePath = System.IO.Path.Combine(dataDirectory, "backupfile" + filenumber + subnumber + ".iad");
                    WriteData(test.Data);
                }
            }
        }
    }
}
