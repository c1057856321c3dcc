/*
 * Clinic extends the firm record with a row in t_firm_clinic that shares the firm's id. Each data
 * operation first runs the Firm base version on t_firm and then issues its own statement on
 * t_firm_clinic over the same connection. SaveNew therefore relies on the base insert having set
 * Id before the clinic row is written. List joins the two tables and reuses the base filter,
 * adding the clinic id when it is set.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using ZenveNo.WELBEVIO;
using ZenveNo.Data;


namespace ZenveNo.WELBEVIO
{
	public interface IClinic
	{
		void Load();
		void Save();
		int Id { get; set; }
		string Name { get; set; }
		string UniqueId { get; set; }
		string Address { get; set; }
		string Address2 { get; set; }
		string City { get; set; }
		string State { get; set; }
		string ZipCode { get; set; }
		int CountryId { get; set; }
		string Telephone { get; set; }
		string FaxNumber { get; set; }
		string Email { get; set; }
		string CreateDate { get; set; }
	}
	public class Clinic : Firm, IClinic 
	{
		
		private int intClinic_id;
		
		/// <summary>
		/// Hides the base Connection with a write-only setter that accepts any object and casts it,
		/// so anything other than a SqlConnection throws InvalidCastException; code in this class
		/// reads the connection through base.Connection.
		/// </summary>
		new public object Connection
		{
			set {base.Connection = (SqlConnection)value;}
		}


		public int ClinicId
		{
			get { return intClinic_id; }
			set { intClinic_id = value; }
		}

		public override void Load()
		{
			string SqlCmd;
			SqlDataReader oRs;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				// Base Load fills the firm fields and sets Id to 0 when no t_firm row matches, so
				// the clinic query below then looks for id 0.
				base.Load();
				SqlCmd = "SELECT fld_clinic_id FROM t_firm_clinic " +
					"WHERE fld_clinic_id = " + SafeInt(Id);

				oCm.Connection = base.Connection;
				oCm.CommandText = SqlCmd;
				oRs = oCm.ExecuteReader();
				if (oRs.Read()) 
				{
					this.GetAllProperties(oRs);
				}
				else 
				{
					// A firm with no clinic row is reported as not found the same way the base
					// does, by Id 0, while ClinicId keeps its old value.
					Id = 0;
				}
				oRs.Close();
				oCm.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}
		}
		
		public override void SaveNew()
		{
			string SqlCmd;
			SqlDataReader oRs;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				// The base insert sets Id from the new identity, which the clinic row below needs
				// as its key.
				base.SaveNew();
				SqlCmd = "SET NOCOUNT ON; " + 
					"INSERT INTO t_firm_clinic ( fld_clinic_id) " +
					"VALUES (" + SafeInt(Id) + ");";
					
				oCm.Connection = base.Connection;
				oCm.CommandText = SqlCmd;
				oRs = oCm.ExecuteReader();
				oRs.Close();
				oCm.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}
		}
		
		public override void Save()
		{
			try 
			{
				// The statements here write only the id to t_firm_clinic, so the clinic has
				// nothing of its own to update.
				base.Save();
			}
			catch (SqlException) 
			{
				throw;
			}
		}

		public override DataSet List()
		{
			StringBuilder SqlCmd = new StringBuilder();
			SqlDataAdapter oDa;
			DataSet oDs = new DataSet();
			try 
			{
				SqlCmd.Append("SELECT t_firm.fld_id, t_firm_clinic.fld_clinic_id, t_firm.fld_uniqueid, ");
				SqlCmd.Append("t_firm.fld_createdate, ");
				SqlCmd.Append("t_firm.fld_updatedate, t_firm.fld_name, t_firm.fld_address, ");
				SqlCmd.Append("t_firm.fld_address2, t_firm.fld_zipcode, ");
				SqlCmd.Append("t_firm.fld_city, t_firm.fld_state, t_firm.fld_county, ");
				SqlCmd.Append("t_firm.fld_country_id, t_firm.fld_telephone, ");
				SqlCmd.Append("t_firm.fld_faxnumber, t_firm.fld_email, t_firm.fld_cvr, ");
				SqlCmd.Append("t_firm.fld_remark ");
				SqlCmd.Append("FROM t_firm INNER JOIN ");
				SqlCmd.Append("t_firm_clinic ON t_firm.fld_id = t_firm_clinic.fld_clinic_id ");
				SqlCmd.Append(" WHERE " + this.GetWhereSqlAllFields());

				oDa = new SqlDataAdapter(SqlCmd.ToString(), base.Connection);
				oDa.Fill(oDs, "Clinics");
				oDa.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}
			return oDs;
		}

		public override void Delete()
		{
			string SqlCmd;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				// The t_firm row is deleted before the t_firm_clinic row, both matched by the same
				// Id.
				base.Delete();
				SqlCmd = "DELETE FROM t_firm_clinic WHERE fld_clinic_id = " + SafeInt(Id);
				oCm.Connection = base.Connection;
				oCm.CommandText = SqlCmd;
				oCm.ExecuteNonQuery();
				oCm.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}
		}
	
		public override string ToString()
		{
			return Name;
		} 
		
		public override string GetWhereSqlAllFields()
		{
			string sSQL;
			sSQL = base.GetWhereSqlAllFields();
			// Zero means no clinic filter; with ClinicId 7 the base clause gets AND
			// t_firm_clinic.fld_clinic_id = followed by SafeInt(7).
			if (intClinic_id != 0)
			{
				sSQL += " AND t_firm_clinic.fld_clinic_id = " + SafeInt(intClinic_id);
			} // if intClinic_id...

			return sSQL;
		}

		
		private void GetAllProperties(SqlDataReader oTmpRs) 
		{
			intClinic_id = Convert.ToInt32(oTmpRs["fld_clinic_id"]);
		}

	}
}
