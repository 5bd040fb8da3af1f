/// <summary>
/// Handles program content rows: reading, saving and deleting single rows, and listing them. The
/// single-row methods pass named parameters to stored procedures. The two list methods build a
/// filtered SELECT on the ProgramContents table. Every call goes through
/// User.Business(RunOption).Query(), so each one runs in the context of the given user and run
/// option.
/// </summary>
public static class ContentControl
{
    /// <summary>
    /// A null item never reaches the database and yields a NotExist result with id -1. Otherwise
    /// the procedure receives only the content id, and its result is returned unchanged.
    /// </summary>
    public static SqlResult DeleteContent(AdvUser User, RunOption RunOption, AdvProgramContent item)
    {
        if (item != null)
        {
            using (SqlOption BaseQuery = new SqlOption())
            {
                using (DetailList Options = new DetailList())
                {
                    Options.Add("ProgramContentId", item.ProgramContentId, FieldType.AutoInc);
                    return User.Business(RunOption).Query().RunPro(User, RunOption, BaseQuery, "SpDeleteProgramContent", Options);
                }
            }
        }
        else
        {
            return new SqlResult(ResultType.NotExist, -1, "");
        }
    }
    /// <summary>
    /// Builds the item from the first row only. When the procedure returns no row, a warning that
    /// carries the requested id is logged and null is returned, so callers must check for null
    /// before using the result.
    /// </summary>
    public static AdvProgramContent LoadContent(AdvUser User, RunOption RunOption, int ProgramContentId)
    {
        using (SqlOption BaseQuery = new SqlOption())
        {
            using (DetailList Options = new DetailList())
            {
                Options.Add("ProgramContentId", ProgramContentId, FieldType.Integer);
                using (AdvData Data = User.Business(RunOption).Query().ExecPro(User, RunOption, BaseQuery, "SpSelectProgramContent", Options))
                {
                    if (Data.Read())
                    {
                        return new AdvProgramContent(new DetailList(Data.RowToDetail()));
                    }
                    else
                    {
                        Application.Savelog(User, RunOption, LogType.Warning, ResultType.NotExist, Titles.Content, Messages.ErrorNotFindData, "ProgramContentId:" + ProgramContentId.ToString());
                        return null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// A null item returns NotExist with id -1, as in DeleteContent. The same procedure receives
    /// the id together with all editable fields, and the enum content type is sent as its integer
    /// value.
    /// </summary>
    public static SqlResult SaveContent(AdvUser User, RunOption RunOption, AdvProgramContent item)
    {
        if (item != null)
        {
            using (SqlOption BaseQuery = new SqlOption())
            {
                using (DetailList Options = new DetailList())
                {
                    // The generated GUID is written back onto the caller's item, so after the call
                    // the caller can read the code that was saved.
                    if (string.IsNullOrEmpty(item.ContentCode))
                    {
                        item.ContentCode = Code.GetGuid(0, "");
                    }
                    Options.Add("ProgramContentId", item.ProgramContentId, FieldType.AutoInc);
                    Options.Add("ProgramId", item.ProgramId, FieldType.Integer);
                    Options.Add("ContentType", (int)item.ContentType, FieldType.Integer);
                    Options.Add("ContentCode", item.ContentCode, FieldType.nvarchar);
                    Options.Add("ContentName", item.ContentName, FieldType.nvarchar);
                    Options.Add("ContentText", item.ContentText, FieldType.nvarchar);
                    return User.Business(RunOption).Query().RunPro(User, RunOption, BaseQuery, "SpSaveProgramContent", Options);
                }
            }
        }
        else
        {
            return new SqlResult(ResultType.NotExist, -1, "");
        }
    }
    /// <summary>
    /// Filters on the current user's own program (User.ProgramId) and on one content type. Load, by
    /// contrast, takes the program from its argument and returns every type. Both skip rows marked
    /// Deleted.
    /// </summary>
    public static AdvData Select(AdvUser User, RunOption RunOption, ProgramContentType ContentType)
    {
        using (AdvSql SqlGlobal = new AdvSql("ProgramContents"))
        {
            SqlGlobal.Append("ProgramId", User.ProgramId, FieldType.Integer, "=");
            SqlGlobal.Append("ContentType", (int)ContentType, FieldType.Integer, "=");
            SqlGlobal.Append("Deleted", false, FieldType.Boolean);
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlGlobal.SqlOption, SqlGlobal.Create());
        }
    }
    public static AdvData Load(AdvUser User, RunOption RunOption, ProgramBase SelectProgram)
    {
        using (AdvSql SqlGlobal = new AdvSql("ProgramContents"))
        {
            SqlGlobal.Append("ProgramId", SelectProgram.ProgramId, FieldType.Integer, "=");
            SqlGlobal.Append("Deleted", false, FieldType.Boolean);
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlGlobal.SqlOption, SqlGlobal.Create());
        }
    }
}
