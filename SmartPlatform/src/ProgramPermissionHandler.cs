/*
 * Stores and reads program permissions in the platform database, where each ProgramPermissions row
 * belongs to a program through ProgramId and has a name, title, note, order, active flag and a
 * code. Save checks the name, rejects a live duplicate inside the same program, then inserts or
 * updates the row. The read and search methods return only rows whose Deleted flag is 0. GetCode
 * and GetByCode translate between the numeric id and the code, and LoadFromJson uses GetByCode to
 * attach imported data to an existing row.
 */
using System;
using System.Linq;

public static class ProgramPermissionHandler
{
    /// <summary>
    /// The checks run in a fixed order, and the first failure returns with id -1: an empty name,
    /// then a name that Code.CheckName rejects, then a duplicate. Nothing is written until all
    /// three pass.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramPermission Base)
    {
        if (string.IsNullOrEmpty(Base.PermissionName))
        {
            return new SqlResult(ResultType.InvalidData, -1, User.Message(Messages.ErrorNameIsEmpty));
        }
        else
        {
            if (!Code.CheckName(Base.PermissionName))
            {
                return new SqlResult(ResultType.InvalidData, -1, User.Message(Messages.ErrorNameIsNotValid));
            }
        }

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // Any other live row with the same name under the same ProgramId blocks the save, so a
            // name is unique within a program but may repeat across programs.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ProgramPermissions where (Deleted=0)and(PermissionName=" + Code.Quote(Base.PermissionName, "'") + ")and(ProgramId=" + Base.ProgramId + ")and(ProgramPermissionId <> " + Base.ProgramPermissionId + ")"))
            {
                // The ProgramPermissionId <> clause leaves out the row being saved, so an update
                // that keeps the same name is not reported as DuplicateKey.
                if (!Data.Empty())
                {
                    return new SqlResult(ResultType.DuplicateKey, -1, User.Message(Messages.ErrorExistData));
                }
            }
        }
        using (JsonList Script = new JsonArray())
        {
            string PermissionCode = Base.PermissionCode;
            // A missing code is replaced by a new one from Code.GetGuid, but only in the local
            // variable, so Base.PermissionCode is left unchanged. GetCode can read the stored
            // value back.
            if (string.IsNullOrEmpty(Base.PermissionCode))
            {
                PermissionCode = Code.GetGuid(0, "");
            }
            Script.Add("ProgramId", Base.ProgramId, FieldType.Integer);
            Script.Add("PermissionSetId", Base.PermissionSetId, FieldType.Integer);
            Script.Add("PermissionCode", PermissionCode, FieldType.String);
            Script.Add("PermissionActive", Base.PermissionActive, FieldType.Boolean);
            Script.Add("PermissionName", Base.PermissionName, FieldType.String);
            Script.Add("PermissionTitle", Base.PermissionTitle, FieldType.String);
            Script.Add("PermissionNote", Base.PermissionNote, FieldType.String);
            Script.Add("PermissionOrder", Base.Order, FieldType.Integer);
            // Every save writes Deleted as false, so an update by id also makes a row live again
            // if its Deleted flag was set.
            Script.Add("Deleted", false, FieldType.Boolean);

            SqlResult SqlResult;
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // An id of zero or below means a new row, which ProInsert writes with
                // ProgramPermissionId as its key column. Otherwise the id is added as an Auto key
                // field and ProUpdate targets that row.
                if (Base.ProgramPermissionId <= 0)
                {
                    SqlResult = Application.Query.ProInsert(User, RunOption, SqlOption, "ProgramPermissions", Script, "ProgramPermissionId");
                }
                else
                {
                    Script.Add("ProgramPermissionId", Base.ProgramPermissionId, FieldType.Auto);
                    SqlResult = Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramPermissions", Script, "ProgramPermissionId");
                }
                return SqlResult;
            }
        }
    }

    /// <summary>
    /// Unlike Load, this method first calls Application.ReadyQuery. When that fails it returns an
    /// Error AdvData and runs no query.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
    {
        AdvData AdvData;
        if (Application.ReadyQuery(User, RunOption))
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionsInfo where (ProgramId=" + ProgramId + ")and(Deleted=0)");
            }
        }
        else
        {
            return new AdvData(ResultType.Error, -1, "Cannot open Database");
        }
        return AdvData;
    }

    public static AdvData Load(AdvUser User, RunOption RunOption, int ProgramPermissionId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionsInfo where (ProgramPermissionId=" + ProgramPermissionId + ")and(Deleted=0)");
        }
    }

    public static ProgramPermission Open(AdvUser User, RunOption RunOption, int ProgramPermissionId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionsInfo where (ProgramPermissionId=" + ProgramPermissionId + ")and(Deleted=0)"))
            {
                return new ProgramPermission(User, RunOption, Data.ToDetail());
            }
        }
    }
    /// <summary>
    /// Each live row of the program becomes its own ProgramPermission through RowToDetail. With no
    /// live rows the collection comes back empty.
    /// </summary>
    public static ProgramPermissions Opens(AdvUser User, RunOption RunOption, int ProgramId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionsInfo where (ProgramId=" + ProgramId + ")and(Deleted=0)"))
            {
                ProgramPermissions Objects = new ProgramPermissions();
                while (Data.Read())
                {
                    ProgramPermission programPermission = new ProgramPermission(User, RunOption, Data.RowToDetail());
                    Objects.Add(programPermission);
                }
                return Objects;
            }
        }
    }

    /// <summary>
    /// Returns an empty string for any result other than Success, so a missing code and a failed
    /// query look the same to callers.
    /// </summary>
    public static string GetCode(AdvUser User, RunOption RunOption, int ProgramPermissionId)
    {
        using (AdvSql SQL = new AdvSql(SqlSource.Platform, "ProgramPermissions"))
        {
            SQL.Output = "PermissionCode";
            SQL.Append("ProgramPermissionId", ProgramPermissionId, FieldType.Integer, "=");
            SQL.Append("Deleted", false, FieldType.Boolean);
            SqlResult SqlResult = Application.Query.ExecSQLScaler(User, RunOption, SQL.SqlOption, SQL.Create(), "PermissionCode");
            if (SqlResult.ResultType == ResultType.Success)
            {
                return SqlResult.ToString();
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns 0 in two cases. If the query fails, Message carries that SqlResult. If the query
    /// succeeds but the value does not parse as an integer, Message still reports Success.
    /// </summary>
    internal static int GetByCode(AdvUser User, RunOption RunOption, string PermissionCode, out ActionMessage Message)
    {
        using (AdvSql SQL = new AdvSql(SqlSource.Platform, "ProgramPermissions"))
        {
            SQL.Output = "ProgramPermissionId";
            SQL.Append("PermissionCode", PermissionCode, FieldType.String, "=");
            SQL.Append("Deleted", false, FieldType.Boolean);
            SqlResult SqlResult = Application.Query.ExecSQLScaler(User, RunOption, SQL.SqlOption, SQL.Create(), "ProgramPermissionId");
            if (SqlResult.ResultType == ResultType.Success)
            {
                int Id;
                if (int.TryParse(SqlResult.ToString(), out Id))
                {
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    return Id;
                }
                Message = new ActionMessage(ResultType.Success, Messages.Success);
                return 0;
            }
            Message = new ActionMessage(SqlResult);
        }
        return 0;
    }


    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ProgramPermissionId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Script = new JsonArray())
            {
                Script.Add("ProgramPermissionId", ProgramPermissionId);
                return User.Business(RunOption).Query().ProDelete(User, RunOption, SqlOption, "ProgramPermissions", Script, "ProgramPermissionId");
            }
        }
    }

    /// <summary>
    /// Text is split on spaces and '+', and every word must appear in the name, title or note. For
    /// "edit user" the filter is ((…like N'%edit%'))and((…like N'%user%')) followed by
    /// and(Deleted=0). Two separators in a row give an empty word, and its pattern N'%%' matches
    /// any non-null value.
    /// </summary>
    public static AdvData Search(AdvUser User, RunOption RunOption, string Text)
    {
        string[] Words;
        ActionResult OrderWhere = new ActionResult(ResultType.Success);
        if (!string.IsNullOrEmpty(Text))
        {
            ActionResult Where = new ActionResult(ResultType.Success);
            Words = Text.ToString().Replace(" ", "+").Split('+');
            for (int i = 0; i < Words.Length; i++)
            {
                // Single quotes are doubled so that each word stays inside the N'…' Unicode
                // literal.
                string Key = "N'%" + Words[i].Replace("'", "''") + "%'";
                if (!string.IsNullOrEmpty(Where.ToString()))
                {
                    Where.Append("and");
                }
                Where.Append("((PermissionName like " + Key + ")or(PermissionTitle like " + Key + ")or(PermissionNote like " + Key + "))");
            }
            // The trailing "and" joins the word filter to (Deleted=0). For empty Text this step is
            // skipped, so only Deleted filters the rows.
            OrderWhere.Append("(" + Where + ")and");
        }
        using (SqlOption Sql = new SqlOption(SqlSource.Platform))
        {
            // Only page 1 is fetched, so at most Application.MaxRowCount rows come back, ordered
            // by PermissionTitle.
            using (SqlPaging Paging = new SqlPaging(1, Application.MaxRowCount))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, Paging, "Select * from ProgramPermissions where " + OrderWhere + "(Deleted=0) Order By PermissionTitle");
            }
        }
    }

    public static Json SaveToJson(AdvUser user, RunOption runOption, ProgramPermission Permission, out ActionMessage message)
    {
        Json Json = new Json();
        JsonArray items = Permission.ToJson().ToArray();

        message = new ActionMessage(ResultType.Success, Messages.Success);
        return Json;
    }

    /// <summary>
    /// When the JSON has a nonzero id and a code, a live row with that code supplies the id, which
    /// maps the incoming permission onto the local row. A null Json returns null with an
    /// ErrorEmptyData message.
    /// </summary>
    public static ProgramPermission LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
    {

        if (Json != null)
        {

            ProgramPermission programPermission = new ProgramPermission(User, RunOption, Json);

            if (programPermission.ProgramPermissionId != 0)
            {
                if (programPermission.PermissionCode != null)
                {
                    int ProgramPermissionId = ProgramPermissionHandler.GetByCode(User, RunOption, programPermission.PermissionCode, out Message);
                    if (ProgramPermissionId != 0)
                    {
                        programPermission.ProgramPermissionId = ProgramPermissionId;
                    }
                }
            }
            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return programPermission;
        }
        else
        {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorEmptyData, "input is null");
            return null;
        }
    }

    /// <summary>
    /// Returns one more than the highest live PermissionOrder in the program, so orders 1, 2 and 5
    /// give 6. With no live rows max() yields NULL, the text is empty and 0 is returned. A failed
    /// query returns -1.
    /// </summary>
    public static int GetOrder(AdvUser User, RunOption RunOption, int ProgramId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            SqlResult SqlResult = Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select max(PermissionOrder) as PermissionOrder from ProgramPermissions where (Deleted=0)and(ProgramId=" + ProgramId + ")", "PermissionOrder");
            if (SqlResult.ResultType == ResultType.Success)
            {
                int Value;
                if (!string.IsNullOrEmpty(SqlResult.Result.ToString()) && int.TryParse(SqlResult.Result.ToString(), out Value))
                {
                    return Value + 1;
                }
                return 0;
            }
            return -1;
        }
    }
}
