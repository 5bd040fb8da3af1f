/*
 * Reads and writes rows that link users to application roles. Writes go to the UserRoles table.
 * Reads go to UserRolesInfo and return only rows with Deleted=0. Save inserts when UserRoleId is
 * zero or less and updates that row otherwise.
 */
using System;

namespace ZalteLinlication
{
    public static class UserRoleHandler
    {
        /// <summary>
        /// Removal is handed to ProDelete, keyed on UserRoleId.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int UserRoleId)
        {
            using (var Detail = new JsonArray())
            {
                Detail.Add("UserRoleId", UserRoleId, FieldType.Integer);
                using (var Sql = new SqlOption(SqlSource.Platform))
                {
                    return Application.Query.ProDelete(User, RunOption, Sql, "UserRoles", Detail, "UserRoleId");
                }
            }
        }
        /// <summary>
        /// Returns every live role link for one user.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int UserId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, @"Select * 
from 
UserRolesInfo where (Deleted=0)and(UserId=" + UserId.ToString() + ")");
            }
        }
        /// <summary>
        /// The live roles of every user, in user order.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption)
        {
            using (var Sql = new AdvSql(SqlSource.Platform, "UserRolesInfo"))
            {
                Sql.Append("Deleted", false, FieldType.Boolean);
                Sql.OrderBy = "UserId";
                return Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
            }
        }
        /// <summary>
        /// Returns at most one row; a link whose Deleted flag is set yields no rows.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, int UserRoleId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, @"Select top 1 * 
from 
UserRolesInfo where (Deleted=0)and(UserRoleId=" + UserRoleId.ToString() + ")");
            }
        }
        /// <summary>
        /// Deleted is written as false on both paths, so updating a link whose Deleted flag was set
        /// makes it live again.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, UserRole UserRole)
        {
            using (var Detail = new JsonArray())
            {
                Detail.Add("UserId", UserRole.UserId, FieldType.Integer);
                Detail.Add("ApplicationRoleId", UserRole.ApplicationRoleId, FieldType.Integer);
                Detail.Add("Deleted", "false", FieldType.Boolean);
                using (var Sql = new SqlOption(SqlSource.Platform))
                {
                    // A positive id updates that row; zero or a negative id inserts a new row and
                    // returns its UserRoleId.
                    if (UserRole.UserRoleId > 0)
                    {
                        Detail.Add("UserRoleId", UserRole.UserRoleId);
                        return Application.Query.ProUpdate(User, RunOption, Sql, "UserRoles", Detail, "UserRoleId");
                    }
                    return Application.Query.ProInsert(User, RunOption, Sql, "UserRoles", Detail, "UserRoleId");
                }
            }
        }
    }
}
