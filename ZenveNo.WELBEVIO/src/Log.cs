/*
 * Stores log events in t_log. Each assignment to Event wraps the text with the time, the user name
 * and UserId. SaveNew inserts the wrapped event with the current time and puts the new identity in
 * Id. Load, Delete and the id filter of List use Id, and Flush deletes every row with a positive
 * id. List searches the stored event column for the plain text last given to Event.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace ZenveNo.WELBEVIO
{
	/// <summary>
	/// Summary description for Log.
	/// </summary>
	public class Log : ZenveNo.Data.SqlHelper, ILog
	{

		public SqlConnection Connection
		{
			set 
			{
				oConn = value;
			}
		}
		public int Id
		{
			get {return intId;}
			set {intId = value;}
		}
		/// <summary>
		/// Read-only and set only by Load from fld_createdate, so it stays null on a new log until
		/// one is loaded.
		/// </summary>
		public string CreateDate
		{
			get {return strCreatedate;}
		}
		public string Event
		{
			get {return strEvent;}
			set 
			{
				// Every assignment wraps the text in an event element with the current time, the
				// Windows user name and UserId, so UserId must be set before Event. The value is
				// put in as is, with no XML escaping; the text alone is what List searches for.
				strText = value;
				strEvent = "<event timestamp=\"" + SafeDateTime(DateTime.Now.ToString(CultureInfo.InvariantCulture)) + "\"><username>" + Environment.UserName + "</username>";
				strEvent = strEvent + "<User>" + intUserId + "</User>";
				strEvent = strEvent + "<text>" + value + "</text></event>";
			}
		}
		public int UserId
		{
			get {return intUserId;}
			set {intUserId = value;}
		}

		/// <summary>
		/// Hämta info om loggen.
		/// </summary>
		public virtual void Load()
		{
			string			sSql			= null;
			SqlDataReader	oTmpRs			= null;
			SqlCommand		oCom			= new SqlCommand();

			try
			{
				sSql = "SELECT fld_createdate, fld_event FROM t_log WHERE fld_id = " + SafeInt(intId);
				oCom.Connection		= oConn;
				oCom.CommandText	= sSql;
				oTmpRs				= oCom.ExecuteReader();

				// With no matching row nothing changes, Id included.
				if(oTmpRs.Read())
				{
					GetAllProperties(oTmpRs);
				}
				oTmpRs.Close();
				oTmpRs				= null;
				oCom.Dispose();
				oCom				= null;
			}
			catch(SqlException )
			{
				throw;
			}
		}
		/// <summary>
		/// Spara en ny log
		/// </summary>
		public virtual void SaveNew()
		{
			string			sSql				= null;
			SqlDataReader	oTmpRs				= null;
			SqlCommand		oCom				= new SqlCommand();

			try
			{
				// The stored create date comes from the clock at insert time, not from CreateDate.
				// strEvent is the wrapped text from the Event setter. SELECT @@IDENTITY returns
				// the new id read below.
				sSql = "SET NOCOUNT ON; INSERT INTO t_log ( fld_createdate, fld_event) VALUES (" 
										+ SafeDateTime(DateTime.Now.ToString(CultureInfo.InvariantCulture))
										+ ", "
										+ SafeString(strEvent)
										+ "); SELECT @@IDENTITY as fld_id;";

				oCom.Connection		= oConn;
				oCom.CommandText	= sSql;
				oTmpRs				= oCom.ExecuteReader();

				if(oTmpRs.Read())
				{
					intId	= Convert.ToInt32(oTmpRs[0]);
				}
				oTmpRs.Close();
				oTmpRs				= null;
				oCom.Dispose();
				oCom				= null;
			}
			catch(SqlException )
			{
				throw;
			}
		}
		public virtual DataSet List()
		{
			DataSet				oDs					= new DataSet();
			SqlDataAdapter		oMyComand			= null;
			string				sSql				= null;
			try
			{
				sSql			= "SELECT fld_createdate, fld_id, fld_event FROM t_log WHERE " + GetWhereSqlAllFields() + " ORDER BY fld_createdate DESC ";
				oMyComand		= new SqlDataAdapter(sSql, oConn);
				oMyComand.Fill(oDs, "Logs");
				oMyComand.Dispose();
				oMyComand		= null;
			}
			catch(SqlException )
			{
				throw;
			}
			return oDs;
		}
		/// <summary>
		/// Ta bort loggen
		/// </summary>
		public void Delete()
		{
			string			sSql				= null;
			SqlCommand		oCom				= new SqlCommand();

			try
			{
				sSql = "DELETE FROM t_log WHERE fld_id = "+ SafeInt(intId);
				oCom.Connection		= oConn;
				oCom.CommandText	= sSql;
				oCom.ExecuteNonQuery();
				oCom.Dispose();
				oCom				= null;
			}
			catch(SqlException )
			{
				throw;
			}
		}
		/// <summary>
		/// Doom bort allt
		/// </summary>
		public void Flush()
		{
			string			sSql				= null;
			SqlCommand		oCom				= new SqlCommand();

			try
			{
				// The fld_id > 0 test limits the delete to positive ids. Rows with zero or
				// negative ids, if any, remain.
				sSql = "DELETE FROM t_log WHERE fld_id > 0 " ;
				oCom.Connection		= oConn;
				oCom.CommandText	= sSql;
				oCom.ExecuteNonQuery();
				oCom.Dispose();
				oCom				= null;
			}
			catch(SqlException )
			{
				throw;
			}
		}

		// Private variables
		private int intId;
		private int intUserId = 0;
		private string strCreatedate;
		private string strEvent;
		private string strText;
		private SqlConnection oConn	= new SqlConnection();

		public Log()
		{
		}

		/// <summary>
		/// Sets the user that later assignments to Event put into the wrapped text.
		/// </summary>
		public Log(int userId)
		{
			intUserId	= userId;
		}
		/// <summary>
		/// Event is the wrapped element here, so the output shows the whole event text after the
		/// date.
		/// </summary>
		public override String ToString()
		{
			return (CreateDate + " - " + Event);
		}
		/// <summary>
		/// The event search uses the plain text last assigned to Event, with kind AndBothWildCard.
		/// Load does not refill that text, so a loaded log searches on whatever was assigned
		/// before. Id adds a filter only when nonzero.
		/// </summary>
		public virtual string GetWhereSqlAllFields()
		{
			string	sWhere	=   
				" 1=1 "
				+ SqlStringSearch("t_log.fld_createdate",	SafeDateTime(strCreatedate, false),		SearchType.AndNoWildCard)
				+ " " + SqlStringSearch("t_log.fld_event",	strText,								SearchType.AndBothWildCard)
				+ "  "; 
			if(intId !=0)
				sWhere	= sWhere	+ " AND t_log.fld_id = " + SafeInt(intId);
			return sWhere;
		}
		private void GetAllProperties(SqlDataReader oTmpRs)
		{
			strCreatedate	= ToDateTime(Convert.ToString(oTmpRs["fld_createdate"], CultureInfo.InvariantCulture));
			strEvent		= Convert.ToString(oTmpRs["fld_event"], CultureInfo.InvariantCulture);
		}
	}
}
