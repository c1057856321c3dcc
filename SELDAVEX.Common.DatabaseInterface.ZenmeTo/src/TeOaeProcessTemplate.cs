/*
 * Adapts the process template to the TEOAE program, which exchanges data through fixed file names
 * in its data directory. Session history for this application is written as one concatenated
 * binary file, hist.iad, newest session first. The instrument is reported under a fixed string.
 * After the program exits, results come from the edit file if it exists and otherwise from
 * yesaud.iad, with the session name taken from measurename.iad and the ear side from earside.iad.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Properties;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <inheritdoc />
    internal class TeOaeProcessTemplate : ProcessTemplate
    {
        /// <summary>
        /// Fixed exchange file names for this program.
        /// </summary>
        private const string dataFileName = "yesaud.iad";
        private const string historyFileName = "hist.iad";
        private const string earSideFileName = "earside.iad";
        private const string measurementNameFile = "measurename.iad";

        /// <inheritdoc />
        public TeOaeProcessTemplate(IDatabase database, string dataDirectory, string instrumentName, Guid moduleGuid, string editFileName)
            : base(database, dataDirectory, instrumentName, moduleGuid, editFileName)
        { }

        /// <inheritdoc />
        protected override void WriteSession()
        {
            var sessionNameReader = new SessionNameReader(Path.Combine(dataDirectory, measurementNameFile));
            sessionNameReader.Read();
            base.WriteSession();
        }

        /// <inheritdoc />
        protected override void SaveSessionToDatabase()
        {
            Reader reader;
            var sessionNameReader = new SessionNameReader(Path.Combine(dataDirectory, measurementNameFile));
            sessionNameReader.Read();
            var editFilePath = Path.Combine(dataDirectory, editFilename);
            var filePath = Path.Combine(dataDirectory, dataFileName);

            var earSide = 1;
            var earSideFilePath = Path.Combine(dataDirectory, earSideFileName);
            if (File.Exists(earSideFilePath))
            {
                var earSideReader = new EarSideReader(earSideFilePath);
                earSideReader.Read();
                earSide = earSideReader.EarSide;
            }
            var images =  ReadImageFile(dataDirectory, "ScreenThumbNail.bmp");

            // The edit file takes precedence, so when both files exist only the edit file is read.
            // repeatMessage shows the failed path with the exception message and stack trace, and
            // returns true only when the user answers Yes.
            if (File.Exists(editFilePath))
            {
                Action readEdit = () =>
                {
                    reader = new EditSessionReader(database, session, editFilePath, applicationGuid, moduleGuid, earSide, images, sessionNameReader.SessionName);
                    reader.Read();
                };
                bool repeatMessage(Exception e) => MessageBoxResult.Yes == MessageBox.Show(string.Format(Resources.FailedToRead, editFilePath, e.Message, e.StackTrace), Resources.Error, MessageBoxButton.YesNo);
                readEdit.TryRepeat(repeatMessage);
            }
            else if (File.Exists(filePath))
            {
                // SessionReader deletes yesaud.iad after a successful save. A
                // DatabasePermissionException from the save propagates to Stop, which then skips
                // CleanUpFiles.
                reader = new SessionReader(database, filePath, applicationGuid, moduleGuid, earSide, images, sessionNameReader.SessionName);
                reader.Read();
            }
        }

        /// <inheritdoc />
        protected override void WriteInstrument()
        {
            var directoryInfo = new DirectoryInfo(dataDirectory);
            var filePath = Path.Combine(dataDirectory, "set.iad");
            // Passes a fixed instrument string where the base passes the configured
            // instrumentName; the data folder's own name is passed as before.
            var instrumentWriter = new InstrumentWriter(filePath, "", "EclipseTE.100", directoryInfo.Name, 0, 0, true);
            instrumentWriter.Write();
        }

        /// <inheritdoc />
        protected override void WriteSessionHistory()
        {
            var sessions = patient.Sessions.Where(item => item.ApplicationId == applicationGuid).OrderByDescending(item => item.UpdateDate).ToList();
            if (sessions.Count == 0) return;
            // SessionsWriter deletes any existing hist.iad before writing, and writes nothing when
            // the tests hold no data.
            var writer = new SessionsWriter(sessions, Path.Combine(dataDirectory, historyFileName));
            writer.Write();
        }
    }
}
