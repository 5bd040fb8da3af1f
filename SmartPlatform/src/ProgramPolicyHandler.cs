/*
 * Reads and writes program policies, each linking an ApplicationRoleId to a ProgramPermissionId
 * with a CanUse flag. Reads use ProgramPoliciesInfo and writes use ProgramPolicies, and both
 * filter on or set Deleted. LoadProgramPolicy is the path for access checks: it resolves the
 * action id on the ActionItem if needed and calls the SpSelectProgramPolicy stored procedure for
 * the role and action. It then copies the returned row into the passed ProgramAccess, changing
 * that object rather than returning a new one. Save updates an existing live policy for a role and
 * permission pair and inserts only when none is found.
 */
using System;
using System.Web;
using System.Security.Cryptography;
using Microsoft.Data.SqlClient;

public static class ProgramPolicyHandler
{
    public static AdvData Loads(AdvUser User, RunOption RunOption, string ProgramPermissionId)
    {
        // Text that is not a number becomes 0 through TryParse, and the query then runs with 0.
        long.TryParse(ProgramPermissionId, out long PermissionId);
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, Option, "Select * From ProgramPoliciesInfo where (ProgramPermissionId=" + PermissionId.ToString() + ")and(Deleted=0)");
        }
    }
    public static ProgramPolicy LoadById(AdvUser User, RunOption RunOption, int ProgramPermissionId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Uses the same filter as Loads but takes an int id. The first row becomes the policy,
            // and null is returned when there is no row.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option, "Select * From ProgramPoliciesInfo where (ProgramPermissionId=" + ProgramPermissionId.ToString() + ")and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    return new ProgramPolicy(Data.RowToDetail());
                }
                else
                {
                    return null;
                }
            }
        }
    }
    public static Json SaveToJson(AdvUser user, RunOption runOption, ProgramPolicy programPolicy, out ActionMessage message)
    {
        // programPolicy must be non-null. The message always reports success.
        Json jsonDetail = programPolicy.ToJson();
        jsonDetail.Type = DataType.Data;
        message = new ActionMessage(ResultType.Result, Messages.Success);
        return jsonDetail;
    }
    /// <summary>
    /// Returns the CanUse flag of the role's live policy for this permission, or null when no such
    /// policy exists. This lets a caller tell a missing policy apart from a policy that denies use.
    /// </summary>
    public static Boolean? Checked(AdvUser User, RunOption RunOption, int ProgramPermissionId, ApplicationRole Role)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramPoliciesInfo"))
        {
            // Output replaces the selected columns, so only one CanUse value is read.
            Sql.Output = "top(1) CanUse";
            Sql.Append("ProgramPermissionId", ProgramPermissionId, FieldType.Int, "=");
            Sql.Append("ApplicationRoleId", Role.ApplicationRoleId, FieldType.Int, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (Data.Read())
                {
                    // Code.CheckBoolean converts the column text into the returned value.
                    return Code.CheckBoolean(Data["CanUse"].ToString());
                }
                else
                {
                    return null;
                }
            }
        }
    }
    /// <summary>
    /// Save
    /// </summary>
    /// <param name="User">บุคคล User</param>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramPolicy Permission)
    {
        // Ck
        if (Permission.ApplicationRoleId <= 0 || Permission.ProgramPermissionId <= 0) { return new SqlResult(ResultType.Question, -1, ""); }
        // Before this point, a role or permission id of zero or less returns ResultType.Question
        // with -1 without any database work.
        using (SqlOption Opt = new SqlOption(SqlSource.Platform))
        {
            using (JsonList JsonUpdate = new JsonArray())
            {
                JsonUpdate.Add("ApplicationRoleId", Permission.ApplicationRoleId, FieldType.Int);
                JsonUpdate.Add("ProgramPermissionId", Permission.ProgramPermissionId, FieldType.Int);
                JsonUpdate.Add("CanUse", Permission.CanUse, FieldType.Boolean);
                // Deleted is written as 0, so a save leaves the policy live.
                JsonUpdate.Add("Deleted", 0, FieldType.Boolean);
                using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramPolicies"))
                {
                    Sql.Output = "ProgramPolicyId";
                    Sql.Append("ApplicationRoleId", Permission.ApplicationRoleId, FieldType.Int, "=");
                    Sql.Append("ProgramPermissionId", Permission.ProgramPermissionId, FieldType.Int, "=");
                    Sql.Append("Deleted", false, FieldType.Boolean);

                    // Looks up the live ProgramPolicyId for this role and permission pair in
                    // ProgramPolicies, the same table that is written next.
                    SqlResult Scaler = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ProgramPolicyId");
                    // A non-empty result means a row exists: its id is added as the key and the
                    // row is updated. An empty result inserts a new row.
                    if (Scaler.Result.ToString() != "")
                    {
                        JsonUpdate.Add("ProgramPolicyId", Scaler.Result.ToString(), FieldType.Auto);
                        return Application.Query.ProUpdate(User, RunOption, Opt, "ProgramPolicies", JsonUpdate, "ProgramPolicyId");
                    }
                    else
                    {
                        return Application.Query.ProInsert(User, RunOption, Opt, "ProgramPolicies", JsonUpdate, "ProgramPolicyId");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Fills Access from the policy that applies to ApplicationRoleId on the action behind
    /// ActionItem, and reports the outcome in the returned ActionMessage.
    /// </summary>
    public static ActionMessage LoadProgramPolicy(AdvUser User, RunOption RunOption, ProgramAccess Access, int ApplicationRoleId,
       ActionItem ActionItem)
    {
        // อ่าน ProgramActionInfo
        if (ActionItem.ActionId == -1)
        {
            // ถ้ายังไม่อ่าน ProgramId
            ActionMessage Msg;
            // An ActionId of -1 means the id has not been resolved yet, so GetActionId resolves
            // it. Any message other than Result is passed back as ErrorException with the original
            // message and note.
            ActionItem.GetActionId(User, RunOption, out Msg);
            if (Msg.ResultType != ResultType.Result)
            {
                return new ActionMessage(ResultType.ErrorException, Msg.Message, Msg.Note);
            }
        }
        // After resolution, an ActionId of 0 leads to the final branch: Access is cleared, IsRead
        // is set to false and ErrorNotFindAction is returned.
        if (ActionItem.ActionId != 0)
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Json = new JsonArray())
                {
                    Json.Add("ApplicationRoleId", ApplicationRoleId, FieldType.Int);
                    Json.Add("ObjectId", ActionItem.ActionId, FieldType.Int);
                    // The stored procedure receives the action id under the ObjectId parameter. A
                    // failed query returns its SqlResult before any field of Access changes.
                    using (AdvData Data = User.Business(RunOption).Query().ExecPro(User, RunOption, Option, "SpSelectProgramPolicy", Json))
                    {
                        if (Data.SqlResult.ResultType != ResultType.Result)
                        {
                            return new ActionMessage(Data.SqlResult);
                        }
                        // Only the first returned row is used.
                        if (Data.Read())
                        {
                            // IsRead records that a policy row was found, even when CanUse later
                            // turns every flag off.
                            Access.IsRead = true;
                            // Each id is copied only when the column value is not null and parses
                            // as an int; otherwise Access keeps the value it already held.
                            if (Data["ProgramPolicyId"] != null)
                            {
                                if (int.TryParse(Data["ProgramPolicyId"].ToString(), out int ProgramPolicyId))
                                {
                                    Access.PolicyId = ProgramPolicyId;
                                }
                            }
                            if (Data["ProgramPermissionId"] != null)
                            {
                                if (int.TryParse(Data["ProgramPermissionId"].ToString(), out int ProgramPermissionId))
                                {
                                    Access.ProgramPermissionId = ProgramPermissionId;
                                }
                            }
                            if (Data["ApplicationRoleId"] != null)
                            {
                                if (int.TryParse(Data["ApplicationRoleId"].ToString(), out int ApplicationRoleIdO))
                                {
                                    Access.ApplicationRoleId = ApplicationRoleIdO;
                                }
                            }
                            // A missing or empty CanUse counts as true, so the row's own flags
                            // apply.
                            bool CanUse = true;
                            if (!Data.IsNullOrEmpty("CanUse"))
                            {
                                // Convert.ToBoolean on text accepts only "True" or "False" in any
                                // case, and throws FormatException on other text such as "1".
                                CanUse = Convert.ToBoolean(Data["CanUse"].ToString());
                            }
                            if (CanUse)
                            {
                                // Each flag is set only when its column has a value. An empty
                                // column leaves that flag as it already was on Access.
                                if (!Data.IsNullOrEmpty("CanView"))
                                {
                                    Access.CanView = Convert.ToBoolean(Data["CanView"].ToString());
                                }
                                if (!Data.IsNullOrEmpty("CanInsert"))
                                {
                                    Access.CanInsert = Convert.ToBoolean(Data["CanInsert"].ToString());
                                }
                                if (!Data.IsNullOrEmpty("CanEdit"))
                                {
                                    Access.CanEdit = Convert.ToBoolean(Data["CanEdit"].ToString());
                                }
                                if (!Data.IsNullOrEmpty("CanDelete"))
                                {
                                    Access.CanDelete = Convert.ToBoolean(Data["CanDelete"].ToString());
                                }
                                if (!Data.IsNullOrEmpty("CanPrint"))
                                {
                                    Access.CanPrint = Convert.ToBoolean(Data["CanPrint"].ToString());
                                }
                                if (!Data.IsNullOrEmpty("CanExport"))
                                {
                                    Access.CanExport = Convert.ToBoolean(Data["CanExport"].ToString());
                                }
                            }
                            else
                            {
                                // When CanUse is false it overrides the row, and all six flags are
                                // set to false whatever their columns hold.
                                Access.CanView = false;
                                Access.CanInsert = false;
                                Access.CanEdit = false;
                                Access.CanDelete = false;
                                Access.CanPrint = false;
                                Access.CanExport = false;
                            }
                            // AccessLevel is set to Policy in both the allow branch and the deny
                            // branch.
                            Access.AccessLevel = AccessLevel.Policy;
                            if (Data["SourceId"] != null)
                            {
                                if (int.TryParse(Data["SourceId"].ToString(), out int Source))
                                {
                                    // The parsed integer is cast directly to AccessSource.
                                    Access.Source = (AccessSource)Source;
                                }
                            }
                            if (Data["SourceGroup"] != null)
                            {
                                if (int.TryParse(Data["SourceGroup"].ToString(), out int SourceGroup))
                                {
                                    Access.SourceGroup = SourceGroup;
                                }
                            }
                            if (Data["SourcePlatform"] != null)
                            {
                                Access.SourcePlatform = Convert.ToBoolean(Data["SourcePlatform"].ToString());
                            }

                            return new ActionMessage(ResultType.Result, Messages.Success);
                        }
                        else
                        {
                            // When no row is returned, Access is cleared and marked unread, and
                            // ErrorNoExist is returned as ProblemData.
                            Access.IsRead = false;
                            Access.Clear();
                            return new ActionMessage(ResultType.ProblemData, Messages.ErrorNoExist);
                        }
                    }
                }
            }
        }
        else
        {
            Access.IsRead = false;
            Access.Clear();
            return new ActionMessage(ResultType.ErrorException, Messages.ErrorNotFindAction);
        }
    }
    internal static ProgramPolicies LoadByObject(AdvUser User, RunOption RunOption, Int32 ObjectId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramPoliciesInfo"))
        {
            Sql.Append("ObjectId", ObjectId, FieldType.Int, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                ProgramPolicies Datas = new ProgramPolicies();
                while (Data.Read())
                {
                    // Every live policy for the object is added, so an empty list, not null, is
                    // returned when none match.
                    Datas.Add(new ProgramPolicy(Data.RowToDetail()));
                }
                return Datas;
            }
        }
    }
}
