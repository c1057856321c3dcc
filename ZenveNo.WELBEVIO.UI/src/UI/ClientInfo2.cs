/*
 * Groups a client's address fields, their required-field labels and a schedule checkbox into one
 * user control, and sends key presses from those fields out through a single event. The designer
 * part builds the controls and hooks every text box and the country combo box to Any_KeyPress.
 * That handler re-raises the press as KeyPressEvent, with the control itself as sender.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI
{
	public delegate void ClientInfo2KeypressedDelegate( object sender, KeyPressEventArgs e );

	public partial class ClientInfo2 : UserControl
	{
		[Category( "Key" ), Description( "Event occurs when any key is pressed on a control" )]
		public event ClientInfo2KeypressedDelegate KeyPressEvent;

		/// <summary>
		/// Each property hands out the child control itself, so callers read and change it
		/// directly. A setter only repoints the field and does not place the new control in the
		/// layout panel.
		/// </summary>
		public CheckBox WithScheduleToday {
			get { return checkBoxWithScheduleToday; }
			set { checkBoxWithScheduleToday = value; }
		}

		public LabelRequired LabelAddress2 {
			get { return labelClientAddress2; }
			set { labelClientAddress2 = value; }
		}

		public TextBox ClientAddress2 {
			get { return textBoxClientAddress2; }
			set { textBoxClientAddress2 = value; }
		}

		public LabelRequired LabelAddress {
			get { return labelClientAddress; }
			set { labelClientAddress = value; }
		}

		public TextBox ClientAddress {
			get { return textBoxClientAddress; }
			set { textBoxClientAddress = value; }
		}

		public LabelRequired LabelCounty {
			get { return labelClientCounty; }
			set { labelClientCounty = value; }
		}

		public TextBox ClientCounty {
			get { return textBoxClientCounty; }
			set { textBoxClientCounty = value; }
		}

		public LabelRequired LabelState {
			get { return labelClientState; }
			set { labelClientState = value; }
		}

		public TextBox ClientState {
			get { return textBoxClientState; }
			set { textBoxClientState = value; }
		}

		public LabelRequired LabelCountry {
			get { return labelClientCountry; }
			set { labelClientCountry = value; }
		}

		public ComboBox Country {
			get { return comboBoxCountry; }
			set { comboBoxCountry = value; }
		}

		public LabelRequired LabelCity {
			get { return labelClientCity; }
			set { labelClientCity = value; }
		}

		public TextBox ClientCity {
			get { return textBoxClientCity; }
			set { textBoxClientCity = value; }
		}

		public LabelRequired LabelZipcode {
			get { return labelClientZipcode; }
			set { labelClientZipcode = value; }
		}

		public TextBox ClientZipcode {
			get { return textBoxClientZipcode; }
			set { textBoxClientZipcode = value; }
		}

		public ClientInfo2()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Passes on the same event args, so a subscriber that sets Handled affects the original
		/// field. With no subscribers the press goes no further. The checkbox is not wired to this
		/// handler.
		/// </summary>
		private void Any_KeyPress( object sender, KeyPressEventArgs e )
		{
			if( KeyPressEvent != null )
				KeyPressEvent( this, e );
		}
	}
}
