/*
 * Provides a settings dialog whose tabs edit values kept under the application's common-data
 * registry key and records in a SQL Server database. LoadRegistry fills the controls from the
 * registry and opens one SqlConnection from the stored connection string. SaveToRegistry writes
 * the controls back, and the Apply, OK and Reset buttons call these two methods in different
 * orders. Each tab's data loads the first time LoadTabData sees that tab, guarded by per-tab
 * flags, and every database object is given the shared connection before it loads, lists or saves.
 * Backup and restore run SQL batches on that same connection, and RestoreDone tells the caller
 * that a confirmed restore closed the dialog.
 */
using System;
using System.Collections;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using ZenveNo.WELBEVIO.Logic;
using Microsoft.Win32;
using System.Drawing;
using System.Globalization;
using System.Security.Cryptography;
using ZenveNo.WELBEVIO.Shell;
using ZenveNo.WELBEVIO.UI;

namespace ZenveNo.WELBEVIO
{
	public class SetupForm : Form
	{
		/// <summary>
		/// Group id that SaveExaminer adds to every user account it newly creates.
		/// </summary>
		private const int usersGroup = 2;

		/// <summary>
		/// User id whose group memberships ViewPermissions refuses to change: selecting that
		/// examiner shows a warning and leaves the groups as they are.
		/// </summary>
		private const int adminId = 59;

		/// <summary>
		/// Supplies the Modules list that LoadModuleInfo and SetModuleVisibility walk.
		/// </summary>
		private IShell shell;
		/// <summary>
		/// Supplies the clinic object and the current clinic id used for examiners and instruments,
		/// and is passed on to LogView.
		/// </summary>
		private IMia im;

		/// <summary>
		/// Set after the Instruments tab has loaded, so later visits skip the reload; it also keeps
		/// SetModuleVisibility to a single run.
		/// </summary>
		private bool instrumentsLoaded;
		private bool modulesLoaded;
		/// <summary>
		/// Set on the first visit to the Examiners tab made while a connection exists; later visits
		/// only re-enable the editor.
		/// </summary>
		private bool examinersLoaded;

		/// <summary>
		/// Loaded once, on the first LoadTabData call, then shown by clinicInfo1 and saved by
		/// SaveToRegistry.
		/// </summary>
		private IClinic clinic;
		private bool clinicLoaded;

		/// <summary>
		/// True only after a restore succeeded and the user confirmed the restart prompt;
		/// SaveToRegistry then skips saving the clinic.
		/// </summary>
		private bool restoreDone;
        public bool RestoreDone
        {
            get { return restoreDone; }
        }

		private TabControl tabControl1;
		private TabPage tabPageGeneral;
		private TabPage tabPageDatabase;
		private Button buttonCancel;
		private Button buttonOk;
		private Button buttonApply;
		private Button buttonReset;
		private TabPage tabPageImport;
		private TabPage tabPageView;
		private ColumnHeader columnHeaderField;
		private ColumnHeader columnHeader1;
		private TabPage tabPagePermission;
		private TabPage tabPageModules;
		private Label labelLimit;
		private Label labelRecords;
		private GroupBox groupBoxSearch;
		private NumericUpDown numericUpDownMaxRecords;
		private TabPage tabPageInstruments;
		private CheckBox checkBoxLogging;
		private System.Windows.Forms.Button buttonViewLog;
		private System.Windows.Forms.TabPage tabPageExaminer;
        private GroupBox groupBoxGdtImport;
        private GroupBox groupBoxLogging;
        private CheckBox checkBoxPromptUser;
        private GroupBox groupBoxPicture;
        private NumericUpDown numericUpDownPictureQuality;
        private Label labelPictureMaxSize;
        private CheckBox checkBoxLogDatabaseOperations;
        private NumericUpDown numericUpDownPictureMax;
        private ListView listViewModules;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderVersion;
        private ColumnHeader columnHeaderCompany;
		private ColumnHeader columnHeaderEnabled;
        private Label labelZeroIsAll;
        private ContextMenu contextMenuInstrumentType;
        private MenuItem menuItemChangeInstrumentIcon;
		private ImageList imageListInstrumentTypes;
		/// <summary>
		/// Replaced on every LoadRegistry call. It stays as it was when the DSN value is missing or
		/// the constructor rejects it, but becomes an unopened connection when only Open fails, so
		/// a non-null check does not prove it is open.
		/// </summary>
		private SqlConnection sqlConnection;
        private SqlSelector sqlSelector1;
        private TabPage tabPageClinicInfo;
        private ExaminerEditor examinerEditor1;
        private System.Windows.Forms.GroupBox groupBoxPasswordRenewal;
        private System.Windows.Forms.NumericUpDown numericUpDownPasswordExpiration;
        private System.Windows.Forms.Label labelRenew;
        private System.Windows.Forms.Label labelDays;
        private CheckBox checkBoxPasswordDontExpire;
        private Instruments instruments1;
        private GroupBox groupBoxInstalledModules;
        private Label labelTheQuality;
        private RequiredFields requiredFields1;
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// One-column table of the names of enabled shell modules that match a hardware group;
        /// SetModuleVisibility fills it and LoadSoftwareModules joins the group list against it.
        /// </summary>
        private DataTable enabledModules = new DataTable("EnabledModules");
		private TableLayoutPanel tableLayoutPanel1;
        private ClinicInfo clinicInfo1;
        private TabPage tabPageBackup;
        private Button buttonRestore;
        private Button buttonBackup;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private GroupBox groupBoxMainWindow;
        private CheckBox checkBoxMaximizedFromStart;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel6;
        
		/// <summary>
		/// Builds the controls and stores the shell and im, but does not tag the view fields, read
		/// the registry, load any tab or hook change tracking.
		/// </summary>
		public SetupForm(IShell theShell, IMia theMia)
		{
			this.InitializeComponent();

			this.shell = theShell;
			this.im = theMia;

            this.SetStyles();
		}

		/// <summary>
		/// SetViewTags must run before LoadRegistry, because LoadRegistry checks list items by
		/// matching their Tag against the stored field names.
		/// </summary>
		public SetupForm(IShell theShell, IMia theMia, SetupOptions options)
		{
			this.InitializeComponent();

            this.shell = theShell;
			this.im = theMia;

            this.SetStyles();
			this.SetViewTags();
			this.LoadRegistry();

			switch (options)
			{
				// Removes every tab but Database and skips LoadTabData, so no clinic is loaded and
				// SaveToRegistry has no clinic to save.
				case SetupOptions.DatabaseTabOnly:
					this.tabControl1.Controls.Remove(this.tabPageGeneral);
					this.tabControl1.Controls.Remove(this.tabPageImport);
					this.tabControl1.Controls.Remove(this.tabPagePermission);
					this.tabControl1.Controls.Remove(this.tabPageView);
					this.tabControl1.Controls.Remove(this.tabPageModules);
					this.tabControl1.Controls.Remove(this.tabPageClinicInfo);
					this.tabControl1.Controls.Remove(this.tabPageExaminer);
					this.tabControl1.Controls.Remove(this.tabPageInstruments);
                    this.tabControl1.Controls.Remove(this.tabPageBackup);
					this.tabPageDatabase.Focus();
					break;
				// LoadTabData's per-tab flags make it harmless if the tab switch has already
				// triggered a load through the SelectedIndexChanged handler.
				case SetupOptions.FocusOnInstruments:
					this.tabControl1.SelectedTab = this.tabPageInstruments;
					this.LoadTabData();
					break;
				default:
					this.LoadTabData();
					break;
			}

			// Hooked last, so the values LoadRegistry just put into the controls do not enable
			// Apply; tabs removed above are not walked.
			this.AddOnChangeEventHandler(this.tabControl1);
		}

        private void SetStyles() 
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

		/// <summary>
		/// Walks the control tree recursively, so every TextBox, ComboBox and CheckBox, including
		/// those inside group boxes, panels and user controls, reports edits to ChangesMade. Types
		/// are matched by exact full name, so subclasses are not hooked. NumericUpDown and ListView
		/// are not hooked either; the view lists report through requiredFields1_CheckChangeEvent
		/// instead.
		/// </summary>
		private void AddOnChangeEventHandler(Control container)
		{
			EventHandler myEvent = new EventHandler(ChangesMade);
			string type;

			foreach (Control control in container.Controls)
			{
				type = control.GetType().ToString();

				if (type == "System.Windows.Forms.TextBox")
				{
					control.TextChanged += myEvent;
				}
				else if (type == "System.Windows.Forms.ComboBox")
				{
					ComboBox c = (ComboBox)control;
					c.SelectedIndexChanged += myEvent;
				}
				else if (type == "System.Windows.Forms.CheckBox")
				{
					CheckBox c = (CheckBox)control;
					c.CheckedChanged += myEvent;
				}

				// Recurses into any control that has children, whether or not the control itself
				// was hooked.
				if (control.Controls.Count > 0)
				{
					AddOnChangeEventHandler(control);
				}
			}
		}

		/// <summary>
		/// Any edit enables Apply. An edit made while the Database tab is showing also marks the
		/// selector's connection as unverified.
		/// </summary>
		private void ChangesMade(object sender, EventArgs e)
		{
			this.buttonApply.Enabled = true;

			if ((string)this.tabControl1.SelectedTab.Tag == "Database")
			{
				this.sqlSelector1.ConnectionIsValid = false;
			}
		}

		/// <summary>
		/// Saves, then reloads so that the connection is reopened from the DSN just written. Apply
		/// is then disabled until the next edit.
		/// </summary>
		private void buttonApply_Click(object sender, EventArgs e)
		{
			this.SaveToRegistry();
			this.LoadRegistry();

			this.buttonApply.Enabled = false;
			this.sqlSelector1.ConnectionIsValid = false;
		}

		/// <summary>
		/// Only saves: the button's DialogResult of OK closes the dialog, so no reload is needed.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			this.SaveToRegistry();
		}

		/// <summary>
		/// Closes without saving, so edits made since the last Apply are lost.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Defaults are written only after OK in the confirmation box, but LoadRegistry runs in
		/// both cases. A Cancel therefore still puts the stored values back into the controls and
		/// drops any edits that were not applied.
		/// </summary>
		private void buttonReset_Click(object sender, EventArgs e)
		{
			DialogResult result = MessageBox.Show(Properties.Resources.ResetConfirm, Properties.Resources.Reset,
											  MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

			if (result == DialogResult.OK)
			{
				this.ResetRegistry();
			}

			this.LoadRegistry();

			this.buttonApply.Enabled = false;
		}

        private void tabControl1_Click(object sender, EventArgs e)
        {
            this.LoadTabData();
        }

		/// <summary>
		/// Loads the clinic on the first call, whatever the tab, then dispatches on the selected
		/// tab's Tag string. A tab with no Tag, or a Tag not listed below, loads nothing more.
		/// </summary>
		private void LoadTabData()
		{
			if (!this.clinicLoaded)
			{
				this.clinic = this.im.GetClinicObject;
				this.clinic.Id = im.CurrentClinicId;
				this.clinic.Load();

				this.clinicInfo1.Clinic = this.clinic;

				this.clinicLoaded = true;
			}

			if (this.tabControl1.SelectedTab.Tag == null)
			{
				return;
			}

			switch ((string)this.tabControl1.SelectedTab.Tag)
			{
				case "Instruments":
					// Hardware and software modules load before instruments, because GetImageIndex
					// looks up each instrument's icon in the software-module items. Loading
					// instruments first would give every instrument index -1. The editor is
					// enabled only after a load.
					if (this.sqlConnection != null && !this.instrumentsLoaded)
					{
						Cursor = Cursors.WaitCursor;
						this.LoadHardware();
						this.LoadSoftwareModules();
						this.LoadInstruments();
						Cursor = Cursors.Default;
						this.instrumentsLoaded = true;

						this.instruments1.Enabled = true;
					}
					break;
				case "Examiners":
					// Needs a connection, as every Examiner and User object uses it; without one
					// the editor stays as it was.
					if (this.sqlConnection != null)
					{
						if (!this.examinersLoaded)
						{
							this.LoadExaminers();
						}
						this.examinersLoaded = true;

						this.examinerEditor1.Enabled = true;
					}
					break;
				case "Modules":
					// Needs no database: the rows come from the shell's loaded modules.
					if (!this.modulesLoaded)
					{
						this.LoadModuleInfo();
					}

					this.modulesLoaded = true;
					break;
                case "Backup":
                    // Without a connection the two buttons keep whatever state they had.
                    if (this.sqlConnection != null)
                    {
                        if (string.Compare(this.sqlConnection.DataSource, System.Environment.MachineName + "\\ZALNERO", true, System.Globalization.CultureInfo.InvariantCulture) == 0
                            || string.Compare(this.sqlConnection.DataSource, "localhost\\ZALNERO", true, System.Globalization.CultureInfo.InvariantCulture) == 0
                            || string.Compare(this.sqlConnection.DataSource, "127.0.0.1\\ZALNERO", true, System.Globalization.CultureInfo.InvariantCulture) == 0
                             )
                        {
                            this.buttonBackup.Enabled = true;
                            this.buttonRestore.Enabled = true;
                        }
                        else
                        {
                            this.buttonBackup.Enabled = false;
                            this.buttonRestore.Enabled = false;

                        }
                    }
                    break;
			}
		}
        
		/// <summary>
		/// ListView check changes are not covered by AddOnChangeEventHandler, so the view lists
		/// enable Apply through this event.
		/// </summary>
		private void requiredFields1_CheckChangeEvent(object sender, ItemCheckEventArgs e)
		{
			this.buttonApply.Enabled = true;
		}



		/// <summary>
		/// Selected ExaminerInstrument in listbox
		/// </summary>
		private void listBoxSessionInstruments_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Copies the selected instrument back into the editor controls: hardware, software
			// module, baud rate, COM port and USB flag.
			ListBoxExItem listItem = (ListBoxExItem)instruments1.SessionInstruments.SelectedItem;

			if (listItem == null)
			{
				return;
			}
			else
			{
				// The list item carries the Instrument object in its Text member.
				Instrument instrument = (Instrument)listItem.Text;
				Hardware hardware = new Hardware();
				hardware.Connection = sqlConnection;
				hardware.Id = instrument.HardwareId;
				hardware.Load();
				// FindString returns the first item whose display text starts with the given
				// string, or -1, which leaves nothing selected.
				int index = instruments1.Hardware.FindString(hardware.ToString());
				instruments1.Hardware.SelectedIndex = index;
				instruments1.SoftwareModules.SelectedItem = 0;

				// Items may be ComboBoxExItem wrappers or bare HardwareGroup objects, so both
				// shapes are unwrapped. If several groups share the id, the last one wins.
				foreach (object item in instruments1.SoftwareModules.Items)
				{
					HardwareGroup g; 

					if (item.GetType() == typeof(ComboBoxExItem))
					{
						ComboBoxExItem comboItem = (ComboBoxExItem)item;
						g = (HardwareGroup)comboItem.Text;
					}
					else
					{
						g = (HardwareGroup)item;
					}


					if (g.Id == instrument.GroupId)
					{
						instruments1.SoftwareModules.SelectedItem = item;
					}
				}

				// A non-USB instrument with baud rate 0 is how AddInstrument stores the "USB" baud
				// choice, so that entry is selected again.
				if (instrument.Usb == false && instrument.BaudRate == 0)
				{
					instruments1.BaudRate.SelectedIndex = instruments1.BaudRate.FindString("USB");
				}
				else
				{
					// Otherwise the rate is matched by its invariant text; for example 9600 looks
					// for "9600".
					instruments1.BaudRate.SelectedIndex = instruments1.BaudRate.FindString(instrument.BaudRate.ToString(CultureInfo.InvariantCulture));
				}

				// NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum.
				// A port outside that range, such as the 0 stored for USB instruments when 0 is
				// below the minimum, leaves the previous value shown.
				if (instrument.Comport >= instruments1.UpDownComPort.Minimum && instrument.Comport <= this.instruments1.UpDownComPort.Maximum)
				{
					instruments1.UpDownComPort.Value = instrument.Comport;
				}

				instruments1.USB = instrument.Usb;
			}
		}

		/// <summary>
		/// Add hardware
		/// </summary>
		private void buttonAddInstrument_Click(object sender, EventArgs e)
		{
			this.AddInstrument();
		}

		/// <summary>
		/// Remove
		/// </summary>
		private void buttonRemoveInstrument_Click(object sender, EventArgs e)
		{
			// Deletes the selected record at once, without asking for confirmation, then clears
			// the name box and rebuilds the list.
			if (instruments1.SessionInstruments.SelectedItem == null)
			{
				return;
			}

			ListBoxExItem listItem = (ListBoxExItem)instruments1.SessionInstruments.SelectedItem;
			Instrument instrument = (Instrument)listItem.Text;
			
			instrument.Delete();

			instruments1.InstrumentName.Text = string.Empty;
			this.LoadInstruments();
		}

		#region Examiner end

		private void examinerEditor1_SaveExaminerEvent()
		{
			this.SaveExaminer();
		}

		/// <summary>
		/// Clears the edit fields for a new entry; AccountEnabled starts checked.
		/// </summary>
		private void ResetExaminerTab()
		{
			this.examinerEditor1.FirstName.Text = string.Empty;
			this.examinerEditor1.LastName.Text = string.Empty;
			this.examinerEditor1.User.Checked = false;
			this.examinerEditor1.Username.Text = string.Empty;
			this.examinerEditor1.Password.Text = string.Empty;
			this.examinerEditor1.AccountEnabled.Checked = true;
		}

		private void examinerEditor1_DeleteExaminerEvent()
		{
			this.DeleteExaminer();
		}

		private void examinerEditor1_SelectedIndexChangeEvent(object sender, EventArgs e)
		{
			// Index -1 happens while the list is cleared or reloaded, and nothing is copied then.
			if (this.examinerEditor1.Examiners.SelectedIndex == -1)
			{
				return;
			}

			Examiner examiner = (Examiner)this.examinerEditor1.Examiners.SelectedItem;

			examinerEditor1.FirstName.Text = examiner.FirstName;
			examinerEditor1.LastName.Text = examiner.LastName;

			// The login account shares the examiner's id. A user Id of 0 after Load is taken to
			// mean that the examiner has no account.
			User user = new User();
			user.Connection = this.sqlConnection;
			user.Id = examiner.Id;
			user.Load();

			examinerEditor1.User.Checked = (user.Id != 0);
			examinerEditor1.Username.Text = user.Username;
			// Only a salted hash of the password is stored: the box stays empty and a password typed
			// into it replaces the stored one.
			examinerEditor1.Password.Text = string.Empty;
			examinerEditor1.AccountEnabled.Checked = user.Enabled;
		}

		private void examinerEditor1_ViewPermissionsEvent(object sender, EventArgs e)
		{
			this.ViewPermissions();
		}

		private void checkBoxPasswordDontExpire_CheckedChanged(object sender, System.EventArgs e)
		{
			// "Don't expire" is stored as 0 days by SaveToRegistry, so the day count is
			// meaningless and disabled while it is checked.
			this.numericUpDownPasswordExpiration.Enabled = !this.checkBoxPasswordDontExpire.Checked;
		}

        #endregion

        #region Backup

        private void buttonBackup_Click(object sender, EventArgs e)
        {
            // GetBackupPath returns an empty string when the server's setup key cannot be read,
            // which leaves the dialog's own starting folder.
            this.saveFileDialog1.InitialDirectory = this.GetBackupPath();
            this.saveFileDialog1.RestoreDirectory = true;

            DialogResult result = saveFileDialog1.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                if (this.BackupDatabase(this.saveFileDialog1.FileName))
                {
                    MessageBox.Show(Properties.Resources.BackupOk, Properties.Resources.Backup, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.BackupFailed, Properties.Resources.Backup, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Confirmation comes after the file is chosen. A successful restore offers to close the
        /// dialog: OK sets restoreDone and closes, while Cancel keeps the dialog open with
        /// restoreDone still false.
        /// </summary>
        private void buttonRestore_Click(object sender, EventArgs e)
        {
            this.openFileDialog1.InitialDirectory = this.GetBackupPath();
            this.openFileDialog1.RestoreDirectory = true;

            DialogResult result = this.openFileDialog1.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                DialogResult confirm = MessageBox.Show(Properties.Resources.RestoreConfirm, Properties.Resources.Restore, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (confirm != DialogResult.OK) return;

                if (this.RestoreDatabase(this.openFileDialog1.FileName))
                {
                    DialogResult confirmRestart = MessageBox.Show(Properties.Resources.RestoreOk, Properties.Resources.Restore, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    if (confirmRestart  == DialogResult.OK)
                    {
                        this.restoreDone = true;
                        this.Close();
                    }
                }
                else
                {
                    MessageBox.Show(Properties.Resources.RestoreFailed, Properties.Resources.Restore, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        #endregion

        #region Registry

        /// <summary>
        /// Each group of settings has its own try, so a missing value or subkey stops only that
        /// group and the others are still written.
        /// </summary>
        private void SaveToRegistry()
        {
            try
            {
                //Save required fields
                StringBuilder selectedItems = new StringBuilder();

                // Checked items' tags are joined with commas and the trailing comma is cut off.
                // For example, FirstName and LastName checked give "FirstName,LastName", and
                // nothing checked gives an empty string.
                foreach (ListViewItem item in requiredFields1.listViewRequiredFields.CheckedItems)
                {
                    selectedItems.Append(item.Tag + ",");
                }

                Application.CommonAppDataRegistry.SetValue("RequiredFields", selectedItems.Length > 0 ? selectedItems.ToString(0, selectedItems.Length - 1) : string.Empty, RegistryValueKind.String);

                //save view fields
                StringBuilder showItems = new StringBuilder();

                foreach (ListViewItem item in requiredFields1.listViewShowFields.CheckedItems)
                {
                    showItems.Append(item.Tag + ",");
                }

                Application.CommonAppDataRegistry.SetValue("ShownFields", showItems.Length > 0 ? showItems.ToString(0, showItems.Length - 1) : string.Empty, RegistryValueKind.String);
            }
            catch (NullReferenceException)
            {
            }

            try
            {
                Application.CommonAppDataRegistry.SetValue("DSN", this.sqlSelector1.DSN);
            }
            catch (NullReferenceException)
            {
            }

            try
            {
                // The value name is spelled as stored; LoadRegistry reads the same name.
                Application.CommonAppDataRegistry.SetValue("AllwaysImport", this.checkBoxPromptUser.Checked ? "1" : "0");
            }
            catch (NullReferenceException)
            {
            }
			
			try
			{
                // Decimals are written in invariant form, for example 100 as "100", because
                // LoadRegistry parses them back with Convert.ToInt32. The Maximized write comes
                // after the Shell subkey write, so a missing Shell subkey also skips it.
                Application.CommonAppDataRegistry.SetValue("MaxClients", this.numericUpDownMaxRecords.Value.ToString(CultureInfo.InvariantCulture), RegistryValueKind.String);
                Application.CommonAppDataRegistry.SetValue("Logging", this.checkBoxLogDatabaseOperations.Checked ? "1" : "0", RegistryValueKind.String);
                Application.CommonAppDataRegistry.SetValue("PictureSize", this.numericUpDownPictureMax.Value.ToString(CultureInfo.InvariantCulture), RegistryValueKind.String);
                Application.CommonAppDataRegistry.SetValue("PictureQuality", this.numericUpDownPictureQuality.Value.ToString(CultureInfo.InvariantCulture), RegistryValueKind.String);
                Application.CommonAppDataRegistry.OpenSubKey("Shell", true).SetValue("ErrorLog", this.checkBoxLogging.Checked ? "1" : "0", RegistryValueKind.String);

                Application.CommonAppDataRegistry.SetValue("Maximized", this.checkBoxMaximizedFromStart.Checked ? "1" : "0", RegistryValueKind.String);
            }
			catch (NullReferenceException)
			{
            }

            try
            {
                // see same code in LoadRegistry below
                if (this.checkBoxPasswordDontExpire.Checked)
                {
                    // 0 stands for "never expire". The day control's minimum of 30 keeps a real
                    // count from ever being 0.
                    Application.CommonAppDataRegistry.SetValue("PasswordExpireInDays", "0");
                }
                else
                {
                    Application.CommonAppDataRegistry.SetValue("PasswordExpireInDays", this.numericUpDownPasswordExpiration.Value.ToString(CultureInfo.InvariantCulture));
                }
            }
            catch (NullReferenceException)
            {
            }

			//Save clinic info
            if (this.clinic != null && !this.RestoreDone)
            {
				try
				{
					this.clinic.Save();
				}
				catch (Exception exception)
				{
					MessageBox.Show(exception.Message, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
            }
        }

        private void LoadRegistry()
        {
            // When the values are missing, these one-item arrays hold an empty name, which matches
            // no tag, so every item stays unchecked.
            string[] saveFieldsRequired = { "" };
            string[] saveFieldsShow = { "" };

            try
            {
                // Both values are read in one try, so a missing RequiredFields also leaves
                // ShownFields unread.
                saveFieldsRequired = Application.CommonAppDataRegistry.GetValue("RequiredFields").ToString().Split(',');
                saveFieldsShow = Application.CommonAppDataRegistry.GetValue("ShownFields").ToString().Split(',');
            }
            catch (NullReferenceException)
            {
            }

            // SetRequiredView and SetShownView only check items, so the earlier choices are cleared first.
            foreach (ListViewItem item in this.requiredFields1.listViewRequiredFields.Items)
            {
                item.Checked = false;
            }

            foreach (ListViewItem item in this.requiredFields1.listViewShowFields.Items)
            {
                item.Checked = false;
            }

            if (saveFieldsRequired.Length > 0)
            {
                foreach (string required in saveFieldsRequired)
                {
                    this.SetRequiredView(required);
                }
            }

            if (saveFieldsShow.Length > 0)
            {
                foreach (string show in saveFieldsShow)
                {
                    this.SetShownView(show);
                }
                
            }

			try
			{
				// Any failure is swallowed, and the selector then keeps its previous DSN.
				this.sqlConnection = new SqlConnection(Application.CommonAppDataRegistry.GetValue("DSN").ToString());
				this.sqlConnection.Open();
				this.sqlSelector1.DSN = this.sqlConnection.ConnectionString;

			}
			catch (Exception)
			{ 
			}

            try
            {
				this.checkBoxPromptUser.Checked = Application.CommonAppDataRegistry.GetValue("AllwaysImport").ToString() == "1";
			}
			catch (NullReferenceException)
			{
			}
			
			try
			{
				// One try covers several values: the first one that is missing or out of range
				// stops the rest. An out-of-range value, such as a stored PictureSize of "50"
				// below the minimum of 100, resets both picture controls to 100 and 75. The
				// logging and window settings after it are then not read.
				this.numericUpDownMaxRecords.Value = Convert.ToInt32(Application.CommonAppDataRegistry.GetValue("MaxClients").ToString(), CultureInfo.InvariantCulture);
				this.checkBoxLogDatabaseOperations.Checked = Application.CommonAppDataRegistry.GetValue("Logging").ToString() == "1";
				this.numericUpDownPictureMax.Value = Convert.ToInt32(Application.CommonAppDataRegistry.GetValue("PictureSize").ToString(), CultureInfo.InvariantCulture);
				this.numericUpDownPictureQuality.Value = Convert.ToInt32(Application.CommonAppDataRegistry.GetValue("PictureQuality").ToString(), CultureInfo.InvariantCulture);
				this.checkBoxLogging.Checked = Application.CommonAppDataRegistry.OpenSubKey("Shell").GetValue("ErrorLog").ToString() == "1";
                this.checkBoxMaximizedFromStart.Checked = Application.CommonAppDataRegistry.GetValue("Maximized").ToString() == "1";
			}
			catch (NullReferenceException)
			{
			}
			catch (ArgumentOutOfRangeException)
			{
				this.numericUpDownPictureMax.Value = 100;
				this.numericUpDownPictureQuality.Value = 75;
			}

            try
            {
                // 0 checks "don't expire" and puts the control back to 30, its minimum; "90"
                // unchecks it and shows 90. Setting Checked fires
                // checkBoxPasswordDontExpire_CheckedChanged, which enables or disables the
                // control.
                int expiry = Convert.ToInt32(Application.CommonAppDataRegistry.GetValue("PasswordExpireInDays").ToString(), CultureInfo.InvariantCulture);
                // if value is 0, then do not expire is checked.
                // if value is not 0, then value is valid
                this.checkBoxPasswordDontExpire.Checked = (expiry == 0);
                this.numericUpDownPasswordExpiration.Value = (expiry != 0) ? expiry : 30;
            }
            catch (NullReferenceException)
            {
            }
		}

        /// <summary>
        /// Writes the default value of every setting and a connection string for the local named
        /// instance. A missing Shell subkey raises NullReferenceException and skips the last two
        /// defaults, and the bare catch swallows any other failure.
        /// </summary>
        private void ResetRegistry()
        {
            try
            {
                Application.CommonAppDataRegistry.SetValue("RequiredFields", "FirstName,LastName,PersonId,BirthDate");
                Application.CommonAppDataRegistry.SetValue("ShownFields", "FirstName,LastName,Initials,PersonId,BirthDate,Gender,Phone,Mobile,Fax,Email,Picture,Address,Address2,Zipcode,City,Country,State,County", RegistryValueKind.String);

                string dsn = "Persist Security Info=True;Password=<db-password>;User ID=sa;Initial Catalog=MIA;Data Source=" + Environment.MachineName + "\\ZALNERO;Pooling='True'";
                Application.CommonAppDataRegistry.SetValue("DSN", dsn, RegistryValueKind.String);

                Application.CommonAppDataRegistry.SetValue("AllwaysImport", "0", RegistryValueKind.String);
                Application.CommonAppDataRegistry.SetValue("MaxClients", "100",RegistryValueKind.String);
                Application.CommonAppDataRegistry.SetValue("Logging", "1", RegistryValueKind.String);
                Application.CommonAppDataRegistry.SetValue("PictureSize", "300",RegistryValueKind.String);
                Application.CommonAppDataRegistry.SetValue("PictureQuality", "75", RegistryValueKind.String);
                Application.CommonAppDataRegistry.OpenSubKey("Shell", true).SetValue("ErrorLog","1",RegistryValueKind.String);
                Application.CommonAppDataRegistry.SetValue("PasswordExpireInDays", "0", RegistryValueKind.String); // default is no expiration
                Application.CommonAppDataRegistry.SetValue("Maximized", "0", RegistryValueKind.String);
            }
            catch (NullReferenceException)
            {
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks every item whose Tag equals the name, compared case-sensitively. A name with no
        /// matching tag checks nothing.
        /// </summary>
        private void SetRequiredView(string fieldName)
        {
            foreach (ListViewItem item in this.requiredFields1.listViewRequiredFields.Items)
            {
                if ((string)item.Tag == fieldName)
                {
                    item.Checked = true;
                }
            }
        }

        /// <summary>
        /// Same matching as SetRequiredView, applied to the shown-fields list.
        /// </summary>
        private void SetShownView(string fieldName)
        {
            foreach (ListViewItem item in this.requiredFields1.listViewShowFields.Items)
            {
                if ((string)item.Tag == fieldName)
                {
                    item.Checked = true;
                }
            }
        }
        #endregion

        #region Log

        private void buttonViewLog_Click(object sender, EventArgs e)
        {
            // The log viewer opens modally, owned by this dialog.
            LogView logView = new LogView(this.im);
            logView.ShowDialog(this);
        }

        #endregion

        #region Modules

        /// <summary>
        /// Show info of mia Modules
        /// </summary>
        private void LoadModuleInfo()
        {
            // Lists only modules whose own type, not a base type, carries exactly one
            // ModuleTypeAttribute. Each row shows product, version, manufacturer and the enabled
            // flag as "True" or "False". The list is not cleared first, and the modulesLoaded flag
            // keeps this to one pass.
            this.Cursor = Cursors.WaitCursor;

            foreach (IModule module in this.shell.Modules)
            {
                if (module != null)
                {
                    Type type = module.GetType();

                    //If it has custom attribute
                    ModuleTypeAttribute[] attributes = (ModuleTypeAttribute[])type.GetCustomAttributes(typeof(ModuleTypeAttribute), false);

                    if (attributes.Length == 1)
                    {
                        ListViewItem item = new ListViewItem(attributes[0].Product);
                        item.SubItems.Add(attributes[0].Version);
                        item.SubItems.Add(attributes[0].Manufacturer);
                        item.SubItems.Add(module.ModuleEnabled.ToString());

                        this.listViewModules.Items.Add(item);
                    }
                }
            }

            this.Cursor = Cursors.Default;
        }

        #endregion

        #region Examiner

        /// <summary>
        /// Needs a selected examiner with a login account and refuses the admin id. On OK every
        /// current group is removed and each checked group is added, so the account ends up in
        /// exactly the checked set. The form is disabled while the dialog is open.
        /// </summary>
        private void ViewPermissions()
        { 
            if (this.examinerEditor1.Examiners.SelectedIndex == -1)
            {
                return;
            }

            User user = new User();
            user.Connection = this.sqlConnection;

            Examiner examiner = (Examiner)this.examinerEditor1.Examiners.SelectedItem;

            user.Id = examiner.Id;
            user.Load();

            if (user.Id == 0)
            {
                return;
            }

            if (user.Id == SetupForm.adminId)
            {
				MessageBox.Show(Properties.Resources.CannotChangeAdmin, Properties.Resources.Permissions, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            DataSet usergroups = user.GetUserGroups();
            ArrayList additionalGroups = new ArrayList();

            foreach (DataRow row in usergroups.Tables[0].Rows)
            {
                // The ids are stored as Int32, so ArrayList.Contains below, which uses Equals,
                // pre-checks a group only when its fld_id also comes back as an Int32.
                additionalGroups.Add(Convert.ToInt32(row["fld_group_id"], CultureInfo.InvariantCulture));
            }

            PermissionView view = new PermissionView();

            Group group = new Group();
            group.Connection = this.sqlConnection;

            DataSet groups = group.List();

            Group addedGroup;

            foreach (DataRow row in groups.Tables[0].Rows)
            {
                addedGroup = new Group();
                addedGroup.Connection = this.sqlConnection;
                addedGroup.Id = Convert.ToInt32(row["fld_id"], CultureInfo.InvariantCulture);
                addedGroup.Load();

                view.checkedListBoxView.Items.Add(addedGroup, additionalGroups.Contains(row["fld_id"]));
            }

            this.Enabled = false;
            DialogResult result = view.ShowDialog();

            if (result == DialogResult.OK)
            {
                foreach (int addition in additionalGroups)
                {
                    user.RemoveUserGroup(addition);
                }

                foreach (object checkedItem in view.checkedListBoxView.CheckedItems)
                {
                    addedGroup = (Group)checkedItem;
                    user.AddUserGroup(addedGroup.Id);
                }
            }
                
            this.Enabled = true;
        }

        /// <summary>
        /// Needs a selected examiner. The login account is deleted before the examiner; a failure
        /// in either shows one message, and the list reloads in both cases.
        /// </summary>
        private void DeleteExaminer()
        {
            //Are you sure?
            if (DialogResult.OK != MessageBox.Show(Properties.Resources.DeleteExaminer, Properties.Resources.Delete, MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
            {
                return;
            }

            Examiner examiner = (Examiner)this.examinerEditor1.Examiners.SelectedItem;

            User user = new User();
            user.Connection = this.sqlConnection;
            user.Id = examiner.Id;
            user.Load();

            //delete user
            try
            {
                if (user.Id != 0)
                {
                    user.Delete();
                }

                examiner.Delete();
            }
            catch
            {
				MessageBox.Show(Properties.Resources.ErrorDeletingExaminer, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            //Reload examiners
            this.LoadExaminers();
        }

        /// <summary>
        /// Saves the examiner first, so a new one has the id its login account is given. A selected
        /// examiner is updated; with no selection a new one is created and linked to the current
        /// clinic. The login part then creates, updates or deletes the account that shares that id,
        /// following the User checkbox.
        /// </summary>
        private void SaveExaminer()
        {
            Examiner examiner;

            if (this.examinerEditor1.Examiners.SelectedIndex != -1)
            {
                examiner = (Examiner)this.examinerEditor1.Examiners.SelectedItem;
                examiner.FirstName = this.examinerEditor1.FirstName.Text;
                examiner.LastName =  this.examinerEditor1.LastName.Text;
                examiner.FirmId = this.im.CurrentClinicId;
                examiner.UpdateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                examiner.Save();
            }
            else
            {
                examiner = new Examiner();
                examiner.Connection = this.sqlConnection;
                examiner.FirstName = this.examinerEditor1.FirstName.Text;
                examiner.LastName = this.examinerEditor1.LastName.Text;
                examiner.FirmId = this.im.CurrentClinicId;
                examiner.UpdateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                examiner.CreateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                examiner.SaveNew();
                examiner.AddFirm(this.im.CurrentClinicId);
            }

            // save user
            User user = new User();
            user.Id = examiner.Id;
            user.Connection = this.sqlConnection;
            user.Load();

            if (this.examinerEditor1.User.Checked)
            {
                user.UpdateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);

                // The username of an existing account is never changed here; only the password,
                // its date and the enabled flag are.
                if (user.Id != 0) // existing user
                {
                    // if a new password is typed, update
                    // the password update date to today's date minus expiration days
                    if (this.examinerEditor1.Password.Text.Length != 0)
                    {
                        user.Password = SetupForm.HashPassword(this.examinerEditor1.Password.Text);
                        // The day count is subtracted even when "don't expire" is checked; after
                        // LoadRegistry it then holds 30.
                        user.PasswordUpdateDate = DateTime.Today.AddDays(-(int)this.numericUpDownPasswordExpiration.Value).ToString(CultureInfo.InvariantCulture);
                    }

                    user.Enabled = this.examinerEditor1.AccountEnabled.Checked;
                    user.Save();
                }
                else // new user
                {
                    user = new User();
                    user.Connection = this.sqlConnection;
                    user.Username = this.examinerEditor1.Username.Text;
                    // The account is looked up by name first; a non-zero Id means the name is
                    // taken. The examiner saved above stays, and only the account is not created.
                    user.Load();

                    if (user.Id != 0)
                    {
                        //Username exists
						MessageBox.Show(Properties.Resources.UsernameExists, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.LoadExaminers();
                        return;
                    }

                    user.Id = examiner.Id;
                    user.Password = SetupForm.HashPassword(this.examinerEditor1.Password.Text);
                    user.Enabled = this.examinerEditor1.AccountEnabled.Checked;
                    user.PasswordUpdateDate = DateTime.Today.AddDays(-(int)this.numericUpDownPasswordExpiration.Value).ToString(CultureInfo.InvariantCulture);
                    user.CreateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);

                    user.SaveNew();

                    //add user group "Users" 
                    user.AddUserGroup(SetupForm.usersGroup);
                }
            }
            else // "User" checkbox isn't checked
            {
                if (user.Id != 0) // delete user if exists
                {
                    user.Delete();
                }
            }

            this.LoadExaminers();
        }

        /// <summary>
        /// Lists the examiner ids, then loads each examiner with its own query. It ends with a
        /// cleared edit area and no selection.
        /// </summary>
        private void LoadExaminers()
        {
            this.examinerEditor1.Examiners.Items.Clear();

            Examiner examiner = new Examiner();
            examiner.Connection = this.sqlConnection;
            DataSet examiners = examiner.List();

            Examiner iexaminer;
            foreach (DataRow row in examiners.Tables[0].Rows)
            {
                iexaminer = new Examiner();
                iexaminer.Connection = this.sqlConnection;
                iexaminer.Id = Convert.ToInt32(row["fld_id"], CultureInfo.InvariantCulture);
                iexaminer.Load();

                this.examinerEditor1.Examiners.Items.Add(iexaminer);
            }

            this.ResetExaminerTab();
        }

        #endregion

		/// <summary>
		/// Fetches the key and IV from the database on every call, then runs Rijndael through
		/// SymmCrypto: true encrypts, false decrypts.
		/// </summary>
		private string Encode(string text, bool encrypt)
		{
			EncryptionKey key = new EncryptionKey();
			key.Connection = this.sqlConnection;

			string encryptionKey;
			string encryptionIV;

			key.GetKey(out encryptionKey, out encryptionIV);
			ZenveNo.Logic.SymmCrypto crypto = new ZenveNo.Logic.SymmCrypto(ZenveNo.Logic.SymmCrypto.SymmProvEnum.Rijndael);
			
			crypto.Key = encryptionKey;
			crypto.IV = encryptionIV;
			
			if (encrypt)
			{
				return crypto.Encrypt(text);
			}
			else //if decrypt
			{
				return crypto.Decrypt(text);
			}
		}

		/// <summary>
		/// A salted hash of the password (PBKDF2 with SHA-256): 16 bytes of salt, then 32 of hash, in base64.
		/// </summary>
		private static string HashPassword(string text)
		{
			// Giving a salt size makes Rfc2898DeriveBytes draw a fresh random salt, so the same
			// password hashes differently each time. A check has to reuse the first 16 bytes with
			// 10000 iterations of SHA-256. The 48 bytes encode to 64 base64 characters.
			using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(text, 16, 10000, HashAlgorithmName.SHA256))
			{
				byte[] salted = new byte[48];
				pbkdf2.Salt.CopyTo(salted, 0);
				pbkdf2.GetBytes(32).CopyTo(salted, 16);
				return Convert.ToBase64String(salted);
			}
		}

		#region Instruments

		/// <summary>
		/// Returns without a message unless a name, a software module and a hardware entry are all
		/// chosen.
		/// </summary>
		private void AddInstrument()
		{
            if (this.instruments1.InstrumentName.Text.Length == 0
                || this.instruments1.SoftwareModules.SelectedItem == null
                || this.instruments1.Hardware.SelectedItem == null)
            {
                return;
            }

			Instrument instrument = new Instrument();
			Hardware hardware = (Hardware) this.instruments1.Hardware.SelectedItem;
			HardwareGroup software;

            if (this.instruments1.SoftwareModules.SelectedItem.GetType() == typeof(ComboBoxExItem))
			{
                ComboBoxExItem comboItem = (ComboBoxExItem)this.instruments1.SoftwareModules.SelectedItem;

				software = (HardwareGroup)comboItem.Text;
			}
			else
			{
				software = (HardwareGroup)this.instruments1.SoftwareModules.SelectedItem;
			}
			
			instrument.Connection = this.sqlConnection;
			instrument.FirmId = this.im.CurrentClinicId;
			instrument.GroupId = software.Id;
			instrument.HardwareId = hardware.Id;
			instrument.InstrumentName = this.instruments1.InstrumentName.Text;

			// Serial instrument: a baud choice of "USB" is stored as 0 and "9600" as 9600, and the
			// port is parsed from the up-down's text. A USB instrument stores 0 for both.
			if (this.instruments1.USB == false)
			{
				if (string.Compare((string) this.instruments1.BaudRate.SelectedItem, "USB",
										true, CultureInfo.InvariantCulture) == 0)
				{
					instrument.BaudRate = 0;
				}
				else
				{
					instrument.BaudRate = Convert.ToInt32(this.instruments1.BaudRate.SelectedItem, CultureInfo.InvariantCulture);
				}
                
                instrument.Comport = Convert.ToInt32(this.instruments1.UpDownComPort.Text, CultureInfo.InvariantCulture);
			}
			else
			{
				instrument.BaudRate = 0;
				instrument.Comport = 0;
			}

			instrument.Usb = this.instruments1.USB;

			instrument.SaveNew();
            this.instruments1.InstrumentName.Text = string.Empty;
			this.LoadInstruments();
		}

        /// <summary>
        /// Needs LoadSoftwareModules to have run first, since each icon index comes from the
        /// software-module items.
        /// </summary>
        private void LoadInstruments()
        {
            this.instruments1.SessionInstruments.Items.Clear();
            Instrument instrument = new Instrument();
            instrument.Connection = this.sqlConnection;

            DataSet instruments = instrument.List();
            DataRowCollection rows = instruments.Tables[0].Rows;

            this.instruments1.SessionInstruments.ImageList = this.imageListInstrumentTypes;

            int imageIndex;
            Instrument iInstrument;
            ListBoxExItem item;

            foreach (DataRow row in rows)
            {
                iInstrument = new Instrument();
                iInstrument.Connection = this.sqlConnection;
                iInstrument.Id = Convert.ToInt32(row["fld_id"], CultureInfo.InvariantCulture);
                iInstrument.Load();

				imageIndex = this.GetImageIndex(iInstrument.GroupId);

				item = new ListBoxExItem(iInstrument, imageIndex);

                this.instruments1.SessionInstruments.Items.Add(item);
            }
        }

		/// <summary>
		/// Returns the icon index of the first software item with this group id, or -1. A bare
		/// HardwareGroup item fails the ComboBoxExItem cast, which is caught, so it also gives -1.
		/// </summary>
		private int GetImageIndex(int softwareId)
		{
			try
			{
				foreach (ComboBoxExItem item in this.instruments1.SoftwareModules.Items)
				{
                    if (((HardwareGroup)item.Text).Id == softwareId)
                    {
                        return item.ImageIndex;
                    }
				}
			}
			catch
			{
			}

			return -1;
		}

        /// <summary>
        /// Clears the hardware combo and refills it, loading each listed row into its own Hardware
        /// object by id.
        /// </summary>
        private void LoadHardware()
        {
            this.instruments1.Hardware.Items.Clear();
            Hardware hardware = new Hardware();
            hardware.Connection = this.sqlConnection;
            hardware.IsVisible = true;

            DataSet hardwares = hardware.List();
            DataRowCollection rows = hardwares.Tables[0].Rows;

            Hardware iHardware;
            foreach (DataRow row in rows)
            {
                iHardware = new Hardware();
                iHardware.Connection = this.sqlConnection;
                iHardware.Id = Convert.ToInt32(row["fld_id"], CultureInfo.InvariantCulture);
                iHardware.Load();

                this.instruments1.Hardware.Items.Add(iHardware);
            }
        }

        /// <summary>
        /// SetModuleVisibility fills enabledModules first. The group list is then joined with it on
        /// group name against module name, so only groups backed by an enabled module are offered.
        /// </summary>
        private void LoadSoftwareModules()
        {
            this.SetModuleVisibility();
            this.instruments1.SoftwareModules.Items.Clear();
            HardwareGroup software = new HardwareGroup();
            software.Connection = this.sqlConnection;
            software.IsVisible = true;

            DataSet softwares = software.List();

            //Get Modules
            DataTableHelper helper = new DataTableHelper();
            DataTable joinedList = helper.Join(softwares.Tables["HardwareGroups"], this.enabledModules, "fld_groupname", "ModuleName");

            DataRowCollection rows = joinedList.Rows;

            HardwareGroup iSoftware;
            int imagePosition;
            File picture;

            foreach (DataRow row in rows)
            {
                iSoftware = new HardwareGroup();
                iSoftware.Connection = this.sqlConnection;
                iSoftware.Id = Convert.ToInt32(row["fld_id"], CultureInfo.InvariantCulture);
                iSoftware.Load();

                imagePosition = -1;

                // A group with no file, or with a file id that loads as 0, keeps image position
                // -1, meaning no icon.
                if (row["fld_file_id"] != DBNull.Value)
                {
                    picture = new File();
                    picture.Connection = this.sqlConnection;
                    picture.Id = Convert.ToInt32(row["fld_file_id"], CultureInfo.InvariantCulture);
                    picture.Load();

                    if (picture.Id != 0)
                    {
                        System.IO.MemoryStream stream = new System.IO.MemoryStream(picture.Picture);
                        Image tmpImage = Image.FromStream(stream);
                        // Pictures are scaled to the image list's size before Images.Add, which
                        // returns the new image's index for the item.
                        Bitmap image = new Bitmap(tmpImage, new Size(this.imageListInstrumentTypes.ImageSize.Width, this.imageListInstrumentTypes.ImageSize.Height));
                        imagePosition = this.imageListInstrumentTypes.Images.Add(image, Color.Transparent);
                    }
                }

                this.instruments1.SoftwareModules.ImageList = this.imageListInstrumentTypes;
				ComboBoxExItem item = new ComboBoxExItem(iSoftware, imagePosition);

                this.instruments1.SoftwareModules.Items.Add(item);
            }
        }

        /// <summary>
        /// Must not run twice on one form: Columns.Add throws DuplicateNameException for an
        /// existing column, and instrumentsLoaded limits it to one call. Names are compared
        /// exactly, and only enabled modules are added.
        /// </summary>
        private void SetModuleVisibility()
        {
            this.enabledModules.Columns.Add("ModuleName");
            HardwareGroup group = new HardwareGroup();
            group.Connection = this.sqlConnection;

            DataSet groups = group.List();
            if (groups == null)
            {
                return;
            }

            DataRowCollection rows;
            rows = groups.Tables[0].Rows;

            foreach (DataRow row in rows)
            {
                group = new HardwareGroup();
                group.Connection = this.sqlConnection;
                group.Id = Convert.ToInt32(row["fld_id"], CultureInfo.InvariantCulture);
                group.Load();

                foreach (IModule module in this.shell.Modules)
                {
                    if (module != null)
                    {
                        if (module.ModuleName == group.GroupName && module.ModuleEnabled == true)
                        {
                            this.enabledModules.Rows.Add(module.ModuleName);
                        }
                    }
                }
            }
        }

        #endregion

		#region Backup/Restore
		/// <summary>
		/// Drops any dump device of the same name, registers the chosen file as a disk device and
		/// backs up into it. The path goes in as a parameter. Any exception gives false.
		/// </summary>
		private bool BackupDatabase(string file)
		{
            string sql = "USE master; " +
                            "IF EXISTS (select [name] FROM master.dbo.sysdevices where name = 'MyDisk') " +
                                "EXEC sp_dropdevice 'MyDisk'; " +
                            "EXEC sp_addumpdevice 'disk', 'MyDisk', @file; " +
                            "BACKUP DATABASE MIA TO MyDisk WITH PASSWORD=N'<backup-password>';";
            string catalog = null;

            try
            {
                // The catalog is read before the batch runs, so the finally block can switch back.
                // If this line throws, catalog stays null and nothing is changed.
                catalog = this.sqlConnection.Database;
                SqlCommand command = new SqlCommand(sql, this.sqlConnection);
                command.Parameters.AddWithValue("@file", file);
                command.ExecuteNonQuery();

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // USE master switched the dialog's shared connection: the tabs' queries need the catalog back.
                if (catalog != null && this.sqlConnection.State == ConnectionState.Open)
                {
                    this.sqlConnection.ChangeDatabase(catalog);
                }
            }
		}

		/// <summary>
		/// Single-user mode with rollback ends other sessions before RESTORE ... REPLACE overwrites
		/// the database. On failure, multi-user mode is requested, ignoring any error. Either way
		/// the connection is left on master.
		/// </summary>
		private bool RestoreDatabase(string file)
		{ 
            string sql = "USE master; " +
                            "IF EXISTS (select [name] FROM master.dbo.sysdevices where name = 'MyDisk') " +
                                "EXEC sp_dropdevice 'MyDisk'; " +
                            "EXEC sp_addumpdevice 'disk', 'MyDisk', @file; " +
                            "ALTER DATABASE MIA SET SINGLE_USER WITH ROLLBACK IMMEDIATE;" + 
                            "RESTORE DATABASE MIA FROM MyDisk WITH PASSWORD='<backup-password>', REPLACE;";

            SqlCommand command;

            try
            {
                command = new SqlCommand(sql, this.sqlConnection);
                command.Parameters.AddWithValue("@file", file);
                command.ExecuteNonQuery();
                return true;
            }
            catch
            {
                sql = "ALTER DATABASE MIA SET MULTI_USER WITH ROLLBACK IMMEDIATE";

                try
                {
                    command = new SqlCommand(sql, this.sqlConnection);
                    command.ExecuteNonQuery();
                }
                catch
                {
                }
                return false;
            }
            
        
		}

		/// <summary>
		/// A missing setup key gives a null key and so an empty string. A missing SQLPath value
		/// becomes an empty string through Convert.ToString, which gives the root-relative path
		/// "\backup\".
		/// </summary>
		private string GetBackupPath()
		{
			try
			{
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\ZALNERO\Setup");
				return Convert.ToString(regKey.GetValue("SQLPath"), CultureInfo.InvariantCulture) + @"\backup\";
			}
			catch
			{
				return string.Empty;
			}
		}

        #endregion

        #region Random

        /// <summary>
        /// Tags the first 18 items of both view lists by position with these field names, the same
        /// ones ResetRegistry writes. Each list needs at least 18 items in this order, or the
        /// indexer throws ArgumentOutOfRangeException.
        /// </summary>
        private void SetViewTags()
        {
            string[] columns =
            {
                "FirstName","LastName","Initials","PersonId",
                "BirthDate","Gender","Phone","Mobile",
                "Fax","Email","Picture","Address",
                "Address2","Zipcode","City",
                "Country","State","County"
            };

            int i = 0;
            foreach (string column in columns)
            {
                this.requiredFields1.listViewShowFields.Items[i].Tag = column;
                this.requiredFields1.listViewRequiredFields.Items[i].Tag = column;
                ++i;
            }
        }

        /// <summary>
        /// The components container holds the image list; the child controls are disposed by the
        /// base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree and applies the localized resources. It sets each tab's Tag
        /// string that LoadTabData and ChangesMade switch on, and it wires the handlers:
        /// SelectedIndexChanged calls tabControl1_Click, and OK and Cancel close the dialog through
        /// their DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupForm));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
			this.groupBoxPicture = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
			this.numericUpDownPictureQuality = new System.Windows.Forms.NumericUpDown();
			this.labelPictureMaxSize = new System.Windows.Forms.Label();
			this.numericUpDownPictureMax = new System.Windows.Forms.NumericUpDown();
			this.labelTheQuality = new System.Windows.Forms.Label();
			this.groupBoxLogging = new System.Windows.Forms.GroupBox();
			this.buttonViewLog = new System.Windows.Forms.Button();
			this.checkBoxLogDatabaseOperations = new System.Windows.Forms.CheckBox();
			this.checkBoxLogging = new System.Windows.Forms.CheckBox();
			this.groupBoxSearch = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
			this.labelLimit = new System.Windows.Forms.Label();
			this.labelRecords = new System.Windows.Forms.Label();
			this.labelZeroIsAll = new System.Windows.Forms.Label();
			this.numericUpDownMaxRecords = new System.Windows.Forms.NumericUpDown();
			this.groupBoxMainWindow = new System.Windows.Forms.GroupBox();
			this.checkBoxMaximizedFromStart = new System.Windows.Forms.CheckBox();
			this.tabPageImport = new System.Windows.Forms.TabPage();
			this.groupBoxGdtImport = new System.Windows.Forms.GroupBox();
			this.checkBoxPromptUser = new System.Windows.Forms.CheckBox();
			this.tabPagePermission = new System.Windows.Forms.TabPage();
			this.groupBoxPasswordRenewal = new System.Windows.Forms.GroupBox();
			this.checkBoxPasswordDontExpire = new System.Windows.Forms.CheckBox();
			this.labelDays = new System.Windows.Forms.Label();
			this.labelRenew = new System.Windows.Forms.Label();
			this.numericUpDownPasswordExpiration = new System.Windows.Forms.NumericUpDown();
			this.tabPageView = new System.Windows.Forms.TabPage();
			this.requiredFields1 = new ZenveNo.WELBEVIO.UI.RequiredFields();
			this.tabPageModules = new System.Windows.Forms.TabPage();
			this.groupBoxInstalledModules = new System.Windows.Forms.GroupBox();
			this.listViewModules = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderVersion = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderCompany = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderEnabled = new System.Windows.Forms.ColumnHeader();
			this.tabPageClinicInfo = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.clinicInfo1 = new ZenveNo.WELBEVIO.UI.ClinicInfo();
			this.tabPageExaminer = new System.Windows.Forms.TabPage();
			this.examinerEditor1 = new ZenveNo.WELBEVIO.UI.ExaminerEditor();
			this.tabPageInstruments = new System.Windows.Forms.TabPage();
			this.instruments1 = new ZenveNo.WELBEVIO.UI.Instruments();
			this.tabPageDatabase = new System.Windows.Forms.TabPage();
			this.sqlSelector1 = new ZenveNo.WELBEVIO.UI.SqlSelector();
			this.tabPageBackup = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.buttonBackup = new System.Windows.Forms.Button();
			this.buttonRestore = new System.Windows.Forms.Button();
			this.columnHeaderField = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonApply = new System.Windows.Forms.Button();
			this.buttonReset = new System.Windows.Forms.Button();
			this.contextMenuInstrumentType = new System.Windows.Forms.ContextMenu();
			this.menuItemChangeInstrumentIcon = new System.Windows.Forms.MenuItem();
			this.imageListInstrumentTypes = new System.Windows.Forms.ImageList(this.components);
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.tabControl1.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.groupBoxPicture.SuspendLayout();
			this.tableLayoutPanel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPictureQuality)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPictureMax)).BeginInit();
			this.groupBoxLogging.SuspendLayout();
			this.groupBoxSearch.SuspendLayout();
			this.tableLayoutPanel6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxRecords)).BeginInit();
			this.groupBoxMainWindow.SuspendLayout();
			this.tabPageImport.SuspendLayout();
			this.groupBoxGdtImport.SuspendLayout();
			this.tabPagePermission.SuspendLayout();
			this.groupBoxPasswordRenewal.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPasswordExpiration)).BeginInit();
			this.tabPageView.SuspendLayout();
			this.tabPageModules.SuspendLayout();
			this.groupBoxInstalledModules.SuspendLayout();
			this.tabPageClinicInfo.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.tabPageExaminer.SuspendLayout();
			this.tabPageInstruments.SuspendLayout();
			this.tabPageDatabase.SuspendLayout();
			this.tabPageBackup.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.tabControl1, 4);
			this.tabControl1.Controls.Add(this.tabPageGeneral);
			this.tabControl1.Controls.Add(this.tabPageImport);
			this.tabControl1.Controls.Add(this.tabPagePermission);
			this.tabControl1.Controls.Add(this.tabPageView);
			this.tabControl1.Controls.Add(this.tabPageModules);
			this.tabControl1.Controls.Add(this.tabPageClinicInfo);
			this.tabControl1.Controls.Add(this.tabPageExaminer);
			this.tabControl1.Controls.Add(this.tabPageInstruments);
			this.tabControl1.Controls.Add(this.tabPageDatabase);
			this.tabControl1.Controls.Add(this.tabPageBackup);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.Multiline = true;
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Tag = "";
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_Click);
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.tabPageGeneral.Controls.Add(this.tableLayoutPanel4);
			resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.Tag = "General";
			// 
			// tableLayoutPanel4
			// 
			resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
			this.tableLayoutPanel4.Controls.Add(this.groupBoxPicture, 0, 2);
			this.tableLayoutPanel4.Controls.Add(this.groupBoxLogging, 0, 1);
			this.tableLayoutPanel4.Controls.Add(this.groupBoxSearch, 0, 0);
			this.tableLayoutPanel4.Controls.Add(this.groupBoxMainWindow, 0, 3);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			// 
			// groupBoxPicture
			// 
			this.groupBoxPicture.Controls.Add(this.tableLayoutPanel5);
			resources.ApplyResources(this.groupBoxPicture, "groupBoxPicture");
			this.groupBoxPicture.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxPicture.Name = "groupBoxPicture";
			this.groupBoxPicture.TabStop = false;
			// 
			// tableLayoutPanel5
			// 
			resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
			this.tableLayoutPanel5.Controls.Add(this.numericUpDownPictureQuality, 1, 0);
			this.tableLayoutPanel5.Controls.Add(this.labelPictureMaxSize, 0, 1);
			this.tableLayoutPanel5.Controls.Add(this.numericUpDownPictureMax, 1, 1);
			this.tableLayoutPanel5.Controls.Add(this.labelTheQuality, 0, 0);
			this.tableLayoutPanel5.Name = "tableLayoutPanel5";
			// 
			// numericUpDownPictureQuality
			// 
			resources.ApplyResources(this.numericUpDownPictureQuality, "numericUpDownPictureQuality");
			this.numericUpDownPictureQuality.Minimum = new decimal(new int[] {
            25,
            0,
            0,
            0});
			this.numericUpDownPictureQuality.Name = "numericUpDownPictureQuality";
			this.numericUpDownPictureQuality.Value = new decimal(new int[] {
            75,
            0,
            0,
            0});
			// 
			// labelPictureMaxSize
			// 
			resources.ApplyResources(this.labelPictureMaxSize, "labelPictureMaxSize");
			this.labelPictureMaxSize.Name = "labelPictureMaxSize";
			// 
			// numericUpDownPictureMax
			// 
			resources.ApplyResources(this.numericUpDownPictureMax, "numericUpDownPictureMax");
			this.numericUpDownPictureMax.Maximum = new decimal(new int[] {
            800,
            0,
            0,
            0});
			this.numericUpDownPictureMax.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.numericUpDownPictureMax.Name = "numericUpDownPictureMax";
			this.numericUpDownPictureMax.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
			// 
			// labelTheQuality
			// 
			resources.ApplyResources(this.labelTheQuality, "labelTheQuality");
			this.labelTheQuality.Name = "labelTheQuality";
			// 
			// groupBoxLogging
			// 
			this.groupBoxLogging.Controls.Add(this.buttonViewLog);
			this.groupBoxLogging.Controls.Add(this.checkBoxLogDatabaseOperations);
			this.groupBoxLogging.Controls.Add(this.checkBoxLogging);
			resources.ApplyResources(this.groupBoxLogging, "groupBoxLogging");
			this.groupBoxLogging.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxLogging.Name = "groupBoxLogging";
			this.groupBoxLogging.TabStop = false;
			// 
			// buttonViewLog
			// 
			resources.ApplyResources(this.buttonViewLog, "buttonViewLog");
			this.buttonViewLog.Name = "buttonViewLog";
			this.buttonViewLog.Click += new System.EventHandler(this.buttonViewLog_Click);
			// 
			// checkBoxLogDatabaseOperations
			// 
			resources.ApplyResources(this.checkBoxLogDatabaseOperations, "checkBoxLogDatabaseOperations");
			this.checkBoxLogDatabaseOperations.Name = "checkBoxLogDatabaseOperations";
			// 
			// checkBoxLogging
			// 
			resources.ApplyResources(this.checkBoxLogging, "checkBoxLogging");
			this.checkBoxLogging.Name = "checkBoxLogging";
			// 
			// groupBoxSearch
			// 
			this.groupBoxSearch.Controls.Add(this.tableLayoutPanel6);
			resources.ApplyResources(this.groupBoxSearch, "groupBoxSearch");
			this.groupBoxSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxSearch.Name = "groupBoxSearch";
			this.groupBoxSearch.TabStop = false;
			// 
			// tableLayoutPanel6
			// 
			resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
			this.tableLayoutPanel6.Controls.Add(this.labelLimit, 0, 0);
			this.tableLayoutPanel6.Controls.Add(this.labelRecords, 2, 0);
			this.tableLayoutPanel6.Controls.Add(this.labelZeroIsAll, 0, 1);
			this.tableLayoutPanel6.Controls.Add(this.numericUpDownMaxRecords, 1, 0);
			this.tableLayoutPanel6.Name = "tableLayoutPanel6";
			// 
			// labelLimit
			// 
			resources.ApplyResources(this.labelLimit, "labelLimit");
			this.labelLimit.Name = "labelLimit";
			// 
			// labelRecords
			// 
			resources.ApplyResources(this.labelRecords, "labelRecords");
			this.labelRecords.Name = "labelRecords";
			// 
			// labelZeroIsAll
			// 
			resources.ApplyResources(this.labelZeroIsAll, "labelZeroIsAll");
			this.tableLayoutPanel6.SetColumnSpan(this.labelZeroIsAll, 2);
			this.labelZeroIsAll.Name = "labelZeroIsAll";
			// 
			// numericUpDownMaxRecords
			// 
			resources.ApplyResources(this.numericUpDownMaxRecords, "numericUpDownMaxRecords");
			this.numericUpDownMaxRecords.Name = "numericUpDownMaxRecords";
			// 
			// groupBoxMainWindow
			// 
			this.groupBoxMainWindow.Controls.Add(this.checkBoxMaximizedFromStart);
			resources.ApplyResources(this.groupBoxMainWindow, "groupBoxMainWindow");
			this.groupBoxMainWindow.Name = "groupBoxMainWindow";
			this.groupBoxMainWindow.TabStop = false;
			// 
			// checkBoxMaximizedFromStart
			// 
			resources.ApplyResources(this.checkBoxMaximizedFromStart, "checkBoxMaximizedFromStart");
			this.checkBoxMaximizedFromStart.Name = "checkBoxMaximizedFromStart";
			this.checkBoxMaximizedFromStart.UseVisualStyleBackColor = true;
			// 
			// tabPageImport
			// 
			this.tabPageImport.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.tabPageImport.Controls.Add(this.groupBoxGdtImport);
			resources.ApplyResources(this.tabPageImport, "tabPageImport");
			this.tabPageImport.Name = "tabPageImport";
			this.tabPageImport.Tag = "Import";
			// 
			// groupBoxGdtImport
			// 
			this.groupBoxGdtImport.Controls.Add(this.checkBoxPromptUser);
			resources.ApplyResources(this.groupBoxGdtImport, "groupBoxGdtImport");
			this.groupBoxGdtImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxGdtImport.Name = "groupBoxGdtImport";
			this.groupBoxGdtImport.TabStop = false;
			// 
			// checkBoxPromptUser
			// 
			resources.ApplyResources(this.checkBoxPromptUser, "checkBoxPromptUser");
			this.checkBoxPromptUser.Name = "checkBoxPromptUser";
			// 
			// tabPagePermission
			// 
			this.tabPagePermission.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.tabPagePermission.Controls.Add(this.groupBoxPasswordRenewal);
			resources.ApplyResources(this.tabPagePermission, "tabPagePermission");
			this.tabPagePermission.Name = "tabPagePermission";
			this.tabPagePermission.Tag = "Permissions";
			// 
			// groupBoxPasswordRenewal
			// 
			this.groupBoxPasswordRenewal.Controls.Add(this.checkBoxPasswordDontExpire);
			this.groupBoxPasswordRenewal.Controls.Add(this.labelDays);
			this.groupBoxPasswordRenewal.Controls.Add(this.labelRenew);
			this.groupBoxPasswordRenewal.Controls.Add(this.numericUpDownPasswordExpiration);
			resources.ApplyResources(this.groupBoxPasswordRenewal, "groupBoxPasswordRenewal");
			this.groupBoxPasswordRenewal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxPasswordRenewal.Name = "groupBoxPasswordRenewal";
			this.groupBoxPasswordRenewal.TabStop = false;
			// 
			// checkBoxPasswordDontExpire
			// 
			resources.ApplyResources(this.checkBoxPasswordDontExpire, "checkBoxPasswordDontExpire");
			this.checkBoxPasswordDontExpire.Checked = true;
			this.checkBoxPasswordDontExpire.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxPasswordDontExpire.Name = "checkBoxPasswordDontExpire";
			this.checkBoxPasswordDontExpire.CheckedChanged += new System.EventHandler(this.checkBoxPasswordDontExpire_CheckedChanged);
			// 
			// labelDays
			// 
			resources.ApplyResources(this.labelDays, "labelDays");
			this.labelDays.Name = "labelDays";
			// 
			// labelRenew
			// 
			resources.ApplyResources(this.labelRenew, "labelRenew");
			this.labelRenew.Name = "labelRenew";
			// 
			// numericUpDownPasswordExpiration
			// 
			resources.ApplyResources(this.numericUpDownPasswordExpiration, "numericUpDownPasswordExpiration");
			this.numericUpDownPasswordExpiration.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.numericUpDownPasswordExpiration.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this.numericUpDownPasswordExpiration.Name = "numericUpDownPasswordExpiration";
			this.numericUpDownPasswordExpiration.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// tabPageView
			// 
			this.tabPageView.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.tabPageView.Controls.Add(this.requiredFields1);
			resources.ApplyResources(this.tabPageView, "tabPageView");
			this.tabPageView.Name = "tabPageView";
			this.tabPageView.Tag = "View";
			// 
			// requiredFields1
			// 
			this.requiredFields1.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			resources.ApplyResources(this.requiredFields1, "requiredFields1");
			this.requiredFields1.Name = "requiredFields1";
			this.requiredFields1.CheckChangeEvent += new ZenveNo.WELBEVIO.UI.CheckChangeDelegate(this.requiredFields1_CheckChangeEvent);
			// 
			// tabPageModules
			// 
			this.tabPageModules.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.tabPageModules.Controls.Add(this.groupBoxInstalledModules);
			resources.ApplyResources(this.tabPageModules, "tabPageModules");
			this.tabPageModules.Name = "tabPageModules";
			this.tabPageModules.Tag = "Modules";
			// 
			// groupBoxInstalledModules
			// 
			this.groupBoxInstalledModules.Controls.Add(this.listViewModules);
			resources.ApplyResources(this.groupBoxInstalledModules, "groupBoxInstalledModules");
			this.groupBoxInstalledModules.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxInstalledModules.Name = "groupBoxInstalledModules";
			this.groupBoxInstalledModules.TabStop = false;
			// 
			// listViewModules
			// 
			resources.ApplyResources(this.listViewModules, "listViewModules");
			this.listViewModules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderVersion,
            this.columnHeaderCompany,
            this.columnHeaderEnabled});
			this.listViewModules.GridLines = true;
			this.listViewModules.Name = "listViewModules";
			this.listViewModules.UseCompatibleStateImageBehavior = false;
			this.listViewModules.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderName
			// 
			resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
			// 
			// columnHeaderVersion
			// 
			resources.ApplyResources(this.columnHeaderVersion, "columnHeaderVersion");
			// 
			// columnHeaderCompany
			// 
			resources.ApplyResources(this.columnHeaderCompany, "columnHeaderCompany");
			// 
			// columnHeaderEnabled
			// 
			resources.ApplyResources(this.columnHeaderEnabled, "columnHeaderEnabled");
			// 
			// tabPageClinicInfo
			// 
			this.tabPageClinicInfo.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.tabPageClinicInfo.Controls.Add(this.tableLayoutPanel3);
			resources.ApplyResources(this.tabPageClinicInfo, "tabPageClinicInfo");
			this.tabPageClinicInfo.Name = "tabPageClinicInfo";
			this.tabPageClinicInfo.Tag = "Clinic";
			// 
			// tableLayoutPanel3
			// 
			resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
			this.tableLayoutPanel3.Controls.Add(this.clinicInfo1, 1, 1);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			// 
			// clinicInfo1
			// 
			resources.ApplyResources(this.clinicInfo1, "clinicInfo1");
			this.clinicInfo1.MinimumSize = new System.Drawing.Size(0, 326);
			this.clinicInfo1.Name = "clinicInfo1";
			// 
			// tabPageExaminer
			// 
			this.tabPageExaminer.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.tabPageExaminer.Controls.Add(this.examinerEditor1);
			resources.ApplyResources(this.tabPageExaminer, "tabPageExaminer");
			this.tabPageExaminer.Name = "tabPageExaminer";
			this.tabPageExaminer.Tag = "Examiners";
			// 
			// examinerEditor1
			// 
			resources.ApplyResources(this.examinerEditor1, "examinerEditor1");
			this.examinerEditor1.Name = "examinerEditor1";
			this.examinerEditor1.DeleteExaminerEvent += new ZenveNo.WELBEVIO.UI.DeleteExaminerDelegate(this.examinerEditor1_DeleteExaminerEvent);
			this.examinerEditor1.SaveExaminerEvent += new ZenveNo.WELBEVIO.UI.SaveExaminerDelegate(this.examinerEditor1_SaveExaminerEvent);
			this.examinerEditor1.SelectedIndexChangeEvent += new ZenveNo.WELBEVIO.UI.SelectedIndexChangeDelegate(this.examinerEditor1_SelectedIndexChangeEvent);
			this.examinerEditor1.ViewPermissionsEvent += new ZenveNo.WELBEVIO.UI.ViewPermissionsDelegate(this.examinerEditor1_ViewPermissionsEvent);
			// 
			// tabPageInstruments
			// 
			this.tabPageInstruments.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.tabPageInstruments.Controls.Add(this.instruments1);
			resources.ApplyResources(this.tabPageInstruments, "tabPageInstruments");
			this.tabPageInstruments.Name = "tabPageInstruments";
			this.tabPageInstruments.Tag = "Instruments";
			// 
			// instruments1
			// 
			resources.ApplyResources(this.instruments1, "instruments1");
			this.instruments1.Name = "instruments1";
			this.instruments1.USB = true;
			this.instruments1.SelectedIndexForInstrumentsChangeEvent += new ZenveNo.WELBEVIO.UI.SelectedIndexForInstrumentsChangeDelegate(this.listBoxSessionInstruments_SelectedIndexChanged);
			this.instruments1.CreateInstrumentEvent += new ZenveNo.WELBEVIO.UI.CreateInstrumentDelegate(this.buttonAddInstrument_Click);
			this.instruments1.DeleteInstrumentEvent += new ZenveNo.WELBEVIO.UI.DeleteInstrumentDelegate(this.buttonRemoveInstrument_Click);
			// 
			// tabPageDatabase
			// 
			this.tabPageDatabase.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.tabPageDatabase.Controls.Add(this.sqlSelector1);
			resources.ApplyResources(this.tabPageDatabase, "tabPageDatabase");
			this.tabPageDatabase.Name = "tabPageDatabase";
			this.tabPageDatabase.Tag = "Database";
			// 
			// sqlSelector1
			// 
			this.sqlSelector1.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.sqlSelector1.ConnectionIsValid = false;
			resources.ApplyResources(this.sqlSelector1, "sqlSelector1");
			this.sqlSelector1.DSN = "Persist Security Info=True;Password=;User ID=;Initial Catalog=MIA;Data Source=;Po" +
    "oling=\'True\';Encrypt=False";
			this.sqlSelector1.Name = "sqlSelector1";
			// 
			// tabPageBackup
			// 
			this.tabPageBackup.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.tabPageBackup.Controls.Add(this.tableLayoutPanel2);
			resources.ApplyResources(this.tabPageBackup, "tabPageBackup");
			this.tabPageBackup.Name = "tabPageBackup";
			this.tabPageBackup.Tag = "Backup";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.buttonBackup, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.buttonRestore, 1, 2);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// buttonBackup
			// 
			resources.ApplyResources(this.buttonBackup, "buttonBackup");
			this.buttonBackup.Name = "buttonBackup";
			this.buttonBackup.UseVisualStyleBackColor = true;
			this.buttonBackup.Click += new System.EventHandler(this.buttonBackup_Click);
			// 
			// buttonRestore
			// 
			resources.ApplyResources(this.buttonRestore, "buttonRestore");
			this.buttonRestore.Name = "buttonRestore";
			this.buttonRestore.UseVisualStyleBackColor = true;
			this.buttonRestore.Click += new System.EventHandler(this.buttonRestore_Click);
			// 
			// columnHeaderField
			// 
			resources.ApplyResources(this.columnHeaderField, "columnHeaderField");
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonApply
			// 
			resources.ApplyResources(this.buttonApply, "buttonApply");
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// buttonReset
			// 
			resources.ApplyResources(this.buttonReset, "buttonReset");
			this.buttonReset.Name = "buttonReset";
			this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
			// 
			// contextMenuInstrumentType
			// 
			this.contextMenuInstrumentType.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemChangeInstrumentIcon});
			// 
			// menuItemChangeInstrumentIcon
			// 
			this.menuItemChangeInstrumentIcon.Index = 0;
			resources.ApplyResources(this.menuItemChangeInstrumentIcon, "menuItemChangeInstrumentIcon");
			// 
			// imageListInstrumentTypes
			// 
			this.imageListInstrumentTypes.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.imageListInstrumentTypes, "imageListInstrumentTypes");
			this.imageListInstrumentTypes.TransparentColor = System.Drawing.Color.Black;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.buttonReset, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.tabControl1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.buttonCancel, 3, 1);
			this.tableLayoutPanel1.Controls.Add(this.buttonOk, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.buttonApply, 1, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "bak";
			resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.DefaultExt = "bak";
			resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
			// 
			// SetupForm
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
			this.Controls.Add(this.tableLayoutPanel1);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetupForm";
			this.tabControl1.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tableLayoutPanel4.ResumeLayout(false);
			this.groupBoxPicture.ResumeLayout(false);
			this.tableLayoutPanel5.ResumeLayout(false);
			this.tableLayoutPanel5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPictureQuality)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPictureMax)).EndInit();
			this.groupBoxLogging.ResumeLayout(false);
			this.groupBoxSearch.ResumeLayout(false);
			this.tableLayoutPanel6.ResumeLayout(false);
			this.tableLayoutPanel6.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxRecords)).EndInit();
			this.groupBoxMainWindow.ResumeLayout(false);
			this.groupBoxMainWindow.PerformLayout();
			this.tabPageImport.ResumeLayout(false);
			this.groupBoxGdtImport.ResumeLayout(false);
			this.tabPagePermission.ResumeLayout(false);
			this.groupBoxPasswordRenewal.ResumeLayout(false);
			this.groupBoxPasswordRenewal.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPasswordExpiration)).EndInit();
			this.tabPageView.ResumeLayout(false);
			this.tabPageModules.ResumeLayout(false);
			this.groupBoxInstalledModules.ResumeLayout(false);
			this.tabPageClinicInfo.ResumeLayout(false);
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tabPageExaminer.ResumeLayout(false);
			this.tabPageInstruments.ResumeLayout(false);
			this.tabPageDatabase.ResumeLayout(false);
			this.tabPageBackup.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

        }

        #endregion
    }
}
