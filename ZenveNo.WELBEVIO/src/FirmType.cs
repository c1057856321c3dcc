/*
 * Maps rows of t_firm_types, each a name and an integer id, between the database and this object
 * using SQL text built from the fields. Load, Save and Delete act on the row whose fld_id equals
 * Id. SaveNew inserts a row and stores the new identity in Id. List returns every row that matches
 * the current field values. The name and id fields are the only shared state: setting Id and
 * calling Load fills Name, and SaveNew followed by Save updates the same row. No method opens the
 * connection, so an open one must be assigned through Connection first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ZenveNo.Data;

namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Summary description for FirmType.
    /// </summary>
    public class FirmType : SqlHelper, IFirmType
    {
        /// <summary>
        /// Replaced through the Connection setter. Left as is, it is unopened and has no connection
        /// string, so commands run on it fail.
        /// </summary>
        private SqlConnection oConn = new SqlConnection();
        private string			strFirmtype;
        private int				intId;
		

        #region Properties

        public object Connection 
        {
            // The object is cast to SqlConnection, so any other type throws InvalidCastException.
            set{oConn=(SqlConnection)value;}
        }

        public string  Name
        {
            get{return strFirmtype;}
            set{strFirmtype = value;}
        }

        public int  Id
        {
            get{return intId;}
            set{intId=value;}
        }

        #endregion

        /// <summary>
        /// Loads an instance of the FirmType class.
        /// </summary>
        public  void Load()
        {
            string				strSQL;
            SqlDataReader		oTmpRs;

            SqlCommand command = new SqlCommand();

            try	
            {
                //   Build the SQL to select the values from the database
                strSQL = "SELECT fld_firmtype, fld_id ";
                strSQL = strSQL + "FROM t_firm_types ";
                // Id is the only lookup key. Name is not used to find the row.
                strSQL = strSQL + "WHERE fld_id = " + SafeInt(intId);

                command.Connection = oConn;
                command.CommandText = strSQL;
                 
                oTmpRs = command.ExecuteReader();


                // If no row matches, Name keeps its previous value and no error is raised.
                if(oTmpRs.Read())
                {
                    GetAllProperties(oTmpRs);
                }

                oTmpRs.Close();
                oTmpRs = null;
                command.Dispose();
                command = null;

            }
            catch ( SqlException )
            {
                throw;
            }
        }


        /// <summary>
        /// Saves an instance of the FirmType class to the database.
        /// </summary>
        public void SaveNew()
        {
            string			strSQL;

            SqlDataReader	reader;

            SqlCommand		command = new SqlCommand();

            try
            {                
                //   Build the SQL.
                strSQL = "SET NOCOUNT ON; ";
                strSQL = strSQL + "INSERT INTO t_firm_types ( fld_firmtype) VALUES (";
                strSQL = strSQL + SafeString(strFirmtype);
                strSQL = strSQL + "); ";
                // The INSERT and the identity select run as one batch. SET NOCOUNT ON stops the
                // INSERT's row-count message from coming back ahead of the select's result.
                strSQL = strSQL + "SELECT @@IDENTITY as fld_id;";

                command.Connection = oConn;
                command.CommandText = strSQL;

                reader = command.ExecuteReader();

                // Id changes only when the select returns a row. Otherwise it keeps its prior
                // value.
                if ( reader.Read() )
                {
                    // After this, Save and Delete on the same instance target the inserted row.
                    intId = Convert.ToInt32( reader[0] );
                }

                reader.Close();
                reader = null;
                command.Dispose();
                command = null;
            }
            catch( SqlException )
            {
                throw;
            }
        }


        /// <summary>
        /// Updates an existing FirmType in the database.
        /// </summary>
        public void Save()
        {
            string			strSQL;

            SqlCommand		command = new SqlCommand();



            try
            {
                //   Build the SQL.
                strSQL = "UPDATE t_firm_types SET ";
                strSQL = strSQL + "fld_firmtype = " + SafeString(strFirmtype) + " ";
                // Only the name column is written. If Id matches no row, the UPDATE changes
                // nothing and raises no error.
                strSQL = strSQL + "WHERE fld_id = " + SafeInt(intId);

                command.Connection = oConn;
                command.CommandText = strSQL;

                command.ExecuteNonQuery();
                command.Dispose();
                command = null;

            }
            catch( SqlException )
            {
                throw;
            }
        }



        /// <summary>
        /// Returns all items matching the search fields.
        /// </summary>
        public DataSet List()
        {
            string					strSQL;

            SqlDataAdapter		myCommand;

            DataSet				objDataSet = new DataSet (); 
        
            try
            {
                strSQL = "SELECT fld_firmtype, fld_id ";
                strSQL = strSQL + "FROM t_firm_types ";
                // The filter comes from the current Name and Id, so set them before calling List.
                // Id 0 adds no id condition.
                strSQL = strSQL + "WHERE " + getWhereSqlAllFields();

                // Create the SQLAdapter.
                myCommand = new SqlDataAdapter(strSQL, oConn);

                // Fill the DataSet.
                myCommand.Fill(objDataSet,"Dataset");

                // Fill has already copied the rows into the DataSet, so the adapter can be
                // released before returning.
                myCommand.Dispose();
                myCommand = null;
            }
            catch ( SqlException )
            {
                throw;
            }
      
            // The DataSet holds one table named Dataset with the columns fld_firmtype and fld_id.
            return objDataSet;
        }
        
        /// <summary>
        /// Removes an instance of the FirmType class from the database.
        /// </summary>
        public void Delete()
        {
            string			strSQL;

            SqlCommand		command = new SqlCommand();

            try
            {                 
                //   Build the SQL to delete the values from the database

                strSQL = "DELETE ";
                strSQL = strSQL + "FROM t_firm_types ";
                // Deletes by Id alone. The in-memory Name and Id keep their values after the row
                // is gone.
                strSQL = strSQL + "WHERE fld_id = " + SafeInt(intId);

                command.Connection = oConn;
                command.CommandText = strSQL;

                command.ExecuteNonQuery();
                command.Dispose();
                command = null;
            }
            catch ( SqlException )
            {
                throw;
            }
        }


        public override string ToString()
        {
            // Returns the loaded or assigned name, or null if neither has happened.
            return Name;
        }

        
        private void GetAllProperties(SqlDataReader oTmpRs)
        {
            // Only the name is copied. Id already equals the fld_id used in Load's WHERE clause,
            // so the selected fld_id is not read.
            strFirmtype = Convert.ToString( oTmpRs["fld_firmtype"] );
        }


        /// <summary>
        /// Builds a portion of SQL where clause based on all search fields.
        /// </summary>
        /// <returns>SQL string.</returns>
        private string getWhereSqlAllFields()
        {
            string strSQL;

            // 1=1 keeps the WHERE clause valid when no filter applies and lets each added
            // condition begin with AND. The name condition is built by SqlStringSearch with
            // AndRightWildCard.
            strSQL = " 1=1 "
                + SqlStringSearch("t_firm_types.fld_firmtype", strFirmtype, SqlHelper.SearchType.AndRightWildCard) + "  ";

            // Integer fields
            if( intId != 0 )
                strSQL = strSQL + " AND t_firm_types.fld_id = " + SafeInt(intId);

            // With Id 5 the text ends with a condition on t_firm_types.fld_id for 5. With Id 0
            // that condition is left out, so 0 means any id.
            return strSQL;
        }
    }
}
