/*
 * Maps one row of t_person_types, a key and a name, onto two fields and moves it to and from SQL
 * Server as literal SQL text. The caller sets Connection to an open connection first, and each
 * method builds and disposes its own command on it. Load, Save and Delete locate the row by Id
 * alone, and SaveNew writes the server-assigned key into Id. Only List uses the name-and-key
 * filter from GetWhereSqlAllFields.
 */
namespace ZenveNo.WELBEVIO
{
   using System;
   using System.Collections.Generic;
   using System.Data;
   using System.Data.SqlTypes;
   using System.Data.SqlClient;
   using ZenveNo.Data;

   /// <summary>
   /// Permet de gérer les objets de type <see cref="PersonType"/>.
   /// </summary>
   public class PersonType : ZenveNo.Data.SqlHelper, IPersonType
   {
      private int intId;
      private string strPersontype;

      /// <summary>
      /// La propriété Connection qui permet de manipuler la connection sql.
      /// </summary>
      public SqlConnection Connection
      {
         // Every command runs on this connection, which has to be open when a method is called.
         set { oConn = value;}
      } 
      
      public int Id
      {
         get { return intId;}
         set { intId=value;}
      } 

      public string Name
      {
         get { return strPersontype;}
         set { strPersontype=value;}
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
            // Only Id selects the row; the name plays no part in the lookup.
            strSql = "SELECT fld_id, fld_persontype FROM t_person_types " +
               "WHERE fld_id = " + SafeInt(intId);

            oCmd.Connection = oConn;
            oCmd.CommandText = strSql;
            oTmpRs = oCmd.ExecuteReader();
            // When no row has that Id nothing changes: Id keeps the requested value and Name keeps
            // what it held, so Id alone cannot reveal a miss.
            if (oTmpRs.Read())
            {
               GetAllProperties(oTmpRs);
            }

            oTmpRs.Close();
            oTmpRs = null;
            oCmd.Dispose();
            oCmd = null;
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
            // Only the name is inserted; SET NOCOUNT ON keeps the INSERT's row count out of the
            // results, so the reader's first row is the @@IDENTITY value that becomes Id.
            strSql = "SET NOCOUNT ON; INSERT INTO t_person_types ( " + 
               " fld_persontype) VALUES (" + 
               SafeString(strPersontype) + "); SELECT @@IDENTITY as fld_id;";
            
            oCmd.Connection = oConn;
            oCmd.CommandText = strSql;
            oTmpRs = oCmd.ExecuteReader();
            if (oTmpRs.Read())
            {
               intId = Convert.ToInt32(oTmpRs[0]);
            }

            oTmpRs.Close();
            oTmpRs = null;
            oCmd.Dispose();
            oCmd = null;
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
            // Renames the row whose fld_id equals Id; an Id matching no row changes nothing and
            // raises no error.
            strSql = "UPDATE t_person_types SET " + 
               "fld_persontype = " + SafeString(strPersontype) + " WHERE fld_id = " + SafeInt(intId);
             
            oCmd.Connection = oConn;
            oCmd.CommandText = strSql;
            oCmd.ExecuteNonQuery();
            oCmd.Dispose();
            oCmd = null;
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
            // Filters by name and, when nonzero, by Id; the rows go into a DataTable named
            // "Dataset".
            strSql = "SELECT fld_id, fld_persontype FROM t_person_types WHERE " + GetWhereSqlAllFields();
            
            oCmd = new SqlDataAdapter(strSql, oConn);
            oCmd.Fill(oDts, "Dataset");
            oCmd.Dispose();
            oCmd = null;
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
            // Deletes by Id alone, whatever Name holds.
            strSql = "DELETE FROM t_person_types WHERE fld_id = " + SafeInt(intId);
             
            oCmd.Connection = oConn;
            oCmd.CommandText = strSql;
            oCmd.ExecuteNonQuery();
            oCmd.Dispose();
            oCmd = null;
         }
         catch (SqlException)
         {
            throw;
         }

      }

      public override string ToString()
      {
         // Returns Name, which is null until set or loaded.
         return Name;
      }

      /// <summary>
      /// Retourne une chaine de caracteres représentant les valeur Where sql pour tout les champs.
      /// </summary>
      public virtual string GetWhereSqlAllFields()
      {
         string strWhere;
         
         // SqlStringSearch's text follows 1=1 with no connector, so it has to carry its own AND or
         // be empty; the key condition is added only when Id is nonzero.
         strWhere = " 1=1 " + SqlStringSearch("t_person_types.fld_persontype", strPersontype, SqlHelper.SearchType.AndBothWildCard) + "  ";

         if (intId != 0)
         {
            strWhere = strWhere + " AND t_person_types.fld_id = " + SafeInt(intId);
         }         
         
         return strWhere;
      }

      /// <summary>
      /// Met a jour toutes les proprietes a partir du recordset passé en parametre.
      /// </summary>
      /// <param name="oTmpRs">Recordset contenant les données.</param>
      private void GetAllProperties(SqlDataReader oTmpRs)
      {
         
         // Only the name is read: Load selects fld_id too, but Id already equals it because Load
         // filters on Id. A null name becomes an empty string.
         strPersontype = Convert.ToString(oTmpRs ["fld_persontype"]);

      }

      /// <summary>
      /// Holds no connection string until Connection is set.
      /// </summary>
      private SqlConnection oConn = new SqlConnection();

   }
}
