/*
 * Reads and writes per-user permission flags and rule settings in the platform database. Load,
 * LoadByObject and GetUserAccessId run direct queries on UserAccesses. SaveAccess and SaveRules
 * each build a field list, look up an existing row id by a composite key, and then either insert a
 * new row or add the found id and update that row. LoadAccess first resolves the action id, then
 * runs the SpSelectAccess procedure and copies the returned columns onto a BaseAccess object. The
 * delete methods soft-delete by setting Deleted, delete by an id list, or remove rows whose object
 * or user no longer exists, each under a Platform SqlOption disposed by a using block.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;

public static class UserAccessHandler
{
    /// <summary>
    /// Returns at most one undeleted row holding the four permission columns for the object, user
    /// and program.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ProgramId, int UserId, string ObjectId)
    {
        // Only a parsed long reaches the query text: for example "12" gives ObjectId=12, while ""
        // or "x" gives ObjectId=-1.
        if (!long.TryParse(ObjectId, out long Id))
        {
            Id = -1;
        }
        using (SqlOption SQLO = new SqlOption( SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SQLO, "Select top 1 CanView,CanInsert,CanEdit,CanDelete from UserAccesses where (ObjectId=" + Id.ToString() + ")and(UserId=" + UserId.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)");
        }
    }

    /// <summary>
    /// Inserts or updates one UserAccesses row keyed by ProgramId, UserId and ObjectId, and returns
    /// the result of the insert or update.
    /// </summary>
    public static SqlResult SaveAccess(AdvUser User, RunOption RunOption, UserAccess Access)
    {
        using (JsonList NewDetail = new JsonArray())
        {
            // A null or empty AccessCode is replaced with Code.GetGuid(0) and written back to the
            // caller's Access object, so the caller sees the generated code after the call.
            if (string.IsNullOrEmpty(Access.AccessCode))
            {
                Access.AccessCode = Code.GetGuid(0);
            }
            NewDetail.Add("AccessCode", Access.AccessCode, FieldType.String);
            NewDetail.Add("ProgramId", Access.ProgramId.ToString());
            NewDetail.Add("UserId", Access.UserId.ToString());
            NewDetail.Add("ObjectId", Access.ObjectId);
            // Each of the four nullable flags is sent as the text "null" typed Bool when it has no
            // value, and as its bool value otherwise.
            if (Access.CanView.HasValue == false)
            {
                NewDetail.Add("CanView", "null", FieldType.Bool);
            }
            else
            {
                NewDetail.Add("CanView", Access.CanView, FieldType.Bool);
            }
            if (Access.CanInsert.HasValue == false)
            {
                NewDetail.Add("CanInsert", "null", FieldType.Bool);
            }
            else
            {
                NewDetail.Add("CanInsert", Access.CanInsert, FieldType.Bool);
            }
            if (Access.CanEdit.HasValue == false)
            {
                NewDetail.Add("CanEdit", "null", FieldType.Bool);
            }
            else
            {
                NewDetail.Add("CanEdit", Access.CanEdit, FieldType.Bool);
            }
            if (Access.CanDelete.HasValue == false)
            {
                NewDetail.Add("CanDelete", "null", FieldType.Bool);
            }
            else
            {
                NewDetail.Add("CanDelete", Access.CanDelete, FieldType.Bool);
            }
            // The lookup below does not filter on Deleted, so a soft-deleted row with the same key
            // is found and updated with this Deleted value of 0.
            NewDetail.Add("Deleted", "0", FieldType.Bool);
            using (SqlOption SQLO = new SqlOption( SqlSource.Platform))
            {
                // ObjectId is turned into text and parsed, so "45" is matched as 45 and a
                // non-numeric value as -1. NewDetail above still holds the raw ObjectId.
                long SqlObjectId = long.TryParse(Access.ObjectId.ToString(), out long ParsedObjectId) ? ParsedObjectId : -1;
                SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, SQLO, "Select UserAccessId from UserAccesses where (ProgramId=" + Access.ProgramId.ToString() + ")and(UserId=" + Access.UserId.ToString() + ")and(ObjectId=" + SqlObjectId.ToString() + ")", "UserAccessId");
                // An empty scalar result means no row has this key, so a new row is inserted with
                // UserAccessId as the key column. Otherwise the found id is added as a Number
                // field, and ProUpdate uses it as the key.
                if (string.IsNullOrEmpty(Result.Result.ToString()))
                {
                    return Application.Query.ProInsert(User, RunOption, SQLO, "UserAccesses", NewDetail, "UserAccessId");
                }
                else
                {
                    NewDetail.Add("UserAccessId", Result.Result.ToString(), FieldType.Number);
                    return Application.Query.ProUpdate(User, RunOption, SQLO, "UserAccesses", NewDetail, "UserAccessId");
                }
            }
        }
    }

    /// <summary>
    /// Inserts or updates one UserRules row keyed by UserId, ProgramId and ObjectRuleId, with
    /// CanUse sent as the text "null" typed Bool when it is empty.
    /// </summary>
    public static SqlResult SaveRules(AdvUser User, RunOption RunOption, int UserId, string ObjectRuleId, string CanUse,  JsonList BaseDetail)
    {
        string ProgramId = User.Program(RunOption).ProgramId.ToString();
        // The program comes from the user's current program, unless that program id is 0 and
        // BaseDetail carries a ProgramId. For example, a current program of 0 and a BaseDetail
        // ProgramId of "7" gives "7".
        if (User.Program(RunOption).ProgramId == 0 && BaseDetail["ProgramId"] != null)
        {
            ProgramId = BaseDetail["ProgramId"].ToString();
        }
        using (JsonList NewDetail = new JsonArray())
        {
            NewDetail.Add("ObjectRuleId", ObjectRuleId);
            NewDetail.Add("UserId", UserId.ToString());
            NewDetail.Add("ProgramId", ProgramId);
            if (string.IsNullOrEmpty(CanUse))
            {
                NewDetail.Add("CanUse", "null", FieldType.Bool);
            }
            else
            {
                NewDetail.Add("CanUse", CanUse, FieldType.Bool);
            }
            // Both ids are parsed only for the lookup text, and non-numeric values become -1.
            // NewDetail keeps the original strings.
            long SqlProgramId = long.TryParse(ProgramId, out long ParsedProgramId) ? ParsedProgramId : -1;
            long SqlObjectRuleId = long.TryParse(ObjectRuleId, out long ParsedObjectRuleId) ? ParsedObjectRuleId : -1;
            using (SqlOption SQLO = new SqlOption( SqlSource.Platform))
            {
                // The lookup does not filter on Deleted, and an empty id means no matching rule
                // row exists yet.
                string Id = Application.Query.ExecSQLScaler(User, RunOption, SQLO, "Select UserRuleId from UserRules where (UserId=" + UserId.ToString() + ")and(ProgramId=" + SqlProgramId.ToString() + ")and ObjectRuleId=" + SqlObjectRuleId.ToString(), "UserRuleId").Result.ToString();
                if (string.IsNullOrEmpty(Id))
                {
                    return Application.Query.ProInsert(User, RunOption, SQLO, "UserRules", NewDetail, "");
                }
                else
                {
                    NewDetail.Add("UserRuleId", Id, FieldType.Number);
                    return Application.Query.ProUpdate(User, RunOption, SQLO, "UserRules", NewDetail, "UserRuleId");
                }
            }
        }
    }

    /// <summary>
    /// Fills Access from the SpSelectAccess row for the action's program and id. It returns Success
    /// when a row is read and NotExist when none is found. A procedure failure is passed back with
    /// its own result type, and the missing-action error is returned when the action id is 0.
    /// </summary>
    public static ActionMessage LoadAccess(AdvUser User, RunOption RunOption, BaseAccess Access, int UserId, ActionItem ActionItem)
    {
        // An ActionId of -1 marks an unresolved action, so GetActionId must run before the id can
        // be used. If resolution fails, the method returns Error, with text built from the failing
        // result type and the original note.
        if (ActionItem.ActionId == -1)
        {
            ActionItem.GetActionId(User, RunOption, out ActionMessage Message);
            if (Message.ResultType != ResultType.Success)
            {
                return new ActionMessage(ResultType.Error, Code.Message(Message.ResultType),Message.Note);
            }
        }
        // An id of 0, whether given or resolved, skips the query and falls through to the error at
        // the end of the method. Any other value, including other negative ids, is queried.
        if (ActionItem.ActionId != 0)
        {
            using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Detail = new JsonArray())
                {
                    Detail.Add("UserId", UserId, FieldType.Integer);
                    Detail.Add("ProgramId",ActionItem.ActProgram, FieldType.Integer);
                    Detail.Add("ObjectId", ActionItem.ActionId, FieldType.Integer);
                    using (AdvData Data = User.Business(RunOption).Query().ExecPro(User, RunOption, SQLO, "SpSelectAccess", Detail))
                    {
                        if (Data.SqlResult.ResultType!=ResultType.Success)
                        {
                            return new ActionMessage(Data.SqlResult.ResultType, Code.Message(Data.SqlResult.ResultType), Data.SqlResult.Note);
                        }
                        // Only the first row returned by the procedure is read.
                        if ( Data.Read())
                        {
                            // IsRead is set as soon as a row exists, even if every flag column in
                            // it is empty.
                            Access.IsRead = true;
                            // Each flag is assigned only when its column has a value, so an empty
                            // column leaves the value Access already held for that flag.
                            if (Data.IsNullOrEmpty("CanView") == false)
                            {
                                Access.CanView = Code.CheckBoolean(Data["CanView"].ToString());
                            }
                            if (Data.IsNullOrEmpty("CanInsert") == false)
                            {
                                Access.CanInsert = Code.CheckBoolean(Data["CanInsert"].ToString());
                            }
                            if (Data.IsNullOrEmpty("CanEdit") == false)
                            {
                                Access.CanEdit = Code.CheckBoolean(Data["CanEdit"].ToString());
                            }
                            if (Data.IsNullOrEmpty("CanDelete") == false)
                            {
                                Access.CanDelete = Code.CheckBoolean(Data["CanDelete"].ToString());
                            }
                            if (Data.IsNullOrEmpty("CanPrint") == false)
                            {
                                Access.CanPrint = Code.CheckBoolean(Data["CanPrint"].ToString());
                            }
                            if (Data.IsNullOrEmpty("CanExport") == false)
                            {
                                Access.CanExport = Code.CheckBoolean(Data["CanExport"].ToString());
                            }
                            Access.AccessLevel = AccessLevel.Access;
                            // SourceId must be present and parse as an int, and that int is cast
                            // directly to AccessSource. A missing or non-numeric value leaves the
                            // previous Source.
                            if (Data["SourceId"] != null && int.TryParse(Data["SourceId"].ToString(), out int Source))
                            {
                                Access.Source = (AccessSource)Source;
                            }
                            if (Data["SourceGroup"] != null && int.TryParse(Data["SourceGroup"].ToString(), out int SourceGroup))
                            {
                                Access.SourceGroup = SourceGroup;
                            }
                            // This checks only for null, so an empty SourcePlatform text is still
                            // passed to CheckBoolean.
                            if (Data["SourcePlatform"] != null)
                            {
                                Access.SourcePlatform = Code.CheckBoolean(Data["SourcePlatform"].ToString());
                            }
                            if (Data["ProgramAccessId"] != null && int.TryParse(Data["ProgramAccessId"].ToString(),out int ProgramAccessId))
                            {
                                Access.ProgramAccessId = ProgramAccessId;
                            }
                            return new ActionMessage(ResultType.Success, Messages.Success);
                        }
                        else
                        {
                            // When no row is found, Access is cleared so that no values from an
                            // earlier load remain.
                            Access.IsRead = false;
                            Access.Clear();
                            return new ActionMessage(ResultType.NotExist, Messages.ErrorNoExist);
                        }
                    }
                }
            }
        }
        // Reached only when ActionId is 0 after the resolution step.
        Access.IsRead = false;
        Access.Clear();
        return new ActionMessage(ResultType.Error, Messages.ErrorNotFindAction);
    }
    /// <summary>
    /// Returns every column of all undeleted access rows for the object, across all users and
    /// programs.
    /// </summary>
    public static AdvData LoadByObject(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption SQLO = new SqlOption( SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SQLO, "Select * from UserAccesses where (ObjectId = " + ObjectId.ToString() + ")and(deleted=0)");
        }
    }
    /// <summary>
    /// Removes rows outright, rather than setting Deleted, when their objectid no longer appears in
    /// the objects table.
    /// </summary>
    public static SqlResult DeleteByObjectIdNot(AdvUser User, RunOption RunOption)
    {
        using (SqlOption SQLO = new SqlOption( SqlSource.Platform))
        {
            return User.Business(RunOption).Query().RunSQL(User, RunOption, SQLO, "delete from UserAccesses where objectid not in(select objectid from objects)");
        }
    }
    /// <summary>
    /// Removes rows outright when their UserId no longer appears in the Users table.
    /// </summary>
    public static SqlResult DeleteByUserIdNot(AdvUser User, RunOption RunOption)
    {
        using (SqlOption SQLO = new SqlOption( SqlSource.Platform))
        {
            return User.Business(RunOption).Query().RunSQL(User, RunOption, SQLO, "delete from UserAccesses where UserId not in(select UserId from Users)");
        }
    }

    /// <summary>
    /// Deletes the rows whose UserAccessId values are listed in DeleteList.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, JsonList DeleteList)
    {
        using (SqlOption SQLO = new SqlOption( SqlSource.Platform))
        {
            return User.Business(RunOption).Query().ProDelete(User, RunOption, SQLO, "UserAccesses", DeleteList, "UserAccessId");
        }
    }
    /// <summary>
    /// Soft-deletes every undeleted access row for the object, for all users and programs. A
    /// non-numeric ObjectId becomes -1.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, string ObjectId)
    {
        if (!long.TryParse(ObjectId, out long Id))
        {
            Id = -1;
        }
        using (SqlOption SQLO = new SqlOption( SqlSource.Platform))
        {
            return User.Business(RunOption).Query().RunSQL(User, RunOption, SQLO, "update UserAccesses set Deleted = 1 where (ObjectId=" + Id.ToString() + ")and(deleted=0)");
        }
    }

    /// <summary>
    /// GroupId is matched against the UserId column, so group ids and user ids share that column.
    /// This lookup includes soft-deleted rows.
    /// </summary>
    public static SqlResult GetUserAccessId(AdvUser User, RunOption RunOption, int ObjectId, int GroupId, int ProgramId)
    {
        using (SqlOption SQLO = new SqlOption( SqlSource.Platform))
        {
            return User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SQLO, "Select UserAccessId from UserAccesses where (ObjectId=" + ObjectId.ToString() + ")and(UserId=" + GroupId.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")", "UserAccessId");
        }
    }
}
