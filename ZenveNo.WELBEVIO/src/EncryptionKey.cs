/*
 * Reads and replaces a single key-and-vector pair stored as one text value in t_key, over a
 * SqlConnection the caller supplies. Both GetKey overloads go through LoadKey, which reads a row
 * and splits its text into the Key and InitialisationVector fields. Both SetKey overloads go
 * through WriteKey, which joins the two fields and stores them as one value. These fields are the
 * state the two paths share, so SetKey() writes whatever the properties or an earlier load left in
 * them. Nothing here opens the connection, so an open one must be assigned through Connection
 * before any call.
 */
using System;
using System.Globalization;
using System.Data.SqlClient;
using ZenveNo.Data;

namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Summary description for EncryptionKey.
    /// </summary>
    public class EncryptionKey : SqlHelper, IEncryptionKey
    {
        /// <summary>
        /// Starts as a new connection with no connection string. The Connection setter replaces it.
        /// WriteKey calls BeginTransaction on it, which needs the connection to be open.
        /// </summary>
        private SqlConnection oConn = new SqlConnection();
        private string			strKey;
        private string			strVector;


        #region Properties

        public object Connection 
        {
            // The value is cast, so passing anything other than a SqlConnection throws
            // InvalidCastException here.
            set{oConn=(SqlConnection)value;}
        }

        public string  Key
        {
            get{return strKey;}
            set{strKey=value;}
        }

        public string  InitialisationVector
        {
            get{return strVector;}
            set{strVector=value;}
        }

        #endregion

        /// <summary>
        /// Gets the current encryption key
        /// </summary>
        public virtual void GetKey()
        {
            // Fills Key and InitialisationVector in place, so callers read the properties
            // afterwards.
            LoadKey();
        }

        /// <summary>
        /// Gets the current encryption key
        /// </summary>
        public virtual void GetKey(out string key, out string vector)
        {
            // After LoadKey the out values copy the fields. If the table had no row, they are
            // whatever the fields already held, which is null on a new instance.
            LoadKey();
            key = strKey;
            vector = strVector;
        }

        /// <summary>
        /// Sets the encryption key in the database
        /// </summary>
        public virtual void SetKey()
        {
            // WriteKey returns false only when the identity select yields no row. A SQL failure
            // arrives as the SqlException rethrown by WriteKey instead of this exception.
            if (!WriteKey())
            {
                throw new ArgumentNullException("EncryptionKey.SetKey()", "Key could not be written.");
            }
        }

        /// <summary>
        /// Sets the encryption key in the database
        /// </summary>
        public virtual void SetKey(string key, string vector)
        {
            // The fields are overwritten before the write, so they keep the new values even if
            // WriteKey then throws.
            strKey = key;
            strVector = vector;
            if (!WriteKey())
            {
                throw new ArgumentNullException("EncryptionKey.SetKey()", "Key could not be written.");
            }
        }

        private void LoadKey()
        {
            string				strSQL;
            SqlDataReader		oTmpRs;

            SqlCommand command = new SqlCommand();

            try	
            {
                //   Build the SQL to select the values from the database
                strSQL = "SELECT TOP 1 fld_key ";
                // TOP 1 has no ORDER BY, so if several rows exist the one returned is not
                // determined. WriteKey clears the stored rows before each insert.
                strSQL = strSQL + "FROM t_key";

                command.Connection = oConn;
                command.CommandText = strSQL;
                 
                oTmpRs = command.ExecuteReader();


                // With no row, the fields keep their previous values and no error is raised.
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

        private bool WriteKey()
        {
            string			strSQL;

            SqlDataReader	reader;

            SqlCommand		command = new SqlCommand();

            // The delete and the insert are one transaction, so a failed insert keeps the old key.
            SqlTransaction	transaction = oConn.BeginTransaction();

            try
            {                
                // Removes the stored key rows before the new one is inserted. It runs under the
                // transaction attached to the command just below.
                strSQL = "DELETE FROM t_key WHERE fld_key <> '' ";

                command.Connection = oConn;
                // The same command object is reused for the insert, so it still carries this
                // transaction. A command run on a connection with a pending local transaction must
                // have its Transaction set, or ADO.NET throws.
                command.Transaction = transaction;
                command.CommandText = strSQL;

                command.ExecuteNonQuery();


                //   Build the SQL.
                strSQL = "SET NOCOUNT ON; ";
                strSQL = strSQL + "INSERT INTO t_key ( fld_key) VALUES (";
                // Key and vector are stored as one string, key first. GetAllProperties depends on
                // that order and on fixed lengths to split them again.
                strSQL = strSQL + SafeString(strKey+strVector);
                strSQL = strSQL + "); ";
                strSQL = strSQL + "SELECT @@IDENTITY as fld_key;";

                command.Connection = oConn;
                command.CommandText = strSQL;

                reader = command.ExecuteReader();

                // True when the identity select returns a row. The identity value itself is not
                // read.
                bool written = reader.Read();

                reader.Close();
                reader = null;
                // The commit comes after the reader is closed. On this path both the delete and
                // the insert become permanent together.
                transaction.Commit();
                command.Dispose();
                command = null;

                return written;
            }
            catch( SqlException )
            {
                // The exception is rethrown unchanged after the rollback, so SetKey sees the
                // SqlException rather than a false result.
                transaction.Rollback();
                throw;
            }
        }
        
        private void GetAllProperties(SqlDataReader oTmpRs)
        {
            string key;
            // The key is the first 44 characters and the vector the next 24. A stored value
            // shorter than 68 characters makes Substring throw ArgumentOutOfRangeException, and
            // any characters past 68 are dropped.
            key = Convert.ToString( oTmpRs["fld_key"], CultureInfo.InvariantCulture );
            strKey = key.Substring(0,44);
            strVector = key.Substring(44,24);
        }
    }
}
