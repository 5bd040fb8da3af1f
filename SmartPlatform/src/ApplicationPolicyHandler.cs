/*
 * Reads and saves policy rows that link an application role to a permission with a CanUse flag.
 * Reads come from ApplicationPoliciesInfo, and writes go to ApplicationPolicies. Save works as an
 * upsert: it looks up the live policy for the role and permission pair, updates that row when one
 * exists and inserts a new one otherwise. SaveToJson only converts a policy to Json and does not
 * touch the database.
 */
using System;

public static class ApplicationPolicyHandler
{
    public static ActionMessage Load(AdvUser User, RunOption RunOption, ProgramAccess Access, int ApplicationRoleId, ActionItem ActionItem)
    {
        return new ActionMessage(ResultType.NotFind, Messages.ErrorNotFindAccess, "");
    }


    public static ApplicationPolicy LoadById(AdvUser User, RunOption RunOption, int ApplicationPermissionId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // Only the first live row for the permission is read and turned into an
            // ApplicationPolicy; null when none exists.
            AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * From ApplicationPoliciesInfo" +
                                                    " where (ApplicationPermissionId=" + ApplicationPermissionId.ToString() + ")" +
                                                    "and(Deleted=0)");

            if (Data.Read())
                return new ApplicationPolicy(Data.RowToDetail());
            else
                return null;
        }
    }


    public static AdvData Loads(AdvUser User, RunOption RunOption, string ApplicationPermissionId)
    {
        long PermissionId;
        // An unparsable id becomes 0 and only the parsed long goes into the statement.
        long.TryParse(ApplicationPermissionId, out PermissionId);

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * From ApplicationPoliciesInfo" +
                                                    " where (ApplicationPermissionId=" + PermissionId.ToString() + ")" +
                                                    "and(Deleted=0)");
        }
    }


    public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationPolicy Permission)
    {
        // Both ids must be positive; otherwise CheckInput is returned with an empty message and
        // nothing is written.
        if (Permission.ApplicationRoleId <= 0 || Permission.ApplicationPermissionId <= 0)
            return new SqlResult(ResultType.CheckInput, -1, "");

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Json = new JsonArray())
            {
                Json.Add("ApplicationRoleId", Permission.ApplicationRoleId, FieldType.Numeric);
                Json.Add("ApplicationPermissionId", Permission.ApplicationPermissionId, FieldType.Numeric);

                Json.Add("CanUse", Permission.CanUse, FieldType.Bool);

                // Deleted is given as the number 0 with Bool type, so every save writes a live
                // row.
                Json.Add("Deleted", 0, FieldType.Bool);


                // This lookup finds the existing live policy for the same role and permission
                // pair, so re-saving the pair updates instead of adding a second row.
                using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ApplicationPolicies"))
                {
                    Sql.Output = "ApplicationPolicyId";

                    Sql.Append("ApplicationRoleId", Permission.ApplicationRoleId, FieldType.Numeric, "=");
                    Sql.Append("ApplicationPermissionId", Permission.ApplicationPermissionId, FieldType.Numeric, "=");
                    Sql.Append("Deleted", false, FieldType.Bool);

                    SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ApplicationPolicyId");

                    // A non-empty id means a match: it becomes the update key; an empty result
                    // leads to an insert.
                    if (Result.Result.ToString() != "")
                    {
                        Json.Add("ApplicationPolicyId", Result.Result.ToString(), FieldType.BigInt);
                        return Application.Query.ProUpdate(User, RunOption, SqlOption, "ApplicationPolicies", Json, "ApplicationPolicyId");
                    }
                    else
                        return Application.Query.ProInsert(User, RunOption, SqlOption, "ApplicationPolicies", Json, "ApplicationPolicyId");
                }
            }
        }
    }


    public static Json SaveToJson(AdvUser User, RunOption RunOption, ApplicationPolicy programPolicy, out ActionMessage message)
    {
        // Type is forced to Object on the Json from ToJson, and the message is always Successful.
        Json Json = programPolicy.ToJson();
        Json.Type = DataType.Object;

        message = new ActionMessage(ResultType.Successful, Messages.Success);

        return Json;
    }
}
