/*
 * Reads and writes rows of the ProgramPermissionSets table on the platform database through
 * Application.Query. Each method opens its own SqlOption for SqlSource.Platform and disposes it
 * before returning, and every read leaves out rows marked Deleted. Save chooses insert or update
 * from the id, Delete removes by id, Loads lists the active sets of one program, and Open and
 * GetByCode find a single set by id or by code.
 */
using System;

using System.Linq;
using System.Data;


/// <summary>
/// Data-access helpers for permission sets, grouped per program.
/// </summary>
public static class ProgramPermissionSetHandler
{
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ProgramPermissionSetId)
    {
        // The script holds only the key, and ProDelete is told that ProgramPermissionSetId is the
        // key column, so that one value selects the row to remove.
        using (JsonList Script = new JsonArray())
        {
            Script.Add("ProgramPermissionSetId", ProgramPermissionSetId);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ProDelete(User, RunOption, SqlOption, "ProgramPermissionSets", Script, "ProgramPermissionSetId");
            }
        }
    }

    /// <summary>
    /// The AdvData returned here is left open, because only the SqlOption is disposed, so the
    /// caller reads the rows and disposes the result.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // Inactive sets are left out here, while Open still returns them.
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionSets where (ProgramId=" + ProgramId + ")and(SetActive=1)and(Deleted=0)");
        }
    }

    public static ProgramPermissionSet Open(AdvUser User, RunOption RunOption, int ProgramPermissionSetId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionSets where (ProgramPermissionSetId=" + ProgramPermissionSetId + ")and(Deleted=0)"))
            {
                // Only the first row is read, since the id selects one set; RowToDetail turns that
                // row into the detail the ProgramPermissionSet constructor takes.
                if (Data.Read())
                {
                    return new ProgramPermissionSet(Data.RowToDetail());
                }
            }
        }
        // Unlike the permission Open, a missing or deleted id gives null.
        return null;
    }

    internal static int GetByCode(AdvUser User, RunOption RunOption, string PermissionCode, out ActionMessage Message)
    {
        // Looks up one id by SetCode among sets not marked deleted, across all programs, since no
        // ProgramId filter is added.
        using (AdvSql SQL = new AdvSql(SqlSource.Platform, "ProgramPermissionSets"))
        {
            SQL.Output = "ProgramPermissionSetId";
            SQL.Append("SetCode", PermissionCode, FieldType.String, "=");
            SQL.Append("Deleted", false, FieldType.Boolean);
            SqlResult SqlResult = Application.Query.ExecSQLScaler(User, RunOption, SQL.SqlOption, SQL.Create(), "ProgramPermissionSetId");
            // There are three outcomes: a scalar that parses as an int returns that id with
            // Success, any other scalar returns 0 also with Success, and a failed query returns 0
            // with the query's own result in Message. Callers therefore test the returned id,
            // since a Success message can come with 0.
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

    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramPermissionSet Base)
    {
        // A set with no ProgramId falls back to the current program of the user.
        int ProgramId = User.Program(RunOption).ProgramId;
        // Example: a user whose current program is 7 saves a set with ProgramId 0, and 7 is
        // stored; a set with ProgramId 12 keeps 12.
        if (Base.ProgramId != 0)
        {
            ProgramId = Base.ProgramId;
        }
        using (JsonList Script = new JsonArray())
        {
            Script.Add("ProgramId", ProgramId.ToString(), FieldType.Integer);
            Script.Add("ParentId", Base.ParentId, FieldType.Integer);

            string SetCode = Base.SetCode;
            if (string.IsNullOrEmpty(SetCode))
            {
                SetCode = Code.GetGuid(0, "");
            }

            Script.Add("SetCode", SetCode, FieldType.String);
            Script.Add("SetName", Base.SetName, FieldType.String);
            Script.Add("SetTitle", Base.SetTitle, FieldType.String);
            // SetCode is added a second time from Base, so when Base.SetCode is empty the
            // generated code may not be the one stored; which entry wins depends on JsonList.
            Script.Add("SetCode", Base.SetCode, FieldType.String);
            Script.Add("SetActive", Base.SetActive, FieldType.Boolean);
            Script.Add("SetOrder", Base.SetOrder, FieldType.Integer);
            // Deleted is always sent as 0, so updating a set through Save also clears a delete
            // flag already on that row.
            Script.Add("Deleted", "0", FieldType.Boolean);

            SqlResult SqlResult;
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Positive ids update; zero or negative insert a new set.
                if (Base.ProgramPermissionSetId > 0)
                {
                    // The key is added only on this path, typed Auto, and named as the key column
                    // for ProUpdate; inserts leave it out of the script.
                    Script.Add("ProgramPermissionSetId", Base.ProgramPermissionSetId, FieldType.Auto);
                    SqlResult = Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramPermissionSets", Script, "ProgramPermissionSetId");
                }
                else
                {
                    SqlResult = Application.Query.ProInsert(User, RunOption, SqlOption, "ProgramPermissionSets", Script, "ProgramPermissionSetId");
                }
            }
            return SqlResult;
        }
    }

    public static Json SaveToJson(AdvUser user, RunOption runOption, ProgramPermissionSet PermissionSet, out ActionMessage message)
    {
        Json Json = new Json();
        JsonArray items = PermissionSet.ToJson().ToArray();

        message = new ActionMessage(ResultType.Success, Messages.Success);
        return Json;
    }
}
