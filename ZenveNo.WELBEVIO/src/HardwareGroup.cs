/*
 * Maps one row of t_hardware_group onto four fields and moves it to and from SQL Server as literal
 * SQL text built with SqlHelper formatting calls. The caller first sets Connection to an open
 * connection, then fills the fields that identify a row. It then calls Load, SaveNew, Save, List
 * or Delete, and each call builds and disposes its own command on that shared connection. Load and
 * List take their filter from GetWhereSqlAllFields, so any field holding a non-default value
 * selects rows, while Save and Delete target only Id. Load and SaveNew write the row's key back
 * into Id.
 */
namespace ZenveNo.WELBEVIO
{
   using System;
   using System.Collections.Generic;
   using System.Data;
   using System.Data.SqlTypes;
   using System.Data.SqlClient;
   using System.Globalization;
   using ZenveNo.Data;

   /// <summary>
   /// Permet de gérer les objets de type <see cref="HardwareGroup"/>.
   /// </summary>
   public class HardwareGroup : ZenveNo.Data.SqlHelper, IHardwareGroup
   {
      /// <summary>
      /// These fields are both the row's values and the search criteria: GetWhereSqlAllFields
      /// treats 0, null and false as "no filter", so a fresh object matches every row.
      /// </summary>
      private int intFile_id;
      private string strGroupname;
      private int intId;
      private bool blnVisible;

      /// <summary>
      /// La propriété Connection qui permet de manipuler la connection sql.
      /// </summary>
      public SqlConnection Connection
      {
         // Only a setter exists; every command in this class runs on this connection, and
         // ExecuteReader and ExecuteNonQuery need it already open.
         set { oConn = value;}
      } 
      
      public int FileId
      {
         get { return intFile_id;}
         set { intFile_id=value;}
      } 

      public string GroupName
      {
         get { return strGroupname;}
         set { strGroupname=value;}
      } 

      public int Id
      {
         get { return intId;}
         set { intId=value;}
      } 

      public bool IsVisible
      {
         get { return blnVisible;}
         set { blnVisible=value;}
      } 

      /// <summary>
      /// Methode qui permet de charger les propriété a partir de la bd avec l'ID
      /// </summary>
      public virtual void Load()
      {
         string strSql;
         SqlDataReader oTmpRs;
         SqlCommand oCmd = new SqlCommand();

         try
         {
            // With no field set the filter is just 1=1, so the first row the server returns from
            // the whole table gets loaded.
            strSql = "SELECT fld_file_id, fld_groupname, fld_id, fld_visible FROM t_hardware_group " +
               "WHERE " + GetWhereSqlAllFields();

            oCmd.Connection = oConn;
            oCmd.CommandText = strSql;
            oTmpRs = oCmd.ExecuteReader();
            // Only the first matching row is read; when none matches, Id is set to 0 as the
            // not-found signal while the other fields keep their search values.
            if (oTmpRs.Read())
            {
               GetAllProperties(oTmpRs);
            }
            else
            {
               intId = 0;
            }

            oTmpRs.Close();
            oCmd.Dispose();
         }

         catch (SqlException)
         {
            throw;
         }
      }

      public virtual void SaveNew()
      {
         string strSql;
         SqlDataReader oTmpRs;
         SqlCommand oCmd = new SqlCommand();

         try
         {
            // fld_id is left out of the column list and read back with SELECT @@IDENTITY; SET
            // NOCOUNT ON keeps the INSERT from reporting a row count, so the reader's first row is
            // the new key.
            strSql = "SET NOCOUNT ON; INSERT INTO t_hardware_group ( " + 
               "fld_file_id, fld_groupname, fld_visible) VALUES (" + 
               SafeInt(intFile_id) + ", " + 
               SafeString(strGroupname) + ", " + 
               SafeBoolean(blnVisible) + "); SELECT @@IDENTITY as fld_id;";
            
            oCmd.Connection = oConn;
            oCmd.CommandText = strSql;
            oTmpRs = oCmd.ExecuteReader();
            if (oTmpRs.Read())
            {
               // @@IDENTITY comes back as a decimal value, so Convert narrows it to int before it
               // becomes Id.
               intId = Convert.ToInt32(oTmpRs[0]);
            }

            oTmpRs.Close();
            oCmd.Dispose();
         }

         catch (SqlException)
         {
            throw;
         }
      }

      public virtual void Save()
      {
         string strSql;
         SqlCommand oCmd = new SqlCommand();

         try
         {
            // Writes all three data columns to the row whose fld_id equals Id; the affected-row
            // count is ignored, so an Id that matches nothing changes nothing and raises no error.
            strSql = "UPDATE t_hardware_group SET " + 
               "fld_file_id = " + SafeInt(intFile_id) + 
               ", fld_groupname = " + SafeString(strGroupname) + 
               ", fld_visible = " + SafeBoolean(blnVisible) + 

               " WHERE fld_id = " + SafeInt(intId);
             
            oCmd.Connection = oConn;
            oCmd.CommandText = strSql;
            oCmd.ExecuteNonQuery();
            oCmd.Dispose();
         }
         catch (SqlException)
         {
            throw;
         }
      }

      /// <summary>
      /// Renvoi un dataset de tous les enregistrements
      /// </summary>
      /// <returns>DataSet</returns>
      public virtual DataSet List()
      {
         string strSql;
         SqlDataAdapter oCmd;
         DataSet oDts = new DataSet();

         try
         {
            // fld_visible is not selected, so the "HardwareGroups" table has three columns; with
            // IsVisible true only visible groups are listed, with it false both kinds are.
            strSql = "SELECT fld_file_id, fld_groupname, fld_id FROM t_hardware_group WHERE " + GetWhereSqlAllFields();
            
            oCmd = new SqlDataAdapter(strSql, oConn);
            oCmd.Fill(oDts, "HardwareGroups");
            oCmd.Dispose();
         }
         catch (SqlException)
         {
            throw;
         }
         
         return oDts;
      }

      public void Delete()
      {
         string strSql;
         SqlCommand oCmd = new SqlCommand();

         try
         {
            // Removes by Id alone, ignoring the other fields, so after a failed Load (Id 0) only a
            // row keyed 0 would match.
            strSql = "DELETE FROM t_hardware_group WHERE fld_id = " + SafeInt(intId);
             
            oCmd.Connection = oConn;
            oCmd.CommandText = strSql;
            oCmd.ExecuteNonQuery();
            oCmd.Dispose();
         }
         catch (SqlException)
         {
            throw;
         }

      }

      public override string ToString()
      {
         // Returns null if GroupName was never set or loaded.
         return strGroupname;
      }

      /// <summary>
      /// Retourne une chaine de caracteres représentant les valeur Where sql pour tout les champs.
      /// </summary>
      public virtual string GetWhereSqlAllFields()
      {
         string strWhere;
         
         // Seeding with 1=1 lets every later condition start with AND. Example: GroupName null,
         // FileId 7, Id 0, IsVisible true gives " 1=1  AND t_hardware_group.fld_file_id = " +
         // SafeInt(7) + " AND t_hardware_group.fld_visible = " + SafeBoolean(true).
         strWhere = " 1=1 ";
         
         // An empty string is not null, so it still adds a name condition.
         if (strGroupname != null)
         {
            strWhere = strWhere + " AND t_hardware_group.fld_groupname = " + SafeString(strGroupname);
         }         
         
         if (intFile_id != 0)
         {
            strWhere = strWhere + " AND t_hardware_group.fld_file_id = " + SafeInt(intFile_id);
         }         
         
         if (intId != 0)
         {
            strWhere = strWhere + " AND t_hardware_group.fld_id = " + SafeInt(intId);
         }         
         
         // Only true adds a condition, so a search can never be limited to hidden groups.
         if (blnVisible)
         {
            strWhere = strWhere + " AND t_hardware_group.fld_visible = " + SafeBoolean(blnVisible);
         }         
         
         return strWhere;
      }

      /// <summary>
      /// Met a jour toutes les proprietes a partir du recordset passé en parametre.
      /// </summary>
      /// <param name="oTmpRs">Recordset contenant les données.</param>
      private void GetAllProperties(SqlDataReader oTmpRs)
      {
         // A null fld_file_id leaves FileId at its previous value; fld_id and fld_visible have no
         // such check, and Convert throws on a DBNull value for int and bool.
         if (oTmpRs["fld_file_id"] != System.DBNull.Value)
         {
            intFile_id = Convert.ToInt32(oTmpRs["fld_file_id"], CultureInfo.InvariantCulture);
         }
         
         // Convert.ToString turns a null group name into an empty string.
         strGroupname = Convert.ToString(oTmpRs ["fld_groupname"]);

         // Id is refreshed from the row, so a search by name fills in the key.
         intId = Convert.ToInt32(oTmpRs ["fld_id"]);

         blnVisible = Convert.ToBoolean(oTmpRs ["fld_visible"], CultureInfo.InvariantCulture);

      }

      /// <summary>
      /// Starts as a connection with no connection string, so Connection must be set before any
      /// database call.
      /// </summary>
      private SqlConnection oConn = new SqlConnection();

   }
}
