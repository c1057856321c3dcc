/*
 * Keeps the examiner columns of a person in t_person_examiner, on top of the person record handled
 * by the base class. Load, SaveNew, Save and Delete each call the matching base method first. Each
 * then runs its own statement on the same connection, keyed by the base Id, so the person row is
 * always handled before the examiner row. List and GetWhereSqlAllFields build a filtered search
 * from the fields that are set, joining the examiner and person tables. The connection must be
 * assigned and opened before any database call, because every command here uses base.Connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using ZenveNo.Data;

namespace ZenveNo.WELBEVIO
{
	/// <summary>
	/// Handlar examiner i databasen
	/// </summary>
	public class Examiner : Person, IExaminer
	{
		/// <summary>
		/// Write-only. The value is cast to SqlConnection and passed to the base class, so any
		/// other type throws InvalidCastException at assignment.
		/// </summary>
		public Object Connection
		{
			set { base.Connection=(SqlConnection) value; }
		}

		public string Department
		{
			get { return strDepartment; }
			set { strDepartment = value; }
		}
	
		public bool Evaluator
		{
			get { return blnEvaluator; }
			set { blnEvaluator = value; }
		}

		public int FirmId
		{
			get { return intFirm_id; }
			set { intFirm_id = value; }
		}

		/// <summary>
		/// Filled by Load from fld_person_id and used as a search filter and by
		/// GetSessionGroupCount. Load, SaveNew, Save and Delete key on the base Id instead.
		/// </summary>
		public int PersonId
		{
			get { return intPerson_id; }
			set { intPerson_id = value; }
		}

		public string Title
		{
			get { return strTitle; }
			set { strTitle = value; }
		}

		public string WorkCellularNumber
		{
			get { return strWork_cellularnumber; }
			set { strWork_cellularnumber = value; }
		}
	
		public string WorkEmail
		{
			get { return strWork_email; }
			set { strWork_email = value; }
		}
	
		public string WorkTelephone
		{
			get { return strWork_telephone; }
			set { strWork_telephone = value; }
		}
	
		public string WorkTelephoneDirect
		{
			get { return strWork_telephone_direct; }
			set { strWork_telephone_direct = value; }
		}

		/// <summary>
		/// Hämta all info om examinern som behövs
		/// </summary>
		public override void Load()
		{
			string			sSql				= null;
			SqlDataReader	oTmpRs				= null;
			SqlCommand		oCom				= new SqlCommand();

			try
			{
				// The person fields are loaded first. The query below then selects the examiner
				// row on Id and fills the examiner fields only if that row exists.
				base.Load();

				sSql = "SELECT fld_department, fld_evaluator, fld_firm_id, fld_person_id, fld_title, fld_work_cellularnumber, fld_work_email, fld_work_telephone, fld_work_telephone_direct FROM t_person_examiner WHERE fld_person_id = " + SafeInt(Id);
				oCom.Connection		= base.Connection;
				oCom.CommandText	= sSql;
				oTmpRs				= oCom.ExecuteReader();

				if(oTmpRs.Read())
				{
					GetAllProperties(oTmpRs);
				}
				else
				{
					// When no examiner row exists, Id becomes 0 as the not-found result, while the
					// person fields read by base.Load keep their loaded values.
					this.Id		= 0;
				}
				oTmpRs.Close();
				oCom.Dispose();
                
			}
			catch(SqlException )
			{
				throw;
			}
		}

		/// <summary>
		/// Sparar ny examiner
		/// </summary>
		public override void SaveNew()
		{
			string			sSql				= null;
			StringBuilder	sFieldSql			= new StringBuilder();
			SqlDataReader	oTmpRs				= null;
			SqlCommand		oCom				= new SqlCommand();

			try
			{
                // The person row is saved before the examiner insert, which writes Id into
                // fld_person_id as it stands after this call.
                base.SaveNew();

				sFieldSql.Append("SET NOCOUNT ON; INSERT INTO t_person_examiner ( ");
				sFieldSql.Append("fld_department, fld_evaluator, fld_firm_id, fld_person_id, fld_title, fld_work_cellularnumber, fld_work_email, fld_work_telephone, fld_work_telephone_direct)");
				sFieldSql.Append(" VALUES (");
				sFieldSql.Append(SafeString(strDepartment));
				sFieldSql.Append(", " + SafeBoolean(blnEvaluator));
				sFieldSql.Append(", " + SafeInt(intFirm_id));
				sFieldSql.Append(", " + SafeInt(Id));
				sFieldSql.Append(", " + SafeString(strTitle));
				sFieldSql.Append(", " + SafeString(strWork_cellularnumber));
				sFieldSql.Append(", " + SafeString(strWork_email));
				sFieldSql.Append(", " + SafeString(strWork_telephone));
				sFieldSql.Append(", " + SafeString(strWork_telephone_direct));
				sFieldSql.Append(");");

				sSql			= sFieldSql.ToString();
				oCom.Connection		= base.Connection;
				oCom.CommandText	= sSql;
				oTmpRs				= oCom.ExecuteReader();
				oTmpRs.Close();
				oCom.Dispose();
				// Reached only when the insert above did not throw, so a failed insert skips this
				// call.
				AddPersonType(2);
			}
			catch(SqlException )
			{
				throw;
			}
		}
		public override void Save()
		{
			string			sSql				= null;
			StringBuilder	sFieldSql			= new StringBuilder();
			SqlCommand		oCom				= new SqlCommand();

			try
			{
				// The person row is updated first. fld_person_id is not in the SET list, so the
				// link to the person stays as it is and the row to change is found by Id.
				base.Save();
				sFieldSql.Append("UPDATE t_person_examiner SET ");
				sFieldSql.Append("fld_department = " + SafeString(strDepartment));
				sFieldSql.Append(", fld_evaluator = "+ SafeBoolean(blnEvaluator));
				sFieldSql.Append(", fld_firm_id = "	 + SafeInt(intFirm_id));
				sFieldSql.Append(", fld_title = "  + SafeString(strTitle));
				sFieldSql.Append(", fld_work_cellularnumber = "	+ SafeString(strWork_cellularnumber));
				sFieldSql.Append(", fld_work_email = "  + SafeString(strWork_email));
				sFieldSql.Append(", fld_work_telephone = " + SafeString(strWork_telephone));
				sFieldSql.Append(", fld_work_telephone_direct = " + SafeString(strWork_telephone_direct));
				sFieldSql.Append(" WHERE fld_person_id = " + SafeInt(Id));
				
				sSql			=sFieldSql.ToString();
				oCom.Connection		= base.Connection;
				oCom.CommandText	= sSql;
				oCom.ExecuteNonQuery();
				oCom.Dispose();
            }
			catch(SqlException )
			{
				throw;
			}
		}

		/// <summary>
		/// Returns one table named Examiners with the examiner columns followed by the person
		/// columns. The INNER JOIN drops examiner rows that have no matching person row.
		/// </summary>
		public override DataSet List()
		{
			DataSet				oDs					= new DataSet();
			SqlDataAdapter		oMyComand			= null;
			string				sSql				= null;
			try
			{
				sSql			= "SELECT t_person.fld_id, t_person_examiner.fld_person_id, t_person_examiner.fld_firm_id, t_person_examiner.fld_department, t_person_examiner.fld_title, t_person_examiner.fld_work_telephone, t_person_examiner.fld_work_telephone_direct, t_person_examiner.fld_work_cellularnumber, t_person_examiner.fld_work_email, t_person_examiner.fld_evaluator, t_person.fld_uniqueid, t_person.fld_createdate, t_person.fld_updatedate, t_person.fld_birthdate, t_person.fld_male, t_person.fld_personnumber, t_person.fld_firstname, t_person.fld_lastname, t_person.fld_initials, t_person.fld_address, t_person.fld_address2, t_person.fld_zipcode, t_person.fld_city, t_person.fld_state, t_person.fld_county, t_person.fld_country_id, t_person.fld_telephone, t_person.fld_faxnumber, t_person.fld_cellularnumber, t_person.fld_email, t_person.fld_remarks FROM t_person_examiner INNER JOIN t_person ON t_person_examiner.fld_person_id = t_person.fld_id  WHERE " + GetWhereSqlAllFields();

				oMyComand			= new SqlDataAdapter(sSql, base.Connection);
				oMyComand.Fill(oDs, "Examiners");
				oMyComand.Dispose();
            }
			catch(SqlException )
			{
				throw;
			}
			return oDs;
		}
		/// <summary>
		/// Ta bort aktuell examiner
		/// </summary>
		public override void Delete()
		{
			string		sSql				= null;
			SqlCommand	oCom				= new SqlCommand();

			try
			{
				// The base delete runs before the examiner row is removed, and both are keyed on
				// Id. If the base delete throws, the examiner row stays.
				base.Delete();
				sSql = "DELETE FROM t_person_examiner WHERE fld_person_id = "+ SafeInt(Id);
				oCom.Connection		= base.Connection;
				oCom.CommandText	= sSql;
				oCom.ExecuteNonQuery();
				oCom.Dispose();
            }
			catch(SqlException )
			{
				throw;
			}
		}
		/// <summary>
		/// Write this when class is called
		/// </summary>
		public override string ToString()
		{
			// A null name part concatenates as an empty string, so an examiner with only a last
			// name gives a leading space.
			return FirstName + " " + LastName;
		}

		/// <summary>
		/// Appends string searches of kind AndRightWildCard on the examiner columns to the base
		/// WHERE text, then adds equality tests. Evaluator adds a test only when true, so false
		/// never filters. FirmId and PersonId add a test only when nonzero. For example, FirmId 7
		/// with Evaluator false and PersonId 0 adds just the fld_firm_id condition.
		/// </summary>
		public override string GetWhereSqlAllFields()
		{
			string	sWhere	= null;

			sWhere		= base.GetWhereSqlAllFields()																			
				+ SqlStringSearch("t_person_examiner.fld_department",					strDepartment,				SqlHelper.SearchType.AndRightWildCard)
				+ " " + SqlStringSearch("t_person_examiner.fld_title",					strTitle,					SqlHelper.SearchType.AndRightWildCard)
				+ " " + SqlStringSearch("t_person_examiner.fld_work_cellularnumber",	strWork_cellularnumber,		SqlHelper.SearchType.AndRightWildCard)
				+ " " + SqlStringSearch("t_person_examiner.fld_work_email",				strWork_email,				SqlHelper.SearchType.AndRightWildCard)
				+ " " + SqlStringSearch("t_person_examiner.fld_work_telephone",			strWork_telephone,			SqlHelper.SearchType.AndRightWildCard)
				+ " " + SqlStringSearch("t_person_examiner.fld_work_telephone_direct",	strWork_telephone_direct,	SqlHelper.SearchType.AndRightWildCard)
				+ "  "; 

			if(blnEvaluator)
				sWhere	= sWhere	+ " AND t_person_examiner.fld_evaluator = "	+ SafeBoolean(blnEvaluator);
			if(intFirm_id !=0)
				sWhere	= sWhere	+ " AND t_person_examiner.fld_firm_id = " + SafeInt(intFirm_id);
			if(intPerson_id !=0)
				sWhere	= sWhere	+ " AND t_person_examiner.fld_person_id = " + SafeInt(intPerson_id);

			return sWhere;
		}
		/// <summary>
		/// Lists the session groups linked to this examiner through t_person_session_examiner,
		/// matched on fld_examiner_id against Id, with the newest group first by create date. The
		/// name columns come from the person in each link row's fld_person_id, which is a separate
		/// column from the examiner id.
		/// </summary>
		public DataSet GetSessionGroupList()
		{
			DataSet				oDs					= new DataSet();
			SqlDataAdapter		oMyComand			= null;
			string				sSql				= null;
			try
			{
				sSql = "SELECT t_person.fld_id, t_person.fld_firstname, t_person.fld_lastname, t_person_session_examiner.fld_session_group_id, t_session_group.fld_createdate FROM t_person INNER JOIN t_person_session_examiner ON t_person.fld_id = t_person_session_examiner.fld_person_id INNER JOIN t_session_group ON t_person_session_examiner.fld_session_group_id = t_session_group.fld_id WHERE t_person_session_examiner.fld_examiner_id = " + SafeInt(Id);
				sSql += " ORDER BY t_session_group.fld_createdate DESC ";
				oMyComand			= new SqlDataAdapter(sSql, base.Connection);
				oMyComand.Fill(oDs, "SessionGroups");
				oMyComand.Dispose();
			}
			catch(SqlException )
			{
				throw;
			}
			return oDs;
		}
		/// <summary>
		/// Counts link rows whose session group exists, for the examiner id equal to PersonId,
		/// whereas GetSessionGroupList keys on Id. GROUP BY with HAVING yields one row when such
		/// links exist and none otherwise. Three linked groups return 3, and no links leave the
		/// initial 0.
		/// </summary>
		public int GetSessionGroupCount()
		{
			string			sSql				= null;
			SqlCommand		oCom				= new SqlCommand();
			SqlDataReader	oTmpRs				= null;
			int				intNoOfSessions		= 0;
			
			try
			{
				sSql = "SELECT COUNT(*) AS fld_sessions FROM t_person_session_examiner INNER JOIN t_session_group ON t_person_session_examiner.fld_session_group_id = t_session_group.fld_id GROUP BY t_person_session_examiner.fld_examiner_id HAVING t_person_session_examiner.fld_examiner_id = " + SafeInt(intPerson_id);
				oCom.Connection		= base.Connection;
				oCom.CommandText	= sSql;
				oTmpRs				= oCom.ExecuteReader();

				if(oTmpRs.Read())
				{
					intNoOfSessions	= Convert.ToInt32(oTmpRs["fld_sessions"], CultureInfo.InvariantCulture);
				}
				oTmpRs.Close();
				oCom.Dispose();
                
				return intNoOfSessions;
			}
			catch(SqlException )
			{
				throw;
			}
		}

		/// <summary>
		/// Copies one examiner row into the fields. Convert.ToString turns a NULL column into an
		/// empty string. A NULL in fld_evaluator, fld_firm_id or fld_person_id makes Convert throw
		/// InvalidCastException.
		/// </summary>
		private void GetAllProperties(SqlDataReader oTmpRs)
		{
			strDepartment					= Convert.ToString(oTmpRs["fld_department"]);
			blnEvaluator					= Convert.ToBoolean(oTmpRs["fld_evaluator"]);
			intFirm_id						= Convert.ToInt32(oTmpRs["fld_firm_id"], CultureInfo.InvariantCulture);
			intPerson_id					= Convert.ToInt32(oTmpRs["fld_person_id"], CultureInfo.InvariantCulture);
			strTitle						= Convert.ToString(oTmpRs["fld_title"]);
			strWork_cellularnumber			= Convert.ToString(oTmpRs["fld_work_cellularnumber"]);
			strWork_email					= Convert.ToString(oTmpRs["fld_work_email"]);
			strWork_telephone				= Convert.ToString(oTmpRs["fld_work_telephone"]);
			strWork_telephone_direct		= Convert.ToString(oTmpRs["fld_work_telephone_direct"]);
		}

		private string strDepartment;
		private bool blnEvaluator;
		private int intFirm_id;
		private int intPerson_id;
		private string strTitle;
		private string strWork_cellularnumber;
		private string strWork_email;
		private string strWork_telephone;
		private string strWork_telephone_direct;
	}
}
