/// <summary>
/// Stores and queries permission records in four tables: user grants, permissions, per-object
/// permission items and permission sets. The save methods share one pattern. Each builds a
/// DetailList of typed columns and decides between insert and update from an existing id. For
/// grants and items that id is looked up in the database; for permissions and sets it comes from
/// the input, where empty or -1 means new. It then calls ProInsert or ProUpdate with the id column
/// name. Check asks a stored procedure whether a user, together with its parent id, may use a
/// permission. LoadItem turns one item's flags into "1", "0" or "" strings, and SaveItem reuses it
/// to find the row to update.
/// </summary>
public static class UserPermissionControl
{
    /// <summary>
    /// A user or permission id of zero or less returns NotValid before any query runs. Otherwise
    /// the live grant for this user and permission pair is looked up: if one is found, that row is
    /// updated; if not, a new row is inserted.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, UserPermission Permission)
    {
        if (Permission.UserId <= 0 || Permission.PermissionId <= 0)
        {
            return new SqlResult(ResultType.NotValid, -1, "");
        }
        using (SqlOption SqlOption = new SqlOption())
        {
            using (DetailList DataList = new DetailList())
            {
                DataList.Add("UserId", Permission.UserId, FieldType.Integer);
                DataList.Add("PermissionId", Permission.PermissionId, FieldType.Integer);
                DataList.Add("CanUse", Permission.CanUse, FieldType.Boolean);
                DataList.Add("Deleted", 0, FieldType.Boolean);
                using (AdvSql Sql = new AdvSql())
                {
                    Sql.TableName = "UserPermissions";
                    Sql.Output = "UserPermissionId";
                    Sql.Append("UserId", Permission.UserId, FieldType.Integer, "=");
                    Sql.Append("PermissionId", Permission.PermissionId, FieldType.Integer, "=");
                    Sql.Append("Deleted", false, FieldType.Boolean);
                    SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "UserPermissionId");
                    // An empty scalar text means that no live row matched the pair.
                    if (Result.Result.ToString() != "")
                    {
                        DataList.Add("UserPermissionId", Result.Result.ToString(), FieldType.AutoInc);
                        return Application.Query.ProUpdate(User, RunOption, SqlOption, "UserPermissions", DataList, "UserPermissionId");
                    }
                    else
                    {
                        return Application.Query.ProInsert(User, RunOption, SqlOption, "UserPermissions", DataList, "UserPermissionId");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Queries the Platform source. If the procedure returns no row, the result is false, so a
    /// missing grant denies access. Only the first row's CanUse value is read, and
    /// Code.CheckBoolean converts it.
    /// </summary>
    public static bool Check(AdvUser User, RunOption RunOption, AdvPermission Permission)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (DetailList Details = new DetailList())
            {
                Details.Add("UserId", (decimal)User.UserId, FieldType.Integer);
                Details.Add("ParentId", (decimal)User.ParentId, FieldType.Integer);
                Details.Add("PermissionId", Permission.PermissionId, FieldType.Integer);
                using (AdvData Data = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, "SpSelectUserPermission", Details))
                {
                    if (Data.Read())
                    {
                        //فقط مقدار صحیح و غلط
                        return Code.CheckBoolean(Data["CanUse"].ToString());
                    }
                }
                return false;
            }
        }
    }
}
public static class PermissionControl
{
    /// <summary>
    /// The program id defaults to the current program. Input replaces it only when present, not
    /// "-1" and non-empty as an integer. If int.TryParse still fails, its out parameter leaves
    /// ProgramId at 0.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        int ProgramId = User.Program(RunOption).ProgramId;
        if (BaseDetail["ProgramId"] != null)
        {
            if (BaseDetail["ProgramId"].ToString() != "-1")
            {
                if (BaseDetail["ProgramId"].ToString(FieldType.Integer) != "")
                {
                    int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
                }
            }
        }
        using (SqlOption SqlOption = new SqlOption())
        {
            // The save is rejected with Exist when a live permission with the lowercased name
            // exists under a different program id. Names inside the same program are not checked
            // by this query.
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from Permissions where (Deleted=0)and(PermissionName=" + Code.Quote(BaseDetail["PermissionName"].ToString().ToLower(), "'") + ")and(ProgramId <> " + ProgramId.ToString() + ")"))
            {
                if (!Data.Empty())
                {
                    return new SqlResult(ResultType.Exist, -1, User.Message(Messages.ErrorExistData));
                }
            }
        }
        using (DetailList BaseList = new DetailList())
        {
            // A missing code gets a new GUID. This happens on the update path too, so updating
            // without a code stores a new one.
            string PermissionCode = BaseDetail.Get("PermissionCode");
            if (BaseDetail.IsNullOrEmpty("PermissionCode"))
            {
                PermissionCode = Code.GetGuid(0, "");
            }
            BaseList.Add("ProgramId", ProgramId.ToString(), FieldType.Integer);
            BaseList.Add("PermissionSetId", BaseDetail["PermissionSetId"].ToString(), FieldType.Integer);
            BaseList.Add("PermissionCode", PermissionCode, FieldType.nvarchar);
            BaseList.Add("PermissionActive", BaseDetail["PermissionActive"].ToString(), FieldType.Boolean);
            BaseList.Add("PermissionName", BaseDetail["PermissionName"].ToString().Trim(), FieldType.nvarchar);
            BaseList.Add("PermissionTitle", BaseDetail["PermissionTitle"].ToString().Trim(), FieldType.nvarchar);
            BaseList.Add("PermissionNote", BaseDetail["PermissionNote"].ToString(), FieldType.nvarchar);
            if (!BaseDetail.IsNullOrEmpty("PermissionOrder"))
            {
                BaseList.Add("PermissionOrder", BaseDetail["PermissionOrder"].ToString(), FieldType.Integer);
            }
            else
            {
                BaseList.Add("PermissionOrder", 0, FieldType.Integer);
            }
            BaseList.Add("Deleted", false, FieldType.Boolean);
            using (SqlOption SqlOption = new SqlOption())
            {
                // An empty or "-1" id inserts a new row. Any other id is added as the AutoInc key
                // column, and that row is updated.
                if (BaseDetail.IsNullOrEmpty("PermissionId") || BaseDetail["PermissionId"].ToString() == "-1")
                {
                    return User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "Permissions", BaseList, "PermissionId");
                }
                else
                {
                    BaseList.Add("PermissionId", BaseDetail["PermissionId"].ToString(), FieldType.AutoInc);
                    return User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "Permissions", BaseList, "PermissionId");
                }
            }
        }
    }
    /// <summary>
    /// All six fields must be present according to Application.CheckParam. If any is missing, a
    /// warning is logged and NotValid is returned with the check's note as the message.
    /// </summary>
    public static SqlResult SaveItem(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList BaseList = new DetailList())
        {
            ActionMessage Message;
            if (!Application.CheckParam(BaseDetail, new string[] { "PermissionId", "ObjectId", "CanView", "CanInsert", "CanEdit", "CanDelete" }, out Message))
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.NotValid, Titles.PermissionItem, Messages.ErrorNotEnoughParam, Message.Note.ToString());
                return new SqlResult(ResultType.NotValid, -1, Message.Note.ToString());
            }
            BaseList.Add("PermissionId", BaseDetail["PermissionId"].ToString(), FieldType.Integer);
            BaseList.Add("ObjectId", BaseDetail["ObjectId"].ToString().Trim(), FieldType.Integer);
            BaseList.Add("CanView", BaseDetail["CanView"].ToString().Trim(), FieldType.Boolean);
            BaseList.Add("CanInsert", BaseDetail["CanInsert"].ToString(), FieldType.Boolean);
            BaseList.Add("CanEdit", BaseDetail["CanEdit"].ToString(), FieldType.Boolean);
            BaseList.Add("CanDelete", BaseDetail["CanDelete"].ToString().Trim(), FieldType.Boolean);
            BaseList.Add("Deleted", false, FieldType.Boolean);
            string BaseResult = "";
            int PermissionId;
            int ObjectId;
            // The existing item is found by its object and permission pair through LoadItem. If
            // either id fails to parse, or no row matches, BaseResult stays empty and a new row is
            // inserted.
            if (int.TryParse(BaseDetail["PermissionId"].ToString(), out PermissionId))
            {
                if (int.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectId))
                {
                    AdvDataRow Info = PermissionControl.LoadItem(User, RunOption, ObjectId, PermissionId);
                    BaseResult = Info["PermissionItemId"].ToString();
                }
            }
            using (SqlOption SqlOption = new SqlOption())
            {
                if (string.IsNullOrEmpty(BaseResult))
                {
                    return User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "PermissionItems", BaseList, "PermissionItemId");
                }
                else
                {
                    BaseList.Add("PermissionItemId", BaseResult, FieldType.AutoInc);
                    return User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "PermissionItems", BaseList, "PermissionItemId");
                }
            }
        }
    }
    /// <summary>
    /// The program id is resolved the same way as in Save. Unlike Save, this method runs no
    /// duplicate-name check, and ParentId and SetOrder are passed as given after trimming.
    /// </summary>
    public static SqlResult SaveSet(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        int ProgramId = User.Program(RunOption).ProgramId;
        if (BaseDetail["ProgramId"] != null)
        {
            if (BaseDetail["ProgramId"].ToString() != "-1")
            {
                if (BaseDetail["ProgramId"].ToString(FieldType.Integer) != "")
                {
                    int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
                }
            }
        }
        using (DetailList BaseList = new DetailList())
        {
            BaseList.Add("ProgramId", ProgramId.ToString(), FieldType.Integer);
            BaseList.Add("ParentId", BaseDetail["ParentId"].ToString().Trim(), FieldType.Integer);
            string BaseResult = BaseDetail.Get("SetCode");
            if (BaseDetail.IsNullOrEmpty("SetCode"))
            {
                BaseResult = Code.GetGuid(0, "");
            }
            BaseList.Add("SetCode", BaseResult, FieldType.nvarchar);
            BaseList.Add("SetName", BaseDetail["SetName"].ToString().Trim(), FieldType.nvarchar);
            BaseList.Add("SetTitle", BaseDetail["SetTitle"].ToString(), FieldType.nvarchar);
            BaseList.Add("SetActive", BaseDetail["SetActive"].ToString(), FieldType.Boolean);
            BaseList.Add("SetOrder", BaseDetail["SetOrder"].ToString().Trim(), FieldType.Integer);
            BaseList.Add("Deleted", "0", FieldType.Boolean);
            using (SqlOption SqlOption = new SqlOption())
            {
                // An empty or "-1" set id inserts a new row. Any other value is sent as the
                // AutoInc key, and that row is updated.
                if (BaseDetail.IsNullOrEmpty("PermissionSetId") || BaseDetail["PermissionSetId"].ToString() == "-1")
                {
                    return User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "PermissionSets", BaseList, "PermissionSetId");
                }
                else
                {
                    BaseList.Add("PermissionSetId", BaseDetail["PermissionSetId"].ToString(), FieldType.AutoInc);
                    return User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "PermissionSets", BaseList, "PermissionSetId");
                }
            }
        }
    }
    /// <summary>
    /// Each flag becomes "1" when Code.CheckBoolean accepts the stored text, "0" when the text is
    /// "false" in any letter case, and "" otherwise. For example, a stored "False" gives "0", and a
    /// missing row leaves every flag empty.
    /// </summary>
    public static AdvDataRow LoadItem(AdvUser User, RunOption RunOption, int ObjectId, int PermissionId)
    {
        string PermissionItemId = "";
        string CanView = "";
        string CanInsert = "";
        string CanEdit = "";
        string CanDelete = "";
        using (SqlOption SqlOption = new SqlOption())
        {
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from PermissionItems where (ObjectId=" + ObjectId.ToString() + ")and(PermissionId=" + PermissionId.ToString() + ")and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    if (!Data.IsNullOrEmpty("PermissionItemId"))
                    {
                        PermissionItemId = Data["PermissionItemId"].ToString();
                    }
                    if (Code.CheckBoolean(Data["CanView"].ToString()))
                    {
                        CanView = "1";
                    }
                    else if (Data["CanView"].ToString().ToLower() == "false")
                    {
                        CanView = "0";
                    }
                    if (Code.CheckBoolean(Data["CanInsert"].ToString()))
                    {
                        CanInsert = "1";
                    }
                    else if (Data["CanInsert"].ToString().ToLower() == "false")
                    {
                        CanInsert = "0";
                    }
                    if (Code.CheckBoolean(Data["CanEdit"].ToString()))
                    {
                        CanEdit = "1";
                    }
                    else if (Data["CanEdit"].ToString().ToLower() == "false")
                    {
                        CanEdit = "0";
                    }
                    if (Code.CheckBoolean(Data["CanDelete"].ToString()))
                    {
                        CanDelete = "1";
                    }
                    else if (Data["CanDelete"].ToString().ToLower() == "false")
                    {
                        CanDelete = "0";
                    }
                }
            }
        }
        // The row is built even when nothing was found, so callers always get every key rather
        // than null. SaveItem relies on an empty PermissionItemId to choose insert. Each Check key
        // repeats its matching Can value.
        AdvDataRow Info = new AdvDataRow();
        Info.Add("PermissionItemId", PermissionItemId);
        Info.Add("CanView", CanView);
        Info.Add("CheckView", CanView);
        Info.Add("CanInsert", CanInsert);
        Info.Add("CheckInsert", CanInsert);
        Info.Add("CanEdit", CanEdit);
        Info.Add("CheckEdit", CanEdit);
        Info.Add("CanDelete", CanDelete);
        Info.Add("CheckDelete", CanDelete);
        return Info;
    }
    /// <summary>
    /// Returns an empty row when the id is not a whole number. For each live grant, the UserId
    /// column is parsed and looked up in the business object's Groups. Grants that do not resolve
    /// to a group are skipped, and the rest map the group name to its CanUse flag.
    /// </summary>
    internal static AdvDataRow UserAccess(AdvUser User, RunOption RunOption, string PermissionId)
    {
        long PermissionNumber;
        if (!long.TryParse(PermissionId, out PermissionNumber))
        {
            return new AdvDataRow();
        }
        using (SqlOption SqlOption = new SqlOption())
        {
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * from UserPermissions where (PermissionId=" + PermissionNumber.ToString() + ")and(Deleted=0)"))
            {
                AdvDataRow Result = new AdvDataRow();
                foreach (AdvDataRow Row in Data)
                {
                    int GroupId;
                    if (int.TryParse(Row["UserId"].ToString(), out GroupId))
                    {
                        UserGroup Group = User.Business(RunOption).Groups[GroupId];
                        if (Group != null)
                        {
                            Result.Add(Group.GroupName, Code.CheckBoolean(Row["CanUse"].ToString()));
                        }
                    }
                }
                return Result;
            }
        }
    }
}
