/*
 * Maps one row of t_person onto typed properties and builds every SQL statement as text, using the
 * formatting helpers inherited from SqlHelper to quote and escape values. Load, Save and Delete
 * find the row by Id, and SaveNew sets Id from the generated identity. List instead turns every
 * property that has a value into a filter through GetWhereSqlAllFields. The link methods add,
 * remove and read rows in t_person_type and t_person_firm for the current Id, so Id must be set
 * first, either by Load or by SaveNew. All statements run on the one connection held in oConn.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using ZenveNo.Data;

namespace ZenveNo.WELBEVIO
{
	/// <summary>
	/// Class containing the Person object.
	/// </summary>
	public class Person : SqlHelper
	{
		#region Private members
		/// <summary>
		/// Starts as a SqlConnection with no connection string, so a caller must assign Connection
		/// before any query. Statements run through ExecuteReader or ExecuteNonQuery need the
		/// connection already open. The SqlDataAdapter calls in List and GetPersonTypeList open a
		/// closed connection themselves and close it again.
		/// </summary>
		SqlConnection oConn = new SqlConnection();
		string strAddress;
		string strAddress2;
		/// <summary>
		/// The date fields are kept as text. SafeDateTime parses them with Convert.ToDateTime under
		/// the invariant culture, so a value that does not parse makes SaveNew, Save and the date
		/// filters in GetWhereSqlAllFields throw FormatException.
		/// </summary>
		string strBirthdate;
		string strCellularnumber;
		string strCity;
		int intCountry_id;
		string strCounty;
		string strCreatedate;
		string strEmail;
		string strFaxnumber;
		string strFirstname;
		/// <summary>
		/// Zero means no id. GetWhereSqlAllFields then adds no id filter, and SaveNew replaces it
		/// with the identity of the inserted row.
		/// </summary>
		int intId;
		string strInitials;
		string strLastname;
		/// <summary>
		/// Nullable so that an unknown sex can be kept. Null is written as NULL by
		/// SafeBoolean(bool?) and adds no filter in GetWhereSqlAllFields.
		/// </summary>
		bool? blnMale;
		string strPersonnumber;
		string strRemarks;
		string strState;
		string strTelephone;
		/// <summary>
		/// Written only by Save, through SafeUID, which sends NULL unless the text has 36
		/// characters, or 38 characters wrapped in braces. SaveNew does not insert this column.
		/// </summary>
		string uidUniqueid;
		string strUpdatedate;
		string strZipcode;

		#endregion

        /// <summary>
        /// Connection.
        /// </summary>
        public SqlConnection Connection
        {
            // The data methods use this property, while List and GetPersonTypeList read the field
            // directly; both reach the same connection object.
            get	
            {	
                return this.oConn;
            }
            set	
            {	
                this.oConn = value;
            }
        }

        #region Properties
        /// <summary>
        /// Address (nvarchar(0)).
        /// </summary>
        public string Address
        {
            get { return strAddress; }
            set { strAddress = value; }
        }
        /// <summary>
        /// Address2 (nvarchar(0)).
        /// </summary>
        public string Address2
        {
            get { return strAddress2; }
            set { strAddress2 = value; }
        }
        /// <summary>
        /// Birthdate (datetime).
        /// </summary>
        public string BirthDate
        {
            get { return strBirthdate; }
            set { strBirthdate = value; }
        }
        /// <summary>
        /// Cellularnumber (nvarchar(0)).
        /// </summary>
        public string CellularNumber
        {
            get { return strCellularnumber; }
            set { strCellularnumber = value; }
        }
        /// <summary>
        /// City (nvarchar(0)).
        /// </summary>
        public string City
        {
            get { return strCity; }
            set { strCity = value; }
        }
        /// <summary>
        /// Country_Id (int).
        /// </summary>
        public int CountryId
        {
            get { return intCountry_id; }
            set { intCountry_id = value; }
        }
        /// <summary>
        /// County (nvarchar(0)).
        /// </summary>
        public string County
        {
            get { return strCounty; }
            set { strCounty = value; }
        }
        /// <summary>
        /// Createdate (datetime).
        /// </summary>
        public string CreateDate
        {
            get { return strCreatedate; }
            set { strCreatedate = value; }
        }
        /// <summary>
        /// Email (nvarchar(0)).
        /// </summary>
        public string Email
        {
            get { return strEmail; }
            set { strEmail = value; }
        }
        /// <summary>
        /// Faxnumber (nvarchar(0)).
        /// </summary>
        public string FaxNumber
        {
            get { return strFaxnumber; }
            set { strFaxnumber = value; }
        }
        /// <summary>
        /// Firstname (nvarchar(0)).
        /// </summary>
        public string FirstName
        {
            get { return strFirstname; }
            set { strFirstname = value; }
        }
        /// <summary>
        /// Id (int).
        /// </summary>
        public int Id
        {
            get { return intId; }
            set { intId = value; }
        }
        /// <summary>
        /// Initials (nvarchar(0)).
        /// </summary>
        public string Initials
        {
            get { return strInitials; }
            set { strInitials = value; }
        }
        /// <summary>
        /// Lastname (nvarchar(0)).
        /// </summary>
        public string LastName
        {
            get { return strLastname; }
            set { strLastname = value; }
        }
        /// <summary>
        /// Male (bit).
        /// </summary>
        public bool? Male
        {
            get { return blnMale; }
            set { blnMale = value; }
        }
        /// <summary>
        /// Personnumber (nvarchar(0)).
        /// </summary>
        public string PersonNumber
        {
            get { return strPersonnumber; }
            set { strPersonnumber = value; }
        }
        /// <summary>
        /// Remarks (nvarchar(0)).
        /// </summary>
        public string Remarks
        {
            get { return strRemarks; }
            set { strRemarks = value; }
        }
        /// <summary>
        /// State (nvarchar(0)).
        /// </summary>
        public string State
        {
            get { return strState; }
            set { strState = value; }
        }
        /// <summary>
        /// Telephone (nvarchar(0)).
        /// </summary>
        public string Telephone
        {
            get { return strTelephone; }
            set { strTelephone = value; }
        }
        /// <summary>
        /// Uniqueid (uniqueidentifier).
        /// </summary>
        public string UniqueId
        {
            get { return uidUniqueid; }
            set { uidUniqueid = value; }
        }
        /// <summary>
        /// Updatedate (datetime).
        /// </summary>
        public string UpdateDate
        {
            get { return strUpdatedate; }
            set { strUpdatedate = value; }
        }
        /// <summary>
        /// Zipcode (nvarchar(0)).
        /// </summary>
        public string ZipCode
        {
            get { return strZipcode; }
            set { strZipcode = value; }
        }

        #endregion
        #region Data methods

        /// <summary>
        /// Load an instance.
        /// </summary>
        public virtual void Load()
        {
            string strSql;
            SqlDataReader oTmpRs = null;
            SqlCommand cmd=new SqlCommand(); 
			
            try
            {
				#region Select
                // Filters on fld_id alone, so the other property values play no part in choosing
                // the row.
                strSql = "SELECT fld_address, fld_address2, fld_birthdate, fld_cellularnumber, fld_city, fld_country_id, fld_county, fld_createdate, fld_email, fld_faxnumber, fld_firstname, fld_id, fld_initials, fld_lastname, fld_male, fld_personnumber, fld_remarks, fld_state, fld_telephone, fld_uniqueid, fld_updatedate, fld_zipcode FROM t_person WHERE fld_id = " + SafeInt(intId);

				#endregion
                cmd.Connection=Connection;
                cmd.CommandText=strSql;
                oTmpRs = cmd.ExecuteReader();

                // When no row has this id, nothing is assigned and every property keeps the value
                // it had before the call.
                if ( oTmpRs.Read() )
                {
                    GetAllProperties( oTmpRs ); 
                }
                oTmpRs.Close();
                cmd.Dispose();
            }
            catch ( SqlException )
            {
                // Rethrows unchanged. Exceptions of other types also leave the method without
                // being caught here.
                throw;
            }
            finally
            {
                // A row that cannot be read leaves no open reader on the shared connection.
                if ( oTmpRs != null ) oTmpRs.Close();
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
                // fld_id is left out because the database generates it, and fld_uniqueid is also
                // not inserted. Each value below must stay in the same position as its column in
                // this list. SafeString writes both null and empty strings as NULL. The trailing
                // SELECT returns the new identity as the single row the reader sees.
                strSql =  "SET NOCOUNT ON; INSERT INTO t_person ( fld_address, fld_address2, fld_birthdate, fld_cellularnumber, fld_city, fld_country_id, fld_county, fld_createdate, fld_email, fld_faxnumber, fld_firstname,  fld_initials, fld_lastname, fld_male, fld_personnumber, fld_remarks, fld_state, fld_telephone, fld_updatedate, fld_zipcode) VALUES (" +
                      SafeString(strAddress) + ", " +
                      SafeString(strAddress2) + ", " +
                      SafeDateTime(strBirthdate) + ", " +
                      SafeString(strCellularnumber) + ", " +
                      SafeString(strCity) + ", " +
                      SafeInt(intCountry_id) + ", " +
                      SafeString(strCounty) + ", " +
                      SafeDateTime(strCreatedate) + ", " +
                      SafeString(strEmail) + ", " +
                      SafeString(strFaxnumber) + ", " +
                      SafeString(strFirstname) + ", " +
                      SafeString(strInitials) + ", " +
                      SafeString(strLastname) + ", " +
                      SafeBoolean(blnMale) + ", " +
                      SafeString(strPersonnumber) + ", " +
                      SafeString(strRemarks) + ", " +
                      SafeString(strState) + ", " +
                      SafeString(strTelephone) + ", " +
                      SafeDateTime(strUpdatedate) + ", " +
                      SafeString(strZipcode) + "); SELECT @@IDENTITY as fld_id;";

				#endregion

                cmd.Connection=Connection;
                cmd.CommandText=strSql;
                oTmpRs = cmd.ExecuteReader();

				if (oTmpRs.Read()) 
				{
					// @@IDENTITY comes back as a numeric value, so it is converted to int. If no
					// row is read, intId keeps its previous value.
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
                // Every column is overwritten from the current fields. A Person built with only Id
                // = 5 and FirstName set would write NULL to all the other text, date,
                // uniqueidentifier and bit columns and 0 to fld_country_id, so load the row before
                // changing a few properties.
                strSql =  "UPDATE t_person SET fld_address = " + SafeString(strAddress) +
                      ", fld_address2 = " + SafeString(strAddress2) +
                      ", fld_birthdate = " + SafeDateTime(strBirthdate) +
                      ", fld_cellularnumber = " + SafeString(strCellularnumber) +
                      ", fld_city = " + SafeString(strCity) +
                      ", fld_country_id = " + SafeInt(intCountry_id) +
                      ", fld_county = " + SafeString(strCounty) +
                      ", fld_createdate = " + SafeDateTime(strCreatedate) +
                      ", fld_email = " + SafeString(strEmail) +
                      ", fld_faxnumber = " + SafeString(strFaxnumber) +
                      ", fld_firstname = " + SafeString(strFirstname) +
                      ", fld_initials = " + SafeString(strInitials) +
                      ", fld_lastname = " + SafeString(strLastname) +
                      ", fld_male = " + SafeBoolean(blnMale) +
                      ", fld_personnumber = " + SafeString(strPersonnumber) +
                      ", fld_remarks = " + SafeString(strRemarks) +
                      ", fld_state = " + SafeString(strState) +
                      ", fld_telephone = " + SafeString(strTelephone) +
                      ", fld_uniqueid = " + SafeUID(uidUniqueid) +
                      ", fld_updatedate = " + SafeDateTime(strUpdatedate) +
                      ", fld_zipcode = " + SafeString(strZipcode) +
                      " WHERE fld_id = " + SafeInt(intId);

				#endregion
                cmd.Connection=Connection;
                cmd.CommandText=strSql;

                // The affected-row count is ignored. An id that matches no row changes nothing and
                // raises no error.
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
                // Every property with a value narrows the result; with nothing set, the condition
                // reduces to " 1=1 " and all rows are returned.
                strSql = "SELECT fld_address, fld_address2, fld_birthdate, fld_cellularnumber, fld_city, fld_country_id, fld_county, fld_createdate, fld_email, fld_faxnumber, fld_firstname, fld_id, fld_initials, fld_lastname, fld_male, fld_personnumber, fld_remarks, fld_state, fld_telephone, fld_uniqueid, fld_updatedate, fld_zipcode FROM t_person WHERE " + GetWhereSqlAllFields();				
                    
				#endregion

				da = new SqlDataAdapter( strSql , oConn );
				// Callers find the rows in the table named "Persons" inside the returned DataSet.
				da.Fill ( oTmpDs , "Persons" );

                da.Dispose();
            }
            catch (SqlException)
            {
                throw;
            }

            return oTmpDs;
        } // List...

        /// <summary>
        /// Delete person
        /// </summary>
        public virtual void Delete()
        {
            String strSql="";
            SqlCommand cmd=new SqlCommand(); 

            try
            {
                // Only the t_person row is deleted. Rows in t_person_type or t_person_firm that
                // refer to this person are not removed by this statement.
                strSql =  "DELETE FROM t_person WHERE fld_id = " + SafeInt(intId);
                cmd.Connection=Connection;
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
        /// Get an where string to be used for a search in the objects table.
        /// </summary>
        /// <returns>A string used to search for objects in the database.</returns>
        public virtual string GetWhereSqlAllFields()
        {
            String strSql;

            // " 1=1 " gives the following "AND (...)" fragments something to attach to when no
            // filter is present. SqlStringSearch splits a right-wildcard value into words, so "New
            // York" in City gives "AND (t_person.fld_city LIKE N'New%' AND t_person.fld_city LIKE
            // N'%York%' ) ". A value that is empty, only spaces or the word null (any case) adds
            // nothing.
            strSql = " 1=1 " +
              SqlStringSearch("t_person.fld_address", strAddress, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_address2", strAddress2, SearchType.AndRightWildCard) + " ";

            try
            {
                // SafeDateTime with escape false gives the 14 characters yyyyMMddHHmmss. Keeping
                // the first eight, yyyyMMdd, makes the prefix LIKE match any time on that day.
                if (!String.IsNullOrEmpty(strBirthdate))
                    strSql = strSql + SqlStringSearch("t_person.fld_birthdate", SafeDateTime(strBirthdate, false).Substring(0, 8), SearchType.AndRightWildCard) + " ";
            }
            catch (ArgumentOutOfRangeException)
            {
                // If the substring cannot be taken, the whole formatted value is used as the
                // prefix instead.
                strSql = strSql + SqlStringSearch("t_person.fld_birthdate", SafeDateTime(strBirthdate, false), SearchType.AndRightWildCard) + " ";
            }

            // For an unset create or update date, SafeDateTime returns the text "null", which
            // SqlStringSearch skips, so no clause is added. A set date is matched on its full
            // yyyyMMddHHmmss text. Remarks uses both wildcards, so every word may appear anywhere
            // in the field.
            strSql = strSql + 
              SqlStringSearch("t_person.fld_cellularnumber", strCellularnumber, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_city", strCity, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_county", strCounty, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_createdate", SafeDateTime(strCreatedate, false), SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_email", strEmail, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_faxnumber", strFaxnumber, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_firstname", strFirstname, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_initials", strInitials, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_lastname", strLastname, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_personnumber", strPersonnumber, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_remarks", strRemarks, SearchType.AndBothWildCard) + " " +
              SqlStringSearch("t_person.fld_state", strState, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_telephone", strTelephone, SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_updatedate", SafeDateTime(strUpdatedate, false), SearchType.AndRightWildCard) + " " +
              SqlStringSearch("t_person.fld_zipcode", strZipcode, SearchType.AndRightWildCard) + "  ";

            // Zero is taken as "no country", so a search cannot ask for rows whose country id is
            // 0.
            if ( intCountry_id != 0 ) strSql = strSql + " AND t_person.fld_country_id = " + SafeInt(intCountry_id);
            if ( intId != 0 ) strSql = strSql + " AND t_person.fld_id = " + SafeInt(intId);
            // Only a Male value that is set filters; null leaves both sexes and NULL rows in the
            // result.
            if ( blnMale != null && blnMale.HasValue) strSql = strSql + " AND t_person.fld_male = " + SafeBoolean(blnMale);

            return strSql;
        }

        /// <summary>
        /// Add a person type to a person.
        /// </summary>
        /// <param name="typeId">the type id.</param>
        public void AddPersonType( int typeId)
        {
            String strSql="";
            SqlCommand cmd=new SqlCommand(); 

            try
            {
                // Links the current intId, so call this after Load or SaveNew has set the id; with
                // intId still 0 the row is inserted with person id 0.
                strSql =  "INSERT INTO t_person_type( fld_person_id, fld_person_type_id ) VALUES (" + SafeInt(intId) + ", " + SafeInt(typeId) + ");";
                cmd.Connection=Connection;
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
        /// Remove a person type from a person.
        /// </summary>
        /// <param name="typeId">the person type id to remove.</param>
        public void RemovePersonType( int typeId )
        {
            String strSql="";
            SqlCommand cmd=new SqlCommand(); 

            try
            {
                // Deletes every link row with this person and type pair. A pair that does not
                // exist changes nothing.
                strSql = "DELETE FROM t_person_type WHERE fld_person_id = " + SafeInt(intId) + " AND fld_person_type_id = " + SafeInt(typeId);
                cmd.Connection=Connection;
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
        /// Get a list of the person types from the current person.
        /// </summary>
        /// <returns>A dataset containing the list.</returns>
        public DataSet GetPersonTypeList()
        {
            String strSql="";
            SqlDataAdapter da;
            DataSet oTmpDs = new DataSet();

            try
            {
				#region Select SQL text
                // The inner joins drop link rows whose type has no row in t_person_types, so a
                // person with no types gives an empty table. The rows are stored in a table named
                // "PersonTypes".
                strSql = "SELECT t_person.fld_id, t_person_types.fld_id AS fld_person_type_id, t_person_types.fld_persontype FROM t_person INNER JOIN t_person_type ON t_person.fld_id = t_person_type.fld_person_id INNER JOIN t_person_types ON t_person_type.fld_person_type_id = t_person_types.fld_id WHERE t_person.fld_id = " + SafeInt(intId);				
                    
				#endregion

				da = new SqlDataAdapter( strSql , oConn );
				da.Fill ( oTmpDs , "PersonTypes" );

                da.Dispose();
            }
            catch (SqlException)
            {
                throw;
            }

            return oTmpDs;
        } // GetPersonTypeList...


        /// <summary>
        /// Set a firm to a person.
        /// </summary>
        /// <param name="firmId">The firm to set.</param>
        public void AddFirm( int firmId )
        {
            String strSql="";
            SqlCommand cmd=new SqlCommand(); 

            try
            {
                // Uses the current intId as in AddPersonType. This call does not check for a firm
                // link that already exists.
                strSql =  "INSERT INTO t_person_firm( fld_person_id, fld_firm_id ) VALUES (" + SafeInt(intId) + ", " + SafeInt(firmId) + ");";
                cmd.Connection=Connection;
                cmd.CommandText=strSql;
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (SqlException)
            {
                throw;
            }
        } // AddFirm...

        /// <summary>
        /// Remove a firm from a person.
        /// </summary>
        /// <param name="firmId">The firm id to remove.</param>
        public void RemoveFirm ( int firmId )
        {
            String strSql="";
            SqlCommand cmd=new SqlCommand(); 

            try
            {
                // Removes every link between this person and the given firm.
                strSql = "DELETE FROM t_person_firm WHERE fld_person_id = " + SafeInt(intId) + " AND fld_firm_id = " + SafeInt(firmId);
                cmd.Connection=Connection;
                cmd.CommandText=strSql;
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (SqlException)
            {
                throw;
            }
        } // RemoveFirm...

        /// <summary>
        /// Get a firm for a person.
        /// </summary>
        /// <returns>Firm Id as an id.</returns>
        public int GetFirm()
        {
            String strSql="";
            SqlDataReader oTmpRs;
            SqlCommand cmd=new SqlCommand(); 
            int intTmp=0;
            try
            {
                // The inner join to t_firm counts only links whose firm row exists. With several
                // links, TOP 1 without ORDER BY does not fix which firm comes back.
                strSql = "SELECT top 1 t_person.fld_id, t_person_firm.fld_firm_id, t_firm.fld_name FROM t_person INNER JOIN t_person_firm ON t_person.fld_id = t_person_firm.fld_person_id INNER JOIN t_firm ON t_person_firm.fld_firm_id = t_firm.fld_id WHERE t_person.fld_id = " + SafeInt(intId);
                cmd.Connection=Connection;
                cmd.CommandText=strSql;
                oTmpRs = cmd.ExecuteReader();
                
                if ( oTmpRs.Read() ) // kollar om personen innehåller den relationen..
                {
                    intTmp = Convert.ToInt32(oTmpRs["fld_firm_id"]);
                }
                oTmpRs.Close();
                cmd.Dispose();
                // Returns 0 when the person has no linked firm.
                return intTmp;
            }
            catch (SqlException)
            {
                throw;
            }
        }


        #endregion
        #region private methods

        /// <summary>
        /// Internal function to be called when creating an instance.
        /// </summary>
        /// <param name="oTmpRs">The resultset holding all fields for the class.</param>
        private void GetAllProperties( SqlDataReader oTmpRs )
        {
            // Convert.ToString turns DBNull into an empty string. Save and SaveNew write that
            // empty string back as NULL through SafeString, so NULL columns remain NULL.
            strAddress = Convert.ToString( oTmpRs[ "fld_address" ]);
            strAddress2 = Convert.ToString( oTmpRs[ "fld_address2" ]);
            // ToDateTime parses yyyyMMddHHmmss text and returns the result in invariant form. That
            // form is parsed again by Convert.ToDateTime with the invariant culture inside
            // SafeDateTime when the person is saved.
            strBirthdate = ToDateTime( Convert.ToString( oTmpRs[ "fld_birthdate" ], CultureInfo.InvariantCulture));
            strCellularnumber = Convert.ToString( oTmpRs[ "fld_cellularnumber" ]);
            strCity = Convert.ToString( oTmpRs[ "fld_city" ]);
            // Read with the invariant culture to match the other numeric and date conversions in
            // this method.
            intCountry_id = Convert.ToInt32( oTmpRs[ "fld_country_id" ], CultureInfo.InvariantCulture);
            strCounty = Convert.ToString( oTmpRs[ "fld_county" ]);
            strCreatedate = ToDateTime( Convert.ToString( oTmpRs[ "fld_createdate" ], CultureInfo.InvariantCulture));
            strEmail = Convert.ToString( oTmpRs[ "fld_email" ]);
            strFaxnumber = Convert.ToString( oTmpRs[ "fld_faxnumber" ]);
            strFirstname = Convert.ToString( oTmpRs[ "fld_firstname" ]);
            strInitials = Convert.ToString( oTmpRs[ "fld_initials" ]);
            strLastname = Convert.ToString( oTmpRs[ "fld_lastname" ]);

            // The unboxing cast below would throw on DBNull, so a NULL column is mapped to a null
            // Male instead.
            if (oTmpRs["fld_male"] != DBNull.Value)
            {
                blnMale = (System.Boolean)oTmpRs["fld_male"];
            }
            else
            {
                blnMale = null;
            }

            strPersonnumber = Convert.ToString( oTmpRs[ "fld_personnumber" ]);
            strRemarks = Convert.ToString( oTmpRs[ "fld_remarks" ]);
            strState = Convert.ToString( oTmpRs[ "fld_state" ]);
            strTelephone = Convert.ToString( oTmpRs[ "fld_telephone" ]);
            // A uniqueidentifier column arrives as a Guid, whose default text is 36 characters
            // long, the length SafeUID accepts when Save writes it back.
            uidUniqueid = Convert.ToString( oTmpRs[ "fld_uniqueid" ], CultureInfo.InvariantCulture);
            strUpdatedate = ToDateTime( Convert.ToString( oTmpRs[ "fld_updatedate" ], CultureInfo.InvariantCulture));
            strZipcode = Convert.ToString( oTmpRs[ "fld_zipcode" ]);
        } // GetAllProperties...
        
        /// <summary>
        /// Convert a date of the format "YYYYMMDDHHMMSS" to a DateTime object.
        /// </summary>
        /// <param name="date">The date to convert.</param>
        /// <returns>A DateTime object.</returns>
        protected DateTime ConvertDateTime( string date )
        {
            // DateTime.Today is the fallback: any failure below, such as null input, a string
            // shorter than 14 characters, non-digits or an impossible date, returns it instead of
            // throwing.
            DateTime dtTmp = DateTime.Today;
            System.Globalization.Calendar calenTmp = CultureInfo.InvariantCulture.Calendar;

            try
            {
                // Fixed positions in yyyyMMddHHmmss: year at 0–3, month at 4–5, day at 6–7, hour
                // at 8–9, minute at 10–11 and second at 12–13. Characters after the fourteenth are
                // ignored.
                int year = Convert.ToInt32( date.Substring(0,4), CultureInfo.InvariantCulture);
                int month = Convert.ToInt32( date.Substring(4,2), CultureInfo.InvariantCulture);
                int day = Convert.ToInt32( date.Substring(6,2), CultureInfo.InvariantCulture);
                int hour = Convert.ToInt32( date.Substring(8,2), CultureInfo.InvariantCulture);
                int minute = Convert.ToInt32( date.Substring(10,2), CultureInfo.InvariantCulture);
                int second = Convert.ToInt32( date.Substring(12,2), CultureInfo.InvariantCulture);

                // The invariant culture uses the Gregorian calendar, and Eras[0] is its current
                // era.
                int intEra = calenTmp.Eras[0];
                dtTmp = calenTmp.ToDateTime(year, month, day, hour, minute, second, 0, intEra);

                return dtTmp;
            }
            catch
            {
                return dtTmp;
            }
        }

        #endregion

    }
}
