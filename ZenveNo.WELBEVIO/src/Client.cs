/*
 * Keeps a test client as a person record plus one row in t_person_client linked by the person id,
 * and links clients to session groups and examiners through t_person_session_examiner. Load,
 * SaveNew, Save and Delete each call the Person base version first and then work on
 * t_person_client with the inherited Id and Connection. Connection must be set before any call
 * that touches the database. The client properties are also search filters: List builds its WHERE
 * from GetWhereSqlAllFields, so the values set before List decide which rows come back. The
 * session methods read and count a client's session groups and sessions by Id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Schema;
using System.Globalization;
using System.Text;
using ZenveNo.Data;

namespace ZenveNo.WELBEVIO
{
//===============================================================================
	/// <summary>
	///  The testmodel of a computerized test on the MIND platform requires test
	///  results to be connected to an existing client. A client can have multiple
	///  test models registered and be assessed as often as necessary.
	///  
	///  The client table scheme is expanded with the t_person_client table
	///  containing id's, settings and comments for test clients.
	/// </summary>
	public class Client : Person, IClient
	{
		/// <summary>
		/// Written to and read from fld_default_examiner_id; when non-zero it also narrows List to
		/// clients with this default examiner.
		/// </summary>
		private int intDefault_examiner_id;
		/// <summary>
		/// Only filled from fld_person_id by GetAllProperties and used as a List filter when
		/// non-zero; SaveNew, Save and Delete key on the inherited Id instead.
		/// </summary>
		private int intPerson_id;
		private string strXmlInfo;
        /// <summary>
        /// Read only by GetWhereSqlAllFields, where true keeps only clients with a schedule
        /// starting today.
        /// </summary>
        private bool withSchedule;
        /// <summary>
        /// Caps List through TOP when greater than zero; zero or a negative value returns every
        /// matching row.
        /// </summary>
        private int intMaxRecords;

        /// <summary>
        /// Stored in fld_category_1 and fld_category_2 and also used as List filters through
        /// SqlStringSearch.
        /// </summary>
        private string strCategory1;
        private string strCategory2 ;

//===============================================================================
		/// <summary>
		/// Set database connection on 
		/// </summary>
		public new object Connection
		{
            // Setter only; the value is cast to SqlConnection, so passing any other connection
            // type throws InvalidCastException before the base is set.
            set
            {
                base.Connection = (SqlConnection)value;
            }
		}

		public int DefaultExaminerId
		{
			get
			{
				return intDefault_examiner_id ;
			}
			set
			{
				intDefault_examiner_id = value ;
			}
		}
	
		public int PersonId
		{
			get
			{
				return intPerson_id ;
			}
			set
			{
				intPerson_id = value ;
			}
		}

		public string XmlInfo
		{
			get
			{
				return strXmlInfo ;
			}
			set
			{
				strXmlInfo = value ;
			}
		}

        public bool WithSchedule
        {
            get
            {
                return withSchedule;
            }
            set
            {
                withSchedule = value;
            }
        }

        public int MaxRecords
        {
            get
            {
                return intMaxRecords;
            }
            set
            {
                intMaxRecords = value;
            }
        }

        public string Category1
        {
            get
            {
                return strCategory1;
            }
            set
            {
                strCategory1 = value;
            }
        }

        public string Category2
        {
            get
            {
                return strCategory2;
            }
            set
            {
                strCategory2 = value;
            }
        }

#region "Methods"
//===============================================================================
		/// <summary>
		/// Load Client based on existing ID (if ID == 0 then no ID was set and a new
		/// Client cannot be loaded)
		/// </summary>

		public override void Load()
		{
            string sSQL ;
            SqlDataReader oTmpRs;
            SqlCommand oCmd = new SqlCommand();

			try
			{
				// The person part is loaded first, so Id and the base fields are filled before the
				// client row is read.
				base.Load() ;

                // Selects by the inherited Id, so Id must already be set; the column names must
                // match those read in GetAllProperties.
                sSQL = "SELECT fld_default_examiner_id, fld_person_id, fld_xml_info, fld_category_1, fld_category_2 " +
							"FROM t_person_client " +
							"WHERE fld_person_id = " + SafeInt( Id ) ;
                
                oCmd.Connection = base.Connection ;
            	oCmd.CommandText = sSQL;
                oTmpRs = oCmd.ExecuteReader();

                // At most one row is read; if no client row exists for Id, the client fields keep
                // whatever values they had before the call.
                if (oTmpRs.Read())
                    GetAllProperties(oTmpRs);

                oTmpRs.Close();
				oCmd.Dispose() ;
			}
			catch (SqlException)
			{
				throw;
			}
		}

//===============================================================================
		/// <summary>
		/// Save new Client in database (ID is ensured to be unique at time of save,
		/// after save call 'get_last_id()' to retrieve ID of saved record)
		/// </summary>

		public override void SaveNew ()
		{
            string sSQL ;
            SqlDataReader oTmpRs;
            SqlCommand oCmd = new SqlCommand();

			try
			{
				// fld_id must be unique in database!
				base.SaveNew() ;

				// SET NOCOUNT ON keeps the row-count message out of the result; the command runs
				// through ExecuteReader and the reader is closed at once because nothing is read
				// back.
				sSQL = "SET NOCOUNT ON; " +
					   "INSERT INTO t_person_client ( " +
							"fld_default_examiner_id, fld_person_id, fld_xml_info, fld_category_1, fld_category_2) " +
					   "VALUES (" +
						SafeInt(intDefault_examiner_id) + ", " +
						SafeInt(Id) + ", " +
						SafeString( strXmlInfo ) + ", " + 
                        SafeString( strCategory1) + ", " +
                        SafeString( strCategory2) + 
					   ");" ;
                
                oCmd.Connection = base.Connection ;
                oCmd.CommandText = sSQL ;
                oTmpRs = oCmd.ExecuteReader() ;
                oTmpRs.Close();
				oCmd.Dispose() ;

				// Also add data including PersonType to table t_person_persontype
				AddPersonType(1) ;		// 1 = Client
			}
			catch (SqlException)
			{
				throw;
			}
		}

//===============================================================================
		/// <summary>
		/// Save Client in database
		/// </summary>
		public override void Save()
		{
            string sSQL;
            SqlCommand oCmd = new SqlCommand();

			try
			{
				// fld_id must be unique in database!
				base.Save() ;

				// fld_person_id is not changed; if no client row exists for Id, the UPDATE matches
				// zero rows and raises no error.
				sSQL = "UPDATE t_person_client SET " +
					"fld_default_examiner_id = " + SafeInt(intDefault_examiner_id) + ", " +
					"fld_xml_info = " + SafeString(strXmlInfo) + ", " +
                    "fld_category_1 = " + SafeString(strCategory1) + ", " +
                    "fld_category_2 = " + SafeString(strCategory2) +
					" WHERE fld_person_id = " + SafeInt( Id ) ;

                oCmd.Connection = base.Connection;
                oCmd.CommandText = sSQL;
                oCmd.ExecuteNonQuery();
				oCmd.Dispose() ;
			}
			catch (SqlException)
			{
				throw;
			}
		}

//===============================================================================
		/// <summary>
		/// Return all Clients
		/// </summary>
		public override DataSet List ()
		{
            SqlDataAdapter oTmpDa;
            StringBuilder sb = new StringBuilder();
			DataSet	oTmpDs = new DataSet();
            // With MaxRecords 50 the query starts "SELECT TOP 50 t_person.fld_id"; with 0 the
            // placeholder becomes empty and all matching rows are returned.
            string strTop = string.Empty;
            if (MaxRecords > 0)
                strTop = "TOP " + MaxRecords.ToString() ;

			try
			{
			sb.AppendFormat("SELECT {0} t_person.fld_id, t_person_client.fld_person_id, t_person_client.fld_default_examiner_id,",strTop);
			sb.Append("t_person_client.fld_xml_info, t_person.fld_uniqueid, t_person.fld_createdate, ");
			sb.Append("t_person.fld_updatedate, t_person.fld_birthdate, t_person.fld_male, ");
			sb.Append("t_person.fld_personnumber, t_person.fld_firstname, t_person.fld_lastname, ");
			sb.Append("t_person.fld_initials, t_person.fld_address, t_person.fld_address2, ");
			sb.Append("t_person.fld_zipcode, t_person.fld_city, t_person.fld_state, t_person.fld_county, ");
			sb.Append("t_person.fld_country_id, t_person.fld_telephone, t_person.fld_faxnumber, ");
			// t.fld_schedule_id comes from the derived table t joined below and is NULL for
			// clients with no schedule starting today.
			sb.Append("t_person.fld_cellularnumber, t_person.fld_email, t_person.fld_remarks, t.fld_schedule_id, ");
            sb.Append("t_person_client.fld_category_1, t_person_client.fld_category_2 ");

			// The inner join drops person rows with no t_person_client row, so only clients are
			// listed.
			sb.Append("FROM  t_person_client INNER JOIN ");
			sb.Append("t_person ON t_person_client.fld_person_id = t_person.fld_id ");
			sb.Append("LEFT OUTER JOIN ");
			// The derived table t holds schedules whose first eight characters of fld_startdate
			// equal today as year, two-digit month and two-digit day; month 3 becomes '03' through
			// RIGHT('0' + '3', 2). A client with two such schedules appears twice in the result.
			sb.Append("(SELECT     fld_id AS fld_schedule_id, fld_person_id ");
			sb.Append("FROM t_schedule ");
			sb.Append("WHERE LEFT(fld_startdate, 8) = CONVERT(varchar(4), YEAR(GETDATE())) + RIGHT('0' + CONVERT(varchar(2), MONTH(GETDATE())), 2) ");
			sb.Append("+ RIGHT(N'0' + CONVERT(varchar(2), DAY(GETDATE())), 2)) t ON t_person.fld_id = t.fld_person_id ");
			// Calls the Client version, which adds the client filters to the base conditions; its
			// fld_schedule_id test only makes sense inside this query, where t supplies that
			// column.
			sb.Append("WHERE " + GetWhereSqlAllFields());

				oTmpDa = new SqlDataAdapter( sb.ToString(), base.Connection);
				// The rows land in a table named "Clients" inside the returned DataSet.
				oTmpDa.Fill(oTmpDs, "Clients");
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
		/// Delete current Client from database
		/// </summary>

		public override void Delete ()
		{
            string sSQL ;
            SqlCommand oCmd = new SqlCommand();

			try
			{
				// fld_id must be unique in database!
				base.Delete() ;

				sSQL = "DELETE FROM t_person_client " +
					"WHERE fld_person_id = " + SafeInt( Id ) ;

                oCmd.Connection = base.Connection;
                oCmd.CommandText = sSQL;
                oCmd.ExecuteNonQuery();
				oCmd.Dispose() ;
			}
			catch (SqlException)
			{
				throw;
			}
		}

//===============================================================================
		/// <summary>
		/// ToString()
		/// </summary>

		public override string ToString ()
		{
            // A null name contributes an empty string in the concatenation, so a missing last name
            // leaves a trailing space.
            return FirstName + " " + LastName	;
		}

//===============================================================================
		/// <summary>
		/// Add Client in to t_person_session_examiner
		/// </summary>

		public void AddSessionGroup(int sessionGroupId, int examinerId)
		{
			string	sSQL ;
            SqlCommand oCmd = new SqlCommand();

			try
			{
				// Adds one link row per call with no existence check, so whether a repeated link
				// is rejected depends on the table's own constraints.
				sSQL = "INSERT INTO t_person_session_examiner( " +
                        "fld_person_id, fld_session_group_id, fld_examiner_id ) " +
                        "VALUES (" +
						SafeInt(Id) + ", " +
                        SafeInt (sessionGroupId) + ", " +
                        SafeInt( examinerId) + 
						");" ;

                oCmd.Connection = base.Connection;
                oCmd.CommandText = sSQL;
                oCmd.ExecuteNonQuery();
				oCmd.Dispose() ;
			}
			catch (SqlException)
			{
				throw;
			}
		}
//===============================================================================
		/// <summary>
		/// Remove Client from t_person_session_examiner
		/// </summary>
		public void RemoveSessionGroup(int sessionGroupId, int examinerId)
		{
			string	sSQL ;
            SqlCommand oCmd = new SqlCommand();

			try
			{
				sSQL = "DELETE FROM t_person_session_examiner WHERE " +
					"fld_person_id = " + SafeInt( Id ) +
					" AND fld_session_group_id = " + SafeInt( sessionGroupId );
                // An examinerId of 0 removes the client's links to this group for every examiner
                // at once.
                if (examinerId != 0)
                    sSQL += " AND fld_examiner_id = " + SafeInt(examinerId);

                oCmd.Connection = base.Connection;
                oCmd.CommandText = sSQL;
                oCmd.ExecuteNonQuery();
				oCmd.Dispose() ;
			}
			catch (SqlException)
			{
				throw;
			}
		}
        
//===============================================================================
		/// <summary>
		/// Get Sessions
		/// </summary>

		public DataSet GetSessionGroupList(int examinerId)
		{
			string	sSQL ;
			DataSet	oTmpDs = new DataSet();
            SqlDataAdapter oCmd;

			try
			{
				sSQL = "SELECT t_person.fld_id, t_person_session_examiner.fld_session_group_id, t_session_group.fld_createdate " +
					"FROM t_person " +
                    "INNER JOIN t_person_session_examiner ON t_person.fld_id = t_person_session_examiner.fld_person_id " +
                    "INNER JOIN t_session_group ON t_person_session_examiner.fld_session_group_id = t_session_group.fld_id " +
					"WHERE t_person.fld_id = " + SafeInt(Id) ;
                // With examinerId 0 groups for all examiners are listed; a group linked through
                // two examiners then appears twice.
                if (examinerId != 0)
                    sSQL += " AND t_person_session_examiner.fld_examiner_id = " + SafeInt(examinerId);
                // Newest session group first; the rows go into a table named "SessionGroups".
                sSQL += " ORDER BY t_session_group.fld_createdate DESC ";
				oCmd = new SqlDataAdapter( sSQL, base.Connection ) ;
				oCmd.Fill(oTmpDs, "SessionGroups");
				oCmd.Dispose() ;
			}
			catch (SqlException)
			{
				throw;
			}
			return (oTmpDs) ;				
		}

        public DataSet GetSessionList()
        {
            string sSQL;
            DataSet oTmpDs = new DataSet();
            SqlDataAdapter oCmd;

            try
            {
                // Returns one row per session in each of the client's groups; the inner joins drop
                // sessions with no hardware group and persons with no t_person_client row, and a
                // group linked through two examiners repeats its sessions.
                sSQL = "SELECT t_session.fld_id, t_person_session_examiner.fld_session_group_id, t_session.fld_sessionname, " +
                    "t_hardware_group.fld_groupname, t_session.fld_createdate " +
                    "FROM  t_person " +
                    "INNER JOIN t_person_client ON t_person.fld_id = t_person_client.fld_person_id " +
                    "INNER JOIN t_person_session_examiner ON t_person.fld_id = t_person_session_examiner.fld_person_id " +
                    "INNER JOIN t_session_group ON t_person_session_examiner.fld_session_group_id = t_session_group.fld_id " +
                    "INNER JOIN t_session ON t_session_group.fld_id = t_session.fld_session_group_id " +
                    "INNER JOIN t_hardware_group ON t_session.fld_hardware_group_id = t_hardware_group.fld_id " +
                    "WHERE t_person.fld_id = " + SafeInt(Id);
                oCmd = new SqlDataAdapter(sSQL, base.Connection);
                oCmd.Fill(oTmpDs, "Sessions");
                oCmd.Dispose();
            }
            catch (SqlException)
            {
                throw;
            }
            return (oTmpDs);
        }


 //===============================================================================
		/// <summary>
		/// Returns number of current Session for query
		/// </summary>

        public int GetSessionGroupCount()
        {
            string sSQL;
            SqlDataReader oTmpRs;
            SqlCommand oCmd = new SqlCommand();
            int iCount = 0;

            try
            {
                // Counts link rows whose group exists, grouped by person with HAVING keeping only
                // this Id; a group linked through two examiners counts twice.
                sSQL = "SELECT COUNT(*) AS fld_sessions FROM t_person_session_examiner " +
                        "INNER JOIN t_session_group ON t_person_session_examiner.fld_session_group_id = t_session_group.fld_id " +
                        "GROUP BY t_person_session_examiner.fld_person_id HAVING t_person_session_examiner.fld_person_id = " +
                         SafeInt(Id);
         
                oCmd.Connection = base.Connection;
                oCmd.CommandText = sSQL;

                oTmpRs = oCmd.ExecuteReader();
                // No link rows means no group and no row, so the method returns 0.
                if (oTmpRs.Read())
                    iCount = Convert.ToInt32(oTmpRs["fld_sessions"], CultureInfo.InvariantCulture);

                oTmpRs.Close();
                oCmd.Dispose();

                return iCount;
            }
            catch (SqlException)
            {
                throw;
            }
        }
 //===============================================================================
        /// <summary>
        /// Returns number of current Session for query client
        /// </summary>

        public int GetSessionCount()
        {
            string sSQL;
            SqlDataReader oTmpRs;
            SqlCommand oCmd = new SqlCommand();
            int iCount = 0;

            try
            {
                // t_session is joined to t_session_group first and that result is then joined to
                // the link rows by the outer ON, so the count is of sessions: groups holding 3 and
                // 2 sessions give 5.
                sSQL = "SELECT COUNT(*) AS fld_sessions FROM t_person_session_examiner " +
                        "INNER JOIN t_person ON t_person_session_examiner.fld_person_id = t_person.fld_id " +
                        "INNER JOIN t_session INNER JOIN t_session_group ON " +
                        "t_session.fld_session_group_id = t_session_group.fld_id " +
                        "ON t_person_session_examiner.fld_session_group_id = t_session_group.fld_id " +
                        "GROUP BY t_person.fld_id HAVING t_person.fld_id = " +
                         SafeInt(Id);

                oCmd.Connection = base.Connection;
                oCmd.CommandText = sSQL;

                oTmpRs = oCmd.ExecuteReader();
                if (oTmpRs.Read())
                    iCount = Convert.ToInt32(oTmpRs["fld_sessions"], CultureInfo.InvariantCulture);

                oTmpRs.Close();
                oCmd.Dispose();

                return iCount;
            }
            catch (SqlException)
            {
                throw;
            }
        }

        //===============================================================================
        /// <summary>
        /// Returns the id of the most recent session group of the client
        /// </summary>

        public int GetLastSessionGroupId ()
        {
            string sSQL;
            SqlDataReader oTmpRs;
            SqlCommand oCmd = new SqlCommand();
            int iSessionGroupId = 0;

            try
            {
                // TOP 1 with descending fld_createdate picks the newest linked group; with no
                // links no row is read and 0 is returned.
                sSQL = "SELECT TOP 1 t_session_group.fld_id FROM t_person_session_examiner " +
                        "INNER JOIN t_session_group ON " +
                        "t_person_session_examiner.fld_session_group_id = t_session_group.fld_id " +
                        "WHERE t_person_session_examiner.fld_person_id = " +
                         SafeInt(Id) + " ORDER BY t_session_group.fld_createdate DESC "; 

                oCmd.Connection = base.Connection;
                oCmd.CommandText = sSQL;

                oTmpRs = oCmd.ExecuteReader();
                if (oTmpRs.Read())
                    iSessionGroupId = Convert.ToInt32(oTmpRs["fld_id"], CultureInfo.InvariantCulture);

                oTmpRs.Close();
                oCmd.Dispose();

                return iSessionGroupId;
            }
            catch (SqlException)
            {
                throw;
            }
        }
//===============================================================================
        /// <summary>
		/// Get Client category settings 1
		/// </summary>

        public DataSet GetCategoryList1()
        {
            string sSQL;
            DataSet oTmpDs = new DataSet();
            SqlDataAdapter oCmd;

            try
            {
                // NULL categories are turned into a single space so they show up as one distinct
                // entry; the rows go into a table named "Category".
                sSQL = "SELECT DISTINCT IsNull(fld_category_1, ' ') as fld_category from t_person_client " +
                " ORDER BY fld_category DESC ";
                oCmd = new SqlDataAdapter(sSQL, base.Connection);
                oCmd.Fill(oTmpDs, "Category");
                oCmd.Dispose();
            }
            catch (SqlException)
            {
                throw;
            }
            return (oTmpDs);
        }
//=============================================================================
		/// <summary>
		/// Get Client category settings 2
		/// </summary>

        public DataSet GetCategoryList2()
        {
            string sSQL;
            DataSet oTmpDs = new DataSet();
            SqlDataAdapter oCmd;

            try
            {
                // Same as GetCategoryList1 but over fld_category_2, and the result table is again
                // named "Category".
                sSQL = "SELECT DISTINCT IsNull(fld_category_2, ' ') as fld_category from t_person_client " +
                " ORDER BY fld_category DESC ";
                oCmd = new SqlDataAdapter(sSQL, base.Connection);
                oCmd.Fill(oTmpDs, "Category");
                oCmd.Dispose();
            }
            catch (SqlException)
            {
                throw;
            }
            return (oTmpDs);
        }

        /// <summary>
        /// A NULL text column becomes an empty string through Convert.ToString, while a NULL in
        /// either id column makes Convert.ToInt32 throw InvalidCastException.
        /// </summary>
        private void GetAllProperties(SqlDataReader oTmpRs)
        {
            intDefault_examiner_id = Convert.ToInt32(oTmpRs["fld_default_examiner_id"], CultureInfo.InvariantCulture);
            intPerson_id = Convert.ToInt32(oTmpRs["fld_person_id"], CultureInfo.InvariantCulture);
            strXmlInfo = Convert.ToString(oTmpRs["fld_xml_info"]);
            strCategory1 = Convert.ToString(oTmpRs["fld_category_1"]);
            strCategory2 = Convert.ToString(oTmpRs["fld_category_2"]);
        }
 
        /// <summary>
        /// Starts from the person conditions and appends AND clauses; a zero id or a false
        /// withSchedule adds no condition, so a fresh object filters only on what the base adds.
        /// </summary>
        public string GetWhereSqlAllFields()
        {
            string sTmpSQL = base.GetWhereSqlAllFields();

            if(intDefault_examiner_id != 0)
                sTmpSQL += " AND t_person_client.fld_default_examiner_id = " + SafeInt(intDefault_examiner_id);

            if (intPerson_id != 0)
                sTmpSQL += " AND t_person_client.fld_person_id = " + SafeInt(intPerson_id);

            // The "<> 0" test is not true for NULL, so clients whose LEFT JOIN found no schedule
            // today are excluded.
            if(withSchedule)
                sTmpSQL += " AND fld_schedule_id <> 0 " ;

            // Both category conditions go through SqlStringSearch with the AndRightWildCard mode,
            // and the pieces are joined with spaces so the result can be appended straight after
            // WHERE.
            sTmpSQL += SqlStringSearch("t_person_client.fld_category_1", strCategory1, SearchType.AndRightWildCard) +
            " " + SqlStringSearch("t_person_client.fld_category_2", strCategory2, SearchType.AndRightWildCard) + " " ;

            return sTmpSQL;
        }
#endregion

    }
}
