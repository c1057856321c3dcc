/*
 * Extends Person with the login row in t_person_user, linked by fld_person_id, and adds group
 * membership in t_user_groups and permission checks through group grants. Load, SaveNew, Save and
 * List each combine a call into the Person base with their own SQL on the base connection. The
 * inherited Id is the link: it selects the login row, it is written as fld_person_id, and a load
 * fills it from that column. HasPermission uses the PersonId field instead, which Load sets from
 * the row, so a user is normally loaded before its permissions are checked.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Globalization;
using ZenveNo.Data;

namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Used to get the current user and compare it with different permission items
    /// </summary>
    public class User : Person, IUser
    {
        private bool			blnEnabled;
        /// <summary>
        /// Both dates are kept as strings. They pass through SafeDateTime when written and
        /// ToDateTime when read.
        /// </summary>
        private string			strExpiredate;
        /// <summary>
        /// Stored and compared as given. GetWhereSqlAllFields matches it exactly when it is set.
        /// </summary>
        private string			strPassword;
        private string			strPassword_updatedate;
        /// <summary>
        /// Filled from fld_person_id by GetAllProperties and read by HasPermission. Inserts and
        /// updates write Id rather than this field.
        /// </summary>
        private int				intPerson_id;
        private string			strSettings;
        /// <summary>
        /// When set, it acts as an exact-match filter in Load and List, so a user can be loaded by
        /// name with Id left at 0.
        /// </summary>
        private string			strUsername;


        #region Properties

        public object Connection 
        {
            // Stores the connection in the Person base, which every query here uses. A value that
            // is not a SqlConnection throws InvalidCastException.
            set{base.Connection=(SqlConnection)value;}
        }

        public bool  Enabled
        {
            get{return blnEnabled;}
            set{blnEnabled=value;}
        }

        public string  ExpireDate
        {
            get{return strExpiredate;}
            set{strExpiredate=value;}
        }

        public string  Password
        {
            get{return strPassword;}
            set{strPassword=value;}
        }

        public string  PasswordUpdateDate
        {
            get{return strPassword_updatedate;}
            set{strPassword_updatedate=value;}
        }

        public int  PersonId
        {
            get{return intPerson_id;}
            set{intPerson_id=value;}
        }

        public string  Settings
        {
            get{return strSettings;}
            set{strSettings=value;}
        }

        public string  Username
        {
            get{return strUsername;}
            set{strUsername=value;}
        }

        #endregion

        /// <summary>
        /// Loads an instance of the User class.
        /// </summary>
        public override void Load()
        {
            string				strSQL;
            SqlDataReader		oTmpRs;

            SqlCommand command = new SqlCommand();

            try	
            {
                // The base load runs first with whatever Id is set. It runs again at the end,
                // after Id may have changed.
                base.Load();

                //   Build the SQL to select the values from the database
                strSQL = "SELECT fld_enabled, fld_expiredate, fld_password, fld_password_updatedate, fld_person_id, ";
                strSQL = strSQL + "fld_settings, fld_username ";
                strSQL = strSQL + "FROM t_person_user ";
                // Every set field becomes a filter, so a caller can load by Username alone with Id
                // 0, or by Id. If several rows match, the first one read is used.
                strSQL = strSQL + "WHERE " + GetWhereSqlAllFields();

				command.Connection = base.Connection;
				command.CommandText = strSQL;
				 
				oTmpRs = command.ExecuteReader();


				// When no login row matches, Id is set from the current PersonId field instead.
				// When a row is found, GetAllProperties sets Id only if it was 0.
				if(oTmpRs.Read())
				{
					GetAllProperties(oTmpRs);
				}
				else
				{
					//If environment does not find user, hence use setted personid as returen 
					Id = intPerson_id;
				}
                
				// The reader is closed before base.Load issues its own query on the same
				// connection.
				oTmpRs.Close();
				command.Dispose();

                // Reloads the Person part using the Id that may have just changed. For example,
                // with Username set and Id 0, the filter finds the login row with fld_person_id
                // 12, Id becomes 12, and this call loads person 12.
                base.Load();

            }
            catch ( SqlException )
            {
                throw;
            }
        }




        /// <summary>
        /// Saves an instance of the User class to the database.
        /// </summary>
        public override void SaveNew()
        {
            string			strSQL;

            SqlDataReader	reader;

            SqlCommand		command = new SqlCommand();

            try
            {
                // A nonzero Id means the person row already exists, so it is only loaded. With Id
                // 0, the base creates the person row, and Id as it stands after that call is
                // written as fld_person_id.
                if(Id != 0)
                {
                    base.Load();
                }
                else
                {
                    base.SaveNew();
                }
                
                //   Build the SQL.
                strSQL = "SET NOCOUNT ON; ";
                strSQL = strSQL + "INSERT INTO t_person_user ( fld_enabled, fld_expiredate, fld_password, fld_password_updatedate, fld_person_id, fld_settings, fld_username) VALUES (";
                strSQL = strSQL + SafeBoolean(blnEnabled); 
                strSQL = strSQL + ", "; 
                strSQL = strSQL + SafeDateTime(strExpiredate);
                strSQL = strSQL + ", "; 
                strSQL = strSQL + SafeString(strPassword);
                strSQL = strSQL + ", "; 
                strSQL = strSQL + SafeDateTime(strPassword_updatedate);
                strSQL = strSQL + ", "; 
                // Id, not the PersonId field, is written as the link to t_person.
                strSQL = strSQL + SafeInt(Id); 
                strSQL = strSQL + ", "; 
                strSQL = strSQL + SafeString(strSettings);
                strSQL = strSQL + ", "; 
                strSQL = strSQL + SafeString(strUsername);
                strSQL = strSQL + ");";

                command.Connection = base.Connection;
                command.CommandText = strSQL;

                // No rows are read; the reader is opened only to run the batch and is then closed.
                reader = command.ExecuteReader();

                reader.Close();
                command.Dispose();
            }
            catch( SqlException )
            {
                throw;
            }
        }


        /// <summary>
        /// Updates an existing User in the database.
        /// </summary>
        public override void Save()
        {
            string			strSQL;

            SqlCommand		command = new SqlCommand();



            try
            {
                // Person columns are updated first. The login row is then matched by Id.
                base.Save();

                //   Build the SQL.
                strSQL = "UPDATE t_person_user SET ";
                strSQL = strSQL + "fld_enabled = " + SafeBoolean( blnEnabled ) + ", ";
                strSQL = strSQL + "fld_expiredate = " + SafeDateTime(strExpiredate) + ", ";
                strSQL = strSQL + "fld_password = " + SafeString(strPassword) + ", ";
                strSQL = strSQL + "fld_password_updatedate = " + SafeDateTime(strPassword_updatedate) + ", ";
                strSQL = strSQL + "fld_settings = " + SafeString(strSettings) + ", ";
                strSQL = strSQL + "fld_username = " + SafeString(strUsername) + " ";
                // Keyed by fld_person_id = Id. Every login column is overwritten with the current
                // fields, including null ones.
                strSQL = strSQL + "WHERE fld_person_id = " + SafeInt(Id);

                command.Connection = base.Connection;
                command.CommandText = strSQL;

                command.ExecuteNonQuery();
                command.Dispose();

            }
            catch( SqlException )
            {
                throw;
            }
        }



        /// <summary>
        /// Returns all users matching the search fields.
        /// </summary>
        public override DataSet List()
        {
            string					strSQL;

            SqlDataAdapter		myCommand;

            DataSet				objDataSet = new DataSet (); 
        
            try
            {
                strSQL = "SELECT t_person.fld_id, t_person_user.fld_person_id, t_person_user.fld_username, ";
                strSQL = strSQL + "t_person_user.fld_password, t_person_user.fld_password_updatedate, ";
                strSQL = strSQL + "t_person_user.fld_expiredate, t_person_user.fld_settings, t_person_user.fld_enabled, ";
                strSQL = strSQL + "t_person.fld_uniqueid, t_person.fld_createdate, t_person.fld_updatedate, ";
                strSQL = strSQL + "t_person.fld_birthdate, t_person.fld_male, t_person.fld_personnumber, ";
                strSQL = strSQL + "t_person.fld_firstname, t_person.fld_lastname, t_person.fld_initials, ";
                strSQL = strSQL + "t_person.fld_address, t_person.fld_address2, t_person.fld_zipcode, ";
                strSQL = strSQL + "t_person.fld_city, t_person.fld_state, t_person.fld_county, t_person.fld_country_id, ";
                strSQL = strSQL + "t_person.fld_telephone, t_person.fld_faxnumber, t_person.fld_cellularnumber, ";
                strSQL = strSQL + "t_person.fld_email, t_person.fld_remarks ";
                // The inner join keeps only persons that have a login row. The WHERE text is this
                // class's GetWhereSqlAllFields, so only t_person_user fields and Id filter the
                // list.
                strSQL = strSQL + "FROM t_person INNER JOIN t_person_user ON t_person.fld_id = t_person_user.fld_person_id  WHERE " + GetWhereSqlAllFields();

                // Create the SQLAdapter.
                myCommand = new SqlDataAdapter(strSQL, base.Connection);

                // Fill the DataSet.
                myCommand.Fill(objDataSet,"Users");

                // The rows are already in the DataSet when the adapter is disposed.
                myCommand.Dispose();
            }
            catch ( SqlException )
            {
                throw;
            }
      
            // The result table is named Users and has one row per matching login.
            return objDataSet;
        }
        
        /// <summary>
        /// Removes an instance of the User class from the database.
        /// </summary>
        public override void Delete()
        {
            string			strSQL;

            SqlCommand		command = new SqlCommand();

            try
            {                 
                // Delete the user
                strSQL = "DELETE FROM t_person_user WHERE fld_person_id = " + SafeInt(Id);

                // Only the t_person_user row is deleted. The t_person row and any t_user_groups
                // rows are left as they are, since base.Delete is not called.
                command.Connection = base.Connection;
                command.CommandText = strSQL;
                command.ExecuteNonQuery();
                command.Dispose();
            }
            catch ( SqlException )
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a portion of SQL where clause based on all search fields.
        /// </summary>
        /// <returns>SQL string.</returns>
        public override string GetWhereSqlAllFields()
        {
            string strSQL;

            // Each text field is matched exactly with AndNoWildCard. The two dates are first
            // passed through SafeDateTime with false as the second argument.
            strSQL = "1=1 " 
                +SqlStringSearch("t_person_user.fld_expiredate", SafeDateTime(strExpiredate, false), SqlHelper.SearchType.AndNoWildCard) + " "
                +SqlStringSearch("t_person_user.fld_password", strPassword, SqlHelper.SearchType.AndNoWildCard) + " "
                +SqlStringSearch("t_person_user.fld_password_updatedate", SafeDateTime(strPassword_updatedate, false), SqlHelper.SearchType.AndNoWildCard) + " "
                +SqlStringSearch("t_person_user.fld_settings", strSettings, SqlHelper.SearchType.AndNoWildCard) + " "
                +SqlStringSearch("t_person_user.fld_username", strUsername, SqlHelper.SearchType.AndNoWildCard) + "  ";

            // Boolean fields
            if( blnEnabled == true  )
                strSQL = strSQL + " AND t_person_user.fld_enabled = " + SafeBoolean( blnEnabled );

              

            // Integer fields
            if( Id != 0 )
                strSQL = strSQL + " AND t_person_user.fld_person_id = " + SafeInt(Id);

            // An Enabled value of false adds no condition, so false matches either state while
            // true requires enabled users. Id 0 likewise means any person. Example: Username set,
            // Enabled true, Id 0 gives 1=1, the username condition and an fld_enabled condition.
            return strSQL;
        }
                
        private void GetAllProperties(SqlDataReader oTmpRs)
        {
            // Each column is converted as it is read. A NULL in fld_enabled or fld_person_id makes
            // Convert throw InvalidCastException.
            blnEnabled = Convert.ToBoolean( oTmpRs["fld_enabled"] );
            strExpiredate = ToDateTime( Convert.ToString( oTmpRs["fld_expiredate"], CultureInfo.InvariantCulture ));
            strPassword = Convert.ToString( oTmpRs["fld_password"] );
            strPassword_updatedate = ToDateTime( Convert.ToString( oTmpRs["fld_password_updatedate"], CultureInfo.InvariantCulture ));
            intPerson_id = Convert.ToInt32( oTmpRs["fld_person_id"], CultureInfo.InvariantCulture );
            strSettings = Convert.ToString( oTmpRs["fld_settings"], CultureInfo.InvariantCulture );
            strUsername = Convert.ToString( oTmpRs["fld_username"], CultureInfo.InvariantCulture );
			
            // An Id already set is kept, so loading by Id does not overwrite it. Only a lookup
            // with Id 0 takes the row's person id.
            if (Id == 0)
            {
                Id = intPerson_id;
            }
        }


        public override string ToString()
        {
            // Returns the login name, or null until it is loaded or set.
            return Username;
        }

        /// <summary>
        /// Adds a User to a specific group
        /// </summary>
        /// <param name="groupId">The id of the group that the user will be added to.</param>
        public void AddUserGroup(int groupId)
        {
            string					strSQL;

            SqlCommand				command = new SqlCommand();

            try
            {
                // Pairs this user's Id with the given group, so Id must already be set.
                strSQL = "INSERT INTO t_user_groups( fld_user_id, fld_group_id ) VALUES (" + SafeInt(Id) + ", " + SafeInt(groupId) + ");";


                command.Connection = base.Connection;
                command.CommandText = strSQL;

                command.ExecuteNonQuery();
                command.Dispose();
            }
            catch ( SqlException )
            {
                throw;
            }
        }

        /// <summary>
        /// Removes a User from a specific group
        /// </summary>
        /// <param name="groupId">The id of the group that the user will be removed from.</param>
        public void RemoveUserGroup(int groupId)
        {
            string					strSQL;

            SqlCommand				command = new SqlCommand();

            try
            {                 
                //   Build the SQL to delete the values from the database
                strSQL = "DELETE FROM t_user_groups WHERE fld_user_id = " + SafeInt(Id) + " AND fld_group_id = " + SafeInt(groupId);

                // Removes only the pair for this Id and group. If no such pair exists, nothing is
                // removed and no error is raised.
                command.Connection = base.Connection;
                command.CommandText = strSQL;
                command.ExecuteNonQuery();
                command.Dispose();
            }
            catch ( SqlException )
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a DataSet with the User's UserGroups.
        /// </summary>
        /// <returns>DataSet containing the User's UserGroup info.</returns>
        public DataSet GetUserGroups()
        {
            string					strSQL;

            SqlDataAdapter			myCommand;

            DataSet					objDataSet = new DataSet (); 
        
            try
            {
                strSQL = "SELECT t_person_user.fld_person_id, t_user_groups.fld_group_id, t_group.fld_groupname FROM ";
                strSQL = strSQL + "t_user_groups INNER JOIN t_group ON t_user_groups.fld_group_id = t_group.fld_id ";
                strSQL = strSQL + "INNER JOIN t_person_user ON t_user_groups.fld_user_id = t_person_user.fld_person_id ";
                // Joining t_group lists only groups that exist. Each row carries this user's id,
                // the group id and the group name.
                strSQL = strSQL + "WHERE t_person_user.fld_person_id = " + SafeInt(Id) + "";

                // Create the SQLAdapter.
                myCommand = new SqlDataAdapter(strSQL, base.Connection);

                // Fill the DataSet.
                myCommand.Fill(objDataSet,"UserGroups");

                myCommand.Dispose();
            }
            catch ( SqlException )
            {
                throw;
            }
      
            // The result table is named UserGroups and is empty when the user belongs to no group.
            return objDataSet;
        }


        /// <summary>
        /// Checks if the user i granted to Create, Read, Update or Delete.
        /// </summary>
        /// <returns>TRUE if the user has the correct permissions.</returns>
        public virtual bool HasPermission(string permissionName, PermissionTypes types)
        {
            StringBuilder				strSQL = new StringBuilder();
            SqlCommand				command = new SqlCommand();
            SqlDataReader			reader;

            // Stays false unless the query returns a row.
            bool						returnValue = false;

            try
            {
                strSQL.Append("SELECT t_person_user.fld_person_id, t_group_permissions.fld_create, t_group_permissions.fld_read, ");
                strSQL.Append("t_group_permissions.fld_update, t_group_permissions.fld_delete, t_permission.fld_permissionname, ");
                strSQL.Append("t_permission.fld_code FROM t_person_user INNER JOIN ");
                strSQL.Append("t_user_groups ON t_person_user.fld_person_id = t_user_groups.fld_user_id INNER JOIN ");
                strSQL.Append("t_group ON t_user_groups.fld_group_id = t_group.fld_id INNER JOIN ");
                strSQL.Append("t_group_permissions ON t_group.fld_id = t_group_permissions.fld_group_id INNER JOIN ");
                strSQL.Append("t_permission ON t_group_permissions.fld_permission_id = t_permission.fld_id ");
                // Uses the PersonId field, not Id. It is set by Load or through PersonId, and if
                // left unset the check runs for person id 0.
                strSQL.Append("WHERE t_person_user.fld_person_id = " + SafeInt(intPerson_id));
                // The permission is matched by its exact name.
                strSQL.Append(" AND t_permission.fld_permissionname = " + SafeString(permissionName));

                // Each requested flag adds its own condition on the same joined row, so one group
                // must grant every requested flag. Example: Create|Read appends fld_create = 1 and
                // fld_read = 1, so a user whose one group grants Create and another grants Read
                // gets false. With no flags set, the query only checks membership in a group
                // holding the permission.
                if ((types & PermissionTypes.Create) == PermissionTypes.Create)
                {
                    strSQL.Append(" AND fld_create = 1");
                }

                if ((types & PermissionTypes.Read) == PermissionTypes.Read)
                {
                    strSQL.Append(" AND fld_read = 1");
                }

                if ((types & PermissionTypes.Update) == PermissionTypes.Update)
                {
                    strSQL.Append(" AND fld_update = 1");
                }

                if ((types & PermissionTypes.Delete) == PermissionTypes.Delete)
                {
                    strSQL.Append(" AND fld_delete = 1");
                }

                // Runs on the base connection, which must be open.
                command.Connection = base.Connection;
                command.CommandText = strSQL.ToString();

                reader = command.ExecuteReader();

                // Any row means granted. Several groups granting the permission give the same
                // result.
                if (reader.Read() )
                {
                    returnValue = true;
                }

                reader.Close();
                command.Dispose();

                // The reader and command are released before the result is returned.
                return returnValue;
            }
            catch ( SqlException )
            {
                throw;
            }
        }

        /// <summary>
        /// Checks if the user i granted to Create, Read, Update or Delete.
        /// </summary>
        /// <returns>TRUE if the user has the correct permissions.</returns>
        public virtual bool HasPermission(int code, PermissionTypes types)
        {
            StringBuilder				strSQL = new StringBuilder();
            SqlCommand					command = new SqlCommand();
            SqlDataReader				reader;

            bool						returnValue = false;

            try
            {
                strSQL.Append("SELECT t_person_user.fld_person_id, t_group_permissions.fld_create, t_group_permissions.fld_read, ");
                strSQL.Append("t_group_permissions.fld_update, t_group_permissions.fld_delete, t_permission.fld_permissionname, ");
                strSQL.Append("t_permission.fld_code FROM t_person_user INNER JOIN ");
                strSQL.Append("t_user_groups ON t_person_user.fld_person_id = t_user_groups.fld_user_id INNER JOIN ");
                strSQL.Append("t_group ON t_user_groups.fld_group_id = t_group.fld_id INNER JOIN ");
                strSQL.Append("t_group_permissions ON t_group.fld_id = t_group_permissions.fld_group_id INNER JOIN ");
                strSQL.Append("t_permission ON t_group_permissions.fld_permission_id = t_permission.fld_id ");
                // As in the name overload, the PersonId field identifies the user.
                strSQL.Append("WHERE t_person_user.fld_person_id = " + SafeInt(intPerson_id));
                // Same joins as the name overload, but the permission is found by comparing
                // fld_code with an integer value.
                strSQL.Append(" AND t_permission.fld_code = " + SafeInt(code));

                // Flags combine as in the name overload: every requested flag must be set on one
                // matching group row.
                if ((types & PermissionTypes.Create) == PermissionTypes.Create)
                {
                    strSQL.Append(" AND fld_create = 1");
                }

                if ((types & PermissionTypes.Read) == PermissionTypes.Read)
                {
                    strSQL.Append(" AND fld_read = 1");
                }

                if ((types & PermissionTypes.Update) == PermissionTypes.Update)
                {
                    strSQL.Append(" AND fld_update = 1");
                }

                if ((types & PermissionTypes.Delete) == PermissionTypes.Delete)
                {
                    strSQL.Append(" AND fld_delete = 1");
                }

                command.Connection = base.Connection;
                command.CommandText = strSQL.ToString();

                reader = command.ExecuteReader();

                // True as soon as one matching row is read.
                if (reader.Read() )
                {
                    returnValue = true;
                }

                reader.Close();
                command.Dispose();

                return returnValue;
            }
            catch ( SqlException )
            {
                throw;
            }
        }
    }
}
