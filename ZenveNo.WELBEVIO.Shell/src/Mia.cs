/*
 * Serves as the MIA form that the shell hosts: it holds one SQL connection, returns fresh data
 * objects bound to it and keeps the current user, examiner, clinic, client, session group, session
 * and instrument ids. Choosing a client sets the client id and reloads its sessions, which resets
 * the session group to the client's latest and the session to 0. Choosing a session then sets both
 * the session and its group. The shell calls ChooseInstrument before it activates a module, and
 * SessionFinalized refreshes the session list afterwards. A hidden menu exports or imports a
 * client as XML, optionally encrypted with the database's key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.Shell
{
    /// <summary>
    /// The MIA module: hands out the data objects on the open connection, keeps the current ids and
    /// lists the clients; the chosen client becomes the current one.
    /// </summary>
    public class Mia : ZenveNo.WELBEVIO.Loader
    {
        /// <summary>
        /// Used as both the current user id and the current examiner id; nothing else sets these
        /// two in this class.
        /// </summary>
        private const int adminId = 59;

        /// <summary>
        /// Clients fill the form; each item's Tag holds the client id as an int.
        /// </summary>
        private ListView listViewClients;
        /// <summary>
        /// Sessions of the current client sit along the bottom; each item's Tag holds the whole
        /// DataRow of its session.
        /// </summary>
        private ListView listViewSessions;

        /// <summary>
        /// The connection must already be usable, because the constructor queries clinics and
        /// clients before it returns.
        /// </summary>
        public Mia(SqlConnection connection)
        {
            this.sqlConnection = connection;

            this.Text = "MIA";
            this.ControlBox = false;
            this.ClientSize = new System.Drawing.Size(500, 350);
            // Added to Controls first, the Fill list is docked last, so it takes only the space
            // the toolbar (top) and session list (bottom) leave.
            this.listViewClients = new ListView();
            this.listViewClients.Dock = DockStyle.Fill;
            this.listViewClients.View = View.Details;
            this.listViewClients.FullRowSelect = true;
            this.listViewClients.MultiSelect = false;
            this.listViewClients.Columns.Add("First name", 150);
            this.listViewClients.Columns.Add("Last name", 150);
            this.listViewClients.Columns.Add("Person number", 150);
            this.listViewClients.Name = "listViewClients";
            this.listViewClients.SelectedIndexChanged += new EventHandler(this.listViewClients_SelectedIndexChanged);
            this.listViewSessions = new ListView();
            this.listViewSessions.Name = "listViewSessions";
            this.listViewSessions.Dock = DockStyle.Bottom;
            this.listViewSessions.Height = 120;
            this.listViewSessions.View = View.Details;
            this.listViewSessions.FullRowSelect = true;
            this.listViewSessions.MultiSelect = false;
            this.listViewSessions.Columns.Add("Session", 150);
            this.listViewSessions.Columns.Add("Module", 150);
            this.listViewSessions.Columns.Add("Created", 150);
            this.listViewSessions.SelectedIndexChanged += new EventHandler(this.listViewSessions_SelectedIndexChanged);
            this.toolBar = new ToolStrip();
            // Refresh reloads only the client list; the session list and the current ids stay as
            // they are.
            this.toolBar.Items.Add("Refresh", null, delegate { this.LoadClients(); });
            this.Controls.Add(this.listViewClients);
            this.Controls.Add(this.listViewSessions);
            this.Controls.Add(this.toolBar);
            this.CreateMiaMenu();

            // No login: the examiner is the administrator, the clinic the database's clinic.
            this.CurrentUserId = Mia.adminId;
            this.CurrentExaminerId = Mia.adminId;
            Clinic clinic = new Clinic();
            clinic.Connection = connection;
            // Only the first listed clinic is used; with no rows, CurrentClinicId is not assigned
            // here.
            DataRowCollection clinics = clinic.List().Tables[0].Rows;
            if (clinics.Count > 0)
            {
                this.CurrentClinicId = Convert.ToInt32(clinics[0]["fld_id"], CultureInfo.InvariantCulture);
            }

            this.LoadClients();
        }

        /// <summary>
        /// Lists the clients, at most MaxClients of them (0: all).
        /// </summary>
        public void LoadClients()
        {
            Client client = new Client();
            client.Connection = this.sqlConnection;
            // Convert.ToInt32 throws if the registry value is not a number; the default "0"
            // applies only when the value is absent.
            client.MaxRecords = Convert.ToInt32(Application.CommonAppDataRegistry.GetValue("MaxClients", "0"), CultureInfo.InvariantCulture);

            // Clearing first keeps a refresh from duplicating rows; if the selection is lost, the
            // handler sees an empty selection and keeps the current client id.
            this.listViewClients.Items.Clear();
            foreach (DataRow row in client.List().Tables[0].Rows)
            {
                ListViewItem item = new ListViewItem(row["fld_firstname"].ToString());
                item.SubItems.Add(row["fld_lastname"].ToString());
                item.SubItems.Add(row["fld_personnumber"].ToString());
                // Stored as a boxed int so that the (int) unboxing cast in the selection handler
                // succeeds; any other numeric type would throw there.
                item.Tag = Convert.ToInt32(row["fld_id"], CultureInfo.InvariantCulture);
                this.listViewClients.Items.Add(item);
            }
        }

        /// <summary>
        /// The first instrument of the clinic in the hardware group named like the module becomes
        /// the current instrument; 0 when there is none.
        /// </summary>
        public void ChooseInstrument(string moduleName)
        {
            // Reset first, so both early exits below leave 0 rather than the previous module's
            // instrument.
            this.CurrentInstrumentId = 0;

            HardwareGroup group = new HardwareGroup();
            group.Connection = this.sqlConnection;
            group.GroupName = moduleName;
            group.Load();
            // An Id of 0 after Load means no hardware group has this name, so no instrument is
            // chosen.
            if (group.Id == 0)
            {
                return;
            }

            Instrument instrument = new Instrument();
            instrument.Connection = this.sqlConnection;
            instrument.GroupId = group.Id;
            // Filtering by the current clinic means a group with instruments only in other clinics
            // also yields 0.
            instrument.FirmId = this.CurrentClinicId;
            DataRowCollection rows = instrument.List().Tables[0].Rows;
            if (rows.Count > 0)
            {
                // If the list returns rows with ids 7 and 9, instrument 7 becomes current, so the
                // row order from List decides.
                this.CurrentInstrumentId = Convert.ToInt32(rows[0]["fld_id"], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A new client starts in his latest session group, with no session chosen.
        /// </summary>
        private void listViewClients_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When the selection moves from one client to another, the event can fire while
            // nothing is selected; returning keeps the previous client current until the new one
            // arrives.
            if (this.listViewClients.SelectedItems.Count == 0)
            {
                return;
            }

            this.CurrentClientId = (int)this.listViewClients.SelectedItems[0].Tag;
            this.LoadSessions();
        }

        /// <summary>
        /// Lists the sessions of the current client; none is chosen, so a module starts a new one.
        /// </summary>
        private void LoadSessions()
        {
            // A fresh Client each call, so no state from an earlier load carries over.
            IClient client = this.GetClientObject;
            client.Id = this.CurrentClientId;
            client.Load();
            this.CurrentSessionGroupId = client.GetLastSessionGroupId();
            // Forcing 0 drops any session chosen for the previous client, so a module starts a new
            // session unless one is picked.
            this.CurrentSessionId = 0;

            this.listViewSessions.Items.Clear();
            foreach (DataRow row in client.GetSessionList().Tables[0].Rows)
            {
                ListViewItem item = new ListViewItem(row["fld_sessionname"].ToString());
                item.SubItems.Add(row["fld_groupname"].ToString());
                item.SubItems.Add(row["fld_createdate"].ToString());
                // The whole row is kept so the selection handler can read the session and group
                // ids without another query.
                item.Tag = row;
                this.listViewSessions.Items.Add(item);
            }
        }

        /// <summary>
        /// The chosen session is the one a module that can edit sessions hands to its program.
        /// </summary>
        private void listViewSessions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listViewSessions.SelectedItems.Count == 0)
            {
                // Deselecting clears only the session; the group id stays as it was.
                this.CurrentSessionId = 0;
                return;
            }

            DataRow row = (DataRow)this.listViewSessions.SelectedItems[0].Tag;
            this.CurrentSessionId = Convert.ToInt32(row["fld_id"], CultureInfo.InvariantCulture);
            // The chosen session's own group replaces the latest group that LoadSessions set.
            this.CurrentSessionGroupId = Convert.ToInt32(row["fld_session_group_id"], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A module has stored its results: the client's sessions are listed anew.
        /// </summary>
        public override void SessionFinalized()
        {
            // Reloading also sets the session back to 0 and the group to the latest, so the next
            // module run does not reuse the finished session.
            this.LoadSessions();
        }

        private MenuStrip miaMenu;

        public override MenuStrip MiaMenu
        {
            get { return this.miaMenu; }
        }

        /// <summary>
        /// Builds the MIA's own commands, merged into the shell's menu: the chosen client exported to a
        /// file, encrypted when asked, and such a file imported as a new client of the current examiner.
        /// </summary>
        private void CreateMiaMenu()
        {
            ToolStripMenuItem clientMenu = new ToolStripMenuItem("Client");
            clientMenu.DropDownItems.Add("Export client...", null, delegate
            {
                ZenveNo.WELBEVIO.UI.ClientExport export = new ZenveNo.WELBEVIO.UI.ClientExport();
                // The && short-circuits, so with no client chosen the dialog is never shown.
                if (this.CurrentClientId != 0 && export.ShowDialog() == DialogResult.OK)
                {
                    Client client = new Client { Connection = this.sqlConnection, Id = this.CurrentClientId };
                    client.Load();
                    System.Xml.XmlDocument data = new ZenveNo.WELBEVIO.Logic.XmlBuilder(client, this.sqlConnection).GetXml(export.ExportSessions);
                    if (export.EncryptData)
                    {
                        // Encryption works on bytes: the XML is saved to memory first, and the
                        // encrypted result is written as the whole file.
                        System.IO.MemoryStream xml = new System.IO.MemoryStream();
                        data.Save(xml);
                        System.IO.File.WriteAllBytes(export.Filename, this.GetCrypto().Encrypt(xml.ToArray()));
                    }
                    else
                    {
                        data.Save(export.Filename);
                    }
                }
            });
            clientMenu.DropDownItems.Add("Import client...", null, delegate
            {
                // The filter only limits what the dialog shows; the extension check below decides
                // how a file is read.
                OpenFileDialog open = new OpenFileDialog { Filter = "XML file(*.xml)|*.xml|Encrypted file(*.enc)|*.enc" };
                if (open.ShowDialog() == DialogResult.OK)
                {
                    System.Xml.XmlDocument data = new System.Xml.XmlDocument();
                    // The comparison ignores case, so "data.ENC" is decrypted, while a file with
                    // any other extension is read as plain XML.
                    if (open.FileName.EndsWith(".enc", StringComparison.OrdinalIgnoreCase))
                    {
                        using (System.IO.Stream file = System.IO.File.OpenRead(open.FileName))
                        {
                            // The file stays open only while the decrypted stream is loaded; the
                            // using block closes it afterwards.
                            data.Load(this.GetCrypto().Decrypt(file));
                        }
                    }
                    else
                    {
                        data.Load(open.FileName);
                    }
                    // The imported client is tied to the current examiner, which the constructor
                    // set to adminId.
                    Examiner examiner = new Examiner { Connection = this.sqlConnection, Id = this.CurrentExaminerId };
                    examiner.Load();
                    // The list reloads only when LoadClientFromXml returns a nonzero value, so a
                    // zero result leaves the view unchanged.
                    if (new ZenveNo.WELBEVIO.Logic.XmlBuilder(null, examiner, this.sqlConnection).LoadClientFromXml(data) != 0)
                    {
                        this.LoadClients();
                    }
                }
            });
            this.miaMenu = new MenuStrip();
            this.miaMenu.Items.Add(clientMenu);
            // The shell merges the main menu of its active MDI child anew each time one is activated;
            // the items show there only.
            this.miaMenu.Visible = false;
            // Setting MainMenuStrip to this strip, rather than only adding it, is what the shell's
            // merge picks up.
            this.MainMenuStrip = this.miaMenu;
            this.Controls.Add(this.miaMenu);
        }

        /// <summary>
        /// Encrypts and decrypts as the setup dialog does: Rijndael with the catalog's key.
        /// </summary>
        private ZenveNo.Logic.SymmCrypto GetCrypto()
        {
            string key;
            string vector;
            // Key and vector are read from the database on each call, so export and import use
            // whatever key is current at that moment.
            new EncryptionKey { Connection = this.sqlConnection }.GetKey(out key, out vector);
            return new ZenveNo.Logic.SymmCrypto(ZenveNo.Logic.SymmCrypto.SymmProvEnum.Rijndael, key, vector);
        }

        /// <summary>
        /// Exposes the connection string of the open connection, not a value from the registry.
        /// </summary>
        public override string DSNstring
        {
            get { return this.sqlConnection.ConnectionString; }
        }

        /// <summary>
        /// Each of these getters builds a new object bound to the shared connection, so callers
        /// never share object state, only the connection.
        /// </summary>
        public override IClient GetClientObject
        {
            get { return new Client { Connection = this.sqlConnection }; }
        }

        public override IClinic GetClinicObject
        {
            get { return new Clinic { Connection = this.sqlConnection }; }
        }

        public override IEncryptionKey GetEncryptionKeyObject
        {
            get { return new EncryptionKey { Connection = this.sqlConnection }; }
        }

        public override IExaminer GetExaminerObject
        {
            get { return new Examiner { Connection = this.sqlConnection }; }
        }

        public override IFile GetFileObject
        {
            // With no using of System.IO in this file, File here is the data class of this
            // namespace; the menu code spells out System.IO.File where it means the file API.
            get { return new File { Connection = this.sqlConnection }; }
        }

        public override IFirmType GetFirmTypeObject
        {
            get { return new FirmType { Connection = this.sqlConnection }; }
        }

        public override IGroup GetGroupObject
        {
            get { return new Group { Connection = this.sqlConnection }; }
        }

        public override IHardware GetHardwareObject
        {
            get { return new Hardware { Connection = this.sqlConnection }; }
        }

        public override IHardwareGroup GetHardwareGroupObject
        {
            get { return new HardwareGroup { Connection = this.sqlConnection }; }
        }

        public override IInstrument GetInstrumentObject
        {
            get { return new Instrument { Connection = this.sqlConnection }; }
        }

        public override ILog GetLogObject
        {
            get { return new Log { Connection = this.sqlConnection }; }
        }

        public override IPermissionItem GetPermissionItemObject
        {
            get { return new PermissionItem { Connection = this.sqlConnection }; }
        }

        public override IPersonType GetPersonTypeObject
        {
            get { return new PersonType { Connection = this.sqlConnection }; }
        }

        public override ISchedule GetScheduleObject
        {
            get { return new Schedule { Connection = this.sqlConnection }; }
        }

        public override IScheduleType GetScheduleTypeObject
        {
            get { return new ScheduleType { Connection = this.sqlConnection }; }
        }

        public override ISession GetSessionObject
        {
            get { return new Session { Connection = this.sqlConnection }; }
        }

        public override ISessionGroup GetSessionGroupObject
        {
            get { return new SessionGroup { Connection = this.sqlConnection }; }
        }

        public override ITest GetTestObject
        {
            get { return new Test { Connection = this.sqlConnection }; }
        }

        public override IUser GetUserObject
        {
            get { return new User { Connection = this.sqlConnection }; }
        }
    }
}
