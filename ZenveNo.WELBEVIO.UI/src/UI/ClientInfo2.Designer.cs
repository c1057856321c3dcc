namespace ZenveNo.WELBEVIO.UI
{
partial class ClientInfo2
{
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null)) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	#region Component Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent() {
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZenveNo.WELBEVIO.UI.ClientInfo2));
		this.checkBoxWithScheduleToday = new System.Windows.Forms.CheckBox();
		this.textBoxClientCounty = new System.Windows.Forms.TextBox();
		this.textBoxClientState = new System.Windows.Forms.TextBox();
		this.comboBoxCountry = new System.Windows.Forms.ComboBox();
		this.textBoxClientCity = new System.Windows.Forms.TextBox();
		this.textBoxClientZipcode = new System.Windows.Forms.TextBox();
		this.textBoxClientAddress2 = new System.Windows.Forms.TextBox();
		this.textBoxClientAddress = new System.Windows.Forms.TextBox();
		this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		this.labelClientAddress = new ZenveNo.WELBEVIO.UI.LabelRequired();
		this.labelClientAddress2 = new ZenveNo.WELBEVIO.UI.LabelRequired();
		this.labelClientCounty = new ZenveNo.WELBEVIO.UI.LabelRequired();
		this.labelClientZipcode = new ZenveNo.WELBEVIO.UI.LabelRequired();
		this.labelClientCity = new ZenveNo.WELBEVIO.UI.LabelRequired();
		this.labelClientState = new ZenveNo.WELBEVIO.UI.LabelRequired();
		this.labelClientCountry = new ZenveNo.WELBEVIO.UI.LabelRequired();
		this.toolTipClientInfo2 = new System.Windows.Forms.ToolTip(this.components);
		this.tableLayoutPanel1.SuspendLayout();
		this.SuspendLayout();
		// 
		// checkBoxWithScheduleToday
		// 
		resources.ApplyResources(this.checkBoxWithScheduleToday, "checkBoxWithScheduleToday");
		this.checkBoxWithScheduleToday.Name = "checkBoxWithScheduleToday";
		this.toolTipClientInfo2.SetToolTip(this.checkBoxWithScheduleToday, resources.GetString("checkBoxWithScheduleToday.ToolTip"));
		// 
		// textBoxClientCounty
		// 
		resources.ApplyResources(this.textBoxClientCounty, "textBoxClientCounty");
		this.textBoxClientCounty.Name = "textBoxClientCounty";
		this.textBoxClientCounty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
		// 
		// textBoxClientState
		// 
		resources.ApplyResources(this.textBoxClientState, "textBoxClientState");
		this.textBoxClientState.Name = "textBoxClientState";
		this.textBoxClientState.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
		// 
		// comboBoxCountry
		// 
		resources.ApplyResources(this.comboBoxCountry, "comboBoxCountry");
		this.comboBoxCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxCountry.Name = "comboBoxCountry";
		this.comboBoxCountry.Sorted = true;
		this.comboBoxCountry.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
		// 
		// textBoxClientCity
		// 
		resources.ApplyResources(this.textBoxClientCity, "textBoxClientCity");
		this.textBoxClientCity.Name = "textBoxClientCity";
		this.textBoxClientCity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
		// 
		// textBoxClientZipcode
		// 
		resources.ApplyResources(this.textBoxClientZipcode, "textBoxClientZipcode");
		this.textBoxClientZipcode.Name = "textBoxClientZipcode";
		this.textBoxClientZipcode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
		// 
		// textBoxClientAddress2
		// 
		resources.ApplyResources(this.textBoxClientAddress2, "textBoxClientAddress2");
		this.textBoxClientAddress2.Name = "textBoxClientAddress2";
		this.textBoxClientAddress2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
		// 
		// textBoxClientAddress
		// 
		resources.ApplyResources(this.textBoxClientAddress, "textBoxClientAddress");
		this.textBoxClientAddress.Name = "textBoxClientAddress";
		this.textBoxClientAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
		// 
		// tableLayoutPanel1
		// 
		resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
		this.tableLayoutPanel1.Controls.Add(this.labelClientAddress, 0, 0);
		this.tableLayoutPanel1.Controls.Add(this.textBoxClientCounty, 1, 6);
		this.tableLayoutPanel1.Controls.Add(this.checkBoxWithScheduleToday, 1, 7);
		this.tableLayoutPanel1.Controls.Add(this.textBoxClientState, 1, 5);
		this.tableLayoutPanel1.Controls.Add(this.labelClientAddress2, 0, 1);
		this.tableLayoutPanel1.Controls.Add(this.comboBoxCountry, 1, 4);
		this.tableLayoutPanel1.Controls.Add(this.labelClientCounty, 0, 6);
		this.tableLayoutPanel1.Controls.Add(this.textBoxClientCity, 1, 3);
		this.tableLayoutPanel1.Controls.Add(this.labelClientZipcode, 0, 2);
		this.tableLayoutPanel1.Controls.Add(this.textBoxClientZipcode, 1, 2);
		this.tableLayoutPanel1.Controls.Add(this.labelClientCity, 0, 3);
		this.tableLayoutPanel1.Controls.Add(this.textBoxClientAddress2, 1, 1);
		this.tableLayoutPanel1.Controls.Add(this.labelClientState, 0, 5);
		this.tableLayoutPanel1.Controls.Add(this.labelClientCountry, 0, 4);
		this.tableLayoutPanel1.Controls.Add(this.textBoxClientAddress, 1, 0);
		this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		// 
		// labelClientAddress
		// 
		resources.ApplyResources(this.labelClientAddress, "labelClientAddress");
		this.labelClientAddress.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
		this.labelClientAddress.IndicatorBrush = System.Drawing.Color.Red;
		this.labelClientAddress.Name = "labelClientAddress";
		// 
		// labelClientAddress2
		// 
		resources.ApplyResources(this.labelClientAddress2, "labelClientAddress2");
		this.labelClientAddress2.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
		this.labelClientAddress2.IndicatorBrush = System.Drawing.Color.Red;
		this.labelClientAddress2.Name = "labelClientAddress2";
		// 
		// labelClientCounty
		// 
		resources.ApplyResources(this.labelClientCounty, "labelClientCounty");
		this.labelClientCounty.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
		this.labelClientCounty.IndicatorBrush = System.Drawing.Color.Red;
		this.labelClientCounty.Name = "labelClientCounty";
		// 
		// labelClientZipcode
		// 
		resources.ApplyResources(this.labelClientZipcode, "labelClientZipcode");
		this.labelClientZipcode.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
		this.labelClientZipcode.IndicatorBrush = System.Drawing.Color.Red;
		this.labelClientZipcode.Name = "labelClientZipcode";
		// 
		// labelClientCity
		// 
		resources.ApplyResources(this.labelClientCity, "labelClientCity");
		this.labelClientCity.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
		this.labelClientCity.IndicatorBrush = System.Drawing.Color.Red;
		this.labelClientCity.Name = "labelClientCity";
		// 
		// labelClientState
		// 
		resources.ApplyResources(this.labelClientState, "labelClientState");
		this.labelClientState.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
		this.labelClientState.IndicatorBrush = System.Drawing.Color.Red;
		this.labelClientState.Name = "labelClientState";
		// 
		// labelClientCountry
		// 
		resources.ApplyResources(this.labelClientCountry, "labelClientCountry");
		this.labelClientCountry.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
		this.labelClientCountry.IndicatorBrush = System.Drawing.Color.Red;
		this.labelClientCountry.Name = "labelClientCountry";
		// 
		// ClientInfo2
		// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		this.Controls.Add(this.tableLayoutPanel1);
		this.Name = "ClientInfo2";
		resources.ApplyResources(this, "$this");
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();
		this.ResumeLayout(false);
	}
	#endregion

	private System.Windows.Forms.CheckBox checkBoxWithScheduleToday;
	private System.Windows.Forms.TextBox textBoxClientAddress2;
	private System.Windows.Forms.TextBox textBoxClientAddress;
	private System.Windows.Forms.TextBox textBoxClientCounty;
	private System.Windows.Forms.TextBox textBoxClientState;
	private System.Windows.Forms.ComboBox comboBoxCountry;
	private System.Windows.Forms.TextBox textBoxClientCity;
	private System.Windows.Forms.TextBox textBoxClientZipcode;
	private LabelRequired labelClientCounty;
	private LabelRequired labelClientState;
	private LabelRequired labelClientCountry;
	private LabelRequired labelClientCity;
	private LabelRequired labelClientZipcode;
	private LabelRequired labelClientAddress2;
	private LabelRequired labelClientAddress;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
	private System.Windows.Forms.ToolTip toolTipClientInfo2;
}
}
