/*
 * Maps rows of t_schedule_type, each an integer id and a type name, between the database and this
 * object using SQL text built from its two fields. Load, Save and Delete work on the row whose
 * fld_id equals Id. SaveNew inserts a row and records the new identity in Id. List returns the
 * rows that match the WHERE text from GetWhereSqlAllFields. The typical order is to set Id then
 * Load, or set Type then SaveNew, after which Save and Delete reuse the same Id. Every query runs
 * on the connection assigned through Connection, which must already be open.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ZenveNo.Data;

namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Summary description for ScheduleType.
    /// </summary>
    public class ScheduleType : SqlHelper, IScheduleType
    {
        /// <summary>
        /// Default, unopened instance. Assign an open connection through Connection before calling
        /// any method.
        /// </summary>
        private SqlConnection oConn = new SqlConnection();
        private int				intId;
        private string			strType;


        #region Properties

        public SqlConnection Connection 
        {
            // There is no getter, so this class cannot report which connection it holds.
            set{oConn=value;}
        }

        public int  Id
        {
            get{return intId;}
            set{intId=value;}
        }

        public string  Type
        {
            get{return strType;}
            set{strType=value;}
        }

        #endregion

        /// <summary>
        /// Loads an instance of the ScheduleType class.
        /// </summary>
        public virtual void Load()
        {
            string				strSQL;
            SqlDataReader		oTmpRs;

            SqlCommand command = new SqlCommand();

            try	
            {
                //   Build the SQL to select the values from the database
                strSQL = "SELECT fld_id, fld_type ";
                strSQL = strSQL + "FROM t_schedule_type ";
                // Id alone selects the row.
                strSQL = strSQL + "WHERE fld_id = " + SafeInt(intId);

                command.Connection = oConn;
                command.CommandText = strSQL;
                 
                oTmpRs = command.ExecuteReader();


                // Without a matching row, Type keeps its earlier value and no exception is raised.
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
        /// Saves an instance of the ScheduleType class to the database.
        /// </summary>
        public virtual void SaveNew()
        {
            string			strSQL;

            SqlDataReader	reader;

            SqlCommand		command = new SqlCommand();

            try
            {                
                //   Build the SQL.
                strSQL = "SET NOCOUNT ON; ";
                strSQL = strSQL + "INSERT INTO t_schedule_type (  fld_type) VALUES (";
                strSQL = strSQL + SafeString(strType);
                strSQL = strSQL + "); ";
                // The INSERT and identity select run as one batch. NOCOUNT stops the INSERT's row
                // count from arriving before the select's result.
                strSQL = strSQL + "SELECT @@IDENTITY as fld_id;";

                command.Connection = oConn;
                command.CommandText = strSQL;

                reader = command.ExecuteReader();

                if ( reader.Read() )
                {
                    // The identity read here becomes Id, linking later Save and Delete calls to
                    // the new row.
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
        /// Updates an existing ScheduleType in the database.
        /// </summary>
        public virtual void Save()
        {
            string			strSQL;

            SqlCommand		command = new SqlCommand();



            try
            {
                //   Build the SQL.
                strSQL = "UPDATE t_schedule_type SET ";
                strSQL = strSQL + "fld_type = " + SafeString(strType) + " ";
                // Writes only the type name. An Id with no matching row updates nothing and raises
                // no error.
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
        public virtual DataSet List()
        {
            string					strSQL;

            SqlDataAdapter		myCommand;

            DataSet				objDataSet = new DataSet (); 
        
            try
            {
                strSQL = "SELECT fld_id, fld_type ";
                strSQL = strSQL + "FROM t_schedule_type ";
                // Builds the filter from the current Type and Id. An override of
                // GetWhereSqlAllFields changes this query too.
                strSQL = strSQL + "WHERE " + GetWhereSqlAllFields();

                // Create the SQLAdapter.
                myCommand = new SqlDataAdapter(strSQL, oConn);

                // Fill the DataSet.
                myCommand.Fill(objDataSet,"Dataset");

                myCommand.Dispose();
                myCommand = null;
            }
            catch ( SqlException )
            {
                throw;
            }
      
            // One table named Dataset with the columns fld_id and fld_type.
            return objDataSet;
        }
        
        /// <summary>
        /// Removes an instance of the ScheduleType class from the database.
        /// </summary>
        public void Delete()
        {
            string			strSQL;

            SqlCommand		command = new SqlCommand();

            try
            {                 
                //   Build the SQL to delete the values from the database

                strSQL = "DELETE ";
                strSQL = strSQL + "FROM t_schedule_type ";
                // Deletes by Id. The object still holds the old Id and Type afterwards.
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
            // Returns the Type property, which is null until it is loaded or set.
            return Type;
        }


        /// <summary>
        /// Builds a portion of SQL where clause based on all search fields.
        /// </summary>
        /// <returns>SQL string.</returns>
        public virtual string GetWhereSqlAllFields()
        {
            string strSQL;

            // Starting with 1=1 keeps the WHERE clause valid for an instance with nothing set and
            // lets each condition start with AND.
            strSQL = " 1=1 ";

            // Text fields
            strSQL = strSQL + SqlStringSearch("t_schedule_type.fld_type", strType, SqlHelper.SearchType.AndBothWildCard) + "  ";

            // Integer fields
            if( intId != 0 )
                strSQL = strSQL + " AND t_schedule_type.fld_id = " + SafeInt(intId);

            // The type text is added through SqlStringSearch with AndBothWildCard. The id
            // condition is added only for a nonzero Id, so Id 0 lists rows of any id.
            return strSQL;
        }
                
        private void GetAllProperties(SqlDataReader oTmpRs)
        {
            // Only fld_type is copied. Id already equals the fld_id that Load filtered on.
            strType = Convert.ToString( oTmpRs["fld_type"] );
        }
    }
}
