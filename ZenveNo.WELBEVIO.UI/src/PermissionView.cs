/*
 * Builds a topmost, fixed tool-window form holding a label, a checked list box and OK/Cancel
 * buttons in a two-column table, with texts and layout taken from the form's resources. Both
 * buttons set a DialogResult and close the form from their click handlers.
 */
using System;
using System.Windows.Forms;
using ZenveNo.WELBEVIO.Properties;

namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Permission picker dialog. The caller fills checkedListBoxView and reads the ticked items
    /// once the dialog returns OK.
    /// </summary>
    public class PermissionView : Form
    {
        private Label labelSelectPermissions;
        /// <summary>
        /// Public so the caller can fill and read the list directly.
        /// </summary>
        public CheckedListBox checkedListBoxView;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        /// <summary>
        /// Row 0 holds the label and row 1 the list, each spanning both columns; row 2 has OK in
        /// column 0 and Cancel in column 1.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;


        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            // Runs whether or not disposing is true.
            base.Dispose( disposing );
        }

        #region Код, автоматически добавленный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PermissionView));
            this.labelSelectPermissions = new System.Windows.Forms.Label();
            this.checkedListBoxView = new System.Windows.Forms.CheckedListBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSelectPermissions
            // 
            resources.ApplyResources(this.labelSelectPermissions, "labelSelectPermissions");
            tableLayoutPanel1.SetColumnSpan(labelSelectPermissions, 2);
            this.labelSelectPermissions.Name = "labelSelectPermissions";
            // 
            // checkedListBoxView
            // 
            this.checkedListBoxView.CheckOnClick = true;
            tableLayoutPanel1.SetColumnSpan(checkedListBoxView, 2);
            resources.ApplyResources(this.checkedListBoxView, "checkedListBoxView");
            this.checkedListBoxView.Name = "checkedListBoxView";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            //
            // tableLayoutPanel1
            //
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(this.labelSelectPermissions, 0, 0);
            tableLayoutPanel1.Controls.Add(this.buttonCancel, 1, 2);
            tableLayoutPanel1.Controls.Add(this.buttonOk, 0, 2);
            tableLayoutPanel1.Controls.Add(this.checkedListBoxView, 0, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // PermissionView
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.FromArgb(218, 227, 230);
            this.Controls.Add(tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PermissionView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion


        public PermissionView()
        {
            // The list box is only created here, so callers can fill it only after construction.
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// DialogResult only closes a modal dialog, so Close also closes the form when it is opened
        /// with Show.
        /// </summary>
        private void buttonOk_Click(Object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Mirrors OK: ShowDialog returns Cancel, and Close also ends a form opened with Show.
        /// </summary>
        private void buttonCancel_Click(Object sender, EventArgs e)
        {
            Close();
        }
        #endregion
    }
}
