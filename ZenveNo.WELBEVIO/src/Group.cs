/*
 * Maps one row of the t_group table to an object and manages its links to permissions and users.
 * Each SQL statement is built as text from the Id and GroupName fields and run on the connection
 * assigned through Connection. The caller sets Connection first, then sets Id and calls Load,
 * Save, Delete or the link methods, or sets GroupName and calls SaveNew, which writes the
 * generated key back into Id. Methods that use a reader or command need the connection already
 * open, while the three DataSet methods fill through SqlDataAdapter, which opens and closes a
 * closed connection itself. Every SqlException is rethrown unchanged to the caller.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using ZenveNo.Data;
using System.IO;
using System.Text;

namespace ZenveNo.WELBEVIO
{

    public class Group : SqlHelper, IGroup
    {
        #region MemberVariables

        /// <summary>
        /// Starts as a connection with no connection string, so it cannot reach a database until
        /// Connection replaces it.
        /// </summary>
        private SqlConnection oConn = new SqlConnection();
        private string strGroupname;
        /// <summary>
        /// Zero means no stored row yet; GetWhereSqlAllFields treats zero as "do not filter by id".
        /// </summary>
        private int intId;


        #endregion

        #region Accessors

        /// <summary>
        /// Write-only; the object never opens or closes this connection, so its lifetime belongs to
        /// the caller.
        /// </summary>
        public SqlConnection Connection
        {
            set { oConn = value; }
        }

        public string GroupName
        {
            get { return strGroupname; }
            set { strGroupname = value; }
        }

        public int Id
        {
            get { return intId; }
            set { intId = value; }
        }

        #endregion

        #region StandardMethods
        /// <summary>
        /// Fetches the row whose fld_id equals Id and copies its name into GroupName; when no row
        /// matches, GroupName keeps its previous value and no error is raised.
        /// </summary>
        public virtual void Load()
        {
            string strSql;
            SqlDataReader oTmpRs;
            SqlCommand oCmd = new SqlCommand();

            try
            {
                strSql = "SELECT fld_groupname, fld_id FROM t_group" + " WHERE fld_id = " + SafeInt(intId);
                oCmd.Connection = oConn;
                oCmd.CommandText = strSql;

                oTmpRs = oCmd.ExecuteReader();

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

        /// <summary>
        /// Inserts GroupName as a new row and reads the generated key back in the same batch,
        /// storing it in Id so later calls such as Save, Delete or AddUser address the new row.
        /// </summary>
        public virtual void SaveNew()
        {
            string strSql;
            SqlDataReader prs;
            SqlCommand oCmd = new SqlCommand();

            try
            {
                // SET NOCOUNT ON suppresses the row-count message of the INSERT so that the first
                // result the reader sees is the SELECT of @@IDENTITY.
                strSql = "SET NOCOUNT ON; INSERT INTO t_group " +
                  "( fld_groupname) VALUES (" +
                  SafeString(strGroupname) + "); SELECT @@IDENTITY as fld_id;";
                oCmd.Connection = oConn;
                oCmd.CommandText = strSql;
                prs = oCmd.ExecuteReader();

                if (prs.Read())
                {
                    // prs[0] is the fld_id alias; Convert.ToInt32 turns the numeric identity value
                    // into an int, and Id stays unchanged if no row comes back.
                    intId = System.Convert.ToInt32(prs[0]);
                }

                prs.Close();
                prs = null;
                oCmd.Dispose();
                oCmd = null;
            }
            catch (SqlException)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes GroupName to the row identified by Id, storing only the name column; an Id that
        /// matches no row updates nothing and raises no error.
        /// </summary>
        public virtual void Save()
        {
            string strSql;
            SqlCommand oCmd = new SqlCommand();

            try
            {
                strSql = "UPDATE t_group SET fld_groupname = " + SafeString(strGroupname) + " WHERE fld_id = " + SafeInt(intId);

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
        /// Returns matching groups in a DataSet table named Groups, filtered by the current
        /// GroupName and Id through GetWhereSqlAllFields, so an object with Id 0 is filtered by
        /// name only.
        /// </summary>
        public virtual DataSet List()
        {
            string strSql;
            SqlDataAdapter oTmpRsAdapter;
            DataSet dsT = new DataSet();

            try
            {
                strSql = "SELECT fld_groupname, fld_id FROM t_group" + " WHERE " + GetWhereSqlAllFields();
                oTmpRsAdapter = new SqlDataAdapter(strSql, oConn);
                oTmpRsAdapter.Fill(dsT, "Groups");
                oTmpRsAdapter.Dispose();
                oTmpRsAdapter = null;
            }
            catch (SqlException)
            {
                throw;
            }
            return dsT;
        }

        /// <summary>
        /// Removes the t_group row for Id; this statement touches no rows in t_group_permissions or
        /// t_user_groups.
        /// </summary>
        public void Delete()
        {
            string strSql;
            SqlCommand oCmd = new SqlCommand();

            try
            {
                strSql = "DELETE FROM t_group WHERE fld_id = " + SafeInt(intId);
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

        ~Group() { }

        #endregion

        #region Utilities
        /// <summary>
        /// Returns GroupName, which is null until it is set or loaded.
        /// </summary>
        override public string ToString()
        {
            return (strGroupname);
        }

        /// <summary>
        /// Builds the body of the WHERE clause for List from the current field values.
        /// </summary>
        public virtual string GetWhereSqlAllFields()
        {
            // The constant 1=1 gives every following clause a leading AND to attach to, so the
            // text stays valid whether or not any filter is added.
            string strMyFilter = " 1=1 " + SqlStringSearch("t_group.fld_groupname", strGroupname, SqlHelper.SearchType.AndBothWildCard) + "  ";

            // Example: with Id 7 the result is the 1=1 prefix, then the name search text, then "
            // AND t_group.fld_id = " followed by SafeInt(7); with Id 0 the id clause is left out.
            if (intId != 0)
            {
                strMyFilter = strMyFilter + " AND t_group.fld_id = " + SafeInt(intId);
            }

            return strMyFilter;
        }

        /// <summary>
        /// Links a permission to this group, storing four bit columns taken from the flags in type.
        /// </summary>
        public void AddPermission(int permissionId, PermissionTypes type)
        {
            SqlCommand oCmd = new SqlCommand();
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.Append("INSERT INTO t_group_permissions( fld_permission_id, fld_group_id, ");
                sb.Append(" fld_create, fld_read, fld_update, fld_delete)");
                sb.Append(" VALUES (");
                sb.Append(SafeInt(permissionId));
                sb.Append(", " + SafeInt(intId));
                // Each flag is tested with a bitwise AND, and the four tests append in the same
                // order as the column list: create, read, update, delete. Example: Read combined
                // with Update yields ", 0, 1, 1, 0" after the two ids.
                if ((type & (PermissionTypes.Create)).Equals(PermissionTypes.Create))
                {
                    sb.Append(", 1");
                }
                else
                {
                    sb.Append(", 0");
                }
                if ((type & (PermissionTypes.Read)).Equals(PermissionTypes.Read))
                {
                    sb.Append(", 1");
                }
                else
                {
                    sb.Append(", 0");
                }
                if ((type & (PermissionTypes.Update)).Equals(PermissionTypes.Update))
                {
                    sb.Append(", 1");
                }
                else
                {
                    sb.Append(", 0");
                }
                if ((type & (PermissionTypes.Delete)).Equals(PermissionTypes.Delete))
                {
                    sb.Append(", 1");
                }
                else
                {
                    sb.Append(", 0");
                }
                sb.Append(");");
                oCmd.Connection = oConn;
                oCmd.CommandText = sb.ToString();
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
        /// Deletes the link between permissionId and this group; if no such link exists, nothing
        /// changes and no error is raised.
        /// </summary>
        public void RemovePermission(int permissionId)
        {
            string strSql;
            SqlCommand oCmd = new SqlCommand();

            try
            {
                strSql = "DELETE FROM t_group_permissions WHERE fld_permission_id = " + SafeInt(permissionId) + " AND fld_group_id = " + SafeInt(intId);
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
        /// Returns this group's permission links with their flag columns and the permission name in
        /// a table named GroupPermissions; the inner join drops links whose permission id has no
        /// t_permission row.
        /// </summary>
        public DataSet GetPermissionList()
        {
            string strSql;
            SqlDataAdapter oTmpRsAdapter;
            DataSet dsT = new DataSet();

            try
            {
                strSql = "SELECT t_group_permissions.fld_permission_id, "
                  + "t_group_permissions.fld_create, "
                  + "t_group_permissions.fld_read, "
                  + "t_group_permissions.fld_update, "
                  + "t_group_permissions.fld_delete, "
                  + "t_permission.fld_permissionname "
                  + "FROM t_group_permissions INNER JOIN t_permission ON t_group_permissions.fld_permission_id = t_permission.fld_id "
                  + "WHERE t_group_permissions.fld_group_id = " + SafeInt(intId);

                oTmpRsAdapter = new SqlDataAdapter(strSql, oConn);
                oTmpRsAdapter.Fill(dsT, "GroupPermissions");
                oTmpRsAdapter.Dispose();
                oTmpRsAdapter = null;
            }
            catch (SqlException)
            {
                throw;
            }
            return dsT;
        }

        /// <summary>
        /// Adds the specified user to the group.
        /// </summary>
        /// <param name="userId">User ID.</param>
        public void AddUser(int userId)
        {
            string strSql;
            SqlCommand oCmd = new SqlCommand();

            try
            {
                // Id must already be set, for example by Load or SaveNew, since it supplies
                // fld_group_id.
                strSql = "INSERT INTO t_user_groups( fld_user_id, fld_group_id ) VALUES (" + SafeInt(userId) + ", " + SafeInt(intId) + ");";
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
        /// Remove the the specified user from the group.
        /// </summary>
        /// <param name="userId">User ID</param>
        public void RemoveUser(int userId)
        {
            string strSql;
            SqlCommand oCmd = new SqlCommand();

            try
            {
                // Removes only the link row for this user and group; the user and group rows
                // themselves remain.
                strSql = "DELETE FROM t_user_groups WHERE fld_user_id = " + SafeInt(userId) + " AND fld_group_id = " + SafeInt(intId);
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
        /// gets a list of the users in the group
        /// </summary>
        /// <returns></returns>
        public DataSet GetUserList()
        {
            string strSql;
            SqlDataAdapter oTmpRsAdapter;
            DataSet dsT = new DataSet();

            try
            {
                // The join equates fld_user_id with t_person_user.fld_person_id, so a user linked
                // through AddUser is listed only when its id matches a person row.
                strSql = "SELECT t_person_user.fld_person_id, "
                  + "t_person_user.fld_username "
                  + "FROM t_user_groups INNER JOIN t_person_user ON t_user_groups.fld_user_id = t_person_user.fld_person_id "
                  + "WHERE t_user_groups.fld_group_id = " + SafeInt(intId);

                oTmpRsAdapter = new SqlDataAdapter(strSql, oConn);
                oTmpRsAdapter.Fill(dsT, "Users");
                oTmpRsAdapter.Dispose();
                oTmpRsAdapter = null;
            }
            catch (SqlException)
            {
                throw;
            }
            return dsT;
        }

        /// <summary>
        /// Get all properties
        /// </summary>
        private void GetAllProperties(SqlDataReader oTmpRs)
        {
            // Reads the name by column name, so the column order of the SELECT does not matter,
            // and a NULL name becomes an empty string; Id is not read back because the query
            // already selected by it.
            strGroupname = System.Convert.ToString(oTmpRs["fld_groupname"]);
        }
        #endregion

    }
}
