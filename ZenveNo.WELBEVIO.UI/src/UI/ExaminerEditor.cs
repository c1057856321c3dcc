/*
 * A WinForms user control for editing examiners: a list on one side and, beside it, fields for
 * first and last name plus an optional login (username, password, account enabled). It holds no
 * data logic itself. Save, delete, selection change and permissions clicks are passed to
 * subscribers through events, and the host reads and fills the fields through properties that
 * expose the child controls. Locally it only keeps the enabled state of the login fields and of
 * the delete and permissions buttons in step with the user checkbox and the list selection.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI {
	public class ExaminerEditor : System.Windows.Forms.UserControl {
        private System.Windows.Forms.GroupBox groupBoxCreateExaminer;
        private System.Windows.Forms.CheckBox checkBoxAccountEnabled;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxUsername;
        private System.Windows.Forms.CheckBox checkBoxUser;
        private System.Windows.Forms.TextBox textBoxLastName;
        private System.Windows.Forms.Label labelExFirstName;
        private System.Windows.Forms.ListBox listBoxExaminers;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Label labelUsername;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Label labelLastName;
        private System.Windows.Forms.Label labelExaminers;
        private System.Windows.Forms.TextBox textBoxFirstName;
        private System.Windows.Forms.Button buttonNew;
        private System.Windows.Forms.Button buttonPermissions;
		/// <summary>
		/// Stays null unless designer components are added, which is why Dispose checks it before
		/// disposing.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
                if(components != null)
                    components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExaminerEditor));
            this.buttonDelete = new System.Windows.Forms.Button();
            this.groupBoxCreateExaminer = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelExFirstName = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonNew = new System.Windows.Forms.Button();
            this.buttonPermissions = new System.Windows.Forms.Button();
            this.textBoxFirstName = new System.Windows.Forms.TextBox();
            this.labelLastName = new System.Windows.Forms.Label();
            this.checkBoxAccountEnabled = new System.Windows.Forms.CheckBox();
            this.textBoxLastName = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.checkBoxUser = new System.Windows.Forms.CheckBox();
            this.labelUsername = new System.Windows.Forms.Label();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.labelExaminers = new System.Windows.Forms.Label();
            this.listBoxExaminers = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxCreateExaminer.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.MinimumSize = new System.Drawing.Size(0, 27);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // groupBoxCreateExaminer
            // 
            resources.ApplyResources(this.groupBoxCreateExaminer, "groupBoxCreateExaminer");
            this.groupBoxCreateExaminer.Controls.Add(this.tableLayoutPanel1);
            this.groupBoxCreateExaminer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxCreateExaminer.Name = "groupBoxCreateExaminer";
            this.groupBoxCreateExaminer.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelExFirstName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonDelete, 2, 9);
            this.tableLayoutPanel1.Controls.Add(this.buttonSave, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.buttonNew, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this.buttonPermissions, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.textBoxFirstName, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelLastName, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxAccountEnabled, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.textBoxLastName, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.textBoxPassword, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.labelPassword, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxUser, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelUsername, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.textBoxUsername, 1, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelExFirstName
            // 
            resources.ApplyResources(this.labelExFirstName, "labelExFirstName");
            this.tableLayoutPanel1.SetColumnSpan(this.labelExFirstName, 2);
            this.labelExFirstName.Name = "labelExFirstName";
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.MinimumSize = new System.Drawing.Size(0, 27);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonNew
            // 
            resources.ApplyResources(this.buttonNew, "buttonNew");
            this.buttonNew.MinimumSize = new System.Drawing.Size(0, 27);
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonPermissions
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.buttonPermissions, 2);
            resources.ApplyResources(this.buttonPermissions, "buttonPermissions");
            this.buttonPermissions.Name = "buttonPermissions";
            this.buttonPermissions.Click += new System.EventHandler(this.buttonPermissions_Click);
            // 
            // textBoxFirstName
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.textBoxFirstName, 2);
            resources.ApplyResources(this.textBoxFirstName, "textBoxFirstName");
            this.textBoxFirstName.Name = "textBoxFirstName";
            // 
            // labelLastName
            // 
            resources.ApplyResources(this.labelLastName, "labelLastName");
            this.tableLayoutPanel1.SetColumnSpan(this.labelLastName, 2);
            this.labelLastName.Name = "labelLastName";
            // 
            // checkBoxAccountEnabled
            // 
            resources.ApplyResources(this.checkBoxAccountEnabled, "checkBoxAccountEnabled");
            this.checkBoxAccountEnabled.Checked = true;
            this.checkBoxAccountEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxAccountEnabled, 2);
            this.checkBoxAccountEnabled.Name = "checkBoxAccountEnabled";
            this.checkBoxAccountEnabled.CheckedChanged += new System.EventHandler(this.checkBoxUser_CheckedChanged);
            // 
            // textBoxLastName
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.textBoxLastName, 2);
            resources.ApplyResources(this.textBoxLastName, "textBoxLastName");
            this.textBoxLastName.Name = "textBoxLastName";
            // 
            // textBoxPassword
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.textBoxPassword, 2);
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // checkBoxUser
            // 
            resources.ApplyResources(this.checkBoxUser, "checkBoxUser");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxUser, 2);
            this.checkBoxUser.Name = "checkBoxUser";
            this.checkBoxUser.CheckedChanged += new System.EventHandler(this.checkBoxUser_CheckedChanged);
            // 
            // labelUsername
            // 
            resources.ApplyResources(this.labelUsername, "labelUsername");
            this.labelUsername.Name = "labelUsername";
            // 
            // textBoxUsername
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.textBoxUsername, 2);
            resources.ApplyResources(this.textBoxUsername, "textBoxUsername");
            this.textBoxUsername.Name = "textBoxUsername";
            // 
            // labelExaminers
            // 
            resources.ApplyResources(this.labelExaminers, "labelExaminers");
            this.tableLayoutPanel2.SetColumnSpan(this.labelExaminers, 2);
            this.labelExaminers.Name = "labelExaminers";
            // 
            // listBoxExaminers
            // 
            resources.ApplyResources(this.listBoxExaminers, "listBoxExaminers");
            this.listBoxExaminers.Name = "listBoxExaminers";
            this.listBoxExaminers.SelectedIndexChanged += new System.EventHandler(this.listBoxExaminers_SelectedIndexChanged);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.listBoxExaminers, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.groupBoxCreateExaminer, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.labelExaminers, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // ExaminerEditor
            // 
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "ExaminerEditor";
            resources.ApplyResources(this, "$this");
            this.groupBoxCreateExaminer.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

        [Category("Behavior"),Description("Event occurs when an Examiner is saved or added")]
        public event SaveExaminerDelegate SaveExaminerEvent;
        [Category("Behavior"),Description("Event occurs when an Examiner is deleted")]
        public event DeleteExaminerDelegate DeleteExaminerEvent;
        [Category("Behavior"), Description("Event occurs when the index of the Examiner list changes")]
        public event SelectedIndexChangeDelegate SelectedIndexChangeEvent;
        [Category("Behavior"), Description("Event occurs when the button Permissions is pressed")]
        public event ViewPermissionsDelegate ViewPermissionsEvent;

        /// <summary>
        /// These properties hand out the child controls themselves. A setter swaps only the field,
        /// not the control already placed in the layout panel, and the event handlers below then
        /// read the new object.
        /// </summary>
        public CheckBox AccountEnabled {
            get { return checkBoxAccountEnabled; }
            set { checkBoxAccountEnabled = value; }
        }

        public TextBox Password {
            get { return textBoxPassword; }
            set { textBoxPassword = value; }
        }

        public TextBox Username {
            get { return textBoxUsername; }
            set { textBoxUsername = value; }
        }

        public CheckBox User {
            get { return checkBoxUser; }
            set { checkBoxUser = value; }
        }

        public TextBox LastName {
            get { return textBoxLastName; }
            set { textBoxLastName = value; }
        }

        public TextBox FirstName {
            get { return textBoxFirstName; }
            set { textBoxFirstName = value; }
        }

        public ListBox Examiners {
            get { return listBoxExaminers; }
            set { listBoxExaminers = value; }
        }

        public ExaminerEditor() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        /// <summary>
        /// The event carries no arguments, so a subscriber must read the field values through the
        /// properties; nothing here checks the selection or validates input.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e) {
            if(SaveExaminerEvent != null) {
                SaveExaminerEvent();
            }
        }

        /// <summary>
        /// Delete disables itself after raising the event and is enabled again only when the list
        /// selection changes to a real row.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e) {
            if(DeleteExaminerEvent != null) {
                DeleteExaminerEvent();
            }
            buttonDelete.Enabled = false;
        }

        /// <summary>
        /// Also wired to the account-enabled checkbox, but it always reads checkBoxUser, so
        /// toggling account-enabled just reapplies the same state. Unchecking the user box greys
        /// out account-enabled without changing its checked value.
        /// </summary>
        private void checkBoxUser_CheckedChanged(object sender, EventArgs e) {
            textBoxUsername.Enabled = checkBoxUser.Checked;
            textBoxPassword.Enabled = checkBoxUser.Checked;
            checkBoxAccountEnabled.Enabled = checkBoxUser.Checked;
            labelUsername.Enabled = checkBoxUser.Checked;
            labelPassword.Enabled = checkBoxUser.Checked;
        }

        /// <summary>
        /// The event is raised before the buttons are updated, so a subscriber that loads the
        /// selected examiner can set the user checkbox first. For example, a selected row with the
        /// user box checked enables both buttons, while index -1 disables both.
        /// </summary>
        private void listBoxExaminers_SelectedIndexChanged(object sender, EventArgs e) {
            if(SelectedIndexChangeEvent != null) {
                SelectedIndexChangeEvent(sender, e);
            }
            buttonDelete.Enabled =
                (listBoxExaminers.SelectedIndex == -1) ? false : true;

            buttonPermissions.Enabled =
                (listBoxExaminers.SelectedIndex == -1)
                    ? false : checkBoxUser.Checked;
        }

        /// <summary>
        /// When a row was selected, clearing the selection raises SelectedIndexChanged, which
        /// disables delete and permissions. The checkboxes keep their current values.
        /// </summary>
        private void buttonNew_Click(object sender, EventArgs e) {
            listBoxExaminers.SelectedIndex = -1;
            textBoxFirstName.Text = String.Empty;
            textBoxLastName.Text = String.Empty;
            textBoxPassword.Text = String.Empty;
            textBoxUsername.Text = String.Empty;
            textBoxFirstName.Focus();
        }

        /// <summary>
        /// Forwards the click's own sender and arguments unchanged.
        /// </summary>
        private void buttonPermissions_Click(object sender, EventArgs e) {
            if(ViewPermissionsEvent != null) {
                ViewPermissionsEvent(sender, e);
            }
        }
    }
}
