/*
 * Drives an instrument's data directory. A watcher on *.iad files calls Stop when continue.iad
 * appears, and Stop then imports the measurement, rewrites the session lists and removes
 * continue.iad. An import prefers an edit file, which updates the current session, over
 * backupfile*.iad files, which become a new session; the ear side and a screen thumbnail are read
 * along with it. Leftover backup files are offered for saving when the installed software is
 * checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Properties;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    using System.Collections.Generic;

    internal class EpProcessTemplate : ProcessTemplate
    {
        private const string measurementNameFile = "measurename.iad";
        private const string continueFileName = "continue.iad";
        private const string backupFileName = "backupfile1.iad";
        private const string sessionIdsfileName = "sessionIds.iad";
        private const string historyFileName = "hist.iad";
        private const string earSideFileName = "earside.iad";

        private const int retryDelayInMilliseconds = 200;

        public EpProcessTemplate(IDatabase database, string epFolderPath, string epInstrument, Guid moduleGuid, string editFileName)
            : base(database, epFolderPath, epInstrument, moduleGuid, editFileName)
        {
            // Without the folder no watcher is created, so the appearance of continue.iad is not
            // watched for.
            if (!Directory.Exists(epFolderPath))
                return;
            FileSystemWatcher watcher = new FileSystemWatcher(epFolderPath)
            {
                Filter = "*.iad",
                NotifyFilter =
                    NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite |
                    NotifyFilters.LastAccess
            };
            watcher.Created += OnFileCreated;
            watcher.EnableRaisingEvents = true;
        }

        private void OnFileCreated(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            if (fileSystemEventArgs.ChangeType != WatcherChangeTypes.Created)
                return;
            FileInfo info = new FileInfo(fileSystemEventArgs.FullPath);
            // Only continue.iad, compared without regard to case, triggers Stop; every other
            // created .iad file is ignored.
            if (info.Name.Equals(continueFileName, StringComparison.InvariantCultureIgnoreCase))
                Stop();
        }

        protected override bool CheckInstalledSoftware()
        {
            bool isInstalled = base.CheckInstalledSoftware();
            if (isInstalled)
            {
                // Orphan backup files are looked for only once the base check reports the software
                // as installed.
                CheckForOrphanFiles();
            }
            return isInstalled;
        }

        protected override void WriteSessionHistory()
        {
            List<ISession> sessions =
                patient.Sessions.Where(item => item.ApplicationId == applicationGuid)
                    .OrderByDescending(item => item.UpdateDate).ToList();
            // Transforms current session list to XML and writes to instrument directory.
            if (sessions.Count == 0)
                return;
            // Both files cover the same sessions of this application, newest first. IdWriter
            // writes their ids in the reverse of this order.
            IdWriter idWriter = new IdWriter(sessions, Path.Combine(dataDirectory, sessionIdsfileName));
            idWriter.Write();
            SessionsWriter writer = new SessionsWriter(sessions, Path.Combine(dataDirectory, historyFileName));
            writer.Write();
        }

        protected override void WriteSession()
        {
            SessionNameReader snReader = new SessionNameReader(Path.Combine(dataDirectory, measurementNameFile));
            snReader.Read();
            base.WriteSession();
        }

        protected override void SaveSessionToDatabase()
        {
            // measurename.iad supplies the session name that is handed to whichever reader runs
            // below.
            SessionNameReader snReader = new SessionNameReader(Path.Combine(dataDirectory, measurementNameFile));
            snReader.Read();

            string editFilePath = Path.Combine(dataDirectory, editFilename);
            string backupFilePath = Path.Combine(dataDirectory, backupFileName);

            // The value stays 1 when earside.iad is missing; EarSideReader also keeps 1 when the
            // file's first line is not a number.
            int earSide = 1;

            string earSideFilePath = Path.Combine(dataDirectory, earSideFileName);
            if (File.Exists(earSideFilePath))
            {
                EarSideReader eReader = new EarSideReader(earSideFilePath);
                eReader.Read();
                earSide = eReader.EarSide;
            }
            string images = ReadImageFile(dataDirectory, "ScreenThumbNail.bmp");

            // An edit file takes precedence over backup files; when neither is present, nothing is
            // saved.
            if (File.Exists(editFilePath))
            {
                Action readEdit = () =>
                {
                    Reader reader = new EditSessionReader(database, session, editFilePath, applicationGuid, moduleGuid, earSide, images, snReader.SessionName);
                    reader.Read();
                };
                // When a read fails, the user is shown the path, the message and the stack trace,
                // and the callback returns true only for the answer Yes.
                Func<Exception, bool> ask = e => MessageBoxResult.Yes == MessageBox.Show(String.Format(Resources.FailedToRead, editFilePath, e.Message, e.StackTrace), Resources.Error, MessageBoxButton.YesNo);

                readEdit.TryRepeat(ask);

            }
            else if (File.Exists(backupFilePath))
            {
                Reader reader = new EpSessionReader(database, backupFilePath, applicationGuid, moduleGuid, earSide, images, snReader.SessionName);
                reader.Read();
            }
        }

        protected override void Stop()
        {
            if (!IsStarted)
                return;
            // Without continue.iad the base Stop runs. With it, continue.iad is deleted first,
            // then the session is saved and the history files are rewritten.
            string fileName = Path.Combine(dataDirectory, continueFileName);
            if (File.Exists(fileName))
            {
                Action delete = () => File.Delete(fileName);
                delete.TryRepeat(3, TimeSpan.FromMilliseconds(retryDelayInMilliseconds));
                // A save the database refuses keeps the backup files; the program runs on.
                try
                {
                    SaveSessionToDatabase();
                }
                catch (DatabasePermissionException)
                {
                }
                // The history is rewritten whether or not the database accepted the save.
                WriteSessionHistory();
            }
            else
                base.Stop();
        }

        /// <summary>
        /// On Yes the backup is saved as a session and the files are cleaned up. On No the backup
        /// files are deleted.
        /// </summary>
        private void CheckForOrphanFiles()
        {
            if (File.Exists(Path.Combine(dataDirectory, backupFileName)))
            {
                MessageBoxResult result = MessageBox.Show(Resources.SaveData, Resources.ExistingData, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    SaveSessionToDatabase();
                    CleanUpFiles();
                }
                else
                {
                    // The pattern matches every numbered backup file, not only backupfile1.iad,
                    // which is the only file whose presence is checked.
                    Action delete = () => Array.ForEach(Directory.GetFiles(dataDirectory, "backupfile*.iad"), File.Delete);
                    delete.TryRepeat(3, TimeSpan.FromMilliseconds(retryDelayInMilliseconds));
                }
            }
        }
    }
}
