/*
 * Handles ProgramDefaults rows, which hold a program's default settings (themes, pages, menus,
 * keys and more) for a ProgramId and ApplicationClassId pair. Save and Save2 call CheckDefault
 * first to find a live row for the pair, then update that row when it is found and insert
 * otherwise. Reads return single objects (CheckByCode, Get), open AdvData sets (the Loads
 * overloads) or a filled ProgramDefaults list (Opens). Delete sets Deleted = 1, and ClearDefault
 * blanks the four menu fields. SaveToJson and LoadFromJson only wrap the object's Json conversion.
 */
using System;

public static class ProgramDefaultHandler
{
    public static ProgramDefault CheckByCode(AdvUser User, RunOption RunOption, string DefaultCode)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramDefaults"))
        {
            // Looks up a row by DefaultCode and returns the first live match, or null when there
            // is none.
            Sql.Append("DefaultCode", DefaultCode, FieldType.Text, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (Data.Read())
                {
                    return new ProgramDefault(Data.RowToDetail());
                }
                else
                {
                    return null;
                }
            }
        }
    }

    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramDefault Default)
    {
        using (JsonList Json = new JsonArray())
        {
            // A blank code gets a fresh GUID, which is stored back on Default.
            if (String.IsNullOrEmpty(Default.DefaultCode))
            {
                Default.DefaultCode = Code.GetGuid();
            }
            // Default.ApplicationClass must be set, because its id is read here and again for the
            // CheckDefault call.
            Json.Add("ApplicationClassId", Default.ApplicationClass.ApplicationClassId, FieldType.Int);
            Json.Add("ProgramId", Default.ProgramId, FieldType.Int);
            Json.Add("DefaultCode", Default.DefaultCode, FieldType.Text);
            Json.Add("DefaultThemes", Default.DefaultThemes, FieldType.Text);
            Json.Add("DefaultAppThemes", Default.DefaultAppThemes, FieldType.Text);
            Json.Add("DefaultDirectory", Default.DefaultDirectory, FieldType.Text);
            Json.Add("DefaultPage", Default.DefaultPage, FieldType.Text);
            Json.Add("DefaultWebApp", Default.DefaultWebApp, FieldType.Text);
            Json.Add("DefaultObject", Default.DefaultObject, FieldType.Text);
            Json.Add("DefaultBrowse", Default.DefaultBrowse, FieldType.Text);
            Json.Add("DefaultComplete", Default.DefaultComplete, FieldType.Text);
            Json.Add("DefaultLogin", Default.DefaultLogin, FieldType.Text);
            Json.Add("DefaultAlert", Default.DefaultAlert, FieldType.Text);
            Json.Add("DefaultService", Default.DefaultService, FieldType.Text);
            Json.Add("DefaultBegin", Default.DefaultBegin, FieldType.Text);
            Json.Add("DefaultNotification", Default.DefaultNotification, FieldType.Text);
            Json.Add("DefaultSecurity", Default.DefaultSecurity, FieldType.Text);
            Json.Add("DefaultQuickMenu", Default.DefaultQuickMenu, FieldType.Text);
            Json.Add("DefaultMainMenu", Default.DefaultMainMenu, FieldType.Text);
            Json.Add("DefaultProfileMenu", Default.DefaultProfileMenu, FieldType.Text);
            Json.Add("DefaultApplicationMenu", Default.DefaultApplicationMenu, FieldType.Text);
            Json.Add("DefaultKeyActive", Default.DefaultKeyActive, FieldType.Text);
            Json.Add("DefaultKeyTime", Default.DefaultKeyTime, FieldType.Text);
            Json.Add("DefaultSelectProgram", Default.DefaultSelectProgram, FieldType.Text);
            Json.Add("DefaultSelectBusiness", Default.DefaultSelectBusiness, FieldType.Text);
            Json.Add("DefaultSecurityThirdParty", Default.DefaultSecurityThirdParty, FieldType.Text);
            // Deleted is passed as the text "0" with FieldType.Boolean, so a save leaves the row
            // live.
            Json.Add("Deleted", "0", FieldType.Boolean);
            using (SqlOption Opt = new SqlOption(SqlSource.Platform))
            {
                // CheckDefault looks for the live row of this ProgramId and ApplicationClassId
                // pair. When it finds one, that id is added as the key and the row is updated in
                // place instead of a second row being inserted.
                if (CheckDefault(User, RunOption, Default.ProgramId, Default.ApplicationClass.ApplicationClassId, out String ProgramDefaultId))
                {
                    Json.Add("ProgramDefaultId", ProgramDefaultId, FieldType.Auto);
                    return Application.Query.ProUpdate(User, RunOption, Opt, "ProgramDefaults", Json, "ProgramDefaultId");
                }
                else
                {
                    return Application.Query.ProInsert(User, RunOption, Opt, "ProgramDefaults", Json, "ProgramDefaultId");
                }
            }
        }
    }

    public static bool CheckDefault(AdvUser User, RunOption RunOption, int ProgramId, int ClassId, out String ProgramDefaultId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Top 1 takes a single live match, and the scalar's Result is converted to text. An
            // empty string counts as no match, so the method returns true only when a
            // ProgramDefaultId came back.
            ProgramDefaultId = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select top 1 ProgramDefaultId from ProgramDefaults where (ApplicationClassId=" + ClassId.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)", "ProgramDefaultId").Result.ToString();
            return !string.IsNullOrEmpty(ProgramDefaultId);
        }
    }
    /// <summary>
    /// Open program default
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
    {
        // When Application.ReadyQuery fails, the query is not run. Instead an AdvData carrying
        // ProblemMasterData, -1 and a message is returned.
        if (Application.ReadyQuery(User, RunOption))
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Option, "Select * From ProgramDefaults where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0) order by ApplicationClassId");
            }
        }
        else
        {
            return new AdvData(ResultType.ProblemMasterData, -1, "Cannot open Database");
        }
    }
    /// <summary>
    /// Open program default
    /// </summary>
    public static ProgramDefaults Opens(AdvUser User, RunOption RunOption, int ProgramId)
    {
        // Runs the same query as Loads(ProgramId) but turns each row into a ProgramDefault. It
        // returns null, not an empty list, when ReadyQuery fails.
        if (Application.ReadyQuery(User, RunOption))
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option, "Select * From ProgramDefaults where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0) order by ApplicationClassId"))
                {
                    ProgramDefaults Programs = new ProgramDefaults();
                    while (Data.Read())
                    {
                        Programs.Add(new ProgramDefault(Data.RowToDetail()));
                    }
                    return Programs;
                }
            }
        }
        else
        {
            return null;
        }
    }
    public static SqlResult Save2(AdvUser User, RunOption RunOption, int ProgramId, int GroupId, JsonList BaseDetail)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Json = new JsonArray())
            {
                Json.Add("ProgramId", ProgramId, FieldType.Int);
                Json.Add("UserId", GroupId.ToString(), FieldType.Int);
                // Each menu value is read from BaseDetail by name, converted to text and trimmed
                // of surrounding whitespace. Only these four menus, ProgramId, UserId and Deleted
                // are written.
                Json.Add("DefaultQuickMenu", BaseDetail["DefaultQuickMenu"].ToString().Trim(), FieldType.Text);
                Json.Add("DefaultMainMenu", BaseDetail["DefaultMainMenu"].ToString().Trim(), FieldType.Text);
                Json.Add("DefaultProfileMenu", BaseDetail["DefaultProfileMenu"].ToString().Trim(), FieldType.Text);
                Json.Add("DefaultApplicationMenu", BaseDetail["DefaultApplicationMenu"].ToString().Trim(), FieldType.Text);
                Json.Add("Deleted", "0", FieldType.Boolean);
                // As in Save, an existing live row found by CheckDefault is updated, and otherwise
                // a new row is inserted.
                if (CheckDefault(User, RunOption, ProgramId, GroupId, out string ProgramDefaultId))
                {
                    Json.Add("ProgramDefaultId", ProgramDefaultId, FieldType.Auto);
                    return Application.Query.ProUpdate(User, RunOption, Option, "ProgramDefaults", Json, "ProgramDefaultId");
                }
                else
                {
                    return Application.Query.ProInsert(User, RunOption, Option, "ProgramDefaults", Json, "ProgramDefaultId");
                }
            }
        }
    }
    public static ProgramDefault Get(AdvUser User, RunOption RunOption, int ProgramDefaultId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Returns the live row with this id as an object, or null when there is none.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option, "Select top 1 * from ProgramDefaults where (ProgramDefaultId=" + ProgramDefaultId.ToString() + ")and(deleted=0)"))
            {
                if (Data.Read())
                {
                    return new ProgramDefault(Data.RowToDetail());
                }
                else
                {
                    return null;
                }
            }
        }
    }
    /// <summary>
    /// Load Data By user! - Give me AdvData
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Returns every live row, ordered by ProgramId and then by ApplicationClassId.
            return Application.Query.ExecSQL(User, RunOption, Option, "Select * From ProgramDefaults where (Deleted=0) order by ProgramId,ApplicationClassId");
        }
    }
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId, int ApplicationClassId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Returns the live rows for one ProgramId and ApplicationClassId pair as an open
            // AdvData.
            return Application.Query.ExecSQL(User, RunOption, Option, "Select * from ProgramDefaults where (ProgramId=" + ProgramId.ToString() + ")and(ApplicationClassId=" + ApplicationClassId.ToString() + ")and(Deleted=0) order by ApplicationClassId");
        }
    }
    /// <summary>
    /// Sets the four menu fields of one row to empty text and leaves every other column, including
    /// Deleted, unchanged. These are the same four fields that Save2 writes.
    /// </summary>
    public static SqlResult ClearDefault(AdvUser User, RunOption RunOption, String ProgramDefaultId)
    {
        using (JsonList Json = new JsonArray())
        {
            Json.Add("ProgramDefaultId", ProgramDefaultId, FieldType.Auto);
            Json.Add("DefaultQuickMenu", "", FieldType.Text);
            Json.Add("DefaultMainMenu", "", FieldType.Text);
            Json.Add("DefaultProfileMenu", "", FieldType.Text);
            Json.Add("DefaultApplicationMenu", "", FieldType.Text);
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ProUpdate(User, RunOption, Option, "ProgramDefaults", Json, "ProgramDefaultId");
            }
        }
    }

    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ProgramDefaultId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Soft delete: sets Deleted = 1 on at most one row, and the row stays in the table.
            // Reads that filter on Deleted = 0 skip it from then on.
            return Application.Query.RunSQL(User, RunOption, Option, "Update top(1) ProgramDefaults Set Deleted=1 where ProgramDefaultId=" + ProgramDefaultId.ToString());
        }
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption, AdvSql Sql)
    {
        // Runs a caller-built AdvSql through the user's business query object instead of
        // Application.Query. All filters must already be appended, because Create is called here.
        return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
    }

    public static Json SaveToJson(AdvUser user, RunOption runOption, ProgramDefault Default, out ActionMessage message)
    {
        // Default must be non-null. The message always reports success.
        Json jsonDetail = Default.ToJson();
        jsonDetail.Type = DataType.Data;
        message = new ActionMessage(ResultType.Result, Messages.Success);
        return jsonDetail;
    }
    internal static ProgramDefault LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
    {
        // Null input returns null with a ProblemMasterData message; any other JsonList is passed
        // to the ProgramDefault constructor.
        if (Json is object)
        {
            ProgramDefault content = new ProgramDefault(Json);
            Message = new ActionMessage(ResultType.Result, Messages.Success);
            return content;
        }
        else
        {
            Message = new ActionMessage(ResultType.ProblemMasterData, Messages.ErrorEmptyData, "input is null");
            return null;
        }
    }
}
