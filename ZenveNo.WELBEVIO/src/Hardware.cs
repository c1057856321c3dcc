using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace ZenveNo.WELBEVIO
{
	/// <summary>
	/// Class containing the hardware object.
	/// </summary>
	public class Hardware : 
        ZenveNo.Data.SqlHelper, 
        IHardware
	{
		#region Private members
		SqlConnection oConn = new SqlConnection();
		int intId;
        string strInstrumentname;
        bool blnVisible;

		#endregion

        /// <summary>
        /// Connection.
        /// </summary>
        public SqlConnection Connection
        {
            set { oConn = value; }
        }

        /// <summary>
        /// Id (int).
        /// </summary>
        public int Id
        {
            get { return intId; }
            set { intId = value; }
        }

        #region Properties

        /// <summary>
        /// InstrumentName (nvarchar(50)).
        /// </summary>
        public string InstrumentName
        {
            get { return strInstrumentname; }
            set { strInstrumentname = value; }
        }
        /// <summary>
        /// Visible (bit).
        /// </summary>
        public bool IsVisible
        {
            get { return blnVisible; }
            set { blnVisible = value; }
        }


        #endregion
        #region Data methods

        /// <summary>
        /// Load an instance.
        /// </summary>
        public virtual void Load()
        {
            string strSql;
            SqlDataReader oTmpRs;
            SqlCommand cmd=new SqlCommand(); 
			
            try
            {
				#region Select
                strSql =	"SELECT fld_id, fld_instrumentname, fld_visible FROM t_hardware WHERE " + GetWhereSqlAllFields();

				#endregion
                // The connection must be assigned and opened by the caller before any data method;
                // the default one has no connection string.
                cmd.Connection=this.oConn;
                cmd.CommandText=strSql;
                oTmpRs = cmd.ExecuteReader();

                // Only the first matching row is read; with no Id set, several rows may match the
                // name filter.
                if ( oTmpRs.Read() )
                {
                    GetAllProperties( oTmpRs ); 
                }
                else
                {
                    // Only the Id is reset when no row matches; InstrumentName and IsVisible keep
                    // the values used as the filter. Callers test Id == 0 to detect "not found".
                    intId = 0;
                }
                oTmpRs.Close();
                cmd.Dispose();
            }
            catch ( SqlException )
            {
                throw;
            }
		}

		/// <summary>
		/// Saves a new instance. The new row is selected and the instance is updated with the new Id.
		/// </summary>
		public virtual void SaveNew()
		{
			string strSql; // Strings for query.
            SqlDataReader oTmpRs;
            SqlCommand cmd=new SqlCommand(); 
			
			try
			{
				#region Insert SQL text
                // NOCOUNT keeps the insert's row count out of the reply, so the reader's first row
                // is the new identity value.
                strSql =  "SET NOCOUNT ON; INSERT INTO t_hardware ( fld_instrumentname, fld_visible) VALUES (" +
                      SafeString(strInstrumentname) + ", " +
                      SafeBoolean(blnVisible) + "); SELECT @@IDENTITY as fld_id;";

				#endregion

                cmd.Connection=this.oConn;
                cmd.CommandText=strSql;
                oTmpRs = cmd.ExecuteReader();

				if (oTmpRs.Read()) 
				{
					// If no row comes back, intId keeps its previous value.
					intId = Convert.ToInt32(oTmpRs[0]);
				}

				oTmpRs.Close();
                cmd.Dispose();
			}
			catch (SqlException)
			{
				throw;
			}
		} // SaveNew...

		/// <summary>
		/// Update an instance.
		/// </summary>
		public virtual void Save()
		{
			String strSql; // String for DB query.
            
            SqlCommand cmd=new SqlCommand(); 
			
			try
			{
				#region Update SQL text
                // The row is matched by intId alone; with Id 0 only a row whose fld_id is 0 is
                // changed.
                strSql =  "UPDATE t_hardware SET fld_instrumentname = " + SafeString(strInstrumentname) +
                      ", fld_visible = " + SafeBoolean(blnVisible) +
                      " WHERE fld_id = " + SafeInt(intId);

				#endregion
                cmd.Connection=this.oConn;
                cmd.CommandText=strSql;

                cmd.ExecuteNonQuery();
                cmd.Dispose();
			}
			catch (SqlException)
			{
				throw;
			}
		}

        /// <summary>
        /// Get a list of the objects.
        /// </summary>
        /// <returns>A dataset containing the list.</returns>
        public virtual DataSet List()
        {
            String strSql="";
            SqlDataAdapter da;
            DataSet oTmpDs = new DataSet();

            try
            {
				#region Select SQL text
                strSql = "SELECT fld_id, fld_instrumentname, fld_visible FROM t_hardware WHERE " + GetWhereSqlAllFields();				
                    
				#endregion

				da = new SqlDataAdapter( strSql , oConn );
				// The result table is named "Dataset"; callers read it by that name or as the
				// first table.
				da.Fill ( oTmpDs , "Dataset" );

                da.Dispose();
            }
            catch (SqlException)
            {
                throw;
            }

            return oTmpDs;
        } // List...

        /// <summary>
        /// Delete the hardware.
        /// </summary>
        public void Delete()
        {
            String strSql="";
            
            SqlCommand cmd=new SqlCommand(); 

            try
            {
                // Deletes by intId only; the other properties play no part.
                strSql =  "DELETE FROM t_hardware WHERE fld_id = " + SafeInt(intId );
                cmd.Connection=this.oConn;
                cmd.CommandText=strSql;

                cmd.ExecuteNonQuery();
                cmd.Dispose();
				
            }
            catch (SqlException)
            {
                throw;
            }
        }


        #endregion
        #region Other methods

        /// <summary>
        /// Returns the instrument name.
        /// </summary>
        public override string ToString()
        {
            // Returns null when no name has been set or loaded.
            return strInstrumentname;
        }
        /// <summary>
        /// Get an where string to be used for a search in the objects table.
        /// </summary>
        /// <returns>A string used to search for objects in the database.</returns>
        public virtual string GetWhereSqlAllFields()
        {
            String strSql;

            // Every filter starts from the current property values. The leading "1=1" lets each
            // later clause begin with AND. IsVisible false adds no clause, so it matches visible
            // and hidden rows alike. Id 0 adds no id clause either.
            strSql = " 1=1 " +
              SqlStringSearch("t_hardware.fld_instrumentname", strInstrumentname, SearchType.AndNoWildCard) + "  ";

            if ( blnVisible ) strSql = strSql + " AND t_hardware.fld_visible = " + SafeBoolean( blnVisible);
            if ( intId != 0 ) strSql = strSql + " AND t_hardware.fld_id = " + SafeInt(intId);


            return strSql;
        }


        #endregion
        #region private methods

        /// <summary>
        /// Internal function to be called when creating an instance.
        /// </summary>
        /// <param name="oTmpRs">The resultset holding all fields for the class.</param>
        private void GetAllProperties( SqlDataReader oTmpRs )
        {
            // A database NULL name becomes an empty string, but a NULL in fld_visible or fld_id
            // throws on conversion.
            strInstrumentname = Convert.ToString( oTmpRs[ "fld_instrumentname" ]);
            blnVisible = Convert.ToBoolean( oTmpRs[ "fld_visible" ], CultureInfo.InvariantCulture);
            intId = Convert.ToInt32( oTmpRs[ "fld_id" ]);
        } // GetAllProperties...
        

        #endregion

    }
}
