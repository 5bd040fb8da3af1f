/*
 * Reads and writes rows of the ApplicationFunctions table on the platform database. Each method
 * opens its own SqlOption scope and hands it, with the user and run option, to Application.Query
 * or an AdvSql builder. Rows are soft-deleted by setting Deleted=1, and most lookups filter on
 * Deleted=0, though Load by id does not. Save checks the name, refuses a name already used by
 * another live row, records object history, then inserts or updates. When the write succeeds it
 * calls ApplicationInitial.InitialFunction.
 */
using System;
using System.Data;

public static class ApplicationFunctionHandler
{
    public static SqlResult Delete(AdvUser User, RunOption RunOption, string ApplicationFunctionId)
    {
        long FunctionId;
        // TryParse leaves FunctionId at 0 when the text is null or not a number, so "abc" produces
        // "ApplicationFunctionId=0" in the statement; only the parsed long is placed in the SQL,
        // never the raw string.
        long.TryParse(ApplicationFunctionId, out FunctionId);

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // top(1) limits the update to one row, and the Deleted=0 condition leaves an already
            // deleted row untouched; the SqlResult from RunSQL is returned as is.
            return Application.Query.RunSQL(User, RunOption, SqlOption, "update top(1) ApplicationFunctions" +
                                         " set Deleted=1" +
                                         " where (Deleted=0)and(ApplicationFunctionId=" + FunctionId.ToString() + ")");
        }
    }
    public static Function LoadByFunctionCode(AdvUser User, RunOption RunOption, string FunctionCode)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // Single quotes are doubled so the code stays inside the literal, e.g. O'Neil becomes
            // 'O''Neil'; a null code is searched as an empty string.
            string SqlCommand = "Select top 1 * from ApplicationFunctions where FunctionCode='" + (FunctionCode ?? "").Replace("'", "''") + "' And Deleted=0";
            // This using has no braces, so it covers only the following if/else; Data is disposed
            // after the first row is read, whether a Function or null is returned.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlCommand))

            if (Data.Read())
                return new Function(Data.RowToDetail());
            else
                return null;
        }
    }
    public static AdvData Load(AdvUser User, RunOption RunOption, string ApplicationFunctionId)
    {
        long FunctionId;
        long.TryParse(ApplicationFunctionId, out FunctionId);

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // There is no Deleted filter here, so a soft-deleted row is still returned; the
            // AdvData comes back unread and the caller must read and dispose it.
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ApplicationFunctions where ApplicationFunctionId=" + FunctionId.ToString());
        }
    }
    public static Function LoadById(AdvUser User, RunOption RunOption, string ApplicationFunctionId)
    {
        long FunctionId;
        long.TryParse(ApplicationFunctionId, out FunctionId);

        string SqlCommand = "Select top 1 * from ApplicationFunctions where ApplicationFunctionId=" + FunctionId.ToString() + " and Deleted=0";
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlCommand))

            if (Data.Read())
                return new Function(Data.RowToDetail());
            else
                return null;
        }
    }
    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // Wh stays empty, so the statement selects every live function ordered by
            // FunctionName.
            string Wh = "";
            string SqlOrder = " Order by FunctionName";

            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ApplicationFunctions where Deleted = 0 " +
                                                Wh + SqlOrder);
        }
    }
    public static SqlResult Save(AdvUser User, RunOption RunOption, Function Function)
    {
        string Name = Function.FunctionName;

        // Validation failures return CheckInput with id -1 and a message localized through
        // User.Message, before any database call.
        if (string.IsNullOrEmpty(Name))
            return new SqlResult(ResultType.CheckInput, -1, User.Message(Messages.ErrorNameIsEmpty));
        else if (!Code.CheckName(Name))
            return new SqlResult(ResultType.CheckInput, -1, User.Message(Messages.ErrorNameIsNotValid));


        // Both sides are lower-cased, so "Report" and "report" count as the same name.
        string SqlCommand = "and(lower(FunctionName)=" + Code.Quote(Name.ToLower(), "'") + ")";

        // -1 marks a new function; for an existing one its own row is excluded so re-saving an
        // unchanged name is not a duplicate, e.g. id 7 adds and(ApplicationFunctionId<>7).
        if (Function.ApplicationFunctionId != -1)
            SqlCommand = SqlCommand + "and(ApplicationFunctionId<>" + Function.ApplicationFunctionId.ToString() + ")";


        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // A non-empty scalar means another live row already has this name, so the save stops
            // with CheckSaveData.
            if (!string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select ApplicationFunctionId from ApplicationFunctions" +
                                                         " where (Deleted=0)" + SqlCommand, "ApplicationFunctionId").Result.ToString()))
                return new SqlResult(ResultType.CheckSaveData, -1, User.Message(Messages.ErrorExistData));
        }

        // History is written before the insert or update and uses the id as it stands, which is -1
        // for a new function.
        using (Json Json = new Json(Function))
            ObjectHandler.SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.Function, Function.ApplicationFunctionId, Function.FunctionName, Json);


        using (JsonList Json = new JsonArray())
        {
            // A generated code is written back onto the Function object, so the caller sees the
            // same code that was saved.
            if (string.IsNullOrEmpty(Function.FunctionCode))
                Function.FunctionCode = Code.GetGuid(0, "");

            Json.Add("FunctionCode", Function.FunctionCode);
            Json.Add("FunctionName", Function.FunctionName);
            Json.Add("FunctionTitle", Function.FunctionTitle);
            Json.Add("FunctionValue", Function.FunctionValue);
            Json.Add("FunctionNote", Function.FunctionNote);

            // Every save writes Deleted=false, including updates.
            Json.Add("Deleted", false, FieldType.Bool);

            SqlResult Result;
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                if (Function.ApplicationFunctionId != -1)
                {
                    // The id is added only on update, where it serves as the key column passed to
                    // ProUpdate.
                    Json.Add("ApplicationFunctionId", Function.ApplicationFunctionId, FieldType.BigInt);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "ApplicationFunctions", Json, "ApplicationFunctionId");
                }
                else
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "ApplicationFunctions", Json, "ApplicationFunctionId");

            // Function initialization reruns only after a successful write; a failed result is
            // returned without it.
            if (Result.ResultType == ResultType.Successful)
                ApplicationInitial.InitialFunction(User, RunOption);

            return Result;
        }
    }

    internal static Function GetByCode(AdvUser User, RunOption RunOption, string functionCode)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ApplicationFunctions"))
        {
            Sql.Append("FunctionCode", functionCode, FieldType.NVarChar, "=");
            Sql.Append("Deleted", false, FieldType.Bool);

            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (Data.Read())
                    return new Function(Data.RowToDetail());
                else
                    return null;
            }
        }
    }
}
