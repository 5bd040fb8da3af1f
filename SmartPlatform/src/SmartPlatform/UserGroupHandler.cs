/*
 * Manages user-to-group memberships: lookups on UserGroupsInfo and soft-delete edits on
 * UserGroups. Loads, LoadsByGroup and Save run through Application.Query. The id lookups and both
 * Delete overloads run through the query of User.Business(RunOption). Removal only sets Deleted to
 * 1.
 */
using System;
using System.Globalization;
using System.Linq;

namespace SmartPlatform
{
    static public class UserGroupHandler
    {
        /// <summary>
        /// Same conversion as in UserBusinessHandler: a parsable id becomes invariant-culture
        /// digits, anything else becomes NULL.
        /// </summary>
        static private String SqlNumber(String Value)
        {
            return long.TryParse(Value, out long Number) ? Number.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

        static public AdvData Loads(AdvUser User, RunOption RunOption, String UserId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Only active rows of the user are returned; a NULL id matches none.
                return Application.Query.ExecSQL(User, RunOption, SqlOption, $"Select * from UserGroupsInfo where (Deleted=0)and(UserId={SqlNumber(UserId)})");
            }
        }

        /// <summary>
        /// The members of a group (UserGroupsInfo by GroupId).
        /// </summary>
        static public AdvData LoadsByGroup(AdvUser User, RunOption RunOption, String GroupId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // When GroupId does not parse, Id stays 0 and the query asks for GroupId 0. The
                // value goes in as a parameter rather than as text.
                long.TryParse(GroupId, out long Id);
                return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from UserGroupsInfo where (Deleted=0)and(GroupId=" + SqlOption.AddParameter(Id) + ")");
            }
        }

        static public AdvData GetGroupIdByUserId(AdvUser User, RunOption RunOption, int UserId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // An int UserId is formatted straight into the SQL, so no SqlNumber step is
                // needed.
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, $"Select GroupId from UserGroupsInfo where (deleted=0)and(UserId={UserId.ToString()})");
            }
        }

        static public AdvData GetUserGroupIdByUserIdAndGroupId(AdvUser User, RunOption RunOption, int UserId, int GroupId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Reads UserGroups rather than UserGroupsInfo, returning the active membership id
                // for the pair.
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, $"Select UserGroupId from UserGroups where (UserId={UserId.ToString()})and(GroupId ={GroupId.ToString()})and(Deleted = 0)");
            }
        }

        /// <summary>
        /// The GroupId comes from BaseDetail. top(1) with Deleted = 0 touches only one active
        /// membership.
        /// </summary>
        static public SqlResult Delete(AdvUser User, RunOption RunOption, int UserId, JsonList BaseDetail)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                SqlResult SqlResult;
                SqlResult = User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, $"update top(1) UserGroups"
                                                                                                + $" set Deleted = 1"
                                                                                                + $" where (UserId={UserId.ToString()})and(GroupId ={SqlNumber(BaseDetail["GroupId"].ToString())})and(Deleted = 0)");

                return SqlResult;
            }
        }

        /// <summary>
        /// Soft-deletes every membership of the user, with no row limit.
        /// </summary>
        static public SqlResult Delete(AdvUser User, RunOption RunOption, int UserId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, $"Update UserGroups set Deleted=1 where UserId={UserId.ToString()}");
            }
        }

        /// <summary>
        /// Inserts a new active membership without checking for an existing one, naming UserGroupId
        /// as the key column.
        /// </summary>
        static public SqlResult Save(AdvUser User, RunOption RunOption, int UserId, int GroupId)
        {
            using (JsonList Up = new JsonArray())
            {
                Up.Add("UserId", UserId, FieldType.Numeric);
                Up.Add("GroupId", GroupId, FieldType.Numeric);
                Up.Add("Deleted", "0", FieldType.Boolean);
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "UserGroups", Up, "UserGroupId");
                }

            }
        }
    }
}
