using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

using ZenveNo.WELBEVIO;
using ZenveNo.WELBEVIO.Shell;

namespace ZALNERO.MIA.IAB2loader
{
    /// <summary>
    /// Base of the measuring modules. On activation it writes the current client, clinic and
    /// instrument into the module folder and starts the measuring program named there; when the
    /// program exits, ExitModule stores what it left as sessions of the client.
    /// </summary>
    public class Loader : IModule
    {
        #region Protected Members
        protected IShell shell;
        /// <summary>
        /// The shell's MIA module, which holds the current ids and hands out the data objects.
        /// </summary>
        protected IMia im;
        protected IClient client;
        protected IExaminer examiner;
        protected IClinic clinic;
        protected IInstrument instrument;
        protected IHardware hardware;
        /// <summary>
        /// The hardware group named like the module. Sessions are stored with its Id.
        /// </summary>
        protected IHardwareGroup hardwareGroup;
        #endregion

        #region private Members
        private string editFilename;
        #endregion

        #region Public Properties
        public string ModuleName { get; set; }

        public string ModuleFolderName { get; set; }

        public string[] InstrumentNames { get; set; }

        public MemoryStream ModuleBitmap { get; set; }

        public string SoftwareId { get; set; }

        public bool CanEditSession { get; set; }

        /// <summary>
        /// The file the current session is handed over in for editing. Defaults to
        /// "edit" + ModuleFolderName + ".iad".
        /// </summary>
        public string EditFilename
        {
            get { return editFilename ?? "edit" + ModuleFolderName + ".iad"; }
            set { editFilename = value; }
        }

        public bool ModuleEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// The module's exchange folder, InstallPath + ModuleFolderName ending in a separator.
        /// InstallPath is read from the first of the two registry keys that exists.
        /// </summary>
        protected DirectoryInfo ModulePath
        {
            get
            {
                Microsoft.Win32.RegistryKey pathKEY = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Evrovex\ZenmeTo");
                if (pathKEY == null)
                    pathKEY = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Medical Equipment\ZenmeTo");

                return new DirectoryInfo((string)pathKEY.GetValue("InstallPath") + ModuleFolderName + Path.DirectorySeparatorChar);
            }
        }
        #endregion

        #region IModule
        /// <summary>
        /// Takes the shell and finds the MIA among its modules.
        /// </summary>
        public virtual void Initialize(IShell shell)
        {
            this.shell = shell;
            foreach (IModule module in shell.Modules)
            {
                if (module is IMia)
                    im = (IMia)module;
            }
        }

        public void Finalizer()
        {
            shell = null;
            im = null;
        }

        /// <summary>
        /// Runs the module for the current client: writes the exchange files and starts the
        /// measuring program.
        /// </summary>
        public void Activate()
        {
            client = im.GetClientObject;
            client.Id = im.CurrentClientId;
            client.Load();

            examiner = im.GetExaminerObject;
            examiner.Id = im.CurrentExaminerId;
            examiner.Load();

            clinic = im.GetClinicObject;
            clinic.Id = im.CurrentClinicId;
            clinic.Load();

            // Id 0 means no instrument is chosen; the files then get placeholder fields.
            instrument = im.GetInstrumentObject;
            instrument.Id = im.CurrentInstrumentId;
            if (instrument.Id != 0)
                instrument.Load();

            hardware = im.GetHardwareObject;
            hardware.Id = instrument.HardwareId;

            hardwareGroup = im.GetHardwareGroupObject;
            hardwareGroup.GroupName = ModuleName;
            hardwareGroup.Load();

            SaveSessionsToXml();

            // Only a session this module stored is handed to the program for editing.
            if (CanEditSession && im.CurrentSessionId != 0)
            {
                ISession session = im.GetSessionObject;
                session.Id = im.CurrentSessionId;
                session.Load();
                if (session.HardwareGroupId == hardwareGroup.Id)
                    WriteEditSession();
            }

            SaveClientInfo();
            SaveClinicInfo();
            SaveInstrument();
            StartModuleInterfaceWindow();
        }

        /// <summary>
        /// The module has no window of its own to hide; the MIA learns that the session is done.
        /// </summary>
        public void Deactivate()
        {
            im.SessionFinalized();
        }
        #endregion

        #region Virtual
        /// <summary>
        /// Returns the program named in the config file SoftwareId up to its dot + ".i2a" (e.g.
        /// EclipseDP.i2a): two comma fields, the second the program, relative to the module folder.
        /// </summary>
        protected virtual string GetExternalModulePath()
        {
            string[] fields = System.IO.File.ReadAllText(ModulePath.FullName + SoftwareId.Split('.')[0] + ".i2a", Encoding.Default).Replace("\"", "").Split(',');
            if (fields.Length != 2)
                return string.Empty;

            return Path.Combine(ModulePath.FullName, fields[1].Trim());
        }

        protected virtual void SaveSessionsToXml()
        {
        }

        /// <summary>
        /// Writes the tests of the current session to EditFilename.
        /// </summary>
        protected virtual void WriteEditSession()
        {
            byte[] data = new byte[0];
            ISession session = im.GetSessionObject;
            session.Id = im.CurrentSessionId;
            session.Load();
            foreach (DataRow row in session.GetTestList().Tables[0].Rows)
                data = AppendArray((byte[])row["fld_test_data"], data);

            System.IO.File.WriteAllBytes(ModulePath.FullName + EditFilename, data);
        }

        /// <summary>
        /// Writes cpr.iad: 19 quoted fields, as IapLoader does.
        /// </summary>
        protected virtual void SaveClientInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Encaps(client.FirstName) + ",");
            sb.Append(Encaps(client.LastName) + ",");
            sb.Append(Encaps(ToDateTime(client.BirthDate).ToString("yyyyMMdd", CultureInfo.InvariantCulture)) + ",");
            sb.Append(Encaps(client.PersonNumber) + ",");
            sb.Append(Encaps(client.Address + " " + client.Address2) + ",");
            sb.Append(Encaps(client.City) + ",");
            sb.Append(Encaps(client.State) + ",");
            sb.Append(Encaps(client.ZipCode) + ",");
            sb.Append(Encaps(CountryName(client.CountryId)) + ",");
            sb.Append(Encaps(ToDateTime(client.CreateDate).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)) + ",");
            sb.Append(Encaps(examiner.Initials) + ",");
            sb.Append(Encaps("") + ",");
            sb.Append(Encaps("") + ",");
            sb.Append((client.Male != null ? Encaps(client.Male == true ? "M" : "F") : "\" \"") + ",");
            sb.Append(Encaps(client.Telephone) + ",");
            sb.Append(Encaps(instrument.InstrumentName) + ",");
            sb.Append(Encaps(hardwareGroup.Id.ToString(CultureInfo.InvariantCulture)) + ",");
            sb.Append(Encaps(hardwareGroup.GroupName) + ",");
            sb.Append(Encaps(client.Email));

            WriteLine("cpr.iad", sb.ToString(), Encoding.Default);
        }

        /// <summary>
        /// Writes company.iad: 12 quoted fields, as IapLoader does.
        /// </summary>
        protected virtual void SaveClinicInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Encaps(clinic.Id.ToString(CultureInfo.InvariantCulture)) + ",");
            sb.Append(Encaps(clinic.UniqueId) + ",");
            sb.Append(Encaps(clinic.Name) + ",");
            sb.Append(Encaps(clinic.Address + " " + clinic.Address2) + ",");
            sb.Append(Encaps(clinic.City) + ",");
            sb.Append(Encaps(clinic.State) + ",");
            sb.Append(Encaps(clinic.ZipCode) + ",");
            sb.Append(Encaps(CountryName(clinic.CountryId)) + ",");
            sb.Append(Encaps(clinic.Telephone) + ",");
            sb.Append(Encaps(clinic.FaxNumber) + ",");
            sb.Append(Encaps(ToDateTime(clinic.CreateDate).ToString("yyyyMMdd", CultureInfo.InvariantCulture)) + ",");
            sb.Append(Encaps(clinic.Email));

            WriteLine("company.iad", sb.ToString(), Encoding.Default);
        }

        /// <summary>
        /// Writes set.iad: software id, instrument name, COM port, the first two digits of the baud
        /// rate or "USB", module folder name; placeholders when no instrument is chosen.
        /// </summary>
        protected virtual void SaveInstrument()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Encaps(SoftwareId) + ",");
            if (instrument.Id != 0)
            {
                sb.Append(Encaps(instrument.InstrumentName) + ",");
                sb.Append(instrument.Comport.ToString(CultureInfo.InvariantCulture) + ",");
                sb.Append(Encaps(!instrument.Usb && instrument.BaudRate != 0 ? instrument.BaudRate.ToString(CultureInfo.InvariantCulture).Substring(0, 2) : "USB") + ",");
            }
            else
                sb.Append("\"\",0," + Encaps("USB") + ",");
            sb.Append(Encaps(ModuleFolderName) + "\r\n");

            WriteLine("set.iad", sb.ToString(), Encoding.ASCII);
        }

        /// <summary>
        /// Starts the program GetExternalModulePath names, in the module folder; ExitModule runs when
        /// it exits. Without a config file or program nothing starts and the files are removed.
        /// </summary>
        protected virtual void StartModuleInterfaceWindow()
        {
            string program;
            try
            {
                program = GetExternalModulePath();
            }
            catch
            {
                program = string.Empty;
            }

            if (!System.IO.File.Exists(program))
            {
                MessageBox.Show("Application not found", ModuleName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                CleanUpFiles();
                return;
            }

            Process process = new Process();
            process.StartInfo.FileName = program;
            process.StartInfo.WorkingDirectory = ModulePath.FullName;
            process.StartInfo.UseShellExecute = false;
            process.EnableRaisingEvents = true;
            process.Exited += new EventHandler(ProcessExited);
            process.Start();
        }

        /// <summary>
        /// Runs when the program has exited.
        /// </summary>
        protected virtual void HandleProgramExit(object sender, EventArgs e)
        {
            ExitModule();
        }

        /// <summary>
        /// Stores YESAUD.iad as a new session, then removes the exchange files.
        /// </summary>
        protected virtual void ExitModule()
        {
            SaveSessionToDB();
            CleanUpFiles();
            Deactivate();
        }

        /// <summary>
        /// Deletes the files written for the program and the ones it leaves behind.
        /// </summary>
        protected virtual void CleanUpFiles()
        {
            foreach (string name in new string[] { "cpr.iad", "company.iad", "set.iad", "hist.iad", "measurename.iad", EditFilename })
                DeleteFile(ModulePath.FullName + name);
        }

        /// <summary>
        /// Returns a followed by b.
        /// </summary>
        protected virtual byte[] AppendArray(byte[] a, byte[] b)
        {
            byte[] c = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, c, 0, a.Length);
            Buffer.BlockCopy(b, 0, c, a.Length, b.Length);
            return c;
        }
        #endregion

        #region Helper functions
        protected string Encaps(string s)
        {
            return "\"" + s + "\"";
        }

        protected DateTime ToDateTime(string s)
        {
            return Convert.ToDateTime(s, CultureInfo.InvariantCulture);
        }

        protected void DeleteFile(string file)
        {
            try
            {
                System.IO.File.Delete(file);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The modules show message boxes while they store the results, so HandleProgramExit runs on the
        /// shell's thread.
        /// </summary>
        private void ProcessExited(object sender, EventArgs e)
        {
            ISynchronizeInvoke owner = shell as ISynchronizeInvoke;
            if (owner != null && owner.InvokeRequired)
                owner.BeginInvoke(new EventHandler(HandleProgramExit), new object[] { sender, e });
            else
                HandleProgramExit(sender, e);
        }

        /// <summary>
        /// The text inside the last parentheses of the display name of the culture with this LCID,
        /// e.g. "United States"; empty when none matches.
        /// </summary>
        private string CountryName(int lcid)
        {
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                if (ci.LCID == lcid)
                {
                    string name = ci.DisplayName;
                    int index = name.LastIndexOf("(");
                    return name.Substring(index + 1, name.Length - index - 2);
                }
            }
            return string.Empty;
        }

        private void WriteLine(string file, string line, Encoding encoding)
        {
            using (StreamWriter sw = new StreamWriter(new FileStream(ModulePath.FullName + file, FileMode.Create, FileAccess.Write, FileShare.None), encoding))
            {
                sw.WriteLine(line);
            }
        }

        /// <summary>
        /// Stores YESAUD.iad as a new session of the client in today's session group.
        /// </summary>
        private void SaveSessionToDB()
        {
            FileInfo fi = new FileInfo(ModulePath.FullName + "YESAUD.iad");
            if (!ModuleEnabled || !fi.Exists)
                return;

            ISessionGroup group = im.GetSessionGroupObject;
            group.Id = client.GetLastSessionGroupId();
            group.Load();
            // A group from an earlier day, or none, gives a new group for today.
            if (group.CreateDate != DateTime.Today.ToString(CultureInfo.InvariantCulture) || group.Id == 0)
            {
                group.CreateDate = DateTime.Today.ToString(CultureInfo.InvariantCulture);
                group.UpdateDate = group.CreateDate;
                group.Description = DateTime.Today.ToString();
                group.SaveNew();
                client.AddSessionGroup(group.Id, im.CurrentExaminerId);
            }

            ISession session = im.GetSessionObject;
            session.CreateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            session.UpdateDate = session.CreateDate;
            session.ExaminerId = im.CurrentExaminerId;
            session.SessionGroupId = group.Id;
            session.SessionName = ModuleName;
            session.SessionSettings = "";
            session.SessionInstrumentId = im.CurrentInstrumentId;
            session.HardwareGroupId = hardwareGroup.Id;
            session.HardwareId = instrument.HardwareId;
            session.SaveNew();

            ITest test = im.GetTestObject;
            test.SessionId = session.Id;
            test.TestData = System.IO.File.ReadAllBytes(fi.FullName);
            test.SaveNew();

            DeleteFile(fi.FullName);
        }
        #endregion
    }
}
