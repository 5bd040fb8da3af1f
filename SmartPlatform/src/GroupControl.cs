/// <summary>
/// Reads group records from the UsersInfo table, where a group is a row whose UserModel is 0 and
/// whose Deleted flag is 0. GetData returns the first matching row as AdvData. GetName returns
/// FirstName and LastName joined by a space, or an empty string when the scalar query does not
/// report success.
/// </summary>
internal static class GroupControl
{
    public static AdvData GetData(AdvUser User, RunOption RunOption, long GroupId)
    {
        using (SqlOption SqlOption = new SqlOption())
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from UsersInfo where " +
                           "(UserId=" + GroupId.ToString() + ")and(UserModel=0)and(Deleted=0)");
        }
    }

    public static string GetName(AdvUser User, RunOption RunOption, long GroupId)
    {
        using (SqlOption SqlOption = new SqlOption())
        {
            SqlResult Result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, "Select FirstName+' '+LastName as FullName from UsersInfo where " +
                           "(UserId=" + GroupId.ToString() + ")and(UserModel=0)and(Deleted=0)", "FullName");

            if (Result.ResultType == ResultType.Success)
            {
                return Result.Result.ToString();
            }

            return "";
        }
    }
}
