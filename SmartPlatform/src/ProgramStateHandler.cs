/*
 * Stores program states in the ProgramStates table and reads them back. Save updates a row when
 * ProgramStateId is positive and inserts otherwise, always writing Deleted as false. Get builds a
 * ProgramState from a live row, while Loads and Load return open readers for the caller to
 * dispose. Delete only sets Deleted to 1, so every read here then skips the row.
 */
using System;

public static class ProgramStateHandler
{
    /// <summary>
    /// Save ProgramState to database file application
    /// </summary>
    /// <param name="User">AdvUser is platform any user</param>
    /// <param name="RunOption"></param>
    /// <param name="state"></param>
    /// <returns>SqlResult</returns>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramState state)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // The state is kept under the user's program, by which Loads lists them.
            using (JsonList Arg = new JsonObject())
            {
                Arg.Add("ProgramId", User.ProgramId, FieldType.Integer);
                Arg.Add("StateCode", state.StateCode, FieldType.String);
                Arg.Add("StateName", state.StateName, FieldType.String);
                Arg.Add("StateValue", state.StateValue, FieldType.String);
                Arg.Add("StateIsActive", state.StateIsActive, FieldType.Boolean);
                // Both timestamps are stored exactly as given. Save does not set them itself.
                Arg.Add("StateCreated", state.StateCreated, FieldType.DateTime);
                Arg.Add("StateModified", state.StateModified, FieldType.DateTime);
                Arg.Add("Deleted", false, FieldType.Boolean);
                // An id above 0 updates the matching row. An id of 0 or below inserts a new one.
                if (state.ProgramStateId > 0)
                {
                    Arg.Add("ProgramStateId", state.ProgramStateId, FieldType.Field);
                    return Application.Query.ProUpdate(User, RunOption, Option, "ProgramStates", Arg, "ProgramStateId");
                }
                else
                {
                    return Application.Query.ProInsert(User, RunOption, Option, "ProgramStates", Arg, "ProgramStateId");
                }
            }
        }

    }

    public static ProgramState Get(AdvUser User, RunOption RunOption, Int32 ProgramStateId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Returns null when the id is missing or the row is soft-deleted.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option, "SELECT * FROM dbo.ProgramStates WHERE ProgramStateId = " + ProgramStateId.ToString() + " AND Deleted = 0"))
            {
                if (Data.Read())
                {
                    return new ProgramState(Data.RowToDetail());
                }
                else
                {
                    return null;
                }
            }

        }
    }

    public static AdvData Loads(AdvUser user, RunOption runOption, Int32 programId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            String Sql = $"SELECT * FROM dbo.ProgramStates WHERE ProgramId = {programId} AND Deleted = 0";
            return Application.Query.ExecSQL(user, runOption, Option, Sql);
        }
    }
    public static AdvData Load(AdvUser user, RunOption runOption, Int32 programStateId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            String Sql = $"SELECT * FROM dbo.ProgramStates WHERE programStateId = {programStateId} AND Deleted = 0";
            return Application.Query.ExecSQL(user, runOption, Option, Sql);
        }
    }
    public static SqlResult Delete(AdvUser User, RunOption RunOption, Int32 ProgramStateId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // A soft delete: the row stays in the table, and a later Save with the same id sets
            // Deleted back to false.
            return Application.Query.RunSQL(User, RunOption, Option, "Update ProgramStates set Deleted = 1 where ProgramStateId=" + ProgramStateId.ToString());
        }
    }
}
