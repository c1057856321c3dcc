/*
 * A Windows Forms control for editing the parts of a SQL Server connection string: server, login,
 * password, catalog, integrated security and encryption. A string comes in through the constructor
 * or the DSN setter, is split into key/value pairs, and those pairs fill the controls. The DSN
 * getter rebuilds the string from the controls through FormatDsn. The test button builds the same
 * string with pooling off, opens a connection and records success in connectionIsValid. The server
 * list is filled once, on a worker thread, through SqlLocator, and UpdateComboBoxServers marshals
 * the result back to the UI thread.
 */
namespace ZenveNo.WELBEVIO.UI
{
    using System;
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;
    using ZenveNo.WELBEVIO.Logic;
    using ZenveNo.WELBEVIO.Properties;
    using System.Collections.Specialized;

    public class SqlSelector : UserControl
    {
        #region Declarations

        private CheckBox checkBoxUseEncryption;
        private CheckBox checkBoxIntegratedSecurity;
        private TextBox textBoxCatalog;
        private TextBox textBoxPassword;
        private ComboBox comboBoxServername;
        private TextBox textBoxLogin;
        private Button buttonTestConnection;
        private GroupBox groupBoxServerCredentials;
        private Label labelCatalog;
        private Label labelPassword;
        private Label labelServer;
        private Label labelLogin;
        private Container components;
        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Set to true only after the test button opens a connection; otherwise it changes only
        /// through the ConnectionIsValid setter.
        /// </summary>
        private bool connectionIsValid;
        /// <summary>
        /// Set on the first drop-down so that server discovery starts at most once per control
        /// instance.
        /// </summary>
        private bool serverHasBeenBrowsed;
        private CheckBox checkBoxDefaultCredentials;

        #endregion


        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Labels sit in column 1 and inputs in column 2 of rows 1 to 8. Localized text and layout
        /// come from the resource file, and the server drop-down, test button and
        /// default-credentials box are wired to their handlers here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlSelector));
            this.groupBoxServerCredentials = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.comboBoxServername = new System.Windows.Forms.ComboBox();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.checkBoxUseEncryption = new System.Windows.Forms.CheckBox();
            this.labelServer = new System.Windows.Forms.Label();
            this.checkBoxIntegratedSecurity = new System.Windows.Forms.CheckBox();
            this.labelLogin = new System.Windows.Forms.Label();
            this.textBoxCatalog = new System.Windows.Forms.TextBox();
            this.textBoxLogin = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelCatalog = new System.Windows.Forms.Label();
            this.checkBoxDefaultCredentials = new System.Windows.Forms.CheckBox();
            this.groupBoxServerCredentials.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxServerCredentials
            // 
            this.groupBoxServerCredentials.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupBoxServerCredentials, "groupBoxServerCredentials");
            this.groupBoxServerCredentials.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxServerCredentials.Name = "groupBoxServerCredentials";
            this.groupBoxServerCredentials.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.comboBoxServername, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonTestConnection, 2, 8);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxUseEncryption, 2, 6);
            this.tableLayoutPanel1.Controls.Add(this.labelServer, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxIntegratedSecurity, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelLogin, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.textBoxCatalog, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.textBoxLogin, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelPassword, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.textBoxPassword, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelCatalog, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxDefaultCredentials, 2, 7);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // comboBoxServername
            // 
            resources.ApplyResources(this.comboBoxServername, "comboBoxServername");
            this.comboBoxServername.Name = "comboBoxServername";
            this.comboBoxServername.DropDown += new System.EventHandler(this.comboBoxServername_DropDown);
            // 
            // buttonTestConnection
            // 
            resources.ApplyResources(this.buttonTestConnection, "buttonTestConnection");
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Click += new System.EventHandler(this.buttonTestConnection_Click);
            // 
            // checkBoxUseEncryption
            // 
            resources.ApplyResources(this.checkBoxUseEncryption, "checkBoxUseEncryption");
            this.checkBoxUseEncryption.Name = "checkBoxUseEncryption";
            // 
            // labelServer
            // 
            resources.ApplyResources(this.labelServer, "labelServer");
            this.labelServer.Name = "labelServer";
            // 
            // checkBoxIntegratedSecurity
            // 
            resources.ApplyResources(this.checkBoxIntegratedSecurity, "checkBoxIntegratedSecurity");
            this.checkBoxIntegratedSecurity.Name = "checkBoxIntegratedSecurity";
            // 
            // labelLogin
            // 
            resources.ApplyResources(this.labelLogin, "labelLogin");
            this.labelLogin.Name = "labelLogin";
            // 
            // textBoxCatalog
            // 
            resources.ApplyResources(this.textBoxCatalog, "textBoxCatalog");
            this.textBoxCatalog.Name = "textBoxCatalog";
            // 
            // textBoxLogin
            // 
            resources.ApplyResources(this.textBoxLogin, "textBoxLogin");
            this.textBoxLogin.Name = "textBoxLogin";
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            // 
            // labelCatalog
            // 
            resources.ApplyResources(this.labelCatalog, "labelCatalog");
            this.labelCatalog.Name = "labelCatalog";
            // 
            // checkBoxDefaultCredentials
            // 
            resources.ApplyResources(this.checkBoxDefaultCredentials, "checkBoxDefaultCredentials");
            this.checkBoxDefaultCredentials.Name = "checkBoxDefaultCredentials";
            this.checkBoxDefaultCredentials.UseVisualStyleBackColor = true;
            this.checkBoxDefaultCredentials.CheckedChanged += new System.EventHandler(this.checkBoxDefaultCredentials_CheckedChanged);
            // 
            // SqlSelector
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(227)))), ((int)(((byte)(230)))));
            this.Controls.Add(this.groupBoxServerCredentials);
            resources.ApplyResources(this, "$this");
            this.Name = "SqlSelector";
            this.groupBoxServerCredentials.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Public Properties

        public bool ConnectionIsValid
        {
            get { return this.connectionIsValid; }
            set { this.connectionIsValid = value; }
        }

        public string DSN
        {
            get
            {
                // Passes pooling true, whereas the test button passes false.
                return
					this.FormatDsn(this.checkBoxIntegratedSecurity.Checked, 
                                   this.textBoxPassword.Text,
                                   this.textBoxCatalog.Text, 
                                   this.textBoxLogin.Text, 
                                   this.comboBoxServername.Text,
                                   true,
                                   this.checkBoxUseEncryption.Checked);
            }
            set
            {
                // An empty value leaves every control unchanged, and a null value throws on
                // Length. A key that is absent yields null from the StringDictionary indexer,
                // which clears that text box.
                if (value.Length > 0)
                {
                    // Empty segments are skipped, every other one needs an '=', and a key seen twice
                    // makes StringDictionary.Add throw. Keys are matched case-insensitively.
                    string[] DSNBits = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    StringDictionary d = new StringDictionary();
                    foreach (string keypair in DSNBits)
                    {
                        string key = keypair.Split('=')[0];
                        // Takes everything after the first '=', so "Password=a=b" gives key
                        // "Password" and value "a=b".
                        string val = keypair.Substring(key.Length + 1);
                        d.Add(key, val);
                    }

                    // Matches any value equal to "SSPI", whatever its key. The checkbox is only
                    // ever switched on here, so if the value is absent, an earlier checked state
                    // remains.
                    if (d.ContainsValue("SSPI"))
                    {
                        this.checkBoxIntegratedSecurity.Checked = true;
                    }

                    this.textBoxPassword.Text = d["Password"];
                    this.textBoxLogin.Text = d["User ID"];
                    this.textBoxCatalog.Text = d["Initial Catalog"];
                    this.comboBoxServername.Text = d["Data Source"];

                    // Compares exactly against "True", which is the form FormatDsn writes, so
                    // "true" or "yes" leave encryption as it was.
                    if (d["Encrypt"] == "True")
                    {
                        this.checkBoxUseEncryption.Checked = true;
                    }
                }
            }
        }

        #endregion

        #region Constructors
        public SqlSelector()
        {
            this.InitializeComponent();            
        }

        /// <summary>
        /// Parses dsn by the same rules as the DSN setter.
        /// </summary>
        public SqlSelector(string dsn)
        {
            this.InitializeComponent();

            if (dsn.Length > 0)
            {
                string[] DSNBits = dsn.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                StringDictionary d = new StringDictionary();
                foreach (string keypair in DSNBits)
                {
                    string key = keypair.Split('=')[0];
                    string val = keypair.Substring(key.Length + 1);
                    d.Add(key, val);
                }

                if (d.ContainsValue("SSPI"))
                {
                    this.checkBoxIntegratedSecurity.Checked = true;
                }

                this.textBoxPassword.Text = d["Password"];
                this.textBoxLogin.Text = d["User ID"];
                this.textBoxCatalog.Text = d["Initial Catalog"];
                this.comboBoxServername.Text = d["Data Source"];

                if (d["Encrypt"] == "True")
                {
                    this.checkBoxUseEncryption.Checked = true;
                }
            }
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Returns at once on later drop-downs, even if the first search is still running. The wait
        /// cursor set here is reset in UpdateComboBoxServers.
        /// </summary>
        private void comboBoxServername_DropDown(object sender, EventArgs e)
		{
			if ( this.serverHasBeenBrowsed )
			{
				return;
			}
			this.Cursor = Cursors.WaitCursor;
            Thread GetServersThread = new Thread(new ThreadStart(this.FindServers));
            GetServersThread.Start();
			this.serverHasBeenBrowsed = true;
		}

		private void buttonTestConnection_Click(object sender, EventArgs e)
		{
            // Pooling false means Open makes a new physical connection instead of reusing one from
            // the pool.
            string dsn = 
				this.FormatDsn(this.checkBoxIntegratedSecurity.Checked, 
                               this.textBoxPassword.Text,
                               this.textBoxCatalog.Text, 
                               this.textBoxLogin.Text, 
                               this.comboBoxServername.Text,
                               false,
                               this.checkBoxUseEncryption.Checked);
			
			try
			{
				this.Cursor = Cursors.WaitCursor;
                // The using block closes the connection immediately; only whether Open succeeds
                // matters.
                using (SqlConnection sqlConn = new SqlConnection(dsn))
                {
                    sqlConn.Open();
                }
                MessageBox.Show(Resources.ConnectionSucceded, Resources.Connection, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.connectionIsValid = true;
				this.Cursor = Cursors.Default;
			}
			catch
			{

                MessageBox.Show(Resources.ConnectionFailed, Resources.Connection, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.comboBoxServername.Focus();
				this.Cursor = Cursors.Default;
			}
		}

        private void checkBoxDefaultCredentials_CheckedChanged(object sender, EventArgs e)
        {
            this.textBoxLogin.Enabled = ! this.checkBoxDefaultCredentials.Checked;
            this.textBoxPassword.Enabled = ! this.checkBoxDefaultCredentials.Checked;
            // The login and password are overwritten on both checking and unchecking.
            this.textBoxLogin.Text = "sa";
            this.textBoxPassword.Text = "<default-sa-password>";
        }
        #endregion

		#region Delegates
        /// <summary>
        /// Matches the signature of UpdateComboBoxServers so that Invoke can call it.
        /// </summary>
        private delegate void SetDataSource(object[] dataSource);
		#endregion

		#region Private Methods
		/// <summary>
		/// Runs on the thread started by the drop-down handler, so the result must go through
		/// UpdateComboBoxServers rather than touch the combo box directly.
		/// </summary>
		private void FindServers()
		{
            SqlLocator sqlLocator = new SqlLocator();
            object[] dataSources = sqlLocator.GetServers();
            this.UpdateComboBoxServers(dataSources);
		}

		private void UpdateComboBoxServers(object[] dataSource)
		{
			// When called from the worker thread, Invoke re-enters this method synchronously on
			// the UI thread, where the else branch runs.
			if (this.InvokeRequired)
			{
                Delegate method = new SetDataSource(this.UpdateComboBoxServers);
                this.Invoke(method, new object[1] { dataSource });
			}
			else
			{
                try
                {
                    this.comboBoxServername.BeginUpdate();
                    // This entry is always added first, ahead of the discovered servers.
                    this.comboBoxServername.Items.Add(System.Environment.MachineName + "\\ZALNERO");
                    this.comboBoxServername.Items.AddRange(dataSource);
                    this.comboBoxServername.EndUpdate();
                    // Selecting index 0 replaces any server name already typed with that first
                    // entry.
                    this.comboBoxServername.SelectedIndex = 0;
                    Cursor = Cursors.Default;
                }
                catch
                {
                }
			}
		}

		/// <summary>
		/// The argument order differs from the placeholder order: user fills {2} and db fills {3}.
		/// For example, (true,"pw","Db","u","srv",false,true) gives "Integrated
		/// Security=SSPI;Persist Security Info=True;Password=pw;User ID=u;Initial Catalog=Db;Data
		/// Source=srv;Pooling='False';Encrypt=True".
		/// </summary>
		private string FormatDsn(bool sspi, string password, string db, string user, string server, bool pooling, bool encrypted)
		{
			string integratedSecurity = "";
			if (sspi == true)
			{
				integratedSecurity = "Integrated Security=SSPI;";
			}

			// Values are inserted verbatim, so a ';' inside a password splits the string when it
			// is parsed back.
			return
				string.Format("{0}Persist Security Info=True;"
                + "Password={1};"
                + "User ID={2};"
                + "Initial Catalog={3};"
                + "Data Source={4};"
                + "Pooling='{5}';"
                + "Encrypt={6}", integratedSecurity, password, user, db, server, pooling.ToString(System.Globalization.CultureInfo.InvariantCulture), encrypted.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

        #endregion		
    }
}
