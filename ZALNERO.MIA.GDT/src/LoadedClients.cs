using System;
using System.Collections;
using System.Data;
using System.Globalization;

using ZenveNo.WELBEVIO;

namespace ZALNERO.MIA.GDT
{
	/// <summary>
	/// Summary description for LoadedClients.
	/// </summary>
	public partial class LoadedClients : System.Windows.Forms.Form
	{
		GdtClientCollection gcc;
		private IClient miaClient;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="gdtClients">GdtClientCollection</param>
		public LoadedClients( ref GdtClientCollection gdtClients, ref IMia mia )
		{
			InitializeComponent();
			gcc=gdtClients;
			miaClient=mia.GetClientObject;
		}

		/// <summary>
		/// Check all items in the list
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void buttonCheckAll_Click( object sender, System.EventArgs e )
		{
			foreach( System.Windows.Forms.ListViewItem item in listViewClients.Items )
				item.Checked=true;
		}

		/// <summary>
		/// Import the selected clients
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void buttonOk_Click( object sender, System.EventArgs e )
		{
			if ( ! checkBoxAllwaysImport.Checked )
			{
				ArrayList uncheckedIndices=new ArrayList();
				foreach( System.Windows.Forms.ListViewItem item in listViewClients.Items )
				{
					if ( ! item.Checked )
						uncheckedIndices.Add( item.Tag );
				}

				// Tag holds the patient's index in the collection (the list is sorted and may skip
				// patients); removing the highest first leaves the lower indices unchanged.
				uncheckedIndices.Sort();
				for ( int j=uncheckedIndices.Count-1; j>=0; j-- )
					gcc.RemoveAt( (int)uncheckedIndices[j] );
			}
			else
			{
				foreach( System.Windows.Forms.ListViewItem item in listViewClients.Items )
				{
					item.Checked=true;
				}
				// Stores the choice in the registry area shared by all users of the machine.
				System.Windows.Forms.Application.CommonAppDataRegistry.SetValue( "AllwaysImport", "1" );
			}
			Close();
		}

		/// <summary>
		/// Close window without importing
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void buttonCancel_Click( object sender, System.EventArgs e )
		{
			Close();
		}

		/// <summary>
		/// Go throught the clients list and add client to the list
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void LoadedClients_Load( object sender, System.EventArgs e )
		{
			int i=1,index=0;
			foreach( Data.GdtClient gdtClient in gcc )
			{
				// The one shared client object is reused as the search criteria for each patient
				// before List() is called.
				miaClient.FirstName=gdtClient.FirstName;
				miaClient.LastName=gdtClient.SurName;
				miaClient.PersonNumber=gdtClient.PatientNumber;
				System.Windows.Forms.ListViewItem item=new System.Windows.Forms.ListViewItem();
				item.Tag=index++;
				item.SubItems.Add( i.ToString( CultureInfo.InvariantCulture ) );
				item.SubItems.Add( gdtClient.PatientNumber );
				item.SubItems.Add( gdtClient.FirstName );
				item.SubItems.Add( gdtClient.SurName );
				item.SubItems.Add( ToDateTime( gdtClient.BirthDate ) );

				DataSet ds=miaClient.List();
				// A patient whose search returns no table is not listed, and the running ID is not
				// advanced.
				if ( ds.Tables.Count > 0 )
				{
					int found=ds.Tables[0].Rows.Count;
					item.SubItems.Add( found.ToString() );
					// Patients already on record start unticked, so only new ones are imported by
					// default.
					if ( found > 0 )
						item.Checked=false;
					else
						item.Checked=true;
					listViewClients.Items.Add( item );
					i++;
				}
			}
		}

		protected virtual string ToDateTime( string date )
		{
			try
			{
				DateTime dt;
				// A date that does not parse is shown as an empty string.
				if ( ! DateTime.TryParseExact( date,"ddMMyyyy",CultureInfo.InvariantCulture, DateTimeStyles.None, out dt ) )
					return string.Empty;
				return dt.ToShortDateString();
			}
			catch
			{
				return string.Empty;
			}
		}
	}
}
