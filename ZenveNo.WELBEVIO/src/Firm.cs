/*
 * Firm maps one row of t_firm onto private fields and reads and writes it with SQL text built by
 * concatenating the results of SafeString, SafeInt, SafeDateTime and SafeUID from the SqlHelper
 * base. Every command runs on the single SqlConnection held in oConn, which the caller supplies
 * through Connection. That connection must be open before Load, SaveNew, Save, Delete or the link
 * methods run, since ExecuteReader and ExecuteNonQuery need an open connection. Id is the key:
 * Load and SaveNew set it, and the other methods except List use its current value. List instead
 * builds its filter from whichever fields are set, through GetWhereSqlAllFields, which subclasses
 * extend.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using ZenveNo.Data;


namespace ZenveNo.WELBEVIO
{
    public class Firm : SqlHelper
    {
		#region Private Members
		private string strAddress;
		private string strAddress2;
		private string strCity;
		private int intCountry_id;
		private string strCounty;
		private string strCreatedate;
		private string strCvr;
		private string strEmail;
		private string strFaxnumber;
		private int intId;
		private string strName;
		private string strRemark;
		private string strState;
		private string strTelephone;
		private string uidUniqueid;
		private string strUpdatedate;
		private string strZipcode;
		#endregion

		/// <summary>
		/// Starts without a connection string, so commands fail until a usable connection is set
		/// through Connection.
		/// </summary>
		private  SqlConnection oConn = new SqlConnection();
		
		#region Public Properties
		public SqlConnection Connection
		{
			get {return oConn;}
			set {oConn = value;}
		}

		public string Address
		{
			get { return strAddress; }
			set { strAddress = value; }
		}

		public string Address2
		{
			get { return strAddress2; }
			set { strAddress2 = value; }
		}

		public string City
		{
			get { return strCity; }
			set { strCity = value; }
		}

		public int CountryId
		{
			get { return intCountry_id; }
			set { intCountry_id = value; }
		}

		public string County
		{
			get { return strCounty; }
			set { strCounty = value; }
		}

		public string CreateDate
		{
			get { return strCreatedate; }
			set { strCreatedate = value; }
		}

		/// <summary>
		/// Backed by the fld_cvr column.
		/// </summary>
		public string CompanyNumber
		{
			get { return strCvr; }
			set { strCvr = value; }
		}

		public string Email
		{
			get { return strEmail; }
			set { strEmail = value; }
		}

		public string FaxNumber
		{
			get { return strFaxnumber; }
			set { strFaxnumber = value; }
		}

		/// <summary>
		/// Key of the t_firm row; it is 0 after a Load that found no row, and 0 also leaves the id
		/// out of the List filter.
		/// </summary>
		public int Id
		{
			get { return intId; }
			set { intId = value; }
		}
		
		public string Name
		{
			get { return strName; }
			set { strName = value; }
		}

		public string Remark
		{
			get { return strRemark; }
			set { strRemark = value; }
		}

		public string State
		{
			get { return strState; }
			set { strState = value; }
		}

		public string Telephone
		{
			get { return strTelephone; }
			set { strTelephone = value; }
		}

		public string UniqueId
		{
			get { return uidUniqueid; }
			set { uidUniqueid = value; }
		}

		public string UpdateDate
		{
			get { return strUpdatedate; }
			set { strUpdatedate = value; }
		}

		public string ZipCode
		{
			get { return strZipcode; }
			set { strZipcode = value; }
		}

		#endregion

		#region Public Methods
		
		/// <summary>
		/// Reads the row whose fld_id equals Id; on a hit every field is overwritten, while on a
		/// miss only Id is set to 0 and the other fields keep what they held.
		/// </summary>
		public virtual void Load()
		{
			string SqlCmd;
			SqlDataReader oRs = null;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				SqlCmd = "SELECT fld_address, fld_address2, fld_city, fld_country_id, " +
					"fld_county, fld_createdate, fld_cvr, fld_email, fld_faxnumber, " +
					"fld_id, fld_name, fld_remark, fld_state, fld_telephone, " +
					"fld_uniqueid, fld_updatedate, fld_zipcode " +
					"FROM t_firm WHERE fld_id = " + SafeInt(intId);

				oCm.Connection = oConn;
				oCm.CommandText = SqlCmd;
				oRs = oCm.ExecuteReader();
				if (oRs.Read()) 
				{
					this.GetAllProperties(oRs);
				} 
				else 
				{
					intId = 0;
				}
				oRs.Close();
				oCm.Dispose();
			}
			catch (SqlException) 
			{
				// throw; rethrows the SqlException with its stack trace intact, and the finally
				// below still runs.
				throw;
			}
			finally
			{
				// A row that cannot be read leaves no open reader on the shared connection.
				if (oRs != null) oRs.Close();
			}
		}
		
		public virtual void SaveNew()
		{
			string SqlCmd;
			SqlDataReader oRs;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				SqlCmd = "SET NOCOUNT ON; INSERT INTO t_firm ( " +
					"fld_address, fld_address2, fld_city, fld_country_id, " +
					"fld_county, fld_createdate, fld_cvr, fld_email, " +
					"fld_faxnumber,  fld_name, fld_remark, fld_state, " +
					"fld_telephone, fld_uniqueid, fld_updatedate, fld_zipcode) " +
					"VALUES (" + SafeString(strAddress) + ", " + SafeString(strAddress2) + ", " +
					SafeString(strCity) + ", " + SafeInt(intCountry_id) + ", " +
					SafeString(strCounty) + ", " + SafeDateTime(strCreatedate) + ", " +
					SafeString(strCvr) + ", " + SafeString(strEmail) + ", " +
					SafeString(strFaxnumber) + ", " + SafeString(strName) + ", " +
					SafeString(strRemark) + ", " + SafeString(strState) + ", " +
					SafeString(strTelephone) + ", " + SafeUID(uidUniqueid) + ", " +
					SafeDateTime(strUpdatedate) + ", " + SafeString(strZipcode) + "); " +
					"SELECT @@IDENTITY as fld_id;";

				oCm.Connection = oConn;
				oCm.CommandText = SqlCmd;
				oRs = oCm.ExecuteReader();
				if (oRs.Read()) 
				{
					// @@IDENTITY comes back as a decimal, so Convert.ToInt32 narrows it; if no row
					// is read, Id keeps its previous value.
					intId = Convert.ToInt32(oRs[0]);
				} 
				oRs.Close();
				oCm.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}
		}
		
		/// <summary>
		/// Overwrites all columns of the row with fld_id = Id, the create date included; when Id
		/// matches no row, nothing changes and no error is raised.
		/// </summary>
		public virtual void Save()
		{
			string SqlCmd;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				SqlCmd = "UPDATE t_firm SET fld_address = " + SafeString(strAddress) +
					", fld_address2 = " + SafeString(strAddress2) +
					", fld_city = " + SafeString(strCity) +
					", fld_country_id = " + SafeInt(intCountry_id) +
					", fld_county = " + SafeString(strCounty) +
					", fld_createdate = " + SafeDateTime(strCreatedate) +
					", fld_cvr = " + SafeString(strCvr) +
					", fld_email = " + SafeString(strEmail) +
					", fld_faxnumber = " + SafeString(strFaxnumber) +
					", fld_name = " + SafeString(strName) +
					", fld_remark = " + SafeString(strRemark) +
					", fld_state = " + SafeString(strState) +
					", fld_telephone = " + SafeString(strTelephone) +
					", fld_uniqueid = " + SafeUID(uidUniqueid) +
					", fld_updatedate = " + SafeDateTime(strUpdatedate) +
					", fld_zipcode = " + SafeString(strZipcode) +
					" WHERE fld_id = " + SafeInt(intId);

				oCm.Connection = oConn;
				oCm.CommandText = SqlCmd;
				oCm.ExecuteNonQuery();
				oCm.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}
		}
		/// <summary>
		/// The WHERE clause comes from the virtual GetWhereSqlAllFields, so a subclass override
		/// applies here too, and the rows go into a DataSet table named Firms; SqlDataAdapter.Fill
		/// opens and closes the connection itself if it is closed.
		/// </summary>
		public virtual DataSet List()
		{
			string SqlCmd;
			SqlDataAdapter oDa;
			DataSet oDs = new DataSet();
			try 
			{
				SqlCmd = "SELECT fld_address, fld_address2, fld_city, fld_country_id, " +
					"fld_county, fld_createdate, fld_cvr, fld_email, fld_faxnumber, " +
					"fld_id, fld_name, fld_remark, fld_state, fld_telephone, " +
					"fld_uniqueid, fld_updatedate, fld_zipcode FROM t_firm " +
					"WHERE " + this.GetWhereSqlAllFields();

				oDa = new SqlDataAdapter(SqlCmd, oConn);
				oDa.Fill(oDs, "Firms");
				oDa.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}
			return oDs;
		}
		
		/// <summary>
		/// Deletes only the t_firm row; links in t_firm_type and t_person_firm are not touched
		/// here.
		/// </summary>
		public virtual void Delete()
		{
			string SqlCmd;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				SqlCmd = "DELETE FROM t_firm WHERE fld_id = " + SafeInt(intId);
				oCm.Connection = oConn;
				oCm.CommandText = SqlCmd;
				oCm.ExecuteNonQuery();
				oCm.Dispose();
			} 
			catch (SqlException) 
			{
				throw;
			}
		}
		public virtual String GetWhereSqlAllFields()
		{
			String sSQL;
			// The leading 1=1 gives the clause a true start so the AND conditions appended below
			// can follow it. Remark is searched with AndBothWildCard, the two dates with
			// AndNoWildCard after SafeDateTime(…, false), and the other text fields with
			// AndRightWildCard.
			sSQL = " 1=1 " + 
				SqlStringSearch("t_firm.fld_address", strAddress, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) + 
				" " + SqlStringSearch("t_firm.fld_address2", strAddress2, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) +
				" " + SqlStringSearch("t_firm.fld_city", strCity, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) +
				" " + SqlStringSearch("t_firm.fld_county", strCounty, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) +
				" " + SqlStringSearch("t_firm.fld_createdate", SafeDateTime(strCreatedate, false), ZenveNo.Data.SqlHelper.SearchType.AndNoWildCard) +
				" " + SqlStringSearch("t_firm.fld_cvr", strCvr, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) +
				" " + SqlStringSearch("t_firm.fld_email", strEmail, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) +
				" " + SqlStringSearch("t_firm.fld_faxnumber", strFaxnumber, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) +
				" " + SqlStringSearch("t_firm.fld_name", strName, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) +
				" " + SqlStringSearch("t_firm.fld_remark", strRemark, ZenveNo.Data.SqlHelper.SearchType.AndBothWildCard) +
				" " + SqlStringSearch("t_firm.fld_state", strState, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) +
				" " + SqlStringSearch("t_firm.fld_telephone", strTelephone, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) +
				" " + SqlStringSearch("t_firm.fld_updatedate", SafeDateTime(strUpdatedate, false), ZenveNo.Data.SqlHelper.SearchType.AndNoWildCard) +
				" " + SqlStringSearch("t_firm.fld_zipcode", strZipcode, ZenveNo.Data.SqlHelper.SearchType.AndRightWildCard) +
                "  ";

			// The integer filters use 0 for no filter: with CountryId 45 and Id 0, only AND
			// t_firm.fld_country_id = followed by SafeInt(45) is appended.
			if (intCountry_id != 0)
			{
				sSQL += " AND t_firm.fld_country_id = " + SafeInt(intCountry_id);
			} // if intCountry_id...

			if (intId != 0)
			{
				sSQL += " AND t_firm.fld_id = " + SafeInt(intId);
			} // if intId...

			return sSQL;
		}
		public override string ToString()
		{
			return Name;
		} 


		#endregion

		#region Firm Types
		/// <summary>
		/// Links this firm to a firm type by inserting an (Id, typeId) row into t_firm_type; it
		/// uses the current Id, so it should run after Load or SaveNew has set it.
		/// </summary>
		public void AddFirmType(int typeId)
		{
			string SqlCmd;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				SqlCmd = "INSERT INTO t_firm_type" +
					"( fld_firm_id, fld_firm_type_id ) " +
					"VALUES (" + SafeInt(intId) + ", " + SafeInt(typeId) + ");";

				oCm.Connection = oConn;
				oCm.CommandText = SqlCmd;
				oCm.ExecuteNonQuery();
				oCm.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}

		}
		
		/// <summary>
		/// Deletes only the matching link row; a link that does not exist deletes nothing and
		/// raises no error.
		/// </summary>
		public void RemoveFirmType(int typeId)
		{
			string SqlCmd;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				SqlCmd = "DELETE FROM t_firm_type WHERE fld_firm_id = " + SafeInt(intId) +
					" AND fld_firm_type_id = " + SafeInt(typeId);

				oCm.Connection = oConn;
				oCm.CommandText = SqlCmd;
				oCm.ExecuteNonQuery();
				oCm.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}

		}

		/// <summary>
		/// Joins this firm's t_firm_type link rows to t_firm_types, returning each type's id as
		/// fld_firm_type_id along with its fld_firmtype text, in a table named firmTypes.
		/// </summary>
		public DataSet GetFirmTypeList()
		{
			string SqlCmd;
			SqlDataAdapter oDa;
			DataSet oDs = new DataSet();
			try 
			{
				SqlCmd = "SELECT t_firm.fld_id, t_firm_types.fld_id AS fld_firm_type_id, t_firm_types.fld_firmtype " +
					"FROM t_firm INNER JOIN t_firm_type ON t_firm.fld_id = t_firm_type.fld_firm_id " +
					"INNER JOIN t_firm_types ON t_firm_type.fld_firm_type_id = t_firm_types.fld_id " +
					"WHERE t_firm.fld_id = " + SafeInt(intId);
				oDa = new SqlDataAdapter(SqlCmd, oConn);
				oDa.Fill(oDs, "firmTypes");
				oDa.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}
			return oDs;

		}
		#endregion

		#region Person-Firm
		/// <summary>
		/// Adds a t_person_firm row that pairs personId with the current Id.
		/// </summary>
		public void AddPerson(int personId)
		{
			string SqlCmd;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				SqlCmd = "INSERT INTO t_person_firm" +
					"( fld_person_id, fld_firm_id ) " +
					"VALUES (" + SafeInt(personId) + ", " + SafeInt(intId) + ");";

				oCm.Connection = oConn;
				oCm.CommandText = SqlCmd;
				oCm.ExecuteNonQuery();
				oCm.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}
		}
		
		/// <summary>
		/// Removes the link between the given person and this firm. It deletes only the link, and
		/// neither the person nor the firm.
		/// </summary>
		public void RemovePerson(int personId)
		{
			string SqlCmd;
			SqlCommand oCm = new SqlCommand();
			try 
			{
				SqlCmd = "DELETE FROM t_person_firm WHERE fld_person_id = " + SafeInt(personId) +
					" AND fld_firm_id = " + SafeInt(intId);

				oCm.Connection = oConn;
				oCm.CommandText = SqlCmd;
				oCm.ExecuteNonQuery();
				oCm.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}

		}

		/// <summary>
		/// Returns the persons linked to this firm through t_person_firm, in a table named
		/// PersonTypes; the select names fld_id and fld_firstname twice each, and the adapter gives
		/// the repeated columns distinct names.
		/// </summary>
		public DataSet GetPersonList()
		{
			string SqlCmd;
			SqlDataAdapter oDa;
			DataSet oDs = new DataSet();
			try 
			{
				SqlCmd = "SELECT t_person.fld_id, t_firm.fld_id, t_person.fld_firstname, " +
					"t_person.fld_firstname FROM t_person INNER JOIN " +
					"t_person_firm ON t_person.fld_id = t_person_firm.fld_person_id " +
					"INNER JOIN t_firm ON t_person_firm.fld_firm_id = t_firm.fld_id " +
					"WHERE t_firm.fld_id = " + SafeInt(intId);
				oDa = new SqlDataAdapter(SqlCmd, oConn);
				oDa.Fill(oDs, "PersonTypes");
				oDa.Dispose();
			}
			catch (SqlException) 
			{
				throw;
			}
			return oDs;

		}
		
		#endregion

		#region Private Methods
		/// <summary>
		/// Copies one reader row into the fields. Convert.ToString turns DBNull into an empty
		/// string, but Convert.ToInt32 throws InvalidCastException for a null fld_country_id; both
		/// dates are stored as the string returned by ToDateTime.
		/// </summary>
		private void GetAllProperties(SqlDataReader oTmpRs) 
		{
			this.strAddress = Convert.ToString(oTmpRs["fld_address"]);
			this.strAddress2 = Convert.ToString(oTmpRs["fld_address2"]);
			this.strCity = Convert.ToString(oTmpRs["fld_city"]);
			this.intCountry_id = Convert.ToInt32(oTmpRs["fld_country_id"], CultureInfo.InvariantCulture);
			this.strCounty = Convert.ToString(oTmpRs["fld_county"]);
			this.strCreatedate = ToDateTime(Convert.ToString(oTmpRs["fld_createdate"], CultureInfo.InvariantCulture));
			this.strCvr = Convert.ToString(oTmpRs["fld_cvr"]);
			this.strEmail = Convert.ToString(oTmpRs["fld_email"]);
			this.strFaxnumber = Convert.ToString(oTmpRs["fld_faxnumber"]);
			this.strName = Convert.ToString(oTmpRs["fld_name"]);
			this.strRemark = Convert.ToString(oTmpRs["fld_remark"]);
			this.strState = Convert.ToString(oTmpRs["fld_state"]);
			this.strTelephone = Convert.ToString(oTmpRs["fld_telephone"]);
			this.uidUniqueid = Convert.ToString(oTmpRs["fld_uniqueid"], CultureInfo.InvariantCulture);
			this.strUpdatedate = ToDateTime(Convert.ToString(oTmpRs["fld_updatedate"], CultureInfo.InvariantCulture));     
			this.strZipcode  = Convert.ToString(oTmpRs["fld_zipcode"]);
		}
		#endregion
	}
}
