using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Properties;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <summary>
    /// Abstract base class for external executable processes 
    /// </summary>
    internal abstract class ProcessTemplate
    {
        protected readonly IDatabase database;
        protected readonly string dataDirectory;
        protected readonly string instrumentName;
        protected readonly Guid moduleGuid;
        protected readonly string editFilename;
        protected string externalModulePath;
        private System.Diagnostics.Process externalProcess;
        protected readonly ISession session;
        protected readonly IPatient patient;
        protected readonly IExaminer examiner;
        protected readonly IClinic clinic;
        protected readonly int sessionId;
        protected readonly int patientId;
        protected readonly int examinerId;
        protected readonly Guid applicationGuid;

        public bool IsReadonly { get; set; }
        public bool IsStarted { get; set; }
        public Action Exited { get; set; }

        /// <summary>
        /// Main template to run external executable processes
        /// </summary>
        /// <param name="database">The application database</param>
        /// <param name="dataDirectory">Data directory of the external executable process</param>
        /// <param name="instrumentName">Name of the instrument</param>
        /// <param name="moduleGuid">The guid associated to the module</param>
        /// <param name="editFileName">Data filename of unsaved session after process will be closed</param>
        protected ProcessTemplate(IDatabase database, string dataDirectory, string instrumentName, Guid moduleGuid, string editFileName)
        {
            // The selection is captured once, here. Changes to the database selection during the
            // run do not affect it. The ids are 0 when nothing is selected.
            this.database = database;
            session = database.SelectedSession;
            sessionId = database.SelectedSession?.Id ?? 0;
            patient = database.SelectedPatient;
            patientId = database.SelectedPatient?.Id ?? 0;
            examiner = database.SelectedExaminer;
            examinerId = database.SelectedExaminer?.Id ?? 0;
            clinic = database.SelectedClinic;
            this.dataDirectory = dataDirectory;
            this.instrumentName = instrumentName;
            this.moduleGuid = moduleGuid;
            // Guid.Empty when the database offers no IApplicationCommunication. Sessions are then
            // matched and saved under the empty Guid.
            applicationGuid = database.GetInterface<IApplicationCommunication>()?.ApplicationGuid.ToGuid() ?? Guid.Empty;
            editFilename = editFileName;

            // Only the patient is required. Session, examiner and clinic may be null.
            if (database.SelectedPatient == null) throw new ArgumentException(@"Current patient cannot be null");
        }

        /// <summary>
        /// Start process
        /// </summary>
        public virtual void Start()
        {
            // IsStarted stops a second Start and pairs with the check in Stop, so results are
            // saved once per run.
            if (IsStarted) return;
            IsStarted = true;

            if (!CheckInstalledSoftware())
            {
                MessageBox.Show(Resources.ProcessTemplate_Start_Application_not_found_, Resources.ProcessTemplate_Start_Information, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // Exited is still invoked so the caller regains control when the program is
                // missing.
                Deactivate();
            }
            else
            {
                // Every exchange file is in place before the process is launched. readonly.iad is
                // only written in readonly mode.
                WriteReadonly();
                WriteApplicationName();
                WriteInstrument();
                WriteSessionHistory();
                WriteSession();
                WriteClient();
                WriteClinic();
                // A program that cannot be launched is handled like a missing one, and the
                // transfer files are removed.
                if (!StartExternalModule())
                {
                    MessageBox.Show(Resources.ProcessTemplate_Start_Application_not_found_, Resources.ProcessTemplate_Start_Information, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    IsStarted = false;
                    CleanUpFiles();
                    Deactivate();
                }
            }
        }

        /// <summary>
        /// Called when external process exited or crashed
        /// </summary>
        protected virtual void Stop()
        {
            // Runs from the process Exited event. Results are read before CleanUpFiles removes the
            // .iad files, and the caller is notified last. A save the database refuses keeps the
            // files, and the caller is notified all the same.
            if (!IsStarted) return;
            IsStarted = false;

            try
            {
                SaveSessionToDatabase();
                CleanUpFiles();
            }
            catch (DatabasePermissionException)
            {
            }
            Deactivate();
        }

        /// <summary>
        /// Validates the existing required files
        /// </summary>
        /// <returns>Returns true if file is found or when file was not set to be required</returns>
        protected virtual bool CheckInstalledSoftware()
        {
            // The instrument's .i2a file holds the program path. A relative path is resolved
            // against dataDirectory, e.g. "app\run.exe" under "C:\Data" gives
            // "C:\Data\app\run.exe".
            var filePath = Path.Combine(dataDirectory, instrumentName + ".i2a");
            var reader = new ApplicationPathReader(filePath);
            reader.Read();
            externalModulePath = reader.ApplicationPath;
            if (!Path.IsPathRooted(externalModulePath)) externalModulePath = Path.Combine(dataDirectory, externalModulePath);
            return File.Exists(externalModulePath) && Directory.Exists(dataDirectory);
        }

        /// <summary>
        /// Write all sessions for the current patient
        /// </summary>
        protected virtual void WriteSessionHistory()
        {
            // Only this application's sessions, newest first. Each one becomes an XML file named
            // from its CreateDate.
            var sessions = patient.Sessions.Where(item => item.ApplicationId == applicationGuid).OrderByDescending(item => item.UpdateDate).ToList();
            if (sessions.Count == 0) return;
            foreach (var sess in sessions)
            {
                var fileName = sess.CreateDate.ToPaddedFilename("xml");
                var writer = new XmlSessionWriter(sess, Path.Combine(dataDirectory, fileName));
                writer.Write();
            }
        }

        /// <summary>
        /// Write the current session as binary file
        /// </summary>
        protected virtual void WriteSession()
        {
            // The edit file is written only when the selected session belongs to this application.
            // earside.iad carries the ear side of the first test only.
            if (session != null && sessionId != 0 && session.ApplicationId == applicationGuid)
            {
                var filePath = Path.Combine(dataDirectory, editFilename);
                var writer = new SessionWriter(session, filePath);
                writer.Write();
                var test = session.Tests?.FirstOrDefault();
                if (test == null) return;
                filePath = Path.Combine(dataDirectory, "earside.iad");
                var earSideWriter = new EarSideWriter(test.EarSideId, filePath);
                earSideWriter.Write();
            }
        }

        /// <summary>
        /// Write the client data to the transferfile
        /// </summary>
        protected virtual void WriteClient()
        {
            var filePath = Path.Combine(dataDirectory, "cpr.iad");
            // Initials are null when no examiner is selected.
            var cprWriter = new ClientWriter(patient, filePath, examiner?.Initials, instrumentName, 0, instrumentName);
            cprWriter.Write();
        }

        /// <summary>
        /// Write the clinic data to the transfer file
        /// </summary>
        protected virtual void WriteClinic()
        {
            var filePath = Path.Combine(dataDirectory, "company.iad");
            var companyWriter = new ClinicWriter(clinic, filePath);
            companyWriter.Write();
        }

        /// <summary>
        /// Write the mode to the transfer file
        /// </summary>
        protected virtual void WriteReadonly()
        {
            if (!IsReadonly) return;
            const string content = "Readonly";
            var filePath = Path.Combine(dataDirectory, "readonly.iad");
            var readonlyWriter = new ReadonlyWriter(content, filePath);
            readonlyWriter.Write();
        }

        /// <summary>
        /// Write the application name to the transfer file
        /// </summary>
        protected virtual void WriteApplicationName()
        {
            var filePath = Path.Combine(dataDirectory, "appname.iad");
            var applicationNameWriter = new ApplicationNameWriter("ZenmeToII", filePath);
            applicationNameWriter.Write();
        }

        /// <summary>
        /// Write the instument to the transfer file
        /// </summary>
        protected virtual void WriteInstrument()
        {
            var directoryInfo = new DirectoryInfo(dataDirectory);
            var filePath = Path.Combine(dataDirectory, "set.iad");
            // The last folder name of dataDirectory is passed, e.g. "Module1" for
            // "C:\Data\Module1".
            var instrumentWriter = new InstrumentWriter(filePath, "", instrumentName, directoryInfo.Name, 0, 0, true);
            instrumentWriter.Write();
        }

        /// <summary>
        /// Start the external process
        /// </summary>
        /// <returns>True if process started, false if not</returns>
        protected virtual bool StartExternalModule()
        {
            try
            {
                // EnableRaisingEvents is required for Exited to fire. With UseShellExecute false,
                // FileName must name the executable itself.
                externalProcess = new System.Diagnostics.Process { StartInfo = { FileName = externalModulePath, WorkingDirectory = dataDirectory } };
                externalProcess.StartInfo.CreateNoWindow = false;
                externalProcess.StartInfo.UseShellExecute = false;
                externalProcess.EnableRaisingEvents = true;
                externalProcess.Exited += (sender, args) => { Stop(); ((System.Diagnostics.Process)sender).Dispose(); };
                externalProcess.Start();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Save session to database after process finished
        /// </summary>
        protected virtual void SaveSessionToDatabase()
        {
            // Ear side defaults to 1 when the program left no earside.iad.
            var earSide = 1;
            var earSideFilePath = Path.Combine(dataDirectory, "earside.iad");
            if (File.Exists(earSideFilePath))
            {
                var reader = new EarSideReader(earSideFilePath);
                reader.Read();
                earSide = reader.EarSide;
            }

            // The same thumbnail is attached to every session saved in this pass.
            var images = ReadImageFile(dataDirectory, "ScreenThumbNail.bmp");
            var files = Directory.GetFiles(dataDirectory, "*.xml", SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                var fi = new FileInfo(file);
                // Only XML files at least 6 characters long whose names start with two digits
                // become new sessions, e.g. "12.xml" but not "ab.xml".
                if (fi.Name.Length < 6)
                {
                    continue;
                }

                if (!Regex.IsMatch(fi.Name.Substring(0, 2), @"^\d{2}$"))
                {
                    continue;
                }

                var reader = new SessionReader(database, file, applicationGuid, moduleGuid, earSide, images);
                reader.Read();
            }
        }

        /// <summary>
        /// Read an image from a file for thumbnail purposes
        /// </summary>
        /// <param name="filePath">The path of the file</param>
        /// <param name="imageFile">The name of the image file</param>
        /// <returns>Base 64 encoded string containing bitmap image</returns>
        protected virtual string ReadImageFile(string filePath, string imageFile)
        {
            var reader = new ImageReader(Path.Combine(filePath, imageFile));
            return reader.Read();
        }

        /// <summary>
        /// Clean up transfer files from the external program
        /// </summary>
        protected virtual void CleanUpFiles()
        {
            // Only .iad files are removed here; SessionReader deletes each result XML itself. Each
            // delete goes through TryRepeat with 3 tries, 200 ms apart.
            var files = Directory.GetFiles(dataDirectory, "*.iad");
            foreach (var file in files)
            {
                Action fileDelete = () => File.Delete(file);
                fileDelete.TryRepeat(3, TimeSpan.FromMilliseconds(200));
            }
        }

        /// <summary>
        /// Disable the current application and return to the main application process
        /// </summary>
        protected virtual void Deactivate()
        {
            Exited?.Invoke();
        }
    }
}
