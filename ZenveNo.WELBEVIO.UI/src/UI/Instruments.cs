/*
 * Collects the settings for one instrument (name, module, hardware, and a USB or serial connection
 * with port and baud rate) and shows the session's instrument list beside them. Four private
 * delegate fields back the public events, and handlers wired in InitializeComponent forward button
 * clicks and selection changes to them, passing the child control as sender. The host reads and
 * fills the child controls through the properties. The only state the panel manages itself is the
 * Enabled flag of the serial fields, driven by the USB radio button, and of the Remove button,
 * driven by the list selection.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZenveNo.WELBEVIO.UI
{
	/// <summary>
	/// Panel for building a session's device list. It raises events for add, remove and selection
	/// changes and leaves acting on them to its host.
	/// </summary>
	public class Instruments : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelAvailableInstruments;
		private System.Windows.Forms.GroupBox groupBoxInstruments;
		/// <summary>
		/// Owner-drawn DropDownList holding a single item loaded from resources, so the user can
		/// only pick an entry, not type one; the host can add more entries through SoftwareModules.
		/// </summary>
		private ComboBoxEx comboBoxSoftwareModules;
		private System.Windows.Forms.Label labelModules;
		private System.Windows.Forms.Label labelHardware;
		private System.Windows.Forms.ComboBox comboBoxHardware;
		/// <summary>
		/// DropDownList with four items taken from resources, so the user can only choose one of
		/// those; nothing is selected until the user or the host picks one.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxBaudRate;
		private System.Windows.Forms.Label labelBaudRate;
		private System.Windows.Forms.Label labelComPort;
		/// <summary>
		/// Limited to 1 through 15 and starting at 1; it is disabled while USB is checked.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numericUpDownComPort;
		private System.Windows.Forms.Button buttonAddInstrument;
		private System.Windows.Forms.Label labelSessionInstrumentName;
		private System.Windows.Forms.TextBox textBoxInstrumentName;
		private System.Windows.Forms.Button buttonRemoveInstrument;
		private ListBoxEx listBoxSessionInstruments;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Outer grid: the label spans both columns of row 0, and row 1 holds the session list in
		/// column 0 and the settings group box in column 1.
		/// </summary>
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.RadioButton radioButtonUSB;
		private System.Windows.Forms.RadioButton radioButtonSerial;
		/// <summary>
		/// Inner grid inside the group box, top to bottom: name label and box in rows 1–2, modules
		/// in rows 3–4, hardware in rows 5–6, Serial in row 8, COM port in row 9, baud rate in row
		/// 10, USB in row 11, and Add and Remove side by side in row 12.
		/// </summary>
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;


		#region custom events
		// custom event - fired when buttonAddInstrument is clicked
		CreateInstrumentDelegate createEvent;
		/// <summary>
		/// Event occurs when an Examiner is saved or added
		/// </summary>
		[Category("Behavior"),
		Description("Event occurs when an Examiner is saved or added")]
		public event CreateInstrumentDelegate CreateInstrumentEvent 
		{
			// Synchronized accessors lock on this instance, so subscribing from several threads
			// cannot lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				// Combining onto a null field yields just the new handler, so the first subscriber
				// needs no special case.
				this.createEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.createEvent -= value;
			}
		}

		// custom event - fired when buttonRemoveInstrument is clicked
		DeleteInstrumentDelegate deleteEvent;
		/// <summary>
		/// Event occurs when an Examiner is deleted
		/// </summary>
		[Category("Behavior"),
		Description("Event occurs when an Examiner is deleted")]
		public event DeleteInstrumentDelegate DeleteInstrumentEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.deleteEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.deleteEvent -= value;
			}
		}

		// custom event - fired when selection of InstrumentsList changes
		SelectedIndexForInstrumentsChangeDelegate selectedSIForInstruments;
		/// <summary>
		/// Event occurs when the index of the Examiner list changes
		/// </summary>
		[Category("Behavior"),
		Description("Event occurs when the index of the Examiner list changes")]
		public event SelectedIndexForInstrumentsChangeDelegate SelectedIndexForInstrumentsChangeEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.selectedSIForInstruments += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.selectedSIForInstruments -= value;
			}
		}

		// custom event - fired when selection of comboBoxHardware changes
		SelectedIndexForHardwareChangedDelegate selectedSIForHardware;
		/// <summary>
		/// Event occurs when the index of the Hardware list changes
		/// </summary>
		[Category("Behavior"),
		Description("Event occurs when the index of the Hardware list changes")]
		public event SelectedIndexForHardwareChangedDelegate SelectedIndexForHardwareChangeEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.selectedSIForHardware += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.selectedSIForHardware -= value;
			}
		}
		#endregion

		#region properties
		/// <summary>
		/// These setters replace only the field. The control already placed in the layout, and its
		/// event wiring, stay with the original instance.
		/// </summary>
		public ComboBoxEx SoftwareModules
		{
			get { return comboBoxSoftwareModules;}
			set {comboBoxSoftwareModules = value;}
		}

		public System.Windows.Forms.ComboBox Hardware
		{
			get { return comboBoxHardware;}
			set {comboBoxHardware = value;}
		}

		public System.Windows.Forms.ComboBox BaudRate
		{
			get { return comboBoxBaudRate;}
			set {comboBoxBaudRate = value;}
		}

		public System.Windows.Forms.NumericUpDown UpDownComPort
		{
			get { return numericUpDownComPort;}
			set {numericUpDownComPort = value;}
		}

		public System.Windows.Forms.TextBox InstrumentName
		{
			get { return textBoxInstrumentName;}
			set {textBoxInstrumentName = value;}
		}
		
		public ListBoxEx SessionInstruments
		{
			get { return listBoxSessionInstruments;}
			set {listBoxSessionInstruments = value;}
		}

		public bool USB
		{
			// Reports only the USB button, so false is read as Serial being the checked one of the
			// pair.
			get { return this.radioButtonUSB.Checked; }
			set 
			{ 
				// Both radio buttons share one parent, so checking one unchecks the other. False
				// is applied by checking Serial, because unchecking USB alone would leave neither
				// checked.
				if (value == true)
				{
					this.radioButtonUSB.Checked = true;
				}
				else
				{
					this.radioButtonSerial.Checked = true;
				}
			}
		}
		#endregion

		public Instruments()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// InitializeComponent checks USB before it attaches the CheckedChanged handler, so the
			// handler never ran for that initial state; calling it here disables baud rate and COM
			// port to match the checked USB button.
			this.radioButtonUSB_CheckedChanged(this, EventArgs.Empty);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child controls are disposed by the base through the Controls collection; components
			// holds only non-visual parts.
			if( disposing )
			{
				if(components != null)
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZenveNo.WELBEVIO.UI.Instruments));
      this.labelAvailableInstruments = new System.Windows.Forms.Label();
      this.groupBoxInstruments = new System.Windows.Forms.GroupBox();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.labelSessionInstrumentName = new System.Windows.Forms.Label();
      this.radioButtonUSB = new System.Windows.Forms.RadioButton();
      this.buttonRemoveInstrument = new System.Windows.Forms.Button();
      this.buttonAddInstrument = new System.Windows.Forms.Button();
      this.textBoxInstrumentName = new System.Windows.Forms.TextBox();
      this.radioButtonSerial = new System.Windows.Forms.RadioButton();
      this.comboBoxBaudRate = new System.Windows.Forms.ComboBox();
      this.labelModules = new System.Windows.Forms.Label();
      this.labelBaudRate = new System.Windows.Forms.Label();
      this.comboBoxSoftwareModules = new ZenveNo.WELBEVIO.UI.ComboBoxEx();
      this.numericUpDownComPort = new System.Windows.Forms.NumericUpDown();
      this.labelComPort = new System.Windows.Forms.Label();
      this.comboBoxHardware = new System.Windows.Forms.ComboBox();
      this.labelHardware = new System.Windows.Forms.Label();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.listBoxSessionInstruments = new ZenveNo.WELBEVIO.UI.ListBoxEx();
      this.groupBoxInstruments.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownComPort)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      this.tableLayoutPanel1.SetColumnSpan(this.labelAvailableInstruments, 2);
      resources.ApplyResources(this.labelAvailableInstruments, "labelAvailableInstruments");
      this.labelAvailableInstruments.Name = "labelAvailableInstruments";
      this.groupBoxInstruments.Controls.Add(this.tableLayoutPanel2);
      resources.ApplyResources(this.groupBoxInstruments, "groupBoxInstruments");
      this.groupBoxInstruments.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.groupBoxInstruments.Name = "groupBoxInstruments";
      this.groupBoxInstruments.TabStop = false;
      resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
      this.tableLayoutPanel2.Controls.Add(this.labelSessionInstrumentName, 0, 1);
      this.tableLayoutPanel2.Controls.Add(this.radioButtonUSB, 0, 11);
      this.tableLayoutPanel2.Controls.Add(this.buttonRemoveInstrument, 1, 12);
      this.tableLayoutPanel2.Controls.Add(this.buttonAddInstrument, 0, 12);
      this.tableLayoutPanel2.Controls.Add(this.textBoxInstrumentName, 0, 2);
      this.tableLayoutPanel2.Controls.Add(this.radioButtonSerial, 0, 8);
      this.tableLayoutPanel2.Controls.Add(this.comboBoxBaudRate, 1, 10);
      this.tableLayoutPanel2.Controls.Add(this.labelModules, 0, 3);
      this.tableLayoutPanel2.Controls.Add(this.labelBaudRate, 0, 10);
      this.tableLayoutPanel2.Controls.Add(this.comboBoxSoftwareModules, 0, 4);
      this.tableLayoutPanel2.Controls.Add(this.numericUpDownComPort, 1, 9);
      this.tableLayoutPanel2.Controls.Add(this.labelComPort, 0, 9);
      this.tableLayoutPanel2.Controls.Add(this.comboBoxHardware, 0, 6);
      this.tableLayoutPanel2.Controls.Add(this.labelHardware, 0, 5);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      resources.ApplyResources(this.labelSessionInstrumentName, "labelSessionInstrumentName");
      this.tableLayoutPanel2.SetColumnSpan(this.labelSessionInstrumentName, 2);
      this.labelSessionInstrumentName.Name = "labelSessionInstrumentName";
      resources.ApplyResources(this.radioButtonUSB, "radioButtonUSB");
      this.radioButtonUSB.Checked = true;
      this.radioButtonUSB.Name = "radioButtonUSB";
      this.radioButtonUSB.TabStop = true;
      this.radioButtonUSB.UseVisualStyleBackColor = true;
      this.radioButtonUSB.CheckedChanged += new System.EventHandler(this.radioButtonUSB_CheckedChanged);
      resources.ApplyResources(this.buttonRemoveInstrument, "buttonRemoveInstrument");
      this.buttonRemoveInstrument.MinimumSize = new System.Drawing.Size(0, 27);
      this.buttonRemoveInstrument.Name = "buttonRemoveInstrument";
      this.buttonRemoveInstrument.Click += new System.EventHandler(this.buttonRemoveInstrument_Click);
      resources.ApplyResources(this.buttonAddInstrument, "buttonAddInstrument");
      this.buttonAddInstrument.MinimumSize = new System.Drawing.Size(0, 27);
      this.buttonAddInstrument.Name = "buttonAddInstrument";
      this.buttonAddInstrument.Click += new System.EventHandler(this.buttonAddInstrument_Click);
      resources.ApplyResources(this.textBoxInstrumentName, "textBoxInstrumentName");
      this.tableLayoutPanel2.SetColumnSpan(this.textBoxInstrumentName, 2);
      this.textBoxInstrumentName.Name = "textBoxInstrumentName";
      resources.ApplyResources(this.radioButtonSerial, "radioButtonSerial");
      this.tableLayoutPanel2.SetColumnSpan(this.radioButtonSerial, 2);
      this.radioButtonSerial.Name = "radioButtonSerial";
      this.radioButtonSerial.UseVisualStyleBackColor = true;
      this.comboBoxBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.comboBoxBaudRate, "comboBoxBaudRate");
      this.comboBoxBaudRate.Items.AddRange(new object[] {
                                                           resources.GetString("comboBoxBaudRate.Items"),
                                                           resources.GetString("comboBoxBaudRate.Items1"),
                                                           resources.GetString("comboBoxBaudRate.Items2"),
                                                           resources.GetString("comboBoxBaudRate.Items3")});
      this.comboBoxBaudRate.Name = "comboBoxBaudRate";
      resources.ApplyResources(this.labelModules, "labelModules");
      this.tableLayoutPanel2.SetColumnSpan(this.labelModules, 2);
      this.labelModules.Name = "labelModules";
      resources.ApplyResources(this.labelBaudRate, "labelBaudRate");
      this.labelBaudRate.Name = "labelBaudRate";
      resources.ApplyResources(this.comboBoxSoftwareModules, "comboBoxSoftwareModules");
      this.tableLayoutPanel2.SetColumnSpan(this.comboBoxSoftwareModules, 2);
      this.comboBoxSoftwareModules.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.comboBoxSoftwareModules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxSoftwareModules.ImageList = null;
      this.comboBoxSoftwareModules.Items.AddRange(new object[] {
                                                                  resources.GetString("comboBoxSoftwareModules.Items")});
      this.comboBoxSoftwareModules.Name = "comboBoxSoftwareModules";
      resources.ApplyResources(this.numericUpDownComPort, "numericUpDownComPort");
      this.numericUpDownComPort.Maximum = new System.Decimal(new int[] {
                                                                         15,
                                                                         0,
                                                                         0,
                                                                         0});
      this.numericUpDownComPort.Minimum = new System.Decimal(new int[] {
                                                                         1,
                                                                         0,
                                                                         0,
                                                                         0});
      this.numericUpDownComPort.Name = "numericUpDownComPort";
      this.numericUpDownComPort.Value = new System.Decimal(new int[] {
                                                                       1,
                                                                       0,
                                                                       0,
                                                                       0});
      resources.ApplyResources(this.labelComPort, "labelComPort");
      this.labelComPort.Name = "labelComPort";
      resources.ApplyResources(this.comboBoxHardware, "comboBoxHardware");
      this.tableLayoutPanel2.SetColumnSpan(this.comboBoxHardware, 2);
      this.comboBoxHardware.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxHardware.Items.AddRange(new object[] {
                                                          resources.GetString("comboBoxHardware.Items")});
      this.comboBoxHardware.Name = "comboBoxHardware";
      this.comboBoxHardware.SelectedIndexChanged += new System.EventHandler(this.comboBoxHardware_SelectedIndexChanged);
      resources.ApplyResources(this.labelHardware, "labelHardware");
      this.tableLayoutPanel2.SetColumnSpan(this.labelHardware, 2);
      this.labelHardware.Name = "labelHardware";
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.labelAvailableInstruments, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.groupBoxInstruments, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this.listBoxSessionInstruments, 0, 1);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      resources.ApplyResources(this.listBoxSessionInstruments, "listBoxSessionInstruments");
      this.listBoxSessionInstruments.BackColor = System.Drawing.SystemColors.Window;
      this.listBoxSessionInstruments.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.listBoxSessionInstruments.ImageList = null;
      this.listBoxSessionInstruments.Name = "listBoxSessionInstruments";
      this.listBoxSessionInstruments.SelectedIndexChanged += new System.EventHandler(this.listBoxSessionInstruments_SelectedIndexChanged);
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "Instruments";
      resources.ApplyResources(this, "$this");
      this.groupBoxInstruments.ResumeLayout(false);
      this.tableLayoutPanel2.ResumeLayout(false);
      this.tableLayoutPanel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownComPort)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }
		#endregion

    /// <summary>
    /// Handlers receive the clicked button as sender, not this panel. With no subscriber the click
    /// does nothing.
    /// </summary>
    private void buttonAddInstrument_Click(object sender, System.EventArgs e)
		{
			if(createEvent != null)
				createEvent(sender, e);
		}

		/// <summary>
		/// Same pattern as Add: the Remove button is the sender, and the host decides which list
		/// entry to delete, typically the current selection.
		/// </summary>
		private void buttonRemoveInstrument_Click(object sender, System.EventArgs e)
		{
			if(deleteEvent != null)
				deleteEvent(sender, e);
		}

		
		private void listBoxSessionInstruments_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Subscribers run before the Remove button state is updated below, so they still see
			// its previous Enabled value.
			if(selectedSIForInstruments != null)
				selectedSIForInstruments(sender, e);

			// SelectedIndex is -1 when nothing is selected, so Remove is usable only while an
			// entry is selected.
			if(listBoxSessionInstruments.SelectedIndex != -1)
				this.buttonRemoveInstrument.Enabled = true;
			else
				this.buttonRemoveInstrument.Enabled = false;
		}

		/// <summary>
		/// SelectedIndexChanged also fires when the host sets the selection in code, so subscribers
		/// run for programmatic changes as well as user picks.
		/// </summary>
		private void comboBoxHardware_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(selectedSIForHardware != null)
				selectedSIForHardware(sender, e);
		}

		/// <summary>
		/// Only the USB button is wired here, but because the pair is grouped it fires on both
		/// check and uncheck, which covers a switch to Serial too.
		/// </summary>
		private void radioButtonUSB_CheckedChanged(object sender, System.EventArgs e)
		{
			// Port and baud rate matter only for a serial connection, so they stay editable only
			// while USB is off.
			if(radioButtonUSB.Checked == true)
			{
				this.comboBoxBaudRate.Enabled = false;
				this.numericUpDownComPort.Enabled = false;
			}
			else
			{
				this.comboBoxBaudRate.Enabled = true;
				this.numericUpDownComPort.Enabled = true;
			}
		}
	}
}
