/*
 * Reads and writes one row of t_file, including its binary picture, through a connection field of
 * its own. Load, Save and Delete key on Id, and GetFile picks a row by person. SaveNew inserts a
 * row and stores the new identity in Id, so Save or Delete after SaveNew work on that same row.
 * List uses the other fields as search criteria and leaves the picture column out. The connection
 * field starts as an empty SqlConnection, so Connection must be set to an open connection before
 * any query.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using ZenveNo.Data;

namespace ZenveNo.WELBEVIO
{
	/// <summary>
	/// Handlar file i databasen
	/// </summary>
	public class File : ZenveNo.Data.SqlHelper, IFile
	{
		/// <summary>
		/// Write-only. A value that is not a SqlConnection throws InvalidCastException here.
		/// </summary>
		public Object Connection
		{
			set { oConn=(SqlConnection) value; }
		}
		public string CreateDate
		{
			get { return strCreatedate; }
			set { strCreatedate = value; }
		}
		public int CreatorId
		{
			get { return intCreator_id; }
			set { intCreator_id = value; }
		}
		public string Extension
		{
			get { return strExtension; }
			set { strExtension = value; }
		}
		public int FileTypeId
		{
			get { return intFiletype_id; }
			set { intFiletype_id = value; }
		}
		public int Height
		{
			get { return intHeight; }
			set { intHeight = value; }
		}
		public int Id
		{
			get { return intId; }
			set { intId = value; }
		}
		public bool IsPicture
		{
			get { return blnIsPicture; }
			set { blnIsPicture = value; }
		}
		public int PersonId
		{
			get { return intPerson_id; }
			set { intPerson_id = value; }
		}
		public Byte[] Picture
		{
			get { return bPicture; }
			set { bPicture = value; }
		}
		public int Size
		{
			get { return intSize; }
			set { intSize = value; }
		}
		public string UpdateDate
		{
			get { return strUpdatedate; }
			set { strUpdatedate = value; }
		}
		public int Width
		{
			get { return intWidth; }
			set { intWidth = value; }
		}
	
		/// <summary>
		/// Loads the first row the server returns for the person. With several files per person the
		/// query has no ORDER BY, so which row comes back is not fixed. When no row matches, every
		/// field, Id included, keeps its earlier value.
		/// </summary>
		public void GetFile(int personId)
		{
			string			sSql				= null;
			SqlDataReader	oTmpRs				= null;
			SqlCommand		oCom				= new SqlCommand();

			try
			{
				sSql = "SELECT TOP 1 fld_createdate, fld_creator_id, fld_extension, fld_filetype_id, fld_height, fld_id, fld_isPicture, fld_person_id, fld_picture, fld_size, fld_updatedate, fld_width FROM t_file WHERE fld_person_id = " + SafeInt(personId);
				oCom.Connection		= oConn;
				oCom.CommandText	= sSql;
				oTmpRs				= oCom.ExecuteReader();

				if(oTmpRs.Read())
				{
					// Id is read here because GetAllProperties does not set it. In Load, Id is
					// already the key.
					this.intId	= Convert.ToInt32(oTmpRs["fld_id"], CultureInfo.InvariantCulture);
					GetAllProperties(oTmpRs);
				}
				oTmpRs.Close();
				oCom.Dispose();
			}
			catch(SqlException )
			{
				throw;
			}
			finally
			{
				// A row that cannot be read leaves no open reader on the shared connection.
				if(oTmpRs != null) oTmpRs.Close();
			}
		}

		/// <summary>
		/// Reloads the row whose id is Id. When none matches, Id becomes 0 and the other fields
		/// keep their earlier values.
		/// </summary>
		public void Load()
		{
			string			sSql				= null;
			SqlDataReader	oTmpRs				= null;
			SqlCommand		oCom				= new SqlCommand();

			try
			{
				sSql = "SELECT fld_createdate, fld_creator_id, fld_extension, fld_filetype_id, fld_height, fld_id, fld_isPicture, fld_person_id, fld_picture, fld_size, fld_updatedate, fld_width FROM t_file WHERE fld_id = " + SafeInt(intId);
				oCom.Connection		= oConn;
				oCom.CommandText	= sSql;
				oTmpRs				= oCom.ExecuteReader();

				if(oTmpRs.Read())
				{
					GetAllProperties(oTmpRs);
				}
				else
				{
					intId	= 0;
				}
				oTmpRs.Close();
				oCom.Dispose();
			}
			catch(SqlException )
			{
				throw;
			}
			finally
			{
				// A row that cannot be read leaves no open reader on the shared connection.
				if(oTmpRs != null) oTmpRs.Close();
			}
		}
		public void SaveNew()
		{
			string			sSql				= null;
			SqlDataReader	oTmpRs				= null;
			SqlCommand		oCom				= new SqlCommand();

			try
			{
                // With SET NOCOUNT ON, the reader's first result is the SELECT @@IDENTITY row,
                // which carries the id created by this insert.
                sSql = "SET NOCOUNT ON; INSERT INTO t_file ( fld_createdate, fld_creator_id, fld_extension, fld_filetype_id, fld_height, "
					+ " fld_isPicture, fld_person_id, fld_picture, fld_size, fld_updatedate, fld_width) VALUES (" 
					+ SafeDateTime(strCreatedate)
					+ ", "
					+ SafeInt(intCreator_id)
					+ ", "
					+ SafeString(strExtension)
					+ ", "
					+ SafeInt(intFiletype_id)
					+ ", "
					+ SafeInt(intHeight)
					+ ", "
					+ SafeBoolean(blnIsPicture)
					+ ", "
					+ SafeInt(intPerson_id)
					+ ", @imagedata , "
					+ SafeInt(intSize)
					+ ", "
					+ SafeDateTime(strUpdatedate)
					+ ", "
					+ SafeInt(intWidth)
					+ "); SELECT @@IDENTITY as fld_id;";
				
				// The picture is sent as a parameter rather than as SQL text, sized by
				// bPicture.Length, so Picture must hold an array before this call.
				SqlParameter myParm	= new SqlParameter("@imagedata", SqlDbType.Image, bPicture.Length, ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bPicture);
				oCom.Parameters.Add(myParm);
				
				oCom.Connection		= oConn;
				oCom.CommandText	= sSql;
				oTmpRs				= oCom.ExecuteReader();

				if(oTmpRs.Read())
				{
					// Convert.ToInt32 is needed because @@IDENTITY comes back as a numeric value,
					// not an int.
					intId					= Convert.ToInt32(oTmpRs[0]);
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
		/// Uppdatera de saker som är lokalt sparade på detta objektet
		/// </summary>
		public void Save()
		{
			string			sSql				= null;
			SqlCommand		oCom				= new SqlCommand();

			try
			{
				// Rewrites every column, the picture included, for the row whose id is Id. fld_id
				// itself is not changed.
				sSql = "UPDATE t_file SET "
					+ "fld_createdate = " 
					+ SafeDateTime(strCreatedate)
					+ ", fld_creator_id = "
					+ SafeInt(intCreator_id)
					+ ", fld_extension = "
					+ SafeString(strExtension)
					+ ", fld_filetype_id = "
					+ SafeInt(intFiletype_id)
					+ ", fld_height = "
					+ SafeInt(intHeight)
					+ ", fld_isPicture = "
					+ SafeBoolean(blnIsPicture)
					+ ", fld_person_id = "
					+ SafeInt(intPerson_id)
					+ ", fld_picture = @Imagedata "
					+ ", fld_size = "
					+ SafeInt(intSize)
					+ ", fld_updatedate = "
					+ SafeDateTime(strUpdatedate)
					+ ", fld_width = "
                    + SafeInt(intWidth)
                    + " WHERE fld_id = " + SafeInt(intId);
				
				// Picture must be set even when only other fields changed, since the update always
				// writes fld_picture from bPicture.
				SqlParameter parm	= new SqlParameter("@imagedata", SqlDbType.Image, bPicture.Length, ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bPicture);
				oCom.Parameters.Add(parm);
				oCom.Connection		= oConn;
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
		/// Returns a table named Files. fld_picture is not selected, so the rows carry no picture
		/// data, and the object's own fields are not changed.
		/// </summary>
		public DataSet List()
		{
			DataSet				oDs					= new DataSet();
			SqlDataAdapter		oMyComand			= null;
			string				sSql				= null;

			try
			{
				sSql			= "SELECT fld_createdate, fld_creator_id, fld_extension, fld_filetype_id, fld_height, fld_id, fld_isPicture, fld_person_id, fld_size, fld_updatedate, fld_width FROM t_file WHERE " + GetWhereSqlAllFields();
				oMyComand		= new SqlDataAdapter(sSql, oConn);
				oMyComand.Fill(oDs, "Files");
				oMyComand.Dispose();
			}
			catch(SqlException )
			{
				throw;
			}
			return oDs;
		}
		/// <summary>
		/// Ta bort aktuell file
		/// </summary>
		public void Delete()
		{
			string		sSql				= null;
			SqlCommand	oCom				= new SqlCommand();

			try
			{
				// Delete the current file
				sSql = "DELETE FROM t_file WHERE fld_id = "+ SafeInt(intId);
				oCom.Connection		= oConn;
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
		/// Every file returns the same text, whatever its extension or IsPicture.
		/// </summary>
		public override string ToString()
		{
			return "Picture";
		}
    
		#region Private methods
		/// <summary>
		/// Initierar objektet med all info som det finns i databasen
		/// </summary>
		private void GetAllProperties(SqlDataReader oTmpRs)
		{
			// Dates are read as invariant-culture text and passed through ToDateTime before being
			// stored as strings. The Byte[] cast throws InvalidCastException when fld_picture is
			// NULL, and the Convert.ToInt32 and ToBoolean calls throw on NULL too.
			strCreatedate						= ToDateTime(Convert.ToString(oTmpRs["fld_createdate"], CultureInfo.InvariantCulture));
			intCreator_id						= Convert.ToInt32(oTmpRs["fld_creator_id"], CultureInfo.InvariantCulture);
			strExtension						= Convert.ToString(oTmpRs["fld_extension"], CultureInfo.InvariantCulture);
			intFiletype_id						= Convert.ToInt32(oTmpRs["fld_filetype_id"], CultureInfo.InvariantCulture);
			intHeight							= Convert.ToInt32(oTmpRs["fld_height"], CultureInfo.InvariantCulture);
			blnIsPicture						= Convert.ToBoolean(oTmpRs["fld_isPicture"], CultureInfo.InvariantCulture);
			intPerson_id						= Convert.ToInt32(oTmpRs["fld_person_id"], CultureInfo.InvariantCulture);
			bPicture							= (Byte[])oTmpRs["fld_picture"];
			intSize								= Convert.ToInt32(oTmpRs["fld_size"], CultureInfo.InvariantCulture);
			strUpdatedate						= ToDateTime(Convert.ToString(oTmpRs["fld_updatedate"], CultureInfo.InvariantCulture));
			intWidth							= Convert.ToInt32(oTmpRs["fld_width"], CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Skapa where satsen med de aktuella värdena på alla fälten
		/// </summary>
		private string GetWhereSqlAllFields()
		{
			String strTmp;
			// Starting with 1=1 lets each later condition begin with AND, and leaves a clause
			// matching all rows when nothing else is added. Integer fields add a test only when
			// nonzero and IsPicture only when true. For example, PersonId 5 with Width 0 adds the
			// person test and no width test.
			strTmp = " 1=1 " 
				+ SqlStringSearch("t_file.fld_createdate",				SafeDateTime(strCreatedate, false),		SqlHelper.SearchType.AndNoWildCard)
				+ " " + SqlStringSearch("t_file.fld_extension",			strExtension,							SqlHelper.SearchType.AndNoWildCard)
				+ " " + SqlStringSearch("t_file.fld_updatedate",		SafeDateTime(strUpdatedate,false),		SqlHelper.SearchType.AndNoWildCard)
				+ "  "; 
			if(intCreator_id!=0)
				strTmp	= strTmp	+ " AND t_file.fld_creator_id = " + SafeInt(intCreator_id);
			if(intFiletype_id!=0)
				strTmp	= strTmp	+ " AND t_file.fld_filetype_id = " + SafeInt(intFiletype_id);
			if(intHeight!=0)
				strTmp	= strTmp	+ " AND t_file.fld_height = " + SafeInt(intHeight);
			if(intId!=0)
				strTmp	= strTmp	+ " AND t_file.fld_id = " + SafeInt(intId);
			if(blnIsPicture)
				strTmp	= strTmp	+ " AND t_file.fld_isPicture = " + SafeBoolean(blnIsPicture);
			if(intPerson_id!=0)
				strTmp	= strTmp	+ " AND t_file.fld_person_id = " + SafeInt(intPerson_id);
			if(intSize!=0)
				strTmp	= strTmp	+ " AND t_file.fld_size = " + SafeInt(intSize);
			if(intWidth!=0)
				strTmp	= strTmp	+ " AND t_file.fld_width = " + SafeInt(intWidth);
			return strTmp;
		}
		#endregion

		private string strCreatedate;
		private int intCreator_id;
		private string strExtension;
		private int intFiletype_id;
		private int intHeight;
		private int intId;
		private bool blnIsPicture;
		private int intPerson_id;
		private Byte[] bPicture;
		private int intSize;
		private string strUpdatedate;
		private int intWidth;
		/// <summary>
		/// Starts with no connection string and is replaced through the Connection setter.
		/// </summary>
		private SqlConnection oConn	= new SqlConnection();
	}
}
