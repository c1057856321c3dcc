/*
 * Maps one row of the t_test table onto fields and moves it to and from SQL Server through the
 * connection set by Connection, which must be open before any command runs. Load selects the row
 * whose fld_id equals Id and copies its columns in through GetAllProperties, or resets Id to 0
 * when no row matches. SaveNew inserts the fields and reads the new identity back into Id, Save
 * updates the row with that Id, and Delete removes it. List returns the rows matching the filter
 * that GetWhereSqlAllFields builds from the current field values. The two byte arrays travel as
 * Image parameters, while the other values are concatenated into the SQL text through SafeInt and
 * SafeString from the SqlHelper base.
 */
using System;
using System.Data ;
using System.Data.SqlClient ;
using System.Xml.Schema ;
using System.Globalization;
using ZenveNo.Data;

namespace ZenveNo.WELBEVIO
{
	/// <summary>
	///  This class references the TestData table of the MIND Database.
	///  The TestData table contains all tests connected to clients by their id,
	///  test settings and results.
	/// </summary>
	public class Test : SqlHelper, ITest
	{

#region "Private Declarations"
		/// <summary>
		/// Replaced through the Connection setter; every command and adapter in this class runs on
		/// this object.
		/// </summary>
		private SqlConnection oConn = new SqlConnection();
		/// <summary>
		/// 0 stands for "no record": Load sets it to 0 when nothing matches, SaveNew fills it from
		/// the new identity, and GetWhereSqlAllFields leaves it out of the filter while it is 0.
		/// </summary>
		private int intId;
		/// <summary>
		/// A null array is written as DBNull by SaveNew and Save.
		/// </summary>
		private byte[] bTest_data;
		private int intSessionId;
		private string strTest_settings;
        private byte[] bImage;
        private string strTestName;
#endregion

#region "Public Properties"

//===============================================================================
		/// <summary>
		/// Set database connection on 
		/// </summary>

		public SqlConnection Connection
		{
			// Write-only, so callers keep their own reference to the connection.
			set
			{
				oConn = value ;
			}
		}



		public int Id
		{
			get
			{
				return intId ;
			}
			set
			{
				intId = value ;
			}
		}

		public Byte[] TestData
		{
			get
			{
				return bTest_data ;
			}
			set
			{
				bTest_data = value ;
			}
		}

		public int SessionId
		{
			get
			{
				return intSessionId ;
			}
			set
			{
				intSessionId = value ;
			}
		}
	
		public string TestSettings
		{
			get
			{
				return strTest_settings ;
			}
			set
			{
				strTest_settings = value ;
			}
		}

        public Byte[] Image
        {
            get
            {
                return bImage;
            }
            set
            {
                bImage = value;
            }
        }

        public string TestName
        {
            get
            {
                return strTestName;
            }
            set
            {
                strTestName = value;
            }
        }

#endregion


#region "Subs"
//===============================================================================
		/// <summary>
		/// Load Test based on existing ID (if ID == 0 then no ID was set and a new
		/// Test cannot be loaded)
		/// </summary>

		public virtual void Load ()
		{
            string sSQL;
            SqlDataReader oTmpRs;
            SqlCommand  comm = new SqlCommand() ;			
			
            // Reads the six columns that GetAllProperties looks up by name.
            sSQL = "SELECT fld_id, fld_test_data, fld_session_id, " +
					"fld_test_settings, fld_image, fld_testname FROM t_test WHERE fld_id = "
					+ SafeInt(intId) ;
            
            try
			{
                comm.Connection = oConn;
                comm.CommandText = sSQL;
                // ExecuteReader needs the connection already open, because nothing here opens it.
                oTmpRs = comm.ExecuteReader();

                // Only the first returned row is used.
                if (oTmpRs.Read())
					GetAllProperties(oTmpRs) ;
				else
					// indicate that no record was found and the dangling Id is to be removed
					intId=0 ;

				oTmpRs.Close();
                comm.Dispose();
			}
			catch (SqlException)
			{
				// The bare throw passes the SqlException on with its original stack trace.
				throw;
			}
		}

//===============================================================================
		/// <summary>
		/// Save new Test in database (ID is ensured to be unique at time of save,
		/// after save the ID of the saved record is set)
		/// </summary>

		public virtual void SaveNew ()
		{
            string sSQL;
            SqlDataReader oTmpRs;
            SqlCommand comm = new SqlCommand();

			try
			{
				// SET NOCOUNT ON drops the INSERT's row count, so the reader's first row comes
				// from the SELECT @@IDENTITY that follows it.
				sSQL = "SET NOCOUNT ON; " +
						"INSERT INTO t_test (  " +
						"fld_test_data, " +
						"fld_session_id, " +
						"fld_test_settings, " +
						"fld_image, " +
						"fld_testname) " +
						"VALUES ( " +
                        "@testdata" + " , " +
						SafeInt(intSessionId)  + ", " +
						SafeString ( strTest_settings ) + ", " +
                        "@imagedata" + " , " +
						SafeString ( strTestName ) + ");" + " SELECT @@IDENTITY as fld_id;" ;

                SqlParameter ImageParam;
                SqlParameter DataParam;
                // The parameter size is the array length, so a 1024-byte array gives size 1024. A
                // null array gives a nullable parameter of size 0 holding DBNull.
                if (bTest_data != null)
                {
                    DataParam = new SqlParameter("@testdata", System.Data.SqlDbType.Image, bTest_data.Length, System.Data.ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bTest_data);
                }
                else
                {
                    DataParam = new SqlParameter("@testdata", System.Data.SqlDbType.Image, 0, System.Data.ParameterDirection.Input, true, 0, 0, null, DataRowVersion.Current, DBNull.Value);
                }
                if (bImage != null)
                {
                    ImageParam = new SqlParameter("@imagedata", System.Data.SqlDbType.Image, bImage.Length, System.Data.ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bImage);
                }
                else
                {
                    ImageParam = new SqlParameter("@imagedata", System.Data.SqlDbType.Image, 0, System.Data.ParameterDirection.Input, true, 0, 0, null, DataRowVersion.Current, DBNull.Value );
                }

                // The names must match the @testdata and @imagedata placeholders in the SQL text.
                comm.Parameters.Add(DataParam);
                comm.Parameters.Add(ImageParam);
                comm.Connection = oConn;
                comm.CommandText = sSQL; 

               oTmpRs = comm.ExecuteReader();

                if (oTmpRs.Read())
                {
                    // @@IDENTITY comes back as a numeric value that the reader returns as a
                    // decimal. Convert.ToInt32 turns it into an int, so 42m becomes 42.
                    intId = Convert.ToInt32(oTmpRs[0]);
                }
                oTmpRs.Close();
                comm.Dispose();
			}
			catch (SqlException)
			{
				throw;
			}
		}

//===============================================================================
		/// <summary>
		/// Save Test in database
		/// </summary>
		public virtual void Save()
		{
            string sSQL;
            SqlCommand comm = new SqlCommand();
			
			try
			{
				// Matches on intId. If no row has that id, zero rows change and no error is
				// raised, because the count from ExecuteNonQuery is not checked.
				sSQL = "UPDATE t_test SET fld_test_data = " + "@testdata" + " , fld_session_id = " +
					SafeInt(intSessionId) + ", fld_test_settings = " +
					SafeString(strTest_settings) + ", fld_image = " + "@imagedata" + " , fld_testname = " +
                    SafeString(strTestName) + " WHERE fld_id = " + SafeInt(intId);

                SqlParameter ImageParam;
                SqlParameter DataParam;
                // Builds the same parameters as SaveNew, with null arrays sent as DBNull.
                if (bTest_data != null)
                {
                    DataParam = new SqlParameter("@testdata", System.Data.SqlDbType.Image, bTest_data.Length, System.Data.ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bTest_data);
                }
                else
                {
                    DataParam = new SqlParameter("@testdata", System.Data.SqlDbType.Image, 0, System.Data.ParameterDirection.Input, true, 0, 0, null, DataRowVersion.Current, DBNull.Value);
                }
                if (bImage != null)
                {
                    ImageParam = new SqlParameter("@imagedata", System.Data.SqlDbType.Image, bImage.Length, System.Data.ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bImage);
                }
                else
                {
                    ImageParam = new SqlParameter("@imagedata", System.Data.SqlDbType.Image, 0, System.Data.ParameterDirection.Input, true, 0, 0, null, DataRowVersion.Current, DBNull.Value);
                }
                comm.Parameters.Add(DataParam);
                comm.Parameters.Add(ImageParam);
                comm.Connection = oConn;
                comm.CommandText = sSQL;
                comm.ExecuteNonQuery();
                comm.Dispose();
			}
			catch (SqlException)
			{
				throw;
			}
		}

//===============================================================================
		/// <summary>
		/// Return all Tests
		/// </summary>
		public virtual DataSet List ()
		{
            string sSQL;
            SqlDataAdapter oTmpDa;    
			DataSet	oTmpDs = new DataSet();

			try
			{
				sSQL = "SELECT fld_id, fld_test_data, fld_session_id, " +
					"fld_test_settings, fld_image, fld_testname FROM t_test WHERE " +
					GetWhereSqlAllFields();

				// Fill opens the connection itself if it is closed and closes it again afterwards,
				// so List also works on a closed connection.
				oTmpDa = new SqlDataAdapter( sSQL, oConn ) ;
				// Callers read the rows from the table named "Testdata".
				oTmpDa.Fill(oTmpDs, "Testdata");
				oTmpDa.Dispose() ;
			}
			catch (SqlException)
			{
				throw;
			}
			return (oTmpDs) ;				
		}

//===============================================================================
		/// <summary>
		/// Delete current Test from database
		/// </summary>

		public void Delete ()
		{
            string sSQL;
            SqlCommand  oCmd = new SqlCommand() ;			

			try
			{
				// Only the row is removed: Id and the other fields keep their values.
				sSQL = "DELETE FROM t_test " +
						"WHERE fld_id = " + SafeInt(intId) ;

                oCmd.Connection = oConn ;
                oCmd.CommandText = sSQL ;
				oCmd.ExecuteNonQuery() ;
				oCmd.Dispose() ;
			}
			catch (SqlException)
			{
				throw;
			}
		}

#endregion
//===============================================================================
		/// <summary>
		/// ToString()
		/// </summary>

		public override string ToString ()
		{
            // An unsaved Test, or one whose Load found no row, prints as "0".
            return Id.ToString();
		}


		/// <summary>
		/// GetWhereSqlAllFields() : String
		/// </summary>
		public virtual string GetWhereSqlAllFields()
		{
            // The leading " 1=1 " lets every later condition be appended with AND without checking
            // whether a condition came first.
            string sSQL = " 1=1 " + SqlStringSearch( "t_test.fld_test_settings", strTest_settings , SearchType.AndBothWildCard) + "  " ;
	        
            // Zero means unset. For example, Id 5 with SessionId 0 gives " 1=1 ... AND
            // t_test.fld_id = " followed by SafeInt(5), with no session condition.
            if(intId != 0)
                sSQL = sSQL + " AND t_test.fld_id = " + SafeInt( intId)  ;
	
            if(intSessionId != 0)
                sSQL = sSQL + " AND t_test.fld_session_id = " + SafeInt( intSessionId)  ;

			return sSQL ;
		}

#region "Private SubsLocal"

		/// <summary>
		/// Copies the current reader row into the fields by column name. A NULL blob column leaves
		/// its field as it was.
		/// </summary>
		private void GetAllProperties(SqlDataReader oTmpRs)
		{

			if (oTmpRs["fld_test_data"] != System.DBNull.Value)
			{
				bTest_data = (byte[])oTmpRs["fld_test_data"];
			}

			// The invariant culture makes the conversion independent of the current thread's
			// culture.
			intSessionId = Convert.ToInt32( oTmpRs["fld_session_id"], CultureInfo.InvariantCulture);
			// A NULL column becomes an empty string, because Convert.ToString on DBNull returns
			// "".
			strTest_settings = Convert.ToString( oTmpRs["fld_test_settings"], CultureInfo.InvariantCulture);

            if (oTmpRs["fld_image"] != DBNull.Value)
            {
                bImage = (byte[])oTmpRs["fld_image"];
            }

            // Like the settings, a NULL name becomes an empty string.
            strTestName = Convert.ToString(oTmpRs["fld_testname"], CultureInfo.InvariantCulture);

		}
#endregion
	}


}
