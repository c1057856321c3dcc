/*
 * Reads one version row from t_version into Major, Minor and Id, over a connection that must be
 * set and opened first. The query takes the first row with a positive id that the server returns.
 * It has no ORDER BY, so with several rows the one read is not fixed. With no rows, Id becomes 0
 * and Major and Minor keep their values.
 */
using System;
using System.Globalization;
using System.Data.SqlClient;

namespace ZenveNo.WELBEVIO
{
	/// <summary>
	/// Summary description for Version.
	/// </summary>
	public class Version: ZenveNo.Data.SqlHelper
	{
		public SqlConnection Connection
		{
			set 
			{
				oConn = value;
			}
		}

		public int Major
		{
			get	{ return intMajor; }
			set	{ intMajor = value; }
		}
		public int Minor
		{
			get	{ return intMinor; }
			set	{ intMinor = value; }
		}
		public int Id
		{
			get	{ return intId; }
			set	{ intId = value; }
		}

		public virtual void Load()
		{
			string			sSql				= null;
			SqlDataReader	oTmpRs				= null;
			SqlCommand		oCom				= new SqlCommand();
            
			try
			{
				sSql = "SELECT fld_major, fld_id, fld_minor FROM t_version WHERE fld_id > 0 ";
				oCom.Connection		= oConn;
				oCom.CommandText	= sSql;
				oTmpRs				= oCom.ExecuteReader();

				if(oTmpRs.Read())
				{
					intMajor				= Convert.ToInt32(oTmpRs["fld_major"], CultureInfo.InvariantCulture);
					intMinor				= Convert.ToInt32(oTmpRs["fld_minor"], CultureInfo.InvariantCulture);
					intId					= Convert.ToInt32(oTmpRs["fld_id"], CultureInfo.InvariantCulture);
				}
				else
				{
					intId		= 0;
				}
				oTmpRs.Close();
				oCom.Dispose();
            
			}
			catch(SqlException )
			{
				throw;
			}
		}
		private int intMajor;
		private int intMinor;
		private int intId;
		private SqlConnection oConn	= new SqlConnection();
	}
}
