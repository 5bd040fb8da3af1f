/*
 * Manages the BusinessPrograms rows that link a business to programs, each with an order and an
 * encrypted connection. Save inserts a link with order 0. SaveConnection sets data type, version
 * and connection for one row, and SaveAllConnection sets them for every row of a business. Reset,
 * DisActive and Active flip the Deleted flag. Most reads filter out Deleted rows, but Load by
 * business and program returns a row whatever its flag, so a deactivated link is still found.
 */
using System;

public static class BusinessProgramHandler
{
    public static SqlResult Save(AdvUser User, RunOption RunOption, int BusinessId, ProgramInfo Program)
    {
        // Save always inserts and never looks for an existing link, so calling it twice for the
        // same program adds two rows.
        using (JsonList Values = new JsonArray())
        {
            Values.Add("BusinessId", BusinessId, FieldType.Integer);
            Values.Add("ProgramId", Program.ProgramId, FieldType.Integer);
            Values.Add("ProgramCode", Program.ProgramCode, FieldType.VarChar);
            // New links start at order 0; Update sets another position later.
            Values.Add("ProgramOrder", "0", FieldType.Integer);
            Values.Add("Deleted", "false", FieldType.Boolean);

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                return Application.Query.ProInsert(User, RunOption, SqlOption, "BusinessPrograms", Values, "BusinessProgramId");
        }
    }

    public static SqlResult SaveConnection(AdvUser User, RunOption RunOption, int BusinessProgramId, string ProgramDataType,
        string ProgramDataVersion, string ProgramConnection)
    {
        using (JsonList Values = new JsonArray())
        {
            // BusinessProgramId is the AutoInc key ProUpdate uses to pick the row; the other three
            // fields are overwritten.
            Values.Add("BusinessProgramId", BusinessProgramId, FieldType.AutoInc);
            Values.Add("ProgramDataType", ProgramDataType, FieldType.VarChar);
            Values.Add("ProgramDataVersion", ProgramDataVersion, FieldType.VarChar);
            // The connection is stored only in the form returned by
            // Application.GetEncryptConnection.
            Values.Add("ProgramConnection", Application.GetEncryptConnection(ProgramConnection), FieldType.VarChar);

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                return Application.Query.ProUpdate(User, RunOption, SqlOption, "BusinessPrograms", Values, "BusinessProgramId");
        }
    }

    public static SqlResult SaveAllConnection(AdvUser User, RunOption RunOption, int BusinessId, string ProgramDataType,
        string ProgramDataVersion, string ProgramConnection)
    {
        using (AdvSql SqlQuery = new AdvSql(SqlSource.Platform, "BusinessPrograms"))
        {
            // Only the BusinessId condition is added, so every row of that business is updated,
            // including rows with Deleted set.
            SqlQuery.Append("BusinessId", BusinessId, FieldType.AutoInc, "=");
            SqlQuery.AddField("ProgramDataType", ProgramDataType, FieldType.VarChar);
            SqlQuery.AddField("ProgramDataVersion", ProgramDataVersion, FieldType.VarChar);
            SqlQuery.AddField("ProgramConnection", Application.GetEncryptConnection(ProgramConnection), FieldType.VarChar);

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                return Application.Query.RunSQL(User, RunOption, SqlQuery.SqlOption, SqlQuery.CreateUpdate());
        }
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption, int BusinessId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption,
                "Select * from BusinessPrograms where (BusinessId=" + BusinessId.ToString() + ")and(deleted=0) order by ProgramOrder");
        }
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption,
                "Select * From BusinessPrograms where (Deleted=0)");
        }
    }

    public static SqlResult Reset(AdvUser User, RunOption RunOption, int BusinessId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // Every program row of the business is marked deleted, whatever its flag was. The rows
            // stay in place, so Active can restore them one by one.
            return Application.Query.RunSQL(User, RunOption, SqlOption,
                "Update BusinessPrograms set Deleted=1 where BusinessId=" + BusinessId.ToString());
        }
    }

    public static SqlResult DisActive(AdvUser User, RunOption RunOption, string BusinessProgramId)
    {
        // Text that does not parse becomes 0, and the update then targets id 0.
        long.TryParse(BusinessProgramId, out long ProgramRowId);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // top(1) caps the change at one row.
            return Application.Query.RunSQL(User, RunOption, SqlOption,
                "update top(1) BusinessPrograms " +
                "set Deleted = 1 " +
                "where (BusinessProgramId=" + ProgramRowId.ToString() + ")");
        }
    }

    public static SqlResult Active(AdvUser User, RunOption RunOption, string BusinessProgramId)
    {
        // This is the inverse of DisActive: it clears Deleted on the same single row.
        long.TryParse(BusinessProgramId, out long ProgramRowId);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.RunSQL(User, RunOption, SqlOption,
                "update top(1) BusinessPrograms " +
                "set Deleted = 0 " +
                "where (BusinessProgramId=" + ProgramRowId.ToString() + ")");
        }

    }

    public static AdvData Load(AdvUser User, RunOption RunOption, int BusinessId, int ProgramId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // No Deleted filter is applied here, so soft-deleted links are returned too.
            return Application.Query.ExecSQL(User, RunOption, SqlOption,
            "Select top 1 * " +
            "from BusinessPrograms " +
            "where (BusinessId=" + BusinessId.ToString() + ")and(ProgramId =" + ProgramId.ToString() + ")");
        }
    }

    public static AdvData Load(AdvUser User, RunOption RunOption, int BusinessProgramId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption,
            "Select top 1 * " +
            "from BusinessPrograms " +
            "where (BusinessProgramId=" + BusinessProgramId.ToString() + ")and(Deleted=0)");
        }
    }

    public static SqlResult Update(AdvUser User, RunOption RunOption, int BusinessProgramId, int ProgramOrder)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // This update runs through the business's own Query object rather than
            // Application.Query, while still using a platform SqlOption.
            return User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption,
            "update top(1) BusinessPrograms " +
            "set ProgramOrder=" + ProgramOrder.ToString() + " " +
            "where BusinessProgramId=" + BusinessProgramId.ToString());
        }
    }
}
