/// <summary>
/// Stores per-user program defaults in the ProgramDefaults table, with one live row for each
/// combination of UserId, BusinessId and ProgramId. Save builds the full column set, then calls
/// CheckSetting to find an existing row for that key; it updates that row if one exists and inserts
/// a new one otherwise. When Application.IsCheckBusiness is false, BusinessId is forced to 0 in
/// both the lookup and the write, so all businesses share one row per user and program. Get loads a
/// single row by its id text and wraps it in a ProgramDefault.
/// </summary>
public static class ProgramDefaultControl
{
    public static SqlResult Save(AdvUser User, RunOption RunOption, int ProgramId, int BusinessId, ProgramDefault Default)
    {
        using (DetailList Part = new DetailList())
        {
            // Assigns a fresh GUID to Default.DefaultCode when it is empty, which changes the
            // caller's object before any write happens.
            if (string.IsNullOrEmpty(Default.DefaultCode) == true)
            {
                Default.DefaultCode = Code.GetGuid();
            }

            Part.Add("UserId", Default.UserId, FieldType.Integer);
            // Must follow the same BusinessId rule as CheckSetting; if the two differed, the
            // lookup would miss rows written here and Save would keep inserting new ones.
            Part.Add("BusinessId", Application.IsCheckBusiness == false ? 0 : BusinessId, FieldType.Integer);
            Part.Add("ProgramId", ProgramId, FieldType.Integer);
            Part.Add("DefaultCode", Default.DefaultCode, FieldType.nvarchar);
            Part.Add("DefaultThemes", Default.DefaultThemes, FieldType.nvarchar);
            Part.Add("DefaultAppThemes", Default.DefaultAppThemes, FieldType.nvarchar);
            Part.Add("DefaultDirectory", Default.DefaultDirectory, FieldType.nvarchar);

            Part.Add("DefaultPage", Default.DefaultPage, FieldType.nvarchar);
            Part.Add("DefaultWebApp", Default.DefaultWebApp, FieldType.nvarchar);

            Part.Add("DefaultObject", Default.DefaultObject, FieldType.nvarchar);
            Part.Add("DefaultBrowse", Default.DefaultBrowse, FieldType.nvarchar);
            Part.Add("DefaultComplete", Default.DefaultComplete, FieldType.nvarchar);

            Part.Add("DefaultLogin", Default.DefaultLogin, FieldType.nvarchar);
            Part.Add("DefaultAlert", Default.DefaultAlert, FieldType.nvarchar);
            Part.Add("DefaultService", Default.DefaultService, FieldType.nvarchar);
            Part.Add("DefaultBegin", Default.DefaultBegin, FieldType.nvarchar);
            Part.Add("DefaultNotification", Default.DefaultNotification, FieldType.nvarchar);
            Part.Add("DefaultSecurity", Default.DefaultSecurity, FieldType.nvarchar);

            Part.Add("DefaultQuickMenu", Default.DefaultQuickMenu, FieldType.nvarchar);
            Part.Add("DefaultMainMenu", Default.DefaultMainMenu, FieldType.nvarchar);
            Part.Add("DefaultProfileMenu", Default.DefaultProfileMenu, FieldType.nvarchar);
            Part.Add("DefaultApplicationMenu", Default.DefaultApplicationMenu, FieldType.nvarchar);

            Part.Add("DefaultKeyActive", Default.DefaultKeyActive, FieldType.nvarchar);
            Part.Add("DefaultKeyTime", Default.DefaultKeyTime, FieldType.nvarchar);
            Part.Add("DefaultSelectProgram", Default.DefaultSelectProgram, FieldType.nvarchar);
            Part.Add("DefaultSelectBusiness", Default.DefaultSelectBusiness, FieldType.nvarchar);
            Part.Add("Deleted", "0", FieldType.Boolean);

            using (SqlOption Edit = new SqlOption())
            {
                string ProgramDefaultId;
                // CheckSetting returns the existing row's id as text, and that text is attached as
                // the AutoInc key column for the update.
                if (CheckSetting(User, RunOption, BusinessId, ProgramId, Default.UserId, out ProgramDefaultId) == true)
                {
                    Part.Add("ProgramDefaultId", ProgramDefaultId, FieldType.AutoInc);
                    return User.Business(RunOption).Query().ProUpdate(User, RunOption, Edit, "ProgramDefaults", Part, "ProgramDefaultId");
                }
                else
                {
                    return User.Business(RunOption).Query().ProInsert(User, RunOption, Edit, "ProgramDefaults", Part, "ProgramDefaultId");
                }
            }
        }
    }

    /// <summary>
    /// Outputs the text of the scalar result as ProgramDefaultId and returns true whenever that
    /// text is non-empty. Reads through a SqlOption built with SqlSource.Platform, and applies the
    /// same BusinessId rule that Save uses.
    /// </summary>
    public static bool CheckSetting(AdvUser User, RunOption RunOption, int BusinessId, int ProgramId, int UserId, out string ProgramDefaultId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            if (Application.IsCheckBusiness == false)
            {
                BusinessId = 0;
            }

            ProgramDefaultId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, "Select top 1 ProgramDefaultId from ProgramDefaults " +
            "where (UserId=" + UserId.ToString() + ")" +
            "and(BusinessId=" + BusinessId.ToString() + ")" +
            "and(ProgramId=" + ProgramId.ToString() + ")" +
            "and(Deleted=0)", "ProgramDefaultId").Result.ToString();

            return string.IsNullOrEmpty(ProgramDefaultId) == false;
        }
    }

    /// <summary>
    /// Returns null when the id text does not parse as a long or when no live row matches. The
    /// query is built from the parsed number, not from the raw string.
    /// </summary>
    internal static ProgramDefault Get(AdvUser User, RunOption RunOption, string ProgramDefaultId)
    {
        long DefaultId;
        if (long.TryParse(ProgramDefaultId, out DefaultId) == false)
        {
            return null;
        }

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption,
                            "Select top 1 * from ProgramDefaults " +
                            "where (ProgramDefaultId=" + DefaultId.ToString() + ")" +
                            "and(deleted=0)"))
            {
                // Only the first row is read; RowToDetail turns it into the detail list that the
                // ProgramDefault constructor consumes.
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
}
