/*
 * Maps rows of t_permission, each holding a code, a permission name and an integer id, between the
 * database and this object using SQL text built from the fields. Load, Save and Delete address the
 * row whose fld_id equals Id. SaveNew inserts a row and stores the new identity in Id. List
 * filters the table with the WHERE text from GetWhereSqlAllFields, which is public and virtual.
 * The three fields are the only state the methods share, so the values set before a call decide
 * which row it touches and what it writes. An open connection must be assigned through Connection
 * before any call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using ZenveNo.Data;

namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Summary description for PermissionItem.
    /// </summary>
    public class PermissionItem : SqlHelper, IPermissionItem
    {
        /// <summary>
        /// A default, unopened instance that the Connection setter replaces. Queries run on it as
        /// is fail.
        /// </summary>
        private SqlConnection oConn = new SqlConnection();
        private string			strCode;
        private int				intId;
        private string			strPermissionname;


        #region Properties

        public SqlConnection Connection 
        {
            // Takes a SqlConnection directly, so no cast is needed. There is no getter, so the
            // connection cannot be read back from this class.
            set{oConn=value;}
        }

        public string  Code
        {
            get{return strCode;}
            set{strCode=value;}
        }

        public int  Id
        {
            get{return intId;}
            set{intId=value;}
        }

        public string  PermissionName
        {
            get{return strPermissionname;}
            set{strPermissionname=value;}
        }

        #endregion

        /// <summary>
        /// Loads an instance of the PermissionItem class.
        /// </summary>
        public virtual void Load()
        {
            string				strSQL;
            SqlDataReader		oTmpRs;

            SqlCommand command = new SqlCommand();

            try	
            {
                //   Build the SQL to select the values from the database
                strSQL = "SELECT fld_code, fld_id, fld_permissionname ";
                strSQL = strSQL + "FROM t_permission ";
                // Looks up by Id only. Code and PermissionName are then overwritten from the row.
                strSQL = strSQL + "WHERE fld_id = " + SafeInt(intId);

                command.Connection = oConn;
                command.CommandText = strSQL;
                 
                oTmpRs = command.ExecuteReader();


                // No match leaves Code and PermissionName as they were and raises no error.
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
        /// Saves an instance of the PermissionItem class to the database.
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
                strSQL = strSQL + "INSERT INTO t_permission ( fld_code,  fld_permissionname)" +
                    " VALUES (" + SafeString(strCode) + ", " + SafeString(strPermissionname) + "); ";
                strSQL = strSQL + "SELECT @@IDENTITY as fld_id;";

                command.Connection = oConn;
                command.CommandText = strSQL;

                reader = command.ExecuteReader();

                if ( reader.Read() )
                {
                    // The new identity replaces Id, so a later Save or Delete on this instance
                    // targets the inserted row.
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
        /// Updates an existing PermissionItem in the database.
        /// </summary>
        public virtual void Save()
        {
            string			strSQL;

            SqlCommand		command = new SqlCommand();



            try
            {
                //   Build the SQL.
                strSQL = "UPDATE t_permission SET ";
                strSQL = strSQL + "fld_code = " + SafeString(strCode) + ", ";
                strSQL = strSQL + "fld_permissionname = " + SafeString(strPermissionname) + " ";
                // Both columns are rewritten for the row with this Id, so set Code and
                // PermissionName in full before saving. A null or stale field is written as well.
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
                strSQL = "SELECT fld_code, fld_id, fld_permissionname ";
                strSQL = strSQL + "FROM t_permission ";
                // The filter comes from GetWhereSqlAllFields. Because that method is virtual, an
                // override in a subclass changes what List returns.
                strSQL = strSQL + "WHERE " + GetWhereSqlAllFields();

                // Create the SQLAdapter.
                myCommand = new SqlDataAdapter(strSQL, oConn);

                // Fill the DataSet.
                myCommand.Fill(objDataSet,"Dataset");

                // The rows are already in the DataSet, so disposing the adapter does not affect
                // the result.
                myCommand.Dispose();
                myCommand = null;
            }
            catch ( SqlException )
            {
                throw;
            }
      
            // Returns one table named Dataset with the columns fld_code, fld_id and
            // fld_permissionname.
            return objDataSet;
        }
        
        /// <summary>
        /// Removes an instance of the PermissionItem class from the database.
        /// </summary>
        public void Delete()
        {
            string			strSQL;

            SqlCommand		command = new SqlCommand();

            try
            {                 
                //   Build the SQL to delete the values from the database

                strSQL = "DELETE ";
                strSQL = strSQL + "FROM t_permission ";
                // Removes the row by Id only. The object's fields keep their values afterwards.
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
            // Returns the field directly, so a new instance returns null.
            return strPermissionname;
        }


        /// <summary>
        /// Builds a portion of SQL where clause based on all search fields.
        /// </summary>
        /// <returns>SQL string.</returns>
        public virtual string GetWhereSqlAllFields()
        {
            string strSQL;

            // Code is matched with AndNoWildCard and the name with AndBothWildCard. The leading
            // 1=1 lets every added condition begin with AND and keeps the clause valid when
            // nothing is set.
            strSQL = " 1=1 "
                + SqlStringSearch("t_permission.fld_code", strCode, SqlHelper.SearchType.AndNoWildCard) + " "
                +SqlStringSearch("t_permission.fld_permissionname", strPermissionname, SqlHelper.SearchType.AndBothWildCard) + "  ";

            // Integer fields
            if( intId != 0 )
                strSQL = strSQL + " AND t_permission.fld_id = " + SafeInt(intId);

            // Id enters the filter only when it is nonzero. For example, Id 3 limits the list to
            // row 3, while Id 0 leaves the id unfiltered.
            return strSQL;
        }
                
        private void GetAllProperties(SqlDataReader oTmpRs)
        {
            // Code is read as text using the invariant culture. fld_id is not copied because it
            // already equals Id.
            strCode = Convert.ToString( oTmpRs["fld_code"], CultureInfo.InvariantCulture );
            strPermissionname = Convert.ToString( oTmpRs["fld_permissionname"] );
        }
    }
}
