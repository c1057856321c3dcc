using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZALNERO.MIA.GDT
{
	/// <summary>
	/// Summary description for LoadedClients.
	/// </summary>
	public partial class LoadedClients : Form
	{
		private System.Windows.Forms.ColumnHeader columnHeaderFound;
		private System.Windows.Forms.ColumnHeader columnHeaderFirstname;
		private System.Windows.Forms.ColumnHeader columnHeaderLastname;
		private System.Windows.Forms.ColumnHeader columnHeaderPersonID;
		private System.Windows.Forms.ColumnHeader columnHeaderBirthDate;
		private System.Windows.Forms.ColumnHeader columnHeaderID;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components;
		private System.Windows.Forms.ListView listViewClients;
		private System.Windows.Forms.ColumnHeader columnHeaderCheck;
		private System.Windows.Forms.Button buttonCheckAll;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Label labelLoadedClients;
		private System.Windows.Forms.CheckBox checkBoxAllwaysImport;


		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      ComponentResourceManager resources = new ComponentResourceManager(typeof(LoadedClients));
      listViewClients = new ListView();
      columnHeaderCheck = new ColumnHeader();
      columnHeaderID = new ColumnHeader();
      columnHeaderPersonID = new ColumnHeader();
      columnHeaderFirstname = new ColumnHeader();
      columnHeaderLastname = new ColumnHeader();
      columnHeaderBirthDate = new ColumnHeader();
      columnHeaderFound = new ColumnHeader();
      labelLoadedClients = new Label();
      buttonCheckAll = new Button();
      buttonCancel = new Button();
      buttonOk = new Button();
      checkBoxAllwaysImport = new CheckBox();
      tableLayoutPanel1 = new TableLayoutPanel();
      tableLayoutPanel1.SuspendLayout();
      SuspendLayout();
      // 
      // listViewClients
      // 
      listViewClients.BackColor = SystemColors.Window;
      listViewClients.CheckBoxes = true;
      listViewClients.Columns.AddRange(new ColumnHeader[] {
            columnHeaderCheck,
            columnHeaderID,
            columnHeaderPersonID,
            columnHeaderFirstname,
            columnHeaderLastname,
            columnHeaderBirthDate,
            columnHeaderFound});
      tableLayoutPanel1.SetColumnSpan(listViewClients, 4);
      listViewClients.Dock = DockStyle.Fill;
      listViewClients.FullRowSelect = true;
      listViewClients.GridLines = true;
      listViewClients.Location = new Point(11, 24);
      listViewClients.Name = "listViewClients";
      listViewClients.Size = new Size(614, 147);
      listViewClients.Sorting = SortOrder.Descending;
      listViewClients.TabIndex = 0;
      listViewClients.UseCompatibleStateImageBehavior = false;
      listViewClients.View = View.Details;
      // 
      // columnHeaderCheck
      // 
      columnHeaderCheck.Text = "";
      columnHeaderCheck.Width = 29;
      // 
      // columnHeaderID
      // 
      columnHeaderID.Text = "ID";
      columnHeaderID.Width = 32;
      // 
      // columnHeaderPersonID
      // 
      columnHeaderPersonID.Text = "PersonID";
      columnHeaderPersonID.Width = 86;
      // 
      // columnHeaderFirstname
      // 
      columnHeaderFirstname.Text = "First name";
      columnHeaderFirstname.Width = 139;
      // 
      // columnHeaderLastname
      // 
      columnHeaderLastname.Text = "Last name";
      columnHeaderLastname.Width = 136;
      // 
      // columnHeaderBirthDate
      // 
      columnHeaderBirthDate.Text = "Birth date";
      columnHeaderBirthDate.Width = 111;
      // 
      // columnHeaderFound
      // 
      columnHeaderFound.Text = "Found";
      columnHeaderFound.Width = 65;
      // 
      // labelLoadedClients
      // 
      labelLoadedClients.AutoSize = true;
      labelLoadedClients.Location = new Point(11, 8);
      labelLoadedClients.Name = "labelLoadedClients";
      labelLoadedClients.Size = new Size(99, 13);
      labelLoadedClients.TabIndex = 1;
      labelLoadedClients.Text = "Check to import";
      labelLoadedClients.TextAlign = ContentAlignment.BottomLeft;
      // 
      // buttonCheckAll
      // 
      buttonCheckAll.FlatStyle = FlatStyle.System;
      buttonCheckAll.Location = new Point(11, 177);
      buttonCheckAll.Name = "buttonCheckAll";
      buttonCheckAll.Size = new Size(73, 20);
      buttonCheckAll.TabIndex = 2;
      buttonCheckAll.Text = "Check all";
      buttonCheckAll.Click += new EventHandler(buttonCheckAll_Click);
      // 
      // buttonCancel
      // 
      buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      buttonCancel.DialogResult = DialogResult.Cancel;
      buttonCancel.FlatStyle = FlatStyle.System;
      buttonCancel.Location = new Point(562, 177);
      buttonCancel.Name = "buttonCancel";
      buttonCancel.Size = new Size(63, 22);
      buttonCancel.TabIndex = 3;
      buttonCancel.Text = "&Cancel";
      buttonCancel.Click += new EventHandler(buttonCancel_Click);
      // 
      // buttonOk
      // 
      buttonOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      buttonOk.DialogResult = DialogResult.OK;
      buttonOk.FlatStyle = FlatStyle.System;
      buttonOk.Location = new Point(494, 177);
      buttonOk.Name = "buttonOk";
      buttonOk.Size = new Size(62, 22);
      buttonOk.TabIndex = 4;
      buttonOk.Text = "&OK";
      buttonOk.Click += new EventHandler(buttonOk_Click);
      // 
      // checkBoxAllwaysImport
      // 
      checkBoxAllwaysImport.Location = new Point(116, 177);
      checkBoxAllwaysImport.Name = "checkBoxAllwaysImport";
      checkBoxAllwaysImport.Size = new Size(167, 22);
      checkBoxAllwaysImport.TabIndex = 5;
      checkBoxAllwaysImport.Text = "Allways import clients";
      // 
      // tableLayoutPanel1
      // 
      tableLayoutPanel1.ColumnCount = 4;
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanel1.Controls.Add(buttonCheckAll, 0, 2);
      tableLayoutPanel1.Controls.Add(listViewClients, 0, 1);
      tableLayoutPanel1.Controls.Add(labelLoadedClients, 0, 0);
      tableLayoutPanel1.Controls.Add(checkBoxAllwaysImport, 1, 2);
      tableLayoutPanel1.Controls.Add(buttonOk, 2, 2);
      tableLayoutPanel1.Controls.Add(buttonCancel, 3, 2);
      tableLayoutPanel1.Dock = DockStyle.Fill;
      tableLayoutPanel1.Location = new Point(0, 0);
      tableLayoutPanel1.Name = "tableLayoutPanel1";
      tableLayoutPanel1.Padding = new Padding(8);
      tableLayoutPanel1.RowCount = 3;
      tableLayoutPanel1.RowStyles.Add(new RowStyle());
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      tableLayoutPanel1.RowStyles.Add(new RowStyle());
      tableLayoutPanel1.Size = new Size(636, 210);
      tableLayoutPanel1.TabIndex = 6;
      // 
      // LoadedClients
      // 
      AcceptButton = buttonOk;
      AutoScaleBaseSize = new Size(6, 14);
      AutoSize = true;
      BackColor = Color.FromArgb(218, 227, 230);
      ClientSize = new Size(636, 210);
      Controls.Add(tableLayoutPanel1);
			Font = new System.Drawing.Font("Verdana", 8.25f);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Name = "LoadedClients";
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "GDT import";
      TopMost = true;
      Load += new EventHandler(LoadedClients_Load);
      tableLayoutPanel1.ResumeLayout(false);
      tableLayoutPanel1.PerformLayout();
      ResumeLayout(false);
		}
		#endregion
	}
}
