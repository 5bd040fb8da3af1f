/*
 * Reads and writes ApplicationStarts rows through the platform query layer, treating rows with
 * Deleted=0 as live. Lookups by id, by code or for all rows turn each matched row into an
 * ApplicationStart through RowToDetail, and the single-row lookups return null when nothing
 * matches. Save calls CheckSetting to find the class's live row id, then updates or inserts and
 * rebuilds the cached start settings on success. Delete passes an id to ProDelete, while
 * SaveToJson and LoadFromJson only convert between an ApplicationStart and JSON without touching
 * the database.
 */
using System;
using System.Data;

/// <summary>
/// Static helpers for ApplicationStarts, the start-up settings kept per application class.
/// </summary>
public static class ApplicationStartHandler
{

    /// <summary>
    /// Looks up one live row by its numeric id and returns null when none matches, including when
    /// the row exists but is soft-deleted.
    /// </summary>
    public static ApplicationStart Load(AdvUser User, RunOption RunOption, int ApplicationStartId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The int id is written into the statement as plain digits, so it needs no quoting,
            // unlike the code lookup below.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ApplicationStarts where (Deleted=0)" +
                                                                "and(ApplicationStartId=" + ApplicationStartId.ToString() + ")"))
            {
                if (Data.Read())
                    return new ApplicationStart(Data.RowToDetail());
                else
                    return null;
            }
        }
    }


    /// <summary>
    /// Same result shape as Load, but keyed on StartCode, the code Save fills in when it is blank.
    /// </summary>
    public static ApplicationStart LoadByStartCode(AdvUser User, RunOption RunOption, string StartCode)
    {
        // Doubling single quotes keeps a code that contains a quote inside the SQL literal, and a
        // null code is searched as an empty string.
        string SqlCommand = "Select top 1 * from ApplicationStarts where (Deleted=0)and(StartCode='" + (StartCode ?? "").Replace("'", "''") + "')";

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlCommand))
            {
                if (Data.Read())
                    return new ApplicationStart(Data.RowToDetail());
                else
                    return null;
            }
        }

    }


    public static ApplicationStarts Loads(AdvUser User, RunOption RunOption)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ApplicationStarts"))
        {
            // Selecting every column gives RowToDetail the full row that the ApplicationStart
            // constructor reads.
            Sql.Output = "*";
            Sql.Append("Deleted", false, FieldType.Bool);

            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                // The collection starts empty, so when no live row exists the caller gets an empty
                // ApplicationStarts rather than null.
                ApplicationStarts Starts = new ApplicationStarts();
                while (Data.Read())
                    Starts.Add(new ApplicationStart(Data.RowToDetail()));

                return Starts;
            }
        }
    }



    /// <summary>
    /// True when a live settings row exists for the class; its id is returned as a string, empty
    /// when none exists.
    /// </summary>
    public static bool CheckSetting(AdvUser User, RunOption RunOption, int ApplicationClassId, out string ApplicationStartId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ApplicationStarts"))
        {
            Sql.Output = "ApplicationStartId";
            Sql.Append("ApplicationClassId", ApplicationClassId, FieldType.Numeric, "=");
            Sql.Append("Deleted", false, FieldType.Bool);

            // The scalar result is turned into a string; for example, class 5 with a live row
            // whose id is 12 gives "12" and true, while no row gives an empty string and false.
            ApplicationStartId = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ApplicationStartId").Result.ToString();
            return !string.IsNullOrEmpty(ApplicationStartId);
        }
    }


    /// <summary>
    /// Each class keeps at most one live settings row through this path: an existing row for the
    /// class is updated, otherwise a new one is inserted.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, int ApplicationClassId, ApplicationStart Start)
    {
        using (JsonList Json = new JsonArray())
        {
            // The code is generated on the passed-in object when blank, so later lookups by code
            // can find it.
            if (string.IsNullOrEmpty(Start.StartCode))
                Start.StartCode = Code.GetGuid(0, "");


            // The class id is stored on the row so that later CheckSetting calls for the same
            // class find it and update instead of inserting again.
            Json.Add("ApplicationClassId", ApplicationClassId, FieldType.Numeric);
            Json.Add("StartCode", Start.StartCode, FieldType.NVarChar);
            Json.Add("StartAction", Start.StartAction, FieldType.NVarChar);
            Json.Add("StartLogin", Start.StartLogin, FieldType.NVarChar);

            Json.Add("StartProgram", Start.StartProgram, FieldType.Numeric);
            Json.Add("StartAppProgram", Start.StartAppProgram, FieldType.Numeric);
            Json.Add("StartProgramPage", Start.StartProgramPage, FieldType.NVarChar);
            Json.Add("StartAppProgramPage", Start.StartAppProgramPage, FieldType.NVarChar);

            Json.Add("StartBusiness", Start.StartBusiness, FieldType.Numeric);
            Json.Add("StartAppBusiness", Start.StartAppBusiness, FieldType.Numeric);
            Json.Add("StartBusinessPage", Start.StartBusinessPage, FieldType.NVarChar);
            Json.Add("StartAppBusinessPage", Start.StartAppBusinessPage, FieldType.NVarChar);

            // The key flag is saved as a boolean and the key time as a number; both are copied
            // from Start unchanged.
            Json.Add("StartKeyActive", Start.StartKeyActive, FieldType.Bool);
            Json.Add("StartKeyTime", Start.StartKeyTime, FieldType.Numeric);

            Json.Add("StartService", Start.StartService, FieldType.NVarChar);
            Json.Add("StartBegin", Start.StartBegin, FieldType.NVarChar);

            Json.Add("StartSecurity", Start.StartSecurity, FieldType.NVarChar);
            Json.Add("StartNotification", Start.StartNotification, FieldType.NVarChar);


            // Every write marks the row live, and since CheckSetting only finds live rows, the
            // update path never touches a soft-deleted row.
            Json.Add("Deleted", "0", FieldType.Bool);


            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                SqlResult Result;

                // Filled by CheckSetting with the id as a string; it is empty when no live row
                // exists for the class.
                string ApplicationStartId;
                // The id on Start is ignored; the row to update is chosen by ApplicationClassId
                // alone.
                if (CheckSetting(User, RunOption, ApplicationClassId, out ApplicationStartId))
                {
                    // The key column is added only on the update path, so ProInsert receives no
                    // ApplicationStartId value.
                    Json.Add("ApplicationStartId", ApplicationStartId, FieldType.BigInt);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "ApplicationStarts", Json, "ApplicationStartId");

                }
                else
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "ApplicationStarts", Json, "ApplicationStartId");

                // The cached start settings are rebuilt only after a successful write.
                if (Result.ResultType == ResultType.Successful)
                    ApplicationInitial.InitialAplicationStart(User, RunOption);

                // The write result is returned as is, whether or not the cache was rebuilt.
                return Result;
            }
        }

    }


    /// <summary>
    /// Removes a row by id through ProDelete, and unlike Save it does not rebuild the cached start
    /// settings afterwards.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ApplicationStartId)
    {
        using (JsonList Json = new JsonArray())
        {
            Json.Add("ApplicationStartId", ApplicationStartId, FieldType.BigInt);

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ProDelete(User, RunOption, SqlOption, "ApplicationStarts", Json, "ApplicationStartId");
            }
        }
    }

    /// <summary>
    /// Returns null when no live row has this code.
    /// </summary>
    internal static ApplicationStart GetByCode(AdvUser User, RunOption RunOption, string StartCode)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ApplicationStarts"))
        {
            Sql.Append("StartCode", StartCode, FieldType.NVarChar, "=");
            Sql.Append("Deleted", false, FieldType.Bool);

            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (Data.Read())
                    return new ApplicationStart(Data.RowToDetail());
                else
                    return null;
            }
        }
    }


    /// <summary>
    /// Accepts the id as a string, unlike Load, and otherwise applies the same live-row filter and
    /// null result.
    /// </summary>
    public static ApplicationStart LoadById(AdvUser User, RunOption RunOption, string ApplicationStartId)
    {
        long StartId;
        // A non-numeric id parses to 0, which normally matches no row, so null is returned.
        long.TryParse(ApplicationStartId, out StartId);

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ApplicationStarts where (Deleted=0)" +
                                                                "and(ApplicationStartId=" + StartId.ToString() + ")"))
            {
                if (Data.Read())
                    return new ApplicationStart(Data.RowToDetail());
                else
                    return null;
            }
        }

    }
    /// <summary>
    /// Marks the JSON as an object so it serialises as a single record, and always reports success
    /// because nothing is written.
    /// </summary>
    public static Json SaveToJson(AdvUser user, RunOption runOption, ApplicationStart applicationStart, out ActionMessage message)
    {
        Json Json = applicationStart.ToJson();
        Json.Type = DataType.Object;

        message = new ActionMessage(ResultType.Successful, Messages.Success);

        return Json;
    }

    /// <summary>
    /// A null input yields a null result with an Error message.
    /// </summary>
    internal static ApplicationStart LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
    {
        if (Json == null)
        {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorEmptyData, "input is null");
            return null;
        }
        else
        {
            // The ApplicationStart constructor reads its fields from the JSON list; no database
            // lookup is made, so the returned object may not match any stored row.
            ApplicationStart Start = new ApplicationStart(Json);
            Message = new ActionMessage(ResultType.Successful, Messages.Success);

            return Start;
        }
    }
}
