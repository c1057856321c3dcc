/*
 * Maps one row of t_instrument onto fields and moves it to and from SQL Server as literal SQL
 * text. The row holds a firm id, a hardware group id and a hardware id plus a name, baud rate, COM
 * port number and USB flag. The caller sets Connection to an open connection, fills the
 * identifying fields and calls Load, SaveNew, Save, List or Delete, each building and disposing
 * its own command on that shared connection. GetWhereSqlAllFields turns every non-default field
 * into a filter for Load and List, while Save and Delete target only Id. IsVisible never reaches
 * t_instrument itself; it only makes List drop instruments whose hardware or hardware group is
 * hidden.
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
   /// Permet de gérer les objets de type <see cref="Instrument"/>.
   /// </summary>
   public class Instrument : ZenveNo.Data.SqlHelper, IInstrument
   {
      /// <summary>
      /// Ints at 0 and a false Usb add no condition in GetWhereSqlAllFields, so they act as "any
      /// value" when searching.
      /// </summary>
      private int intFirm_id;
      private int intGroup_id;
      private int intHardware_id;
      private int intId;
      private string strInstrumentname;
      private int intBaudrate;
      private int intComport;
      private bool blnUsb;
      /// <summary>
      /// Defaults to true, so List hides instruments of hidden hardware or groups unless this is
      /// set false; Load, SaveNew and Save neither read nor write it.
      /// </summary>
      private bool blnVisible = true;

      public int BaudRate
      {
         get { return intBaudrate;}
         set { intBaudrate=value;}
      } 

      public int Comport
      {
         get { return intComport;}
         set { intComport=value;}
      } 

      public bool Usb
      {
         get { return blnUsb;}
         set { blnUsb=value;}
      } 

      /// <summary>
      /// La propriété Connection qui permet de manipuler la connection sql.
      /// </summary>
      public SqlConnection Connection
      {
         // Every command runs on this connection, which must already be open when a method
         // executes.
         set { oConn = value;}
      } 
      
      public int FirmId
      {
         get { return intFirm_id;}
         set { intFirm_id=value;}
      } 

      public int GroupId
      {
         get { return intGroup_id;}
         set { intGroup_id=value;}
      } 

      public int HardwareId
      {
         get { return intHardware_id;}
         set { intHardware_id=value;}
      } 

      public int Id
      {
         get { return intId;}
         set { intId=value;}
      } 

      public string InstrumentName
      {
         get { return strInstrumentname;}
         set { strInstrumentname=value;}
      } 

      public bool IsVisible
      {
         get { return blnVisible;}
         set { blnVisible = value;}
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
            // GetAllProperties reads fld_id, so a load by name or other filter fills in the key.
            strSql = "SELECT fld_firm_id, fld_group_id, fld_hardware_id, fld_id, fld_instrumentname, " + 
               "fld_baudrate, fld_usb, fld_comport FROM t_instrument " +
               "WHERE " + GetWhereSqlAllFields();

            oCmd.Connection = oConn;
            oCmd.CommandText = strSql;
            oTmpRs = oCmd.ExecuteReader();
            // Only the first row is used; if nothing matches, Id becomes 0 while the other fields
            // keep their search values, so callers test Id to detect a miss.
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
            // Inserts seven columns and lets the server assign fld_id, which SELECT @@IDENTITY
            // returns; SET NOCOUNT ON keeps the INSERT's row count from coming ahead of that row.
            strSql = "SET NOCOUNT ON; INSERT INTO t_instrument ( " + 
               "fld_firm_id, fld_group_id, fld_hardware_id, " + 
               " fld_instrumentname, fld_baudrate, fld_comport, fld_usb) VALUES (" + 
               SafeInt(intFirm_id) + ", " + 
               SafeInt(intGroup_id) + ", " + 
               SafeInt(intHardware_id) + ", " + 
               SafeString(strInstrumentname) + ", " + 
               SafeInt(intBaudrate) + ", " + 
               SafeInt(intComport) + ", " + 
               SafeBoolean(blnUsb) + "); SELECT @@IDENTITY as fld_id;";
            
            oCmd.Connection = oConn;
            oCmd.CommandText = strSql;
            oTmpRs = oCmd.ExecuteReader();
            if (oTmpRs.Read())
            {
               // The identity value arrives as a decimal, so it is narrowed to int before becoming
               // Id.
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
            // Writes every data column to the row whose fld_id equals Id; the affected-row count
            // is ignored, so an Id that matches no row changes nothing and raises no error.
            strSql = "UPDATE t_instrument SET " + 
               "fld_firm_id = " + SafeInt(intFirm_id) + 
               ", fld_group_id = " + SafeInt(intGroup_id) + 
               ", fld_hardware_id = " + SafeInt(intHardware_id) + 
               ", fld_instrumentname = " + SafeString(strInstrumentname) + 
               ", fld_usb = " + SafeBoolean(blnUsb) + 
               ", fld_baudrate = " + SafeInt(intBaudrate) + 
               ", fld_comport = " + SafeInt(intComport) + 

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
            // Both INNER JOINs drop instruments whose fld_group_id or fld_hardware_id has no
            // matching t_hardware_group or t_hardware row, even when IsVisible is false. The
            // filter columns carry the t_instrument prefix because all three tables have an fld_id
            // column.
            strSql = "SELECT t_instrument.fld_baudrate, t_instrument.fld_comport, t_instrument.fld_id, " + 
               "t_instrument.fld_instrumentname, t_instrument.fld_hardware_id, t_instrument.fld_usb, " + 
               "t_instrument.fld_group_id, t_instrument.fld_firm_id  " + 
               "FROM t_instrument " +
               "INNER JOIN t_hardware_group ON t_instrument.fld_group_id = t_hardware_group.fld_id " +
               "INNER JOIN t_hardware ON t_instrument.fld_hardware_id = t_hardware.fld_id " +
               "WHERE " + GetWhereSqlAllFields();
            
            // Added after the WHERE text, so it only narrows: with the default IsVisible true, an
            // instrument whose hardware or group has fld_visible other than 1 is left out. The
            // rows go into a DataTable named "Instruments".
            if(blnVisible)
               strSql = strSql + " AND (t_hardware.fld_visible = 1) AND (t_hardware_group.fld_visible = 1) ";

            oCmd = new SqlDataAdapter(strSql, oConn);
            oCmd.Fill(oDts, "Instruments");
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
            // Deletes by Id only; the other fields, including any search criteria, are ignored.
            strSql = "DELETE FROM t_instrument WHERE fld_id = " + SafeInt(intId);
             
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
         // Null until a name is set or loaded.
         return strInstrumentname;
      }

      /// <summary>
      /// Retourne une chaine de caracteres représentant les valeur Where sql pour tout les champs.
      /// </summary>
      public virtual string GetWhereSqlAllFields()
      {
         string strWhere;
         
         // The text from SqlStringSearch follows 1=1 with no connector, so it has to bring its own
         // AND or be empty; every later condition starts with AND.
         strWhere = " 1=1 " + SqlStringSearch("t_instrument.fld_instrumentname", strInstrumentname, SqlHelper.SearchType.AndRightWildCard) + "  ";

         // Example: FirmId 2, HardwareId 5, Comport 3 and the rest default add " AND
         // t_instrument.fld_firm_id = " + SafeInt(2), then the hardware and COM port conditions,
         // in that order.
         if (intFirm_id != 0)
         {
            strWhere = strWhere + " AND t_instrument.fld_firm_id = " + SafeInt(intFirm_id);
         }         
         
         if (intGroup_id != 0)
         {
            strWhere = strWhere + " AND t_instrument.fld_group_id = " + SafeInt(intGroup_id);
         }         
         
         if (intHardware_id != 0)
         {
            strWhere = strWhere + " AND t_instrument.fld_hardware_id = " + SafeInt(intHardware_id);
         }         
         
         if (intId != 0)
         {
            strWhere = strWhere + " AND t_instrument.fld_id = " + SafeInt(intId);
         }         
         
         if (intBaudrate != 0)
         {
            strWhere = strWhere + " AND t_instrument.fld_baudrate = " + SafeInt(intBaudrate);
         }         
         
         if (intComport != 0)
         {
            strWhere = strWhere + " AND t_instrument.fld_comport = " + SafeInt(intComport);
         }         
         
         // Only true adds a condition, so a search cannot ask for non-USB instruments alone.
         if (blnUsb)
         {
            strWhere = strWhere + " AND t_instrument.fld_usb = " + SafeBoolean(blnUsb);
         }         
         
         return strWhere;
      }

      /// <summary>
      /// Met a jour toutes les proprietes a partir du recordset passé en parametre.
      /// </summary>
      /// <param name="oTmpRs">Recordset contenant les données.</param>
      private void GetAllProperties(SqlDataReader oTmpRs)
      {
         // A null baud rate or COM port leaves the previous value in place, which after a filtered
         // Load is the search value; the other int columns and fld_usb have no null check, and
         // Convert throws on DBNull for those types.
         if (oTmpRs["fld_baudrate"] != System.DBNull.Value)
         {
            intBaudrate = Convert.ToInt32(oTmpRs["fld_baudrate"], CultureInfo.InvariantCulture);
         }
         
         if (oTmpRs["fld_comport"] != System.DBNull.Value)
         {
            intComport = Convert.ToInt32(oTmpRs["fld_comport"], CultureInfo.InvariantCulture);
         }
         
         intFirm_id = Convert.ToInt32(oTmpRs ["fld_firm_id"], CultureInfo.InvariantCulture);

         intGroup_id = Convert.ToInt32(oTmpRs ["fld_group_id"], CultureInfo.InvariantCulture);

         intHardware_id = Convert.ToInt32(oTmpRs ["fld_hardware_id"], CultureInfo.InvariantCulture);

         // A null name becomes an empty string through Convert.ToString.
         strInstrumentname = Convert.ToString(oTmpRs ["fld_instrumentname"]);

         intId = Convert.ToInt32(oTmpRs ["fld_id"]);

         blnUsb = Convert.ToBoolean(oTmpRs ["fld_usb"], CultureInfo.InvariantCulture);

      }

      /// <summary>
      /// Holds no connection string until Connection is set.
      /// </summary>
      private SqlConnection oConn = new SqlConnection();

   }
}
