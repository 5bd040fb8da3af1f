/// <summary>
/// Registers named data sources in DataList. Several sources are registered under both a singular
/// and a plural alias, and "langs" and "lang" are extra aliases for languages. Each source receives
/// the user, run option, paging, current row and a detail list, and returns AdvData. Most delegate
/// to a collection's ToData. Others read options from BaseDetail keys, usually trying "Param1"
/// first and a named key as the fallback. These names resolve only after Initial has run.
/// </summary>
internal class PlatformDataList
{
    public static void Initial()
    {
        DataList.Add("businesses", BusinessToDataList);
        DataList.Add("business", BusinessToDataList);
        DataList.Add("programs", ProgramToDataList);
        DataList.Add("program", ProgramToDataList);
        DataList.Add("SettingPages", SettingPagesToDataList);
        DataList.Add("SettingPageItems", SettingPageItemsToDataList);
        DataList.Add("languages", LanguageToDataList);
        DataList.Add("language", LanguageToDataList);
        DataList.Add("langs", LanguageToDataList);
        DataList.Add("lang", LanguageToDataList);
        DataList.Add("zones", ZoneToDataList);
        DataList.Add("zone", ZoneToDataList);
        DataList.Add("groups", GroupToDataList);
        DataList.Add("group", GroupToDataList);
        DataList.Add("plugins", PluginToDataList);
        DataList.Add("plugin", PluginToDataList);
        DataList.Add("schema", SchemaToDataList);
        DataList.Add("date", DateToDataList);
        DataList.Add("color", ColorToDataList);
        DataList.Add("colors", ColorToDataList);
        DataList.Add("permissions", PermissionsToDataList);
        DataList.Add("elements", ElementsToDataList);
        DataList.Add("backup", BackupToDataList);
        DataList.Add("ObjectSetting", SettingToDataList);
        DataList.Add("update", UpdateDataList);
    }

    private static AdvData BusinessToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return User.Businesses(RunOption).ToData(User, RunOption);
    }

    private static AdvData ProgramToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        ProgramVisible ProgramVisible = ProgramVisible.Visible;
        // The else branch runs whenever the first test fails, so Param1 "false" with Visible
        // "true" still gives All, and both missing keeps Visible.
        if (!BaseDetail.IsNullOrEmpty("Param1") && Code.CheckBoolean(BaseDetail["Param1"].ToString()))
            ProgramVisible = ProgramVisible.All;
        else if (!BaseDetail.IsNullOrEmpty("Visible") && Code.CheckBoolean(BaseDetail["Visible"].ToString()))
            ProgramVisible = ProgramVisible.All;

        return User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.Program, ProgramVisible);
    }

    private static AdvData SettingPagesToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // Defaults to the current program; a ProgramId detail that parses as an integer overrides
        // it.
        int ProgramId = User.Program(RunOption).ProgramId;

        int ProgramIdTmp;
        if (!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramIdTmp))
            ProgramId = ProgramIdTmp;

        return ProgramSettingPageHandler.Loads(User, RunOption, ProgramId);
    }

    private static AdvData SettingPageItemsToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        AdvData Data = null;

        int SettingPageIdTmp;
        int ProgramIdTmp;

        // Keys are tried in order ProgramSettingPageId, SettingPageId, ProgramId; when none
        // parses, null is returned.
        if (!BaseDetail.IsNullOrEmpty("ProgramSettingPageId") && int.TryParse(BaseDetail["ProgramSettingPageId"].ToString(), out SettingPageIdTmp))
            Data = ProgramSettingPageItemHandler.Loads(User, RunOption, SettingPageIdTmp);

        else if (!BaseDetail.IsNullOrEmpty("SettingPageId") && int.TryParse(BaseDetail["SettingPageId"].ToString(), out SettingPageIdTmp))
            Data = ProgramSettingPageItemHandler.Loads(User, RunOption, SettingPageIdTmp);

        else if (!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramIdTmp))
            Data = ProgramSettingPageItemHandler.LoadByProgram(User, RunOption, ProgramIdTmp);

        if (Data != null)
        {
            Business Business = User.Business(RunOption);

            // Each row gets ItemValue from the business setting of the same ItemName, falling back
            // to the program setting; rows with no match are left without ItemValue.
            foreach (AdvDataRow Item in Data)
            {
                BaseSetting Setting = Business.Settings[Item["ItemName"].ToString()];
                if (Setting == null)
                    Setting = User.Program(RunOption).Settings[Item["ItemName"].ToString()];

                if (Setting != null)
                    Item.Add("ItemValue", Setting.ToString());
            }
        }

        return Data;
    }

    private static AdvData LanguageToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string Choise = "";
        if (!BaseDetail.IsNullOrEmpty("Param1"))
            Choise = BaseDetail["Param1"].ToString();
        else if (!BaseDetail.IsNullOrEmpty("Status"))
            Choise = BaseDetail["Status"].ToString();

        return User.Business(RunOption).Languages.ToData(User, RunOption, LanguageChoise.All);
    }

    private static AdvData ZoneToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return Zones.ToData(User, RunOption);
    }

    private static AdvData GroupToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
    }

    private static AdvData PluginToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return Application.Plugins.ToData(User, RunOption);
    }

    private static AdvData SchemaToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return ThemesCompiler.Schema(User, RunOption);
    }

    /// <summary>
    /// Text containing both parentheses runs as a function, and only otherwise do square brackets
    /// send it to ShortCodes. Text with neither is returned unchanged, so text with both
    /// parentheses and brackets goes to RunFunction.
    /// </summary>
    private static string Parser(AdvUser User, RunOption RunOption, string Param, AdvDataRow DataRow, DetailList BaseDetail)
    {
        if (Param.Contains('(') && Param.Contains(')'))
            Param = UltraCompiler.RunFunction(User, RunOption, null, null, Param, DataRow, BaseDetail, false);
        else if (Param.Contains('[') && Param.Contains(']'))
            Param = ShortCodes.Compile(User, RunOption, Param, DataRow, BaseDetail);

        return Param;
    }

    /// <summary>
    /// The match is case-sensitive: "persian" maps to Persian but "Persian" falls to Gregorian. An
    /// empty type uses the user's own calendar.
    /// </summary>
    private static CalendarType GetCalendarType(AdvUser User, RunOption RunOption, string Type)
    {
        switch (Type)
        {
            case "persian":
            case "jalali":
                return CalendarType.Persian;

            case "arabic":
            case "hijri":
                return CalendarType.Hijri;

            case "":
                return User.CalendarType(RunOption);

            default:
                return CalendarType.Gregorian;
        }
    }

    private static AdvData DateToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // Positional parameters are start date, end date, view type (default "day") and calendar
        // type, and both dates are run through Parser before parsing.
        string StartDate = Parser(User, RunOption, FunctionBase.GetValue(User, RunOption, BaseDetail, DataRow, BaseDetail, 1), DataRow, BaseDetail);
        string EndDate = Parser(User, RunOption, FunctionBase.GetValue(User, RunOption, BaseDetail, DataRow, BaseDetail, 2), DataRow, BaseDetail);
        string ViewType = FunctionBase.GetValue(User, RunOption, BaseDetail, DataRow, BaseDetail, 3, "day");
        string Type = FunctionBase.GetValue(User, RunOption, BaseDetail, DataRow, BaseDetail, 4);

        DateTime NewStartDate;
        DateTime NewEndDate;

        // Both dates must pass DateTime.TryParse; if either fails, a NotExist result with -1 is
        // returned.
        if (DateTime.TryParse(StartDate, out NewStartDate) && DateTime.TryParse(EndDate, out NewEndDate))
            return AdvDate.GetList(User, RunOption, GetCalendarType(User, RunOption, Type), NewStartDate, NewEndDate, ViewType);

        return new AdvData(ResultType.NotExist, -1, "");
    }

    private static AdvData ColorToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // Param1 takes precedence over Name as the color filter; with neither set, the filter is
        // empty.
        string Filter = "";
        if (!BaseDetail.IsNullOrEmpty("Param1"))
            Filter = BaseDetail["Param1"].ToString();
        else if (!BaseDetail.IsNullOrEmpty("Name"))
            Filter = BaseDetail["Name"].ToString();

        return Colors.ToData(User, RunOption, Filter);
    }

    private static AdvData PermissionsToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string Filter = "";
        if (!BaseDetail.IsNullOrEmpty("Text"))
            Filter = BaseDetail["Text"].ToString();

        ProgramBase Program = null;

        int ProgramId;
        // A ProgramId of -1 means the current program, and other ids are looked up in the user's
        // program list. If the key is missing or not an integer, Program stays null and every
        // program is merged below.
        if (!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId))
        {
            if (ProgramId != -1)
            {
                ProgramList ProgramList = User.Programs(RunOption);
                if (ProgramList != null)
                    Program = ProgramList[ProgramId];
            }
            else
                Program = User.Program(RunOption);
        }

        // int.TryParse writes 0 when it fails, so a non-numeric GroupId becomes 0 rather than
        // staying -1.
        int GroupId = -1;
        if (BaseDetail["GroupId"] != null)
            int.TryParse(BaseDetail["GroupId"].ToString(), out GroupId);

        int UserId = -1;
        if (BaseDetail["UserId"] != null)
        {
            // Unlike GroupId, a non-numeric UserId is set back to -1 explicitly.
            if (!int.TryParse(BaseDetail["UserId"].ToString(), out UserId))
                UserId = -1;
            // With a user but no group, the group is taken from the user's ParentId; for example,
            // UserId 5 with no GroupId uses that user's ParentId as the group.
            if (GroupId == -1 && UserId != -1)
            {
                UserInfo UserInfo = UserHandler.Get(User, RunOption, UserId.ToString());
                GroupId = (int)UserInfo.ParentId;
            }
        }

        if (Program != null)
        {
            if (GroupId != -1)
                return Program.Permissions.ToData(User, RunOption, GroupId, UserId, Filter);
            else
                return Program.Permissions.ToData(User, RunOption, Filter);
        }
        else
        {
            // Rows from every program's permissions are copied into one table, and the result is
            // marked Success even when no rows were found.
            AdvData MixData = new AdvData();
            ProgramList ProgramList = User.Programs(RunOption);
            if (ProgramList != null)
                foreach (BusinessProgram PList in ProgramList)
                {
                    AdvData TmpData;
                    if (GroupId != -1)
                        TmpData = PList.Permissions.ToData(User, RunOption, GroupId, UserId, Filter);
                    else
                        TmpData = PList.Permissions.ToData(User, RunOption, Filter);

                    // Read moves through TmpData, and Table.Row is the current row appended on
                    // each pass.
                    if (!TmpData.Empty())
                        while (TmpData.Read())
                            MixData.Table.Add(TmpData.Table.Row);
                }

            MixData.SqlResult.ResultType = ResultType.Success;
            return MixData;
        }
    }

    private static AdvData SettingToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // Returns the current object's user settings, or a NotValid result when no object is
        // loaded.
        if (RunOption.Object != null)
            return RunOption.Object.UserSetting.ToData(User, RunOption);

        return new AdvData(ResultType.NotValid, -1, User.Message(Messages.ErrorNotFindItem));
    }

    private static AdvData BackupToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // The only source here that passes SqlPaging on.
        return UltraBackup.BackupList(User, RunOption, SqlPaging);
    }

    private static AdvData ElementsToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return Elements.ToData(User, RunOption, new ComponentCategory[0]);
    }

    public static AdvData UpdateDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, DetailList BaseDetail)
    {
        ActionMessage ActionMessage;
        // CheckUpdate yields tasks or null. On null, its ActionMessage supplies the result type
        // and note of the returned data.
        UserTasks Tasks = Repository.CheckUpdate(User, RunOption, User.Business(RunOption), out ActionMessage);
        if (Tasks != null)
            return Tasks.ToData(User, RunOption);

        return new AdvData(ActionMessage.ResultType, -1, ActionMessage.Note.ToString());
    }
}
