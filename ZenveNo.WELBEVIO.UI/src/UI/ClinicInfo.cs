/*
 * Edits one clinic through a form built in code. AddRow puts each caption and its field into a
 * two-column table and hooks the field's TextChanged to FieldChanged. Setting Clinic fills the
 * fields while no clinic is held, then keeps the object. After that, any edit or country pick
 * makes FieldChanged copy every field back into it. The country list holds one entry per specific
 * culture, matched to the clinic by LCID.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace ZenveNo.WELBEVIO.UI
{
	/// <summary>
	/// Edits the name, address and contact fields of a clinic. Every change is written to the
	/// IClinic at once; saving it is left to the host.
	/// </summary>
	public class ClinicInfo : UserControl
	{
		/// <summary>
		/// Null until Clinic is first set; FieldChanged writes nothing while it is null.
		/// </summary>
		private IClinic clinic;
		private TableLayoutPanel tableLayoutPanel1;
		private TextBox textBoxName;
		private TextBox textBoxAddress;
		private TextBox textBoxAddress2;
		private TextBox textBoxZipCode;
		private TextBox textBoxCity;
		private TextBox textBoxState;
		private ComboBox comboBoxCountry;
		private TextBox textBoxTelephone;
		private TextBox textBoxFax;
		private TextBox textBoxEmail;

		public ClinicInfo()
		{
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.Dock = DockStyle.Top;

			this.textBoxName = (TextBox)this.AddRow("Name", new TextBox());
			this.textBoxAddress = (TextBox)this.AddRow("Address", new TextBox());
			this.textBoxAddress2 = (TextBox)this.AddRow("Address 2", new TextBox());
			this.textBoxZipCode = (TextBox)this.AddRow("Zip code", new TextBox());
			this.textBoxCity = (TextBox)this.AddRow("City", new TextBox());
			this.textBoxState = (TextBox)this.AddRow("State", new TextBox());
			this.comboBoxCountry = (ComboBox)this.AddRow("Country", new ComboBox());
			this.textBoxTelephone = (TextBox)this.AddRow("Telephone", new TextBox());
			this.textBoxFax = (TextBox)this.AddRow("Fax", new TextBox());
			this.textBoxEmail = (TextBox)this.AddRow("Email", new TextBox());

			// CountryId holds the locale id (LCID) of the country's culture, as the modules read it.
			this.comboBoxCountry.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxCountry.Sorted = true;
			foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
			{
				this.comboBoxCountry.Items.Add(new Country(culture.DisplayName, culture.LCID));
			}
			this.comboBoxCountry.SelectedIndexChanged += new EventHandler(this.FieldChanged);

			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ClinicInfo";
		}

		public IClinic Clinic
		{
			get { return this.clinic; }
			set
			{
				// The fields are filled while no clinic is held, so filling them writes nothing back.
				this.clinic = null;

				// A null value throws here, after the field was cleared, so the control is then
				// left holding no clinic.
				this.textBoxName.Text = value.Name;
				this.textBoxAddress.Text = value.Address;
				this.textBoxAddress2.Text = value.Address2;
				this.textBoxZipCode.Text = value.ZipCode;
				this.textBoxCity.Text = value.City;
				this.textBoxState.Text = value.State;
				this.textBoxTelephone.Text = value.Telephone;
				this.textBoxFax.Text = value.FaxNumber;
				this.textBoxEmail.Text = value.Email;

				// Cleared first so that a CountryId matching no entry leaves nothing selected,
				// rather than the previous clinic's country. The loop does not stop at a match, so
				// if two entries share an LCID the last one is selected.
				this.comboBoxCountry.SelectedIndex = -1;
				foreach (Country country in this.comboBoxCountry.Items)
				{
					if (country.LCID == value.CountryId)
					{
						this.comboBoxCountry.SelectedItem = country;
					}
				}

				this.clinic = value;
			}
		}

		/// <summary>
		/// The panel has two columns and no fixed cells, so controls flow left to right. The
		/// caption lands in the first column and the field beside it on a new row, and the order of
		/// AddRow calls is the row order.
		/// </summary>
		private Control AddRow(string label, Control field)
		{
			Label caption = new Label();
			caption.Text = label;
			caption.AutoSize = true;
			caption.Anchor = AnchorStyles.Left;
			field.Dock = DockStyle.Fill;
			field.TextChanged += new EventHandler(this.FieldChanged);

			this.tableLayoutPanel1.Controls.Add(caption);
			this.tableLayoutPanel1.Controls.Add(field);
			return field;
		}

		private void FieldChanged(object sender, EventArgs e)
		{
			if (this.clinic == null)
			{
				return;
			}

			// Every field is copied, not only the one that changed, so one keystroke rewrites the
			// whole clinic.
			this.clinic.Name = this.textBoxName.Text;
			this.clinic.Address = this.textBoxAddress.Text;
			this.clinic.Address2 = this.textBoxAddress2.Text;
			this.clinic.ZipCode = this.textBoxZipCode.Text;
			this.clinic.City = this.textBoxCity.Text;
			this.clinic.State = this.textBoxState.Text;
			this.clinic.Telephone = this.textBoxTelephone.Text;
			this.clinic.FaxNumber = this.textBoxFax.Text;
			this.clinic.Email = this.textBoxEmail.Text;

			// With no country selected, CountryId keeps the value it had.
			if (this.comboBoxCountry.SelectedItem != null)
			{
				this.clinic.CountryId = ((Country)this.comboBoxCountry.SelectedItem).LCID;
			}
		}
	}
}
