/*
 * Maps a t_session_group row onto fields that serve both as the row's data and, for Load and List,
 * as the filter built by getWhereSqlAllFields. SaveNew inserts a row and reads the new key into
 * Id, which Save and Delete then use as their only key. GetClientId follows the group's Id to a
 * linked person in t_person_session_examiner. No method here opens the connection, so callers must
 * supply an open one through Connection before any call.
 */
using System;
using System.Globalization;
using System.Data;
using System.Data.SqlClient;

namespace ZenveNo.WELBEVIO
{
	/// <summary>
	/// One t_session_group row. Only description, dates and Id can be used as filters.
	/// </summary>
	public class SessionGroup : ZenveNo.Data.SqlHelper, ISessionGroup
	{
		/// <summary>
		/// A value that is not a SqlConnection throws InvalidCastException here.
		/// </summary>
		public object Connection { set { oConn = (SqlConnection)value; } }

		private string strCreatedate;
		private string strDescription;
		private int intId;
		private string strUpdatedate;
		/// <summary>
		/// Until Connection is set, commands run on this unopened default connection and throw.
		/// </summary>
		private SqlConnection oConn = new SqlConnection();

		public string CreateDate { get { return strCreatedate; } set { strCreatedate = value; } }
		public string Description { get { return strDescription; } set { strDescription = value; } }
		public int Id { get { return intId; } set { intId = value; } }
		public string UpdateDate { get { return strUpdatedate; } set { strUpdatedate = value; } }

		/// <summary>
		/// No match sets Id to 0, as in Session.
		/// </summary>
		public virtual void Load()
		{
			string strSql;
			SqlDataReader rs;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				// Fields left over from earlier calls still act as conditions, so clear any not
				// meant as filters; when several rows match, only the first is read.
				strSql = "SELECT " +
					"fld_createdate, " + 
					"fld_description, " + 
					"fld_id, " + 
					"fld_updatedate " + 
					"FROM t_session_group WHERE " + getWhereSqlAllFields();

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				rs = oCmd.ExecuteReader();

				if (rs.Read())
				{
					GetAllProperties(rs);
				}
				else
				{
					// Only Id is reset here; the other fields keep the values that were used as
					// the filter.
					intId = 0;
				}
				rs.Close();
				oCmd.Dispose();
			}
			catch(SqlException)
			{
				throw;
			}
		}

		public virtual void SaveNew()
		{
			string strSql;
			SqlDataReader rs;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				// NOCOUNT keeps the first result set as the identity SELECT that the reader reads.
				strSql = "SET NOCOUNT ON; INSERT INTO t_session_group ( " +
					"fld_createdate, " + 
					"fld_description, " + 
					"fld_updatedate) " + 
					"VALUES (" + 
					SafeDateTime(strCreatedate) + ", " + 
					SafeString(strDescription) + ", " + 
					SafeDateTime(strUpdatedate) +  "); SELECT @@IDENTITY as fld_id;";

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;

				rs = oCmd.ExecuteReader();
				// If no row comes back, Id keeps its previous value.
				if (rs.Read()) intId = Convert.ToInt32(rs[0]);

				rs.Close();
				oCmd.Dispose();
			}
			catch(SqlException)
			{
				throw;
			}
		}
		
		public virtual void Save()
		{
			string strSql;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				// Every column is overwritten from the fields, so unset fields replace stored
				// values; Id must hold an existing key, usually from Load or SaveNew.
				strSql = "UPDATE t_session_group SET " + 
					"fld_createdate = " + SafeDateTime(strCreatedate) + ", " + 
					"fld_description = " + SafeString(strDescription) + ", " + 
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
		/// No ORDER BY, so the row order is up to the server.
		/// </summary>
		public virtual DataSet List()
		{
			string strSql;
			SqlDataAdapter oDa;
			DataSet oDs = new DataSet();		
		
			try
			{
				// Uses the same filter as Load but returns every match, in a table named
				// SessionGroups.
				strSql = "SELECT " +
					"fld_createdate, " + 
					"fld_description, " + 
					"fld_id, " + 
					"fld_updatedate " + 
					"FROM t_session_group WHERE " + getWhereSqlAllFields();

				oDa = new SqlDataAdapter(strSql, oConn);
				oDa.Fill(oDs, "SessionGroups");
				oDa.Dispose();
			}
			catch(SqlException)
			{
				throw;
			}

			return oDs;
		}

		public virtual void Delete()
		{
			string strSql;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				// Id is left as it was afterwards, so a later Save would target a row that no
				// longer exists.
				strSql = "DELETE FROM t_session_group WHERE " + "fld_id = " + SafeInt(intId);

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
			// Returns the create date text, which is null until set or loaded.
			return this.CreateDate;
		}

		/*************************** Item-specific methods below this point  ******************************/
		public int GetClientId()
		{
			string strSql;
			SqlDataReader rs;
			SqlCommand oCmd = new SqlCommand();
			int intReturn = 0;

			try
			{
				// Returns fld_person_id of the first link row for this group, or 0 when there is
				// none; with several links, which one comes first is up to the server.
				strSql = "SELECT fld_person_id FROM t_person_session_examiner WHERE " +
					" fld_session_group_id = " + SafeInt(intId);

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				rs = oCmd.ExecuteReader();

				if (rs.Read())
				{
					intReturn = Convert.ToInt32(rs["fld_person_id"], CultureInfo.InvariantCulture);
				}

				rs.Close();
				oCmd.Dispose();

				return intReturn;
			}
			catch(SqlException)
			{
				throw;
			}		
		}

		/// <summary>
		/// Id is not read back; it already matched the filter when the filter included it.
		/// </summary>
		private void GetAllProperties(SqlDataReader oTmpRs)
		{
			strCreatedate = ToDateTime(Convert.ToString(oTmpRs["fld_createdate"], CultureInfo.InvariantCulture));
			// A null description becomes an empty string.
			strDescription = Convert.ToString(oTmpRs["fld_description"]);
			strUpdatedate = ToDateTime(Convert.ToString(oTmpRs["fld_updatedate"], CultureInfo.InvariantCulture));
		}
		
		private string getWhereSqlAllFields()
		{
			string strWhere;
			// The leading 1=1 lets each optional condition begin with AND, so any subset of fields
			// can be added.
			strWhere = 
				" 1=1 " +
				SqlStringSearch("t_session_group.fld_createdate", SafeDateTime(strCreatedate, false), SearchType.AndNoWildCard) + " " + 
				SqlStringSearch("t_session_group.fld_description", strDescription, SearchType.AndBothWildCard) + " " +  
				SqlStringSearch("t_session_group.fld_updatedate", SafeDateTime(strUpdatedate, false), SearchType.AndNoWildCard) + "  "; 

			// A description filter matches anywhere in the text.
			if (intId != 0) strWhere += " AND t_session_group.fld_id = " + SafeInt(intId);

			return strWhere;
		}		
	}
}
