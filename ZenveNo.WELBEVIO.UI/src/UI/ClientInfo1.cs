/*
 * A user control that lays out a client data-entry form as a two-column table, with ten labels in
 * column 0 and ten input controls in column 1. The inputs are eight text boxes, a drop-down-only
 * gender list and a birth-date picker. Every input's KeyPress is routed through Any_KeyPress,
 * which re-raises it as the single KeyPressEvent, so a host form subscribes once instead of ten
 * times. Public properties hand out the inner labels and inputs so the host can read values or set
 * the required markers. Text, sizes and positions come from the control's resource file through
 * ApplyResources.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI
{
	/// <summary>
	/// Summary description for ClientInfo.
	/// </summary>
	public class ClientInfo1: System.Windows.Forms.UserControl
	{

		/// <summary>
		/// Raised for a key press in any of the ten input controls; the sender is this ClientInfo1,
		/// not the field that got the key, so handlers cannot tell the field apart from sender.
		/// </summary>
		[Description("Event occurs when any key is pressed on a control")]
		[Category("Key")]
		public event ClientInfo1KeypressedDelegate KeyPressEvent;

		private void Any_KeyPress(object sender, KeyPressEventArgs e) 
		{
			// With no subscribers the event is null, and invoking it would throw a
			// NullReferenceException.
			if(KeyPressEvent != null)
				KeyPressEvent(this, e);
		}

		/// <summary>
		/// The setters of these properties only replace the field reference; the new control is not
		/// added to tableLayoutPanel1 and is not wired to Any_KeyPress.
		/// </summary>
		public ZenveNo.WELBEVIO.UI.LabelRequired LabelFax
		{
			get { return labelClientFax; }
			set { labelClientFax = value; }
		}

		public System.Windows.Forms.TextBox ClientFax
		{
			get { return textBoxClientFax; }
			set { textBoxClientFax = value; }
		}

		public ZenveNo.WELBEVIO.UI.LabelRequired LabelEmail
		{
			get { return labelClientEmail; }
			set { labelClientEmail = value; }
		}

		public System.Windows.Forms.TextBox ClientEmail
		{
			get { return textBoxClientEmail; }
			set { textBoxClientEmail = value; }
		}

		public ZenveNo.WELBEVIO.UI.LabelRequired LabelMobile
		{
			get { return labelClientMobile; }
			set { labelClientMobile = value; }
		}

		public System.Windows.Forms.TextBox ClientMobile
		{
			get { return textBoxClientMobile; }
			set { textBoxClientMobile = value; }
		}

		public ZenveNo.WELBEVIO.UI.LabelRequired LabelGender
		{
			get { return labelClientGender; }
			set { labelClientGender = value; }
		}

		public System.Windows.Forms.ComboBox ClientGender
		{
			get { return comboBoxClientGender; }
			set { comboBoxClientGender = value; }
		}
        
		public ZenveNo.WELBEVIO.UI.LabelRequired LabelPhone
		{
			get { return labelClientPhone; }
			set { labelClientPhone = value; }
		}

		public System.Windows.Forms.TextBox ClientPhone
		{
			get { return textBoxClientPhone; }
			set { textBoxClientPhone = value; }
		}

		public ZenveNo.WELBEVIO.UI.LabelRequired LabelBirthDate
		{
			get { return labelClientBirthDate; }
			set { labelClientBirthDate = value; }
		}

		public ZALNERO.MIA.UI.DateTimePicker ClientBirthDate
		{
			get { return dateTimePickerClientBirthDate; }
			set { dateTimePickerClientBirthDate = value; }
		}

		public ZenveNo.WELBEVIO.UI.LabelRequired LabelPersonNumber
		{
			get { return labelClientPersonNumber; }
			set { labelClientPersonNumber = value; }
		}

		public System.Windows.Forms.TextBox ClientPersonNumber
		{
			get { return textBoxClientPersonNumber; }
			set { textBoxClientPersonNumber = value; }
		}

		public ZenveNo.WELBEVIO.UI.LabelRequired LabelInitials
		{
			get { return labelClientInitials; }
			set { labelClientInitials = value; }
		}

		public System.Windows.Forms.TextBox ClientInitials
		{
			get { return textBoxClientInitials; }
			set { textBoxClientInitials = value; }
		}

		public ZenveNo.WELBEVIO.UI.LabelRequired LabelLastName
		{
			get { return labelClientLastName; }
			set { labelClientLastName = value; }
		}

		public System.Windows.Forms.TextBox ClientLastName
		{
			get { return textBoxClientLastName; }
			set { textBoxClientLastName = value; }
		}

		public ZenveNo.WELBEVIO.UI.LabelRequired LabelFirstName
		{
			get { return labelClientFirstName; }
			set { labelClientFirstName = value; }
		}

		public System.Windows.Forms.TextBox ClientFirstName
		{
			get { return textBoxClientFirstName; }
			set { textBoxClientFirstName = value; }
		}

		/// <summary>
		/// Table rows, from 0 to 9: first name, last name, initials, person number, birth date,
		/// gender, phone, mobile, fax, email.
		/// </summary>
		private ZALNERO.MIA.UI.DateTimePicker dateTimePickerClientBirthDate;
		private System.Windows.Forms.TextBox textBoxClientFax;
		private System.Windows.Forms.TextBox textBoxClientEmail;
		private System.Windows.Forms.TextBox textBoxClientMobile;
		private System.Windows.Forms.ComboBox comboBoxClientGender;
		private System.Windows.Forms.TextBox textBoxClientPhone;
		private System.Windows.Forms.TextBox textBoxClientPersonNumber;
        private System.Windows.Forms.TextBox textBoxClientInitials;
		private System.Windows.Forms.TextBox textBoxClientLastName;
		private System.Windows.Forms.TextBox textBoxClientFirstName;
		private ZenveNo.WELBEVIO.UI.LabelRequired labelClientFax;
		private ZenveNo.WELBEVIO.UI.LabelRequired labelClientEmail;
		private ZenveNo.WELBEVIO.UI.LabelRequired labelClientMobile;
		private ZenveNo.WELBEVIO.UI.LabelRequired labelClientPhone;
		private ZenveNo.WELBEVIO.UI.LabelRequired labelClientGender;
		private ZenveNo.WELBEVIO.UI.LabelRequired labelClientBirthDate;
		private ZenveNo.WELBEVIO.UI.LabelRequired labelClientPersonNumber;
		private ZenveNo.WELBEVIO.UI.LabelRequired labelClientInitials;
		private ZenveNo.WELBEVIO.UI.LabelRequired labelClientLastName;
		private ZenveNo.WELBEVIO.UI.LabelRequired labelClientFirstName;
		/// <summary>
		/// Never assigned here, so Dispose finds it null and skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

		public ClientInfo1()
		{
			InitializeComponent();
		}

        protected override void Dispose(bool disposing)
        {
            // True when called through Dispose() rather than a finalizer; only then are managed
            // components released.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            
            // The base call disposes the child controls, including the table and everything in it.
            base.Dispose(disposing);
        }

		/// <summary>
		/// Layout is suspended on the table and on this control while children are created, then
		/// resumed with PerformLayout at the end, so a single layout pass runs instead of one per
		/// added control.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientInfo1));
			this.textBoxClientFax = new System.Windows.Forms.TextBox();
			this.textBoxClientEmail = new System.Windows.Forms.TextBox();
			this.textBoxClientMobile = new System.Windows.Forms.TextBox();
			this.comboBoxClientGender = new System.Windows.Forms.ComboBox();
			this.textBoxClientPhone = new System.Windows.Forms.TextBox();
			this.textBoxClientPersonNumber = new System.Windows.Forms.TextBox();
			this.textBoxClientInitials = new System.Windows.Forms.TextBox();
			this.textBoxClientLastName = new System.Windows.Forms.TextBox();
			this.textBoxClientFirstName = new System.Windows.Forms.TextBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.labelClientFirstName = new ZenveNo.WELBEVIO.UI.LabelRequired();
			this.labelClientFax = new ZenveNo.WELBEVIO.UI.LabelRequired();
			this.labelClientEmail = new ZenveNo.WELBEVIO.UI.LabelRequired();
			this.labelClientLastName = new ZenveNo.WELBEVIO.UI.LabelRequired();
			this.labelClientInitials = new ZenveNo.WELBEVIO.UI.LabelRequired();
			this.labelClientPersonNumber = new ZenveNo.WELBEVIO.UI.LabelRequired();
			this.dateTimePickerClientBirthDate = new ZALNERO.MIA.UI.DateTimePicker();
			this.labelClientBirthDate = new ZenveNo.WELBEVIO.UI.LabelRequired();
			this.labelClientMobile = new ZenveNo.WELBEVIO.UI.LabelRequired();
			this.labelClientGender = new ZenveNo.WELBEVIO.UI.LabelRequired();
			this.labelClientPhone = new ZenveNo.WELBEVIO.UI.LabelRequired();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxClientFax
			// 
			resources.ApplyResources(this.textBoxClientFax, "textBoxClientFax");
			this.textBoxClientFax.Name = "textBoxClientFax";
			this.textBoxClientFax.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
			// 
			// textBoxClientEmail
			// 
			resources.ApplyResources(this.textBoxClientEmail, "textBoxClientEmail");
			this.textBoxClientEmail.Name = "textBoxClientEmail";
			this.textBoxClientEmail.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
			// 
			// textBoxClientMobile
			// 
			resources.ApplyResources(this.textBoxClientMobile, "textBoxClientMobile");
			this.textBoxClientMobile.Name = "textBoxClientMobile";
			this.textBoxClientMobile.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
			// 
			// comboBoxClientGender
			// 
			resources.ApplyResources(this.comboBoxClientGender, "comboBoxClientGender");
			this.comboBoxClientGender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxClientGender.Name = "comboBoxClientGender";
			this.comboBoxClientGender.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
			// 
			// textBoxClientPhone
			// 
			resources.ApplyResources(this.textBoxClientPhone, "textBoxClientPhone");
			this.textBoxClientPhone.Name = "textBoxClientPhone";
			this.textBoxClientPhone.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
			// 
			// textBoxClientPersonNumber
			// 
			resources.ApplyResources(this.textBoxClientPersonNumber, "textBoxClientPersonNumber");
			this.textBoxClientPersonNumber.Name = "textBoxClientPersonNumber";
			this.textBoxClientPersonNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
			// 
			// textBoxClientInitials
			// 
			resources.ApplyResources(this.textBoxClientInitials, "textBoxClientInitials");
			this.textBoxClientInitials.Name = "textBoxClientInitials";
			this.textBoxClientInitials.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
			// 
			// textBoxClientLastName
			// 
			resources.ApplyResources(this.textBoxClientLastName, "textBoxClientLastName");
			this.textBoxClientLastName.Name = "textBoxClientLastName";
			this.textBoxClientLastName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
			// 
			// textBoxClientFirstName
			// 
			resources.ApplyResources(this.textBoxClientFirstName, "textBoxClientFirstName");
			this.textBoxClientFirstName.Name = "textBoxClientFirstName";
			this.textBoxClientFirstName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.labelClientFirstName, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.textBoxClientEmail, 1, 9);
			this.tableLayoutPanel1.Controls.Add(this.textBoxClientFax, 1, 8);
			this.tableLayoutPanel1.Controls.Add(this.labelClientFax, 0, 8);
			this.tableLayoutPanel1.Controls.Add(this.labelClientEmail, 0, 9);
			this.tableLayoutPanel1.Controls.Add(this.textBoxClientMobile, 1, 7);
			this.tableLayoutPanel1.Controls.Add(this.labelClientLastName, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.textBoxClientPhone, 1, 6);
			this.tableLayoutPanel1.Controls.Add(this.comboBoxClientGender, 1, 5);
			this.tableLayoutPanel1.Controls.Add(this.labelClientInitials, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.labelClientPersonNumber, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.dateTimePickerClientBirthDate, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.labelClientBirthDate, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.textBoxClientPersonNumber, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.labelClientMobile, 0, 7);
			this.tableLayoutPanel1.Controls.Add(this.textBoxClientInitials, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.labelClientGender, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.textBoxClientLastName, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.labelClientPhone, 0, 6);
			this.tableLayoutPanel1.Controls.Add(this.textBoxClientFirstName, 1, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// labelClientFirstName
			// 
			resources.ApplyResources(this.labelClientFirstName, "labelClientFirstName");
			this.labelClientFirstName.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
			this.labelClientFirstName.IndicatorBrush = System.Drawing.Color.Red;
			this.labelClientFirstName.Name = "labelClientFirstName";
			// 
			// labelClientFax
			// 
			resources.ApplyResources(this.labelClientFax, "labelClientFax");
			this.labelClientFax.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
			this.labelClientFax.IndicatorBrush = System.Drawing.Color.Red;
			this.labelClientFax.Name = "labelClientFax";
			// 
			// labelClientEmail
			// 
			resources.ApplyResources(this.labelClientEmail, "labelClientEmail");
			this.labelClientEmail.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
			this.labelClientEmail.IndicatorBrush = System.Drawing.Color.Red;
			this.labelClientEmail.Name = "labelClientEmail";
			// 
			// labelClientLastName
			// 
			resources.ApplyResources(this.labelClientLastName, "labelClientLastName");
			this.labelClientLastName.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
			this.labelClientLastName.IndicatorBrush = System.Drawing.Color.Red;
			this.labelClientLastName.Name = "labelClientLastName";
			// 
			// labelClientInitials
			// 
			resources.ApplyResources(this.labelClientInitials, "labelClientInitials");
			this.labelClientInitials.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
			this.labelClientInitials.IndicatorBrush = System.Drawing.Color.Red;
			this.labelClientInitials.Name = "labelClientInitials";
			// 
			// labelClientPersonNumber
			// 
			resources.ApplyResources(this.labelClientPersonNumber, "labelClientPersonNumber");
			this.labelClientPersonNumber.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
			this.labelClientPersonNumber.IndicatorBrush = System.Drawing.Color.Red;
			this.labelClientPersonNumber.Name = "labelClientPersonNumber";
			// 
			// dateTimePickerClientBirthDate
			// 
			resources.ApplyResources(this.dateTimePickerClientBirthDate, "dateTimePickerClientBirthDate");
			this.dateTimePickerClientBirthDate.CalendarTitleBackColor = System.Drawing.Color.FromArgb(((System.Byte)(92)), ((System.Byte)(127)), ((System.Byte)(150)));
			this.dateTimePickerClientBirthDate.CalendarTitleForeColor = System.Drawing.Color.White;
			this.dateTimePickerClientBirthDate.Checked = false;
			this.dateTimePickerClientBirthDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePickerClientBirthDate.Name = "dateTimePickerClientBirthDate";
			this.dateTimePickerClientBirthDate.Value = new System.DateTime(2005, 9, 19, 15, 45, 58, 677);
			this.dateTimePickerClientBirthDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Any_KeyPress);
			// 
			// labelClientBirthDate
			// 
			resources.ApplyResources(this.labelClientBirthDate, "labelClientBirthDate");
			this.labelClientBirthDate.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
			this.labelClientBirthDate.IndicatorBrush = System.Drawing.Color.Red;
			this.labelClientBirthDate.Name = "labelClientBirthDate";
			// 
			// labelClientMobile
			// 
			resources.ApplyResources(this.labelClientMobile, "labelClientMobile");
			this.labelClientMobile.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
			this.labelClientMobile.IndicatorBrush = System.Drawing.Color.Red;
			this.labelClientMobile.Name = "labelClientMobile";
			// 
			// labelClientGender
			// 
			resources.ApplyResources(this.labelClientGender, "labelClientGender");
			this.labelClientGender.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
			this.labelClientGender.IndicatorBrush = System.Drawing.Color.Red;
			this.labelClientGender.Name = "labelClientGender";
			// 
			// labelClientPhone
			// 
			resources.ApplyResources(this.labelClientPhone, "labelClientPhone");
			this.labelClientPhone.IndicatorAlign = ZenveNo.WELBEVIO.UI.LabelRequired.Align.RightTop;
			this.labelClientPhone.IndicatorBrush = System.Drawing.Color.Red;
			this.labelClientPhone.Name = "labelClientPhone";
			// 
			// ClientInfo1
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ClientInfo1";
			resources.ApplyResources(this, "$this");
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
