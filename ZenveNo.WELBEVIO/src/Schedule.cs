/*
 * Maps one t_schedule row onto fields and builds SQL text from those fields. The caller assigns a
 * connection and sets fields first. Load, List and GetNextSchedule filter through
 * GetWhereSqlAllFields, and Load and GetNextSchedule copy the first row back through
 * GetAllProperties. SaveNew stores the new identity in Id, and Save and Delete act on the row
 * whose fld_id equals Id. Each SqlException reaches the caller unchanged.
 */
using System;
using System.Globalization;
using System.Data;
using System.Data.SqlClient;

namespace ZenveNo.WELBEVIO
{
	public class Schedule : ZenveNo.Data.SqlHelper, ISchedule
	{
		/// <summary>
		/// Takes any object but casts it to SqlConnection, so any other type throws
		/// InvalidCastException; the value replaces the default connection for every later command.
		/// </summary>
		public object Connection { set { oConn = (SqlConnection)value; } }

		private string strEnddate;
		private int intExaminer_id;
		private int intId;
		private int intPerson_id;
		private int intResource_id;
		private string strStartdate;
		private int intType_id;
		/// <summary>
		/// Starts with no connection string. ExecuteReader and ExecuteNonQuery here need an open
		/// connection, since nothing opens it, while SqlDataAdapter.Fill in List opens and closes a
		/// closed one itself.
		/// </summary>
		private SqlConnection oConn = new SqlConnection();

		public string EndDate { get { return strEnddate; } set { strEnddate = value; } }
		public int ExaminerId { get { return intExaminer_id; } set { intExaminer_id = value; } }
		public int Id { get { return intId; } set { intId = value; } }
		public int PersonId { get { return intPerson_id; } set { intPerson_id = value; } }
		public int ResourceId { get { return intResource_id; } set { intResource_id = value; } }
		public string StartDate { get { return strStartdate; } set { strStartdate = value; } }
		public int TypeId { get { return intType_id; } set { intType_id = value; } }

		/// <summary>
		/// Loads the earliest matching schedule that starts today or later; with no match every
		/// field keeps its value. The filter reuses the fields, so an Id or start date left from an
		/// earlier load limits the search to that row.
		/// </summary>
		public virtual void GetNextSchedule()
		{
			string strSql;
			SqlDataReader rs;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				// Today's date is formatted with the invariant culture, so the text does not
				// depend on the thread culture. With start dates of yesterday, tomorrow and next
				// week, the >= test drops yesterday and TOP 1 ascending picks tomorrow.
				strSql = "SELECT top 1 " +
					"fld_enddate, " + 
					"fld_examiner_id, " + 
					"fld_id, " + 
					"fld_person_id, " + 
					"fld_resource_id, " + 
					"fld_startdate, " + 
					"fld_type_id " + 
					"FROM t_schedule WHERE " + GetWhereSqlAllFields()
									+ " AND fld_startdate >= " 
									+ SafeDateTime( System.DateTime.Today.ToString( CultureInfo.InvariantCulture ) )
									+ " ORDER BY fld_startdate ASC" ;

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				rs = oCmd.ExecuteReader();

				if (rs.Read())
				{
					GetAllProperties(rs);
				}
				rs.Close();
				rs = null;
				oCmd.Dispose();
				oCmd = null;
			}
			catch(SqlException)
			{
				throw;
			}
		}

		/// <summary>
		/// When nothing matches, all fields stay unchanged, Id included, so Id alone does not show
		/// whether a row was found.
		/// </summary>
		public virtual void Load()
		{
			string strSql;
			SqlDataReader rs;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				strSql = "SELECT " +
					"fld_enddate, " + 
					"fld_examiner_id, " + 
					"fld_id, " + 
					"fld_person_id, " + 
					"fld_resource_id, " + 
					"fld_startdate, " + 
					"fld_type_id " + 
					"FROM t_schedule WHERE " + GetWhereSqlAllFields();

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				rs = oCmd.ExecuteReader();

				if (rs.Read())
				{
					GetAllProperties(rs);
				}
				rs.Close();
				rs = null;
				oCmd.Dispose();
				oCmd = null;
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
				// fld_id is left out so the database assigns it; the trailing SELECT @@IDENTITY
				// returns the new key, which is read into Id below.
				strSql = "SET NOCOUNT ON; INSERT INTO t_schedule ( " +
					"fld_enddate, " + 
					"fld_examiner_id, " + 
					"fld_person_id, " + 
					"fld_resource_id, " + 
					"fld_startdate, " + 
					"fld_type_id) " + 
					"VALUES (" + 
					SafeDateTime(strEnddate) + ", " + 
					SafeInt(intExaminer_id) + ", " + 
					SafeInt(intPerson_id) + ", " + 
					SafeInt(intResource_id) + ", " + 
					SafeDateTime(strStartdate) + ", " + 
					SafeInt(intType_id) + "); SELECT @@IDENTITY as fld_id;";

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				rs = oCmd.ExecuteReader();
				if (rs.Read()) intId = Convert.ToInt32(rs[0]);
				rs.Close();
				rs = null;
				oCmd.Dispose();
				oCmd = null;
			}
			catch(SqlException)
			{
				throw;
			}
		}
		
		/// <summary>
		/// Overwrites every column of the row whose fld_id equals Id, so a field that was never
		/// loaded or set is written from its unset value.
		/// </summary>
		public virtual void Save()
		{
			string strSql;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				strSql = "UPDATE t_schedule SET " + 
					"fld_enddate = " + SafeDateTime(strEnddate) + ", " + 
					"fld_examiner_id = " + SafeInt(intExaminer_id) + ", " + 
					"fld_person_id = " + SafeInt(intPerson_id) + ", " + 
					"fld_resource_id = " + SafeInt(intResource_id) + ", " + 
					"fld_startdate = " + SafeDateTime(strStartdate) + ", " + 
					"fld_type_id = " + SafeInt(intType_id) + 
					" WHERE fld_id = " + SafeInt(intId);

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				oCmd.ExecuteNonQuery();
				oCmd.Dispose();
				oCmd = null;
			}
			catch(SqlException)
			{
				throw;
			}
		}

		public virtual DataSet List()
		{
			string strSql;
			SqlDataAdapter oDa;
			DataSet oDs = new DataSet();		
		
			try
			{
				strSql = "SELECT " +
					"fld_enddate, " + 
					"fld_examiner_id, " + 
					"fld_id, " + 
					"fld_person_id, " + 
					"fld_resource_id, " + 
					"fld_startdate, " + 
					"fld_type_id " + 
					"FROM t_schedule" +
					" WHERE " + GetWhereSqlAllFields() + " ORDER BY fld_startdate DESC ";

				oDa = new SqlDataAdapter(strSql, oConn);
				oDa.Fill(oDs, "Schedules");
				oDa.Dispose();
				oDa = null;
			}
			catch(SqlException)
			{
				throw;
			}

			return oDs;
		}

		/// <summary>
		/// Only Id is used; the other fields play no part in the delete.
		/// </summary>
		public virtual void Delete()
		{
			string strSql;
			SqlCommand oCmd = new SqlCommand();

			try
			{
				strSql = "DELETE FROM t_schedule WHERE " + "fld_id = " + SafeInt(intId);

				oCmd.Connection  = oConn;
				oCmd.CommandText = strSql;
				oCmd.ExecuteNonQuery();
				oCmd.Dispose();
				oCmd = null;
			}
			catch(SqlException)
			{
				throw;
			}
		}

		public override string ToString()
		{
			return StartDate;
		}

		/*************************** Item-specific methods below this point  ******************************/

		private void GetAllProperties(SqlDataReader oTmpRs)
		{
			// Convert.ToInt32 throws on a NULL column, so fld_id, fld_examiner_id, fld_person_id
			// and fld_type_id must hold values.
			intId = Convert.ToInt32(oTmpRs["fld_id"], CultureInfo.InvariantCulture);
			strEnddate = ToDateTime(Convert.ToString(oTmpRs["fld_enddate"], CultureInfo.InvariantCulture));
			intExaminer_id = Convert.ToInt32(oTmpRs["fld_examiner_id"], CultureInfo.InvariantCulture);
			intPerson_id = Convert.ToInt32(oTmpRs["fld_person_id"], CultureInfo.InvariantCulture);
			// Convert.ToString turns NULL into an empty string, so a NULL resource is skipped and
			// the old value stays; a 5 remains 5.
			if ( Convert.ToString( oTmpRs["fld_resource_id"] ).Length > 0 )
			{
				intResource_id = Convert.ToInt32(oTmpRs["fld_resource_id"], CultureInfo.InvariantCulture);
			}
			
			strStartdate = ToDateTime(Convert.ToString(oTmpRs["fld_startdate"], CultureInfo.InvariantCulture));
			intType_id = Convert.ToInt32(oTmpRs["fld_type_id"], CultureInfo.InvariantCulture);
		}
		
		/// <summary>
		/// The leading 1=1 lets every later piece start with AND, and each id left at 0 adds
		/// nothing. For example, PersonId 7 alone gives 1=1, the two date pieces, then AND
		/// t_schedule.fld_person_id = 7 as formatted by SafeInt.
		/// </summary>
		private string GetWhereSqlAllFields()
		{
			string strWhere;
			strWhere = 
				" 1=1 " +
				SqlStringSearch("t_schedule.fld_enddate", SafeDateTime(strEnddate, false), SearchType.AndNoWildCard) + " " +
				SqlStringSearch("t_schedule.fld_startdate", SafeDateTime(strStartdate, false), SearchType.AndNoWildCard) + "  ";
			if (intExaminer_id != 0) strWhere += " AND t_schedule.fld_examiner_id = " + SafeInt(intExaminer_id);
			if (intId != 0) strWhere += " AND t_schedule.fld_id = " + SafeInt(intId);
			if (intPerson_id != 0) strWhere += " AND t_schedule.fld_person_id = " + SafeInt(intPerson_id);
			if (intResource_id != 0) strWhere += " AND t_schedule.fld_resource_id = " + SafeInt(intResource_id);
			if (intType_id != 0) strWhere += " AND t_schedule.fld_type_id = " + SafeInt(intType_id);

			return strWhere;
		}		

	}
}
