/*
 * Manages ProgramContents rows on the platform database: loading one row, saving, deleting,
 * listing by program or content type, and converting to and from Json. Most reads build their
 * filter through AdvSql and append Deleted = false, so soft-deleted rows are left out; the
 * list-all Loads uses literal SQL with the same filter. Save and DeleteContent return a
 * ProblemData SqlResult with -1 for a null item instead of touching the database. SaveToJson and
 * LoadFromJson never query; they only wrap the object's own Json conversion with an ActionMessage.
 */
using System;

public static class ProgramContentHandler
{
    public static SqlResult DeleteContent(AdvUser User, RunOption RunOption, ProgramContent item)
    {
        if (item is null)
        {
            return new SqlResult(ResultType.ProblemData, -1, "");
        }
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Json = new JsonArray())
            {
                // Only the key value is sent, and ProDelete is told that ProgramContentId is the
                // key column.
                Json.Add("ProgramContentId", item.ProgramContentId, FieldType.Auto);
                return Application.Query.ProDelete(User, RunOption, Option, "ProgramContents", Json, "ProgramContentId");
            }
        }
    }
    public static ProgramContent LoadContent(AdvUser User, RunOption RunOption, int ProgramContentId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramContents"))
        {
            // Sql.Create builds the statement from the filters appended before it, so every Append
            // must come before that call. Here both the id match and Deleted = false are included.
            Sql.Append("ProgramContentId", ProgramContentId, FieldType.Int, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (Data.Read())
                {
                    return new ProgramContent(Data.RowToDetail());
                }
                else
                {
                    // A miss is written to the system log as ProblemData with the requested id
                    // before null is returned. The other single-row lookups in these handlers
                    // return null without logging.
                    Application.Savelog(User, RunOption, LogType.System, ResultType.ProblemData, Titles.Content, Messages.ErrorNotFindData, "ProgramContentId:" + ProgramContentId.ToString());
                    return null;
                }
            }
        }
    }
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramContent item)
    {
        if (item is null)
        {
            return new SqlResult(ResultType.ProblemData, -1, "");
        }
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Json = new JsonArray())
            {
                // A blank code gets a new GUID, which is stored back on item so the caller keeps
                // it.
                if (String.IsNullOrEmpty(item.ContentCode))
                {
                    item.ContentCode = Code.GetGuid();
                }
                Json.Add("ProgramId", item.ProgramId, FieldType.Int);
                // The enum is stored as its integer value; Select filters the column the same way.
                Json.Add("ContentType", (int)item.ContentType, FieldType.Int);
                Json.Add("ContentCode", item.ContentCode, FieldType.Text);
                Json.Add("ContentName", item.ContentName, FieldType.Text);
                Json.Add("ContentDate", item.ContentDate, FieldType.Date);
                Json.Add("ContentText", item.ContentText, FieldType.Text);
                Json.Add("Deleted", false, FieldType.Boolean);
                // An id above zero updates the existing row and anything else inserts. The key is
                // added to the field list only for the update.
                if (item.ProgramContentId > 0)
                {
                    Json.Add("ProgramContentId", item.ProgramContentId, FieldType.Auto);
                    return Application.Query.ProUpdate(User, RunOption, Option, "ProgramContents", Json, "ProgramContentId");

                }
                else
                {
                    return Application.Query.ProInsert(User, RunOption, Option, "ProgramContents", Json, "ProgramContentId");
                }
            }
        }
    }
    /// <summary>
    /// Select program Content 
    /// </summary>
    /// <param name="User"></param>
    /// <param name="ContentType"></param>
    /// <returns></returns>
    public static AdvData Select(AdvUser User, RunOption RunOption, ProgramContentType ContentType)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramContents"))
        {
            // The program comes from the current user's ProgramId, not from a parameter.
            Sql.Append("ProgramId", User.ProgramId, FieldType.Int, "=");
            Sql.Append("ContentType", (int)ContentType, FieldType.Int, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            // The AdvData is returned open, so the caller disposes it.
            return Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        }
    }
    /// <summary>
    /// Builds a ProgramContent for each live row of the selected program. CountentCount is taken
    /// from Data.DataCount after every row has been read.
    /// </summary>
    public static ProgramContents Loads(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram, int pageIndex, out int CountentCount)
    {
        using (AdvSql AdvSql = new AdvSql(SqlSource.Platform, "ProgramContents"))
        {
            AdvSql.Append("ProgramId", SelectProgram.ProgramId, FieldType.Int, "=");
            AdvSql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, AdvSql.SqlOption, AdvSql.Create()))
            {
                ProgramContents Contents = new ProgramContents();
                while (Data.Read())
                {
                    Contents.Add(new ProgramContent(Data.RowToDetail()));
                }
                CountentCount = Data.DataCount;
                return Contents;
            }
        }
    }
    /// <summary>
    /// Load Program Content
    /// </summary>
    /// <param name="User">Id User</param>
    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Returns the live rows of all programs, ordered by ProgramId.
            return Application.Query.ExecSQL(User, RunOption, Option, "Select * From ProgramContents where (Deleted=0) order by ProgramId");
        }
    }
    public static Json SaveToJson(AdvUser user, RunOption RunOption, ProgramContent Content, out ActionMessage message)
    {
        // Content must be non-null. The Json is tagged DataType.Data and the message always
        // reports success.
        Json jsonDetail = Content.ToJson();
        jsonDetail.Type = DataType.Data;
        message = new ActionMessage(ResultType.Result, Messages.Success);
        return jsonDetail;
    }
    internal static ProgramContent LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
    {
        // The `is object` test is a null check. Any non-null JsonList becomes a ProgramContent,
        // while null returns null with a ProblemMasterData message.
        if (Json is object)
        {
            ProgramContent Content = new ProgramContent(Json);
            Message = new ActionMessage(ResultType.Result, Messages.Success);
            return Content;
        }
        else
        {
            Message = new ActionMessage(ResultType.ProblemMasterData, Messages.ErrorEmptyData, "input is null");
            return null;
        }
    }
}
