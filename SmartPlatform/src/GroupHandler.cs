/*
 * Manages user groups, which are stored as rows with UserModel = 0. The read methods filter the
 * Groups source by id or the Users table by name. Save validates a UserGroup, rejects a duplicate
 * name for new groups, then inserts or updates the Users row. When Application.IsCheckBusiness is
 * on, groups are scoped to their own business plus business 0. Lookups by code go to the
 * business's Groups collection instead of the database, and each method builds its own SqlOption
 * or AdvSql, so nothing is shared between calls.
 */
using System;
using System.Text;

public static class GroupHandler
{
    internal static AdvData Loads(AdvUser User, RunOption RunOption, int businessId) {
        // When the platform query object reports it is not ready, this returns an error result
        // with code -1 instead of running the procedure.
        if (Application.ReadyQuery(User, RunOption) == false) {
            return new AdvData(ResultType.Error, -1, "Cannot open Database");
        }
        using (JsonList ExecList = new JsonArray()) {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
                // SpSelectGroup is called with an empty parameter list.
                return Application.Query.ExecPro(User, RunOption, sqlOption, "SpSelectGroup", ExecList);
            }
        }
    }

    public static AdvData GetData(AdvUser User, RunOption RunOption, long GroupId) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // The id is matched against UserId. UserModel = 0 and Deleted = 0 limit the match to
            // live groups.
            return Application.Query.ExecSQL(User, RunOption, sqlOption, "Select top 1 * from Groups where (UserId=" + GroupId + ")and(UserModel=0)and(Deleted=0)");
        }
    }
    public static UserGroup Load(AdvUser User, RunOption RunOption, long GroupId) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            using (AdvData ret = Application.Query.ExecSQL(User, RunOption, sqlOption, "Select top 1 * from Groups where (UserId=" + GroupId + ")and(UserModel=0)and(Deleted=0)")) {
                // Any unsuccessful query yields null rather than an exception, so callers must
                // check for null.
                if (ret.SqlResult.ResultType == ResultType.Successfully) {
                    return new UserGroup(ret.ToDetailByRead());
                }
                return null;
            }
        }
    } 
    public static string GetName(AdvUser User, RunOption RunOption, long GroupId) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // The name is FirstName and LastName joined by one space. A failed query returns an
            // empty string.
            SqlResult ret = Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "Select FirstName+' '+LastName as FullName from Groups where (UserId=" + GroupId + ")and(UserModel=0)and(Deleted=0)", "FullName");
            if (ret.ResultType == ResultType.Successfully) {
                return ret.Result.ToString();
            }
            return "";
        }
    }
    public static UserGroup GetByName(AdvUser User, RunOption RunOption, string GroupName) {
        using (AdvSql advSql = new AdvSql(SqlSource.Platform, "Users")) {
            // The three Append calls build an equality filter on name, group model and deleted
            // flag. Only the first row read becomes the UserGroup, and no row gives null.
            advSql.Append("UserName", GroupName, FieldType.Text, "=");
            advSql.Append("UserModel", 0, FieldType.Numeric, "=");
            advSql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData ret = Application.Query.ExecSQL(User, RunOption, advSql.SqlOption, advSql.Create())) {
                if (ret.Read()) {
                    return new UserGroup(ret.RowToDetail());
                }
                return null;
            }
        }
    } 
    public static SqlResult Save(AdvUser User, RunOption RunOption, UserGroup Group) {
        // Checks run in order: an empty name fails before a missing class, each with its own
        // message and ErrorValue.
        if (string.IsNullOrEmpty(Group.GroupName)) {
            return new SqlResult(ResultType.ErrorValue, User.Message(Messages.ErrorBadName));
        }
        if (Group.GroupClass == null) {
            return new SqlResult(ResultType.ErrorValue, User.Message(Messages.ErrorNotEnoughParam));
        }
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            using (JsonList SaveList = new JsonArray()) {
                StringBuilder Query = new StringBuilder();
                if (Application.IsCheckBusiness) {
                    // This fragment lets the duplicate check see groups of the same business and
                    // shared groups with BusinessId 0. With business checking off it stays empty,
                    // and the check spans all businesses.
                    Query.Append("and(BusinessId=" + Group.BusinessId.ToString() + " or BusinessId = 0)");
                }
                // Only new groups (id 0 or below) get the duplicate-name check, so an existing
                // group is updated without it. Any non-empty UserId from the lookup returns
                // ErrorExpire with the existing-group message.
                if (Group.GroupId <= 0) {
                    if (string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "Select UserId from Users where (UserName=" + Code.Quote(Group.GroupName, "'") + ")" + Query + "and(Deleted=0)and(UserModel=0)", "UserId").Result.ToString()) == false) {
                        return new SqlResult(ResultType.ErrorExpire, User.Message(Messages.ErrorExistGroup));
                    }
                }
                // With business checking off, every group is saved under BusinessId 0.
                if (Application.IsCheckBusiness) {
                    SaveList.Add("BusinessId", Group.BusinessId, FieldType.BigInt);
                } else {
                    SaveList.Add("BusinessId", "0", FieldType.BigInt);
                }
                SaveList.Add("ParentId", Group.ParentId, FieldType.BigInt);
                if (Group.GroupClass != null) {
                    SaveList.Add("UserClass", Group.GroupClass.ApplicationClassId, FieldType.BigInt);
                }
                // The name is trimmed before it is stored, and GroupTitle fills both FirstName and
                // LastName.
                SaveList.Add("UserName", Group.GroupName.Trim(), FieldType.Text);
                SaveList.Add("FirstName", Group.GroupTitle, FieldType.Text);
                SaveList.Add("LastName", Group.GroupTitle, FieldType.Text);
                if (Group.GroupNote != null) {
                    SaveList.Add("UserNote", Group.GroupNote, FieldType.Text);
                }
                if (Group.GroupImage != null) {
                    SaveList.Add("UserImg", Group.GroupImage, FieldType.Text);
                }
                SaveList.Add("UserActive", Group.GroupActive, FieldType.Boolean);
                // UserModel 0 is the value the readers in this class filter on to find group rows.
                SaveList.Add("UserModel", "0", FieldType.BigInt);
                SaveList.Add("Deleted", "0", FieldType.Boolean);
                // A positive GroupId updates that row through its UserId key. Otherwise a new row
                // is inserted, with UserId named as the key column.
                if (Group.GroupId > 0) {
                    SaveList.Add("UserId", Group.GroupId, FieldType.Key);
                    return Application.Query.ProUpdate(User, RunOption, sqlOption, "Users", SaveList, "UserId");
                }
                return Application.Query.ProInsert(User, RunOption, sqlOption, "Users", SaveList, "UserId");
            }
        }
    }

	internal static UserGroup GetByCode(AdvUser User, RunOption RunOption, string GroupCode) {
		return User.Business(RunOption).Groups.GetByCode(GroupCode);
    }
	internal static string CheckGroupName(AdvUser User, RunOption RunOption, string UserName) {
        string ret;

        // If the user has no business, the lookup is skipped and an empty string is returned.
        // Otherwise the result is the UserId text from a scalar query on a live group with exactly
        // that name.
        if (User.Business(RunOption) != null) {
            using (AdvSql advSql = new AdvSql(SqlSource.Platform, "Users")) {
                advSql.Output = "UserId";
                advSql.Append("UserName", UserName, FieldType.Text, "=");
                advSql.Append("UserModel", 0, FieldType.Numeric, "=");
                advSql.Append("Deleted", false, FieldType.Boolean);
                ret = Application.Query.ExecSQLScaler(User, RunOption, advSql.SqlOption, advSql.Create(), "UserId").Result.ToString();
            }
        } else {
            return string.Empty;
        } 

        return ret;
    }
    public static SqlResult GetUserCountFromUserGroups(AdvUser user, RunOption runOption, string groupId, StringBuilder query) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // A non-numeric groupId becomes 0. Query sits between the group filter and the deleted
            // filter, so it must be empty or a condition such as and(...).
            long id = long.TryParse(groupId, out long parsedId) ? parsedId : 0;
            return user.Business(runOption).Query().ExecSQLScaler(user, runOption, sqlOption, "Select Count(*) as ACount from UserGroups where (GroupId = " + id + ")" + query + "and(Deleted = 0)", "ACount");
        }
    }
}
