/*
 * Registers the platform-wide data-list sources: businesses, programs, setting pages and their
 * items, languages, zones, groups, plugins, theme schema, date ranges, colors, permissions,
 * elements, backups and update tasks. Several names are aliases of one handler, so singular and
 * plural spellings return the same data. Handlers that take arguments read them from BaseDetail,
 * usually accepting a positional ParamN or a named key, and forward to a handler's or collection's
 * ToData. Parser and GetCalendarType serve the date handler, turning functions or short codes into
 * date text and a calendar name into a CalendarType.
 */
using System;
using System.Linq;



public static class DataListPlatform
{
    public static void Initial()
    {

        DataList.Add("Businesses", BusinessToDataList);
        DataList.Add("Business", BusinessToDataList);

        DataList.Add("Programs", ProgramToDataList);
        DataList.Add("Program", ProgramToDataList);

        DataList.Add("SettingPages", SettingPagesToDataList);
        DataList.Add("SettingPageItems", SettingPageItemsToDataList);

        DataList.Add("Languages", LanguageToDataList);
        DataList.Add("Language", LanguageToDataList);
        DataList.Add("Langs", LanguageToDataList);
        DataList.Add("Lang", LanguageToDataList);

        DataList.Add("Zones", ZoneToDataList);
        DataList.Add("Zone", ZoneToDataList);

        DataList.Add("Groups", GroupToDataList);
        DataList.Add("Group", GroupToDataList);


        DataList.Add("Plugins", PluginToDataList);
        DataList.Add("Plugin", PluginToDataList);

        DataList.Add("Schema", SchemaToDataList);

        DataList.Add("Date", DateToDataList);

        DataList.Add("Colors", ColorToDataList);
        DataList.Add("Color", ColorToDataList);

        DataList.Add("Permissions", PermissionsToDataList);

        DataList.Add("Elements", ElementsToDataList);

        DataList.Add("Backups", BackupToDataList);
        DataList.Add("Backup", BackupToDataList);
        DataList.Add("Update", UpdateDataList);


    }

    private static AdvData BusinessToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return User.Businesses(RunOption).ToData(User, RunOption);
    }
    private static AdvData ProgramToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Visible-only programs are the default; a true Param1 or a true Visible switches to all
        // programs. A false or missing Param1 still lets Visible decide, because the else branch
        // runs whenever the first test fails. Truth is judged by Code.CheckBoolean.
        ProgramVisible _Visible = ProgramVisible.Visible;
        if (!BaseDetail.IsNullOrEmpty("Param1") && Code.CheckBoolean(BaseDetail["Param1"].ToString()))
        {
            _Visible = ProgramVisible.All;
        }
        else if (!BaseDetail.IsNullOrEmpty("Visible") && Code.CheckBoolean(BaseDetail["Visible"].ToString()))
        {
            _Visible = ProgramVisible.All;
        }

        return User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.Program, _Visible);
    }
    private static AdvData SettingPagesToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Defaults to the current program; a parseable ProgramId overrides it.
        int _ProgramId = User.Program(RunOption).ProgramId;
        if (!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(), out int _Param))
        {
            _ProgramId = _Param;
        }

        return ProgramSettingPageHandler.Loads(User, RunOption, _ProgramId);
    }
    
    private static AdvData SettingPageItemsToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        AdvData _Data = null;
        // Keys are tried in the order ProgramSettingPageId, SettingPageId, ProgramId, and the
        // first that parses decides; only ProgramId loads items across a whole program. When none
        // parses, _Data stays null and null is what the caller receives.
        if (!BaseDetail.IsNullOrEmpty("ProgramSettingPageId") && int.TryParse(BaseDetail["ProgramSettingPageId"].ToString(), out int _Param))
        {
            _Data = ProgramSettingPageItemHandler.Loads(User, RunOption, _Param);
        }
        else if (!BaseDetail.IsNullOrEmpty("SettingPageId") && int.TryParse(BaseDetail["SettingPageId"].ToString(), out int _Param1))
        {
            _Data = ProgramSettingPageItemHandler.Loads(User, RunOption, _Param1);
        }
        else if (!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(), out int _Param2))
        {
            _Data = ProgramSettingPageItemHandler.LoadByProgram(User, RunOption, _Param2);
        }
        if(_Data != null)
        {
            Business _Business = User.Business(RunOption);
            foreach (AdvDataRow _R in _Data)
            {
                // Business settings take precedence over program settings with the same ItemName;
                // a row matching neither gets no ItemValue column at all.
                BaseSetting _Setting = _Business.Settings[_R["ItemName"].ToString()];
                if (_Setting == null)
                {
                    _Setting = User.Program(RunOption).Settings[_R["ItemName"].ToString()];
                }
                if (_Setting != null)
                {
                    _R.Add("ItemValue", _Setting.ToString());
                }
            }
        }
        return _Data;
    }
    private static AdvData LanguageToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Always lists every language; no request parameter narrows it.
        LanguageChoise _Status = LanguageChoise.All;
        return User.Business(RunOption).Languages.ToData(User, RunOption, _Status);
    }
    private static AdvData ZoneToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return ZoneHandler.ToData(User, RunOption, Application.Zones);
    }
    private static AdvData GroupToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
    }
    private static AdvData PluginToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Application.Plugins.ToData(User, RunOption);
    }

    private static AdvData SchemaToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return ThemesCompiler.Schema(User, RunOption);
    }
    static string Parser(AdvUser User, RunOption RunOption, string Param, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Parentheses take priority: text holding both '(' and ')' runs as a function even if it
        // also has brackets. Text with both '[' and ']' compiles as short codes, and anything
        // else, such as a literal date, is returned unchanged. The date handler substitutes an
        // empty string for a missing parameter, so Param is not null there.
        if (Param.Contains('(') && Param.Contains(')'))
        {
            Param = UltraCompiler.RunFunction(User, RunOption, null, null, Param, DataRow, BaseDetail, false);
        }
        else if (Param.Contains('[') && Param.Contains(']'))
        {
            Param = ShortCodes.Compile(User, RunOption, Param, DataRow, BaseDetail);
        }
        return Param;
    }

    static CalendarType GetCalendarType(AdvUser User, RunOption RunOption, string Type)
    {
        // Matching is case-sensitive, so "Persian" or "JALALI" fall through to Gregorian; an empty
        // type uses the user's own calendar, and any other text means Gregorian.
        switch (Type)
        {
            case "persian":
            case "jalali":
                return CalendarType.Jalali;
            case "arabic":
            case "hijri":
                return CalendarType.Hijri;
            case "":
                return User.CalendarType(RunOption);
        }
        return CalendarType.Gregorian;
    }

    /// <summary>
    /// Param1 is the start, Param2 the end, Param3 the step (default "day") and Param4 the calendar
    /// type: the List function's arguments after the name. Start and end may be functions or short
    /// codes. If either does not parse as a date, the result is NotFound.
    /// </summary>
    private static AdvData DateToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Both ends pass through Parser before date parsing, so a function or short code can
        // produce the date text.
        string _Start = BaseDetail.IsNullOrEmpty("Param1") ? "" : BaseDetail["Param1"].ToString();
        string _Param = Parser(User, RunOption, _Start, DataRow, BaseDetail);

        string _End = BaseDetail.IsNullOrEmpty("Param2") ? "" : BaseDetail["Param2"].ToString();
        string _End2 = Parser(User, RunOption, _End, DataRow, BaseDetail);

        string _Step = BaseDetail.IsNullOrEmpty("Param3") ? "day" : BaseDetail["Param3"].ToString();

        string _Type = BaseDetail.IsNullOrEmpty("Param4") ? "" : BaseDetail["Param4"].ToString();

        // DateTime.TryParse uses the current culture. A missing Param1 or Param2 becomes an empty
        // string, which does not parse and gives NotFound. The step text reaches AdvDate.GetList
        // as given.
        if (DateTime.TryParse(_Param, out DateTime _Start1) && DateTime.TryParse(_End2, out DateTime _End1))
        {
            return AdvDate.GetList(User, RunOption, GetCalendarType(User, RunOption, _Type), _Start1, _End1, _Step); ;
        }
        return new AdvData(ResultType.NotFound, -1, "");
    }
  

    private static AdvData ColorToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string _Name = "";
        // Param1 wins over Name; with neither, an empty name is passed to ColorHandler.
        if (!BaseDetail.IsNullOrEmpty("Param1"))
        {
            _Name = BaseDetail["Param1"].ToString();
        }
        else if (!BaseDetail.IsNullOrEmpty("Name"))
        {
            _Name = BaseDetail["Name"].ToString();
        }
        return ColorHandler.ToData(User, RunOption, _Name);
    }

    private static AdvData PermissionsToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string _Text = "";
        if (!BaseDetail.IsNullOrEmpty("Text"))
        {
            _Text = BaseDetail["Text"].ToString();
        }

        ProgramBase _Program = null;
        // ProgramId -1 means the current program, and any other parseable id is looked up in the
        // user's programs. With no usable ProgramId, or if that lookup yields null, permissions
        // from every program are merged further down.
        if (!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(), out int _ProgramId))
        {
            if (_ProgramId != -1)
            {
                var _Programs = User.Programs(RunOption);
                if (_Programs != null)
                    _Program = _Programs[_ProgramId];
            }
            else
            {
                _Program = User.Program(RunOption);
            }
        }
        int _GroupId = -1;
        // When GroupId is present but not numeric, for example an empty string, int.TryParse sets
        // _GroupId to 0, not -1, so the group-specific branch runs with group 0.
        if (BaseDetail["GroupId"] != null)
        {
            int.TryParse(BaseDetail["GroupId"].ToString(), out _GroupId);
        }
        int _UserId = -1;
        // A numeric UserId other than -1, when no group was given, supplies the group from that
        // user's ParentId: UserId "7" alone loads user 7 and uses its ParentId. A non-numeric
        // UserId leaves _UserId at 0 through the failed TryParse.
        if (BaseDetail["UserId"] != null && int.TryParse(BaseDetail["UserId"].ToString(), out _UserId) && _GroupId == -1 && _UserId != -1)
        {
            _GroupId = (int)UserHandler.Get(User, RunOption, _UserId).ParentId;
        }
        if (_Program != null)
        {
            // -1 marks that no group is known; only then does the text-only overload run.
            if (_GroupId != -1)
            {
                return _Program.Permissions.ToData(User, RunOption, _GroupId, _UserId, _Text);
            }
            return _Program.Permissions.ToData(User, RunOption, _Text);
        }
        AdvData _Data = new AdvData();
        var _Programs1 = User.Programs(RunOption);
        if (_Programs1 != null)
        {
            // Rows from each program's result are copied one by one onto a single table, in
            // program order, and empty results are skipped.
            foreach (BusinessProgram _I in _Programs1)
            {
                AdvData _Data2;
                if (_GroupId != -1)
                {
                    _Data2 = _I.Permissions.ToData(User, RunOption, _GroupId, _UserId, _Text);
                }
                else
                {
                    _Data2 = _I.Permissions.ToData(User, RunOption, _Text);
                }
                if (!_Data2.Empty())
                {
                    while (_Data2.Read())
                    {
                        _Data.Table.Add(_Data2.Table.Row);
                    }
                }
            }
        }
        // Reported as successful even when no program contributed a row or the user has no
        // programs.
        _Data.SqlResult.ResultType = ResultType.Successfully;
        return _Data;
    }

    private static AdvData BackupToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The only handler here that passes SqlPaging on, so backup lists can be paged.
        return UltraPlatformBackup.BackupList(User, RunOption, SqlPaging);
    }

    private static AdvData ElementsToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // An empty category array is passed to Elements.ToData.
        return Elements.ToData(User, RunOption, new ComponentCategory[0]);
    }
    public static AdvData UpdateDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // When CheckUpdate yields no task list, its out message supplies both the result type and
        // the note of the returned error.
        UserTasks _Tasks = Repository.CheckUpdate(User, RunOption, User.Business(RunOption), out ActionMessage _Messages);
        if (_Tasks != null)
        {
            return _Tasks.ToData(User, RunOption);
        }
        return new AdvData(_Messages.ResultType, -1, _Messages.Note.ToString());

    }

}
