/*
 * Adapts the shared process steps for an instrument that exchanges .iad files in dataDirectory.
 * CheckInstalledSoftware finds the instrument's program through a .i2a file one folder above the
 * data folder. SaveSessionToDatabase imports a measurement, preferring the edit file over
 * yesaud.iad and using the ear side and thumbnail found next to them. WriteInstrument and
 * WriteSessionHistory write set.iad and hist.iad into the same folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    class AbrisProcessTemplate : ProcessTemplate
    {
        private const string dataFileName = "yesaud.iad";
        private const string historyFileName = "hist.iad";
        private const string measurementNameFile = "measurename.iad";
        private const string earSideFileName = "earside.iad";

        public AbrisProcessTemplate(IDatabase database, string dataDirectory, string instrumentName, Guid moduleGuid, string editFileName)
            : base(database, dataDirectory, instrumentName, moduleGuid, editFileName)
        {
        }

        /// <summary>
        /// Succeeds only when both the resolved program file and the data folder exist. Example:
        /// data folder R\Data and instrument name N give the config R\N.i2a; a stored path
        /// bin\n.exe becomes R\bin\n.exe, while a rooted path is used unchanged.
        /// </summary>
        protected override bool CheckInstalledSoftware()
        {
            var dirInfo = new DirectoryInfo(dataDirectory);
            var root = dirInfo.Parent;

            // A data folder at a drive root has no parent, so no config file can be located.
            if (root == null)
                return false;

            var instrumentConfigFile = Path.Combine(root.FullName, instrumentName + ".i2a");

            var appPathReader = new ApplicationPathReader(instrumentConfigFile);
            appPathReader.Read();
            externalModulePath = appPathReader.ApplicationPath;
            // An empty stored path combines to the root folder itself, and File.Exists is false
            // for a folder, so the check then fails.
            if (!Path.IsPathRooted(externalModulePath))
                externalModulePath = Path.Combine(root.FullName, externalModulePath);

            return File.Exists(externalModulePath) && Directory.Exists(dataDirectory);
        }

        protected override void WriteSession()
        {
            var measurementNameReader = new SessionNameReader(Path.Combine(dataDirectory, measurementNameFile));
            measurementNameReader.Read();
            base.WriteSession();
        }

        protected override void SaveSessionToDatabase()
        {
            var measurementNameReader = new SessionNameReader(Path.Combine(dataDirectory, measurementNameFile));
            measurementNameReader.Read();
			
            var editFileName = Path.Combine(dataDirectory, editFilename);
            // The local shadows the constant of the same name, which is why the class-qualified
            // name is used here.
            var dataFileName = Path.Combine(dataDirectory, AbrisProcessTemplate.dataFileName);

            // Ear side 1 is used when earside.iad is absent.
            var earSide = 1;
            var earSideFilePath = Path.Combine(dataDirectory, earSideFileName);
            if (File.Exists(earSideFilePath))
            {
                var earsideReader = new EarSideReader(earSideFilePath);
                earsideReader.Read();
                earSide = earsideReader.EarSide;
            }

            var images = ReadImageFile(dataDirectory, "ScreenThumbNail.bmp");
            // The edit file takes priority; yesaud.iad is read only when no edit file exists, and
            // with neither file nothing is imported.
            if (File.Exists(editFileName))
            {
                Action action = () =>
                {
                    // Unlike SessionReader below, this reader is also given the base session.
                    var reader = new EditSessionReader(database, session, editFileName, applicationGuid, moduleGuid, earSide, images, measurementNameReader.SessionName);
                    reader.Read();
                };
                // Shows the file name, message and stack trace of the failure and returns true
                // only when the user answers Yes.
                Func<Exception, bool> abortHandler = (Exception e) =>
                {
                    var result = MessageBox.Show(string.Format(Properties.Resources.FailedToRead, editFileName, e.Message, e.StackTrace), Properties.Resources.Error, MessageBoxButton.YesNo);
                    return MessageBoxResult.Yes == result;
                };
                Extensions.QueryExtension.TryRepeat(action, abortHandler);
            }
            else if (File.Exists(dataFileName))
            {
                var reader = new SessionReader(database, dataFileName, applicationGuid, moduleGuid, earSide, images, measurementNameReader.SessionName);
                reader.Read();
            }
        }

        protected override void WriteInstrument()
        {
            var dirInfo = new DirectoryInfo(dataDirectory);
            var instrumentFilename = Path.Combine(dataDirectory, "set.iad");
            // The data folder's own name goes into the instrument record along with fixed values.
            var writer = new InstrumentWriter(instrumentFilename, "", "EP10.100", dirInfo.Name, 0, 0, true);
            writer.Write();
        }

        protected override void WriteSessionHistory()
        {
            // Keeps only sessions of this application, newest UpdateDate first; when there are
            // none, hist.iad is not written.
            var sessions = patient.Sessions.Where(item => item.ApplicationId == applicationGuid).OrderByDescending(item => item.UpdateDate).ToList();
            if (sessions.Count == 0) return;

            var writer = new SessionsWriter(sessions, Path.Combine(dataDirectory, historyFileName));
            writer.Write();
        }
    }
}
