/*
 * Exchanges a patient's VNG sessions with an external module through files in a shared data
 * directory. The write overrides produce the client record, session history, document list and
 * session id files. SaveSessionToDatabase reads back numbered backup files for each session: it
 * creates sessions, applies edits and deletions, and then reads the document list. Leftover backup
 * files found when the history is written are offered to the user for import and then cleaned up.
 * CheckInstalledSoftware resolves the module's executable path from the instrument file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Properties;
using ZALNERO.Atlas.Interface.Zenmeto2.Vng;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class VngProcessTemplate : ProcessTemplate
    {
        private const string sessionIdsfileName = "sessionIds.iad";
        private const string docListFile = "doclist.iad";
        private const string instrumentFilename = "VN1.i2a";
        private const string moduleName = "VNG";
        private const string screenDumpFilename = "ScreenThumbNail.bmp";
        /// <summary>
        /// Pads session numbers to three digits, so 1 becomes "001", matching the backup file
        /// names.
        /// </summary>
        private const char padChar = '0';

        public VngProcessTemplate(IDatabase database, string dataDirectory, string instrumentName, Guid moduleGuid)
            : base(database, dataDirectory, instrumentName, moduleGuid, "")
        {
        }

        protected override void WriteSessionHistory()
        {
            // Check for orhan files in the temp exchange area, and remove all files to avoid unpredictable import behaviors.
            CheckForOrphanFiles();

            // get sessions
            var sessions =
                patient.Sessions.Where(s => s.ApplicationId == applicationGuid).OrderBy(s => s.Id).ToList();

            // Write session history
            var sessionHistoryWriter = new SessionHistoryWriter(sessions, dataDirectory);
            // The history, document list and session id files all come from the same list: this
            // application's sessions, ordered by Id.
            sessionHistoryWriter.Write();

            var docListWriter = new DocumentListWriter(patient, moduleName, Path.Combine(dataDirectory, docListFile));
            docListWriter.Write();

            var sessionIdWriter = new SessionIdWriter(sessions, moduleGuid, Path.Combine(dataDirectory, sessionIdsfileName));
            sessionIdWriter.Write();
        }

        protected override void WriteSession()
        {
        }

        protected override void SaveSessionToDatabase()
        {
            var imageFile = ReadImageFile(dataDirectory, screenDumpFilename);
            int sessionNumber = 1;

            // Session numbers are tried from 1 upward. ErrorCode 2 skips a number, and an
            // ErrorCode below 2 with no session ends the loop. Any other result runs the three
            // readers for that number.
            while (true)
            {
                var sessionString = sessionNumber.ToString(CultureInfo.InvariantCulture).PadLeft(3, padChar);

                // Read/Create session from data backup file
                var sessionCreator = new VngSessionCreator(database, sessionString, dataDirectory, moduleGuid, applicationGuid, imageFile);
                var session = sessionCreator.Create();
                if (sessionCreator.ErrorCode == 2)
                {
                    sessionNumber++;
                }
                else
                {
                    if (sessionCreator.ErrorCode < 2 && session == null)
                    {
                        break;
                    }
                    // The creation reader runs before the edit and delete readers, because those
                    // two address tests by their position in session.Tests.
                    var sessionReader = new VngSessionReader(database, sessionString, dataDirectory, session);
                    sessionReader.Read();

                    // Read
                    var editSessionReader = new VngEditSessionReader(database, sessionString, session, dataDirectory, examinerId, imageFile);
                    editSessionReader.Read();

                    // delete tests and sessions
                    var deleteReader = new VngSessionTestDeleteReader(database, sessionString, session, dataDirectory, examinerId);
                    deleteReader.Read();

                    sessionNumber++;
                }
            }
            
            // Read document list
            var docListreader = new DocumentListReader(patient, moduleName, Path.Combine(dataDirectory, docListFile));
            // The document list is read once, after all sessions are processed.
            docListreader.Read();
        }

        private void CheckForOrphanFiles()
        {
            // Any leftover backup file triggers the prompt. Yes imports the files through
            // SaveSessionToDatabase, and CleanUpFiles runs for either answer.
            if (Directory.GetFiles(dataDirectory, "backupfile*.iad").Length != 0)
            {
                var answer = MessageBox.Show(Resources.SaveData, Resources.ExistingData, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (answer == MessageBoxResult.Yes)
                {
                    // Save data
                    SaveSessionToDatabase();
                }

                // Remove files in tempexchange folder
                CleanUpFiles();
            }
        }

        protected override bool CheckInstalledSoftware()
        {
            var instrumentFilePath = Path.Combine(dataDirectory, instrumentFilename);
            var applicationReader = new ApplicationPathReader(instrumentFilePath);

            applicationReader.Read();

            externalModulePath = applicationReader.ApplicationPath;

            // The module path comes from the instrument file, and a relative path is taken as
            // relative to the data directory.
            if (!Path.IsPathRooted(externalModulePath))
                externalModulePath = Path.Combine(dataDirectory, externalModulePath);

            // Return if exe file and data directory exists
            return File.Exists(externalModulePath) && Directory.Exists(dataDirectory);
        }

        protected override void WriteClient()
        {
            var filePath = Path.Combine(dataDirectory, "cpr.iad");

            // The initials are null when no examiner is set. The instrument name fills both the
            // instrument column and the hardware group column, with hardware id 0.
            var clientWriter = new VngClientWriter(patient, filePath,
                                                   examiner?.Initials,
                                                   instrumentName, 0,
                                                   instrumentName);
            clientWriter.Write();
        }
    }
}
