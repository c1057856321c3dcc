/*
 * Maps one t_session row onto fields and builds SQL text from those fields. After a connection is
 * assigned and fields are set, Load and List filter through GetWhereSqlAllFields, and Load copies
 * the first match back through GetAllProperties. SaveNew stores the new identity in Id. Save,
 * Delete and GetTestList act on that Id, the last one by reading t_test rows that point to it.
 * Each SqlException reaches the caller unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace ZenveNo.WELBEVIO
{
	public class Session : ZenveNo.Data.SqlHelper, ISession
	{
		/// <summary>
		/// Replaces the default connection, which has no connection string, for every later
		/// command. Nothing here opens it, so ExecuteReader and ExecuteNonQuery need an open
		/// connection, while SqlDataAdapter.Fill opens and closes a closed one itself.
		/// </summary>
		public SqlConnection Connection { set { oConn = value; } }

		private string strCreatedate;
		private int intExaminer_id;
		private int intId;
		private int intSessionGroup_id;
		private int intSession_instrument_id;
		private string strSession_settings;
		private string strSession_description;
		private string strSessionname;
		private string strUpdatedate;
		private int intHardwareId;
		private int intHardwareGroupId;
		private SqlConnection oConn = new SqlConnection();

		public string CreateDate { get { return strCreatedate; } set { strCreatedate = value; } }
		public int ExaminerId { get { return intExaminer_id; } set { intExaminer_id = value; } }
		public int Id { get { return intId; } set { intId = value; } }
		public int SessionGroupId { get { return intSessionGroup_id; } set { intSessionGroup_id = value; } }
		public int SessionInstrumentId { get { return intSession_instrument_id; } set { intSession_instrument_id = value; } }
		public int HardwareId { get { return intHardwareId; } set { intHardwareId = value; } }
		public int HardwareGroupId { get { return intHardwareGroupId; } set { intHardwareGroupId = value; } }
		public string SessionSettings { get { return strSession_settings; } set { strSession_settings = value; } }
		public string SessionDescription { get { return strSession_description; } set { strSession_description = value; } }
		public string SessionName { get { return strSessionname; } set { strSessionname = value; } }
		public string UpdateDate { get { return strUpdatedate; } set { strUpdatedate = value; } }


		/// <summary>
		/// When nothing matches, Id is set to 0, so a caller can test Id after the call. The other
		/// fields keep the values that served as the filter.
		/// </summary>
		public virtual void Load()
		{
			string strSql;
			SqlDataReader rs = null;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				strSql = "SELECT " +
					"fld_createdate, " + 
					"fld_examiner_id, " + 
					"fld_id, " + 
					"fld_session_group_id, " + 
					"fld_session_instrument_id, "+
					"fld_hardware_id, "+
					"fld_hardware_group_id, "+
					"fld_session_settings, " + 
					"fld_session_description, " + 
					"fld_sessionname, " + 
					"fld_updatedate " + 
					"FROM t_session WHERE " + GetWhereSqlAllFields();

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				rs = oCmd.ExecuteReader();

				if (rs.Read())
				{
					GetAllProperties(rs);
				}
				else
				{
					intId = 0;
				}
				// The finally block closes the reader again; closing an SqlDataReader that is
				// already closed has no effect.
				rs.Close();
				oCmd.Dispose();
			}
			catch(SqlException)
			{
				throw;
			}
			finally
			{
				// A row that cannot be read leaves no open reader on the shared connection.
				if (rs != null) rs.Close();
			}
		}

		public virtual void SaveNew()
		{
			string strSql;
			SqlDataReader rs;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				strSql = "SET NOCOUNT ON; INSERT INTO t_session ( " +
					"fld_createdate, " + 
					"fld_examiner_id, " + 
					"fld_session_group_id, " + 
					"fld_session_instrument_id, " + 
					"fld_hardware_id, " + 
					"fld_hardware_group_id, " + 
					"fld_session_settings, " + 
					"fld_session_description, " + 
					"fld_sessionname, " + 
					"fld_updatedate) " + 
					"VALUES (" + 
					SafeDateTime(strCreatedate) + ", " + 
					SafeInt(intExaminer_id) + ", " + 
					SafeInt(intSessionGroup_id) + ", " + 
					SafeInt(intSession_instrument_id) + ", " + 
					SafeInt(intHardwareId) + ", " + 
					SafeInt(intHardwareGroupId) + ", " + 
					SafeString(strSession_settings) + ", " + 
					SafeString(strSession_description) + ", " + 
					SafeString(strSessionname) + ", " + 
					SafeDateTime(strUpdatedate) + "); SELECT @@IDENTITY as fld_id;";

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				rs = oCmd.ExecuteReader();
				// If no row comes back, Id keeps its earlier value.
				if (rs.Read()) intId = Convert.ToInt32(rs[0]);

				rs.Close();
				oCmd.Dispose();
			}
			catch(SqlException)
			{
				throw;
			}
		}
		
		/// <summary>
		/// Overwrites all ten data columns of the row whose fld_id equals Id, so a field that was
		/// never loaded or set is written from its unset value.
		/// </summary>
		public virtual void Save()
		{
			string strSql;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				strSql = "UPDATE t_session SET " + 
					"fld_createdate = " + SafeDateTime(strCreatedate) + ", " + 
					"fld_examiner_id = " + SafeInt(intExaminer_id) + ", " + 
					"fld_session_group_id = " + SafeInt(intSessionGroup_id) + ", " + 
					"fld_session_instrument_id = " + SafeInt(intSession_instrument_id) + ", " + 
					"fld_hardware_id = " + SafeInt(intHardwareId) + ", " + 
					"fld_hardware_group_id = " + SafeInt(intHardwareGroupId) + ", " + 
					"fld_session_settings = " + SafeString(strSession_settings) + ", " + 
					"fld_session_description = " + SafeString(strSession_description) + ", " + 
					"fld_sessionname = " + SafeString(strSessionname) + ", " + 
					"fld_updatedate = " + SafeDateTime(strUpdatedate) + 
					" WHERE fld_id = " + SafeInt(intId);

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				oCmd.ExecuteNonQuery();
				oCmd.Dispose();
			}
			catch(SqlException)
			{
				throw;
			}
		}

		/// <summary>
		/// The inner joins leave out sessions that lack a matching t_hardware or t_hardware_group
		/// row. The left join keeps sessions that have no examiner in t_person, with fld_initials
		/// NULL. Rows go into a Sessions table, newest creation date first.
		/// </summary>
		public virtual DataSet List()
		{
			string strSql;
			SqlDataAdapter oDa;
			DataSet oDs = new DataSet();		
			try
			{
                                  strSql = "SELECT "
                                    +" t_session.fld_id, "
                                    +"t_session.fld_session_group_id, "
                                    +"t_session.fld_session_instrument_id, "
                                    +"t_session.fld_hardware_id, "
                                    +"t_session.fld_hardware_group_id, "
                                    +"t_session.fld_createdate, "
                                    +"t_session.fld_sessionname, "
                                    +"t_session.fld_updatedate, "
                                    +"t_session.fld_session_settings, "
                                    +"fld_session_description, "
                                    +"t_session.fld_examiner_id, "
                                    +"t_person.fld_initials, "
                                    +"t_hardware_group.fld_file_id, "
                                    +"t_hardware_group.fld_groupname "
                                    +"FROM t_session"
                                    +" INNER JOIN t_hardware ON t_session.fld_hardware_id = t_hardware.fld_id"
                                    +" INNER JOIN t_hardware_group ON t_session.fld_hardware_group_id = t_hardware_group.fld_id"
                                    +" LEFT OUTER JOIN t_person ON t_session.fld_examiner_id = t_person.fld_id"
                                    +" WHERE " + GetWhereSqlAllFields() + " ORDER BY t_session.fld_createdate DESC ";

				oDa = new SqlDataAdapter(strSql, oConn);
				oDa.Fill(oDs, "Sessions");
				oDa.Dispose();
			}
			catch(SqlException)
			{
				throw;
			}

			return oDs;
		}

		/// <summary>
		/// Only the t_session row whose key equals Id is removed; the other fields play no part.
		/// </summary>
		public void Delete()
		{
			string strSql;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				strSql = "DELETE FROM t_session WHERE " + "fld_id = " + SafeInt(intId);

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				oCmd.ExecuteNonQuery();
				oCmd.Dispose();
			}
			catch(SqlException)
			{
				throw;
			}
		}

		public override string ToString()
		{
			// Returns the stored name, which is null until a load or an assignment sets it.
			return SessionName;
		}

		/*************************** Item-specific methods below this point  ******************************/

		public virtual string GetWhereSqlAllFields()
		{
			// The filter shared by Load and List starts with 1=1 so every later piece can begin
			// with AND, and each id left at 0 adds nothing. The t_session prefix keeps fld_id from
			// being ambiguous against the tables that List joins. For example, ExaminerId 3 alone
			// gives 1=1, the SqlStringSearch pieces, then AND t_session.fld_examiner_id = 3 as
			// formatted by SafeInt.
			string strWhere;
			strWhere = 
				" 1=1 " +
				SqlStringSearch("t_session.fld_createdate", SafeDateTime(strCreatedate, false), SearchType.AndNoWildCard) + " " +
				SqlStringSearch("t_session.fld_session_settings", strSession_settings, SearchType.AndBothWildCard) + " " +
				SqlStringSearch("t_session.fld_session_description", strSession_description, SearchType.AndBothWildCard) + " " +
				SqlStringSearch("t_session.fld_sessionname", strSessionname, SearchType.AndRightWildCard) + " " +
				SqlStringSearch("t_session.fld_updatedate", SafeDateTime(strUpdatedate, false), SearchType.AndNoWildCard) + "  ";

			if (intExaminer_id != 0) strWhere += " AND t_session.fld_examiner_id = " + SafeInt(intExaminer_id);
			if (intId != 0) strWhere += " AND t_session.fld_id = " + SafeInt(intId);
			if (intSessionGroup_id != 0) strWhere += " AND t_session.fld_session_group_id = " + SafeInt(intSessionGroup_id);
			if (intSession_instrument_id != 0) strWhere += " AND t_session.fld_session_instrument_id = " + SafeInt(intSession_instrument_id);
			if (intHardwareId != 0) strWhere += " AND t_session.fld_hardware_id = " + SafeInt(intHardwareId);
			if (intHardwareGroupId != 0) strWhere += " AND t_session.fld_hardware_group_id = " + SafeInt(intHardwareGroupId);

			return strWhere;
		}		
		
		/// <summary>
		/// Returns the t_test rows whose fld_session_id equals Id, in ascending fld_id order, in a
		/// table named Tests. Every other field is ignored, so Id must be set, for example by Load
		/// or SaveNew; an Id of 0 looks up tests with session id 0.
		/// </summary>
		public DataSet GetTestList()
		{
			string strSql;
			SqlDataAdapter oDa;
			DataSet oDs = new DataSet();		
		
			try
			{
                                  strSql = "SELECT fld_id, fld_test_data, fld_session_id, fld_test_settings "
                                    +"FROM t_test "
                                    +"WHERE fld_session_id = " 
                                    + SafeInt(this.Id) + " ORDER BY fld_id ASC ";

				oDa = new SqlDataAdapter(strSql, oConn);
				oDa.Fill(oDs, "Tests");
				oDa.Dispose();
			}
			catch(SqlException)
			{
				throw;
			}

			return oDs;
		}
		
		private void GetAllProperties(SqlDataReader oTmpRs)
		{
			// Convert.ToInt32 throws on a NULL integer column, while Convert.ToString turns a NULL
			// text column into an empty string.
			strCreatedate = ToDateTime(Convert.ToString(oTmpRs["fld_createdate"], CultureInfo.InvariantCulture));
			intExaminer_id = Convert.ToInt32(oTmpRs["fld_examiner_id"], CultureInfo.InvariantCulture);
			intSessionGroup_id = Convert.ToInt32(oTmpRs["fld_session_group_id"], CultureInfo.InvariantCulture);
			intSession_instrument_id = Convert.ToInt32(oTmpRs["fld_session_instrument_id"], CultureInfo.InvariantCulture);
			intHardwareId = Convert.ToInt32(oTmpRs["fld_hardware_id"], CultureInfo.InvariantCulture);
			intHardwareGroupId = Convert.ToInt32(oTmpRs["fld_hardware_group_id"], CultureInfo.InvariantCulture);
			strSession_settings = Convert.ToString(oTmpRs["fld_session_settings"], CultureInfo.InvariantCulture);
			strSession_description = Convert.ToString(oTmpRs["fld_session_description"], CultureInfo.InvariantCulture);
			strSessionname = Convert.ToString(oTmpRs["fld_sessionname"]);
			strUpdatedate = ToDateTime(Convert.ToString(oTmpRs["fld_updatedate"], CultureInfo.InvariantCulture));
			// fld_id is copied only when it is not NULL; otherwise Id keeps its earlier value.
			if (oTmpRs["fld_id"] != System.DBNull.Value) intId = Convert.ToInt32(oTmpRs["fld_id"], CultureInfo.InvariantCulture);
		}
	}
}
