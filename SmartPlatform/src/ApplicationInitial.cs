/*
 * Builds and runs the startup sequence of the application. GetSteps picks an ordered list of
 * InitialStep values for the current ApplicationMode, Initial registers one ApplicationInitialItem
 * per step in the shared Items table, and GetByStep looks a step's item up so a caller can run its
 * delegate. Each step method loads one part of the global Application state from database
 * handlers, settings or files, and most of them log failures and return Success, Warning or Error
 * in an InitialResult instead of throwing. InitialPlatform has no catch, so an exception there
 * leaves the method. Several steps rely on state that earlier steps leave on Application, so the
 * order from GetSteps matters.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

public static class ApplicationInitial
{
    /// <summary>
    /// Step table shared by GetByStep and Add. Initial fills it through Add, so GetByStep returns
    /// null for every step until Initial has run. Because the field is public and static, it lasts
    /// for the whole process and any code can change it.
    /// </summary>
    public static Dictionary<InitialStep, ApplicationInitialItem> Items = new Dictionary<InitialStep, ApplicationInitialItem>();
    /// <summary>
    /// Returns the ordered step list for a mode. The order matters because later steps read state
    /// that earlier ones set. Class and Role write into Application.ApplicationInfo, which the
    /// Application step creates, and Option reads Application.Settings, which the Setting step
    /// fills. Install, Upgrade and Verification add five steps, and every other mode adds
    /// twenty-two.
    /// </summary>
    public static InitialSteps GetSteps(ApplicationMode Mode)
    {
        InitialSteps vInitialSteps = new InitialSteps();
        // Install, Upgrade and Verification get the same three steps. They skip the database-backed
        // steps such as Application, Setting, Program and Business.
        if (Mode == ApplicationMode.Install)
        {
            vInitialSteps.Add(InitialStep.Language, InitialStep.Plugin, InitialStep.Platform);
        }
        else if (Mode == ApplicationMode.Upgrade || Mode == ApplicationMode.Verification)
        {
            vInitialSteps.Add(InitialStep.Language, InitialStep.Plugin, InitialStep.Platform);
        }
        else
        {
            vInitialSteps.Add(InitialStep.Application, InitialStep.Setting, InitialStep.Language);
            vInitialSteps.Add(InitialStep.Class, InitialStep.Role, InitialStep.Begin, InitialStep.Manifest, InitialStep.Icon, InitialStep.Parameter);
            vInitialSteps.Add(InitialStep.Start, InitialStep.Program, InitialStep.Business, InitialStep.Option, InitialStep.Platform);
            // In the run modes Plugin comes after Platform and Option, while the Install-type
            // branches above load plugins before Platform.
            vInitialSteps.Add(InitialStep.Plugin, InitialStep.Object, InitialStep.Function);
            vInitialSteps.Add(InitialStep.ObjectCategory, InitialStep.ObjectTag, InitialStep.Permission);
        }
        // Added after the mode-specific steps for every mode. Initial registers no item for Final,
        // so GetByStep(InitialStep.Final) returns null.
        vInitialSteps.Add(InitialStep.Software, InitialStep.Final);
        return vInitialSteps;
    }
    /// <summary>
    /// Returns null both for a step that was never registered and for any step before Initial has
    /// run, so callers must check the result before using it.
    /// </summary>
    public static ApplicationInitialItem GetByStep(InitialStep InitialStep)
    {
        if (Items.ContainsKey(InitialStep))
        {
            return Items[InitialStep];
        }
        return null;
    }
    /// <summary>
    /// Registers twenty-one step items, each pairing a step with its method and two message keys.
    /// Add ignores a step that is already present. Calling Initial again therefore keeps the first
    /// items, and an item added for a step before Initial runs wins over the one given here.
    /// </summary>
    public static void Initial()
    {
        Add(new ApplicationInitialItem(InitialStep.Application, InitialApplication, Messages.InitialApplication, Messages.ErrorInitialApplication));
        Add(new ApplicationInitialItem(InitialStep.Setting, InitialSetting, Messages.InitialSetting, Messages.ErrorInitialSetting));
        Add(new ApplicationInitialItem(InitialStep.Language, InitialLanguages, Messages.InitialLanguage, Messages.ErrorInitialLanguage));
        Add(new ApplicationInitialItem(InitialStep.Class, InitialApplicationClass, Messages.InitialApplicationClass, Messages.ErrorInitialApplicationClass));
        Add(new ApplicationInitialItem(InitialStep.Role, InitialApplicationRole, Messages.InitialApplicationRole, Messages.ErrorInitialApplicationRole));
        Add(new ApplicationInitialItem(InitialStep.Begin, InitialAplicationBegin, Messages.InitialBegin, Messages.ErrorInitialBegin));
        Add(new ApplicationInitialItem(InitialStep.Manifest, InitialAplicationManifest, Messages.InitialManifest, Messages.ErrorInitialManifest));
        Add(new ApplicationInitialItem(InitialStep.Icon, InitialAplicationIcon, Messages.InitialIcon, Messages.ErrorInitialIcon));
        Add(new ApplicationInitialItem(InitialStep.Parameter, InitialAplicationParameter, Messages.InitialParameter, Messages.ErrorInitialParameter));
        Add(new ApplicationInitialItem(InitialStep.Start, InitialAplicationStart, Messages.InitialStart, Messages.ErrorInitialStart));
        Add(new ApplicationInitialItem(InitialStep.Program, InitialProgram, Messages.InitialProgram, Messages.ErrorInitialProgram));
        Add(new ApplicationInitialItem(InitialStep.Business, InitialBusiness, Messages.InitialBusiness, Messages.ErrorInitialBusiness));
        // The Option step maps to InitialDefaultVariable. InitialAppVariable has no item in this
        // table, so it runs only when called directly.
        Add(new ApplicationInitialItem(InitialStep.Option, InitialDefaultVariable, Messages.InitialVariable, Messages.ErrorInitialVariable));
        Add(new ApplicationInitialItem(InitialStep.Platform, InitialPlatform, Messages.InitialPlatform, Messages.ErrorInitialPlatform));
        Add(new ApplicationInitialItem(InitialStep.Plugin, InitialPlugins, Messages.InitialPlugins, Messages.ErrorInitialPlugins));
        Add(new ApplicationInitialItem(InitialStep.Object, InitialObjects, Messages.InitialObject, Messages.ErrorInitialObject));
        Add(new ApplicationInitialItem(InitialStep.Function, InitialFunction, Messages.InitialFunction, Messages.ErrorInitialFunction));
        Add(new ApplicationInitialItem(InitialStep.ObjectCategory, InitialObjectCategory, Messages.InitialObjectCategory, Messages.ErrorInitialObjectCategory));
        Add(new ApplicationInitialItem(InitialStep.ObjectTag, InitialObjectTag, Messages.InitialObjectTag, Messages.ErrorInitialObjectTag));
        Add(new ApplicationInitialItem(InitialStep.Permission, InitialPermission, Messages.InitialPermission, Messages.ErrorInitialPermission));
        Add(new ApplicationInitialItem(InitialStep.Software, InitialSoftware, Messages.InitialSoftware, Messages.ErrorInitialSoftware));
    }
    /// <summary>
    /// A duplicate step is ignored rather than replaced, so the first item registered for a step
    /// wins. A null Item throws when its InitialStep is read.
    /// </summary>
    public static void Add(ApplicationInitialItem Item)
    {
        if (!Items.ContainsKey(Item.InitialStep))
        {
            Items.Add(Item.InitialStep, Item);
        }
    }
    /// <summary>
    /// Copies each setting row into Application.Settings, keyed by SettingName. A failed query
    /// gives Error. Rows with an unusable id only add text to errorMessage, which is logged once
    /// after the loop, and the step still returns Success.
    /// </summary>
    public static InitialResult InitialSetting(AdvUser User, RunOption RunOption)
    {
        InitialResult resultMessage;
        ActionResult errorMessage;
        try
        {
            // errorMessage collects text for rows that cannot be stored. The string.IsNullOrEmpty
            // check on its text after the loop decides whether the problem log is written.
            errorMessage = new ActionResult(ResultType.Success);
            using (AdvData vData = ApplicationSettingHandler.Loads(User, RunOption))
            {
                if (vData.SqlResult.ResultType != ResultType.Success)
                {
                    Application.Savelog(User, RunOption, LogType.Action, ResultType.NullData, Application.Message(Messages.ErrorEmptyData), "Empty Setting", errorMessage.ToString());
                    resultMessage = new InitialResult(InitialStatus.Error);
                }
                else
                {
                    while (vData.Read())
                    {
                        string vSettingName = vData["SettingName"].ToString();
                        // Looking the name up first chooses the call. Append is used when the
                        // lookup gives null, and AddReplace when the name is already loaded, for
                        // example on a second run of this step. Both return the setting that
                        // SettingCode is then written to.
                        ApplicationSetting vSetting = Application.Settings[vSettingName];
                        // The id must parse as an int. A row whose id is missing or, for example,
                        // 'abc' is skipped, and only its name is recorded in errorMessage.
                        if (vData["ApplicationSettingId"] != null && int.TryParse(vData["ApplicationSettingId"].ToString(), out int vSettingId))
                        {
                            ApplicationSetting vNewSetting;
                            if (vSetting == null)
                            {
                                vNewSetting = Application.Settings.Append(vSettingId, vSettingName, vData["SettingValue"].ToString());
                            }
                            else
                            {
                                vNewSetting = Application.Settings.AddReplace(vSettingId, vSettingName, vData["SettingValue"].ToString());
                            }
                            // SettingCode is optional. When the column is null, no code is
                            // assigned to the setting.
                            if (!vData.IsNull("SettingCode"))
                            {
                                vNewSetting.SettingCode = vData["SettingCode"].ToString();
                            }
                        }
                        else
                        {
                            errorMessage.Append("Can not set setting SettingName:" + vSettingName);
                        }
                    }
                    if (!string.IsNullOrEmpty(errorMessage.ToString()))
                    {
                        // Logged once with the DuplicateSetting message for all skipped rows
                        // together. It does not change the Success result below.
                        Application.Savelog(User, RunOption, LogType.Action, ResultType.NullData, Application.Message(Messages.InitialSetting), Application.Message(Messages.DuplicateSetting), errorMessage.ToString());
                    }
                    resultMessage = new InitialResult(InitialStatus.Success);
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one from reading rows, becomes a logged Error result. The
            // using block has already disposed vData by the time this runs.
            Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, ex.Message, string.Empty);
            resultMessage = new InitialResult(InitialStatus.Error);
        }
        return resultMessage;
    }
    /// <summary>
    /// Rebuilds Application.Languages from the comma-separated Languages setting, falling back to
    /// English when the setting is empty. Each name is resolved with LanguagePlatform.GetByName and
    /// its word files are loaded by InitialLanguage. The language is added even when that load
    /// reports Error, because the returned result is not checked.
    /// </summary>
    public static InitialResult InitialLanguages(AdvUser User, RunOption RunOption)
    {
        try
        {
            LanguagePlatform.Initial();
            // Clearing first means a repeated run replaces the list instead of adding to it.
            Application.Languages.Clear();
            string vLanguageDirectory = string.Empty;
            if (!string.IsNullOrEmpty(Application.Option.LanguageDirectory))
            {
                vLanguageDirectory = Application.Option.LanguageDirectory;
            }

            string vLanguages = Application.GetSetting(PlatformSettingBase.Languages);
            if (string.IsNullOrEmpty(vLanguages))
            {
                vLanguages = "English";
            }
            // Items are not trimmed. 'English,French' gives two lookups in that order, while
            // 'English, French' passes ' French', with its leading space, to GetByName.
            string[] vListLanguage = vLanguages.Split(',');
            foreach (string vListItem in vListLanguage)
            {
                Language vLanguage = LanguagePlatform.GetByName(vListItem);
                // InitialLanguage catches its own exceptions, so one missing word file does not
                // stop the loop. An exception from GetByName or Add instead reaches the catch
                // below and ends the whole step with Error.
                InitialLanguage(User, RunOption, vLanguage);
                Application.Languages.Add(vLanguage);
            }
            // The success note is the text that the language list's ToString produces.
            return new InitialResult(InitialStatus.Success, Application.Languages.ToString());
        }
        catch (Exception ex)
        {
            Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, ex.Message, string.Empty);
            return new InitialResult(InitialStatus.Error);
        }
    }
    /// <summary>
    /// Loads the base word file from /Language/&lt;name&gt;.ini under PlatformPath. It then
    /// overlays entries from the optional LanguageDirectory file, which replace base words that
    /// have the same name.
    /// </summary>
    public static InitialResult InitialLanguage(AdvUser User, RunOption RunOption, Language Language)
    {
        try
        {
            // When LanguageDirectory is unset, the overlay below is skipped and the method returns
            // an empty note.
            string vLanguageDirectory = string.Empty;
            if (!string.IsNullOrEmpty(Application.Option.LanguageDirectory))
            {
                vLanguageDirectory = Application.Option.LanguageDirectory;
            }
            // Assigning Words replaces any words from an earlier run. The base path is joined with
            // UltraUrl.Combine, so for LanguageName 'English' the file is PlatformPath combined
            // with '/Language/English.ini'.
            Language.Words = DictionaryCompiler.LoadFromText(User, RunOption, Platform.PlatformFiles.ReadText(User, RunOption, UltraUrl.Combine(Application.PlatformPath, "/Language/" + Language.LanguageName + ".ini")));
            if (!string.IsNullOrEmpty(vLanguageDirectory))
            {
                // The overlay path is plain concatenation with no separator added, so
                // LanguageDirectory must carry its own slashes. PlatformPath 'P', directory
                // '/Lang/' and language 'English' give 'P/Lang/English.ini'. The JsonList is
                // disposed once its items have been copied.
                using (JsonList vLanguageItems = DetailCompiler.LoadFromText(User, RunOption, Platform.PlatformFiles.ReadText(User, RunOption, Application.PlatformPath + vLanguageDirectory + Language.LanguageName + ".ini")))
                {
                    if (vLanguageItems != null && vLanguageItems.Count > 0)
                    {
                        foreach (JsonItem vItem in vLanguageItems)
                        {
                            // Each overlay item's ToString text is stored under the item's Name.
                            Language.Words.AddReplace(vItem.Name, vItem.ToString());
                        }
                    }
                }
            }
            // The note returned is the overlay directory, which is empty when no overlay was read.
            return new InitialResult(InitialStatus.Success, vLanguageDirectory);
        }
        catch (Exception ex)
        {
            Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, ex.Message, string.Empty);
            return new InitialResult(InitialStatus.Error);
        }
    }
    /// <summary>
    /// Builds Application.ApplicationInfo from the first row of the application query and reads no
    /// further rows. Class, Role, Begin, Start and other steps write into ApplicationInfo. If this
    /// step fails, those steps work on whatever object, possibly null, was there before.
    /// </summary>
    public static InitialResult InitialApplication(AdvUser User, RunOption RunOption)
    {
        try
        {
            using (AdvData vData = ApplicationHandler.Load(User, RunOption))
            {
                // Any status other than Success counts as failure here. The Manifest and Icon
                // steps, by contrast, react only to Error.
                if (vData.SqlResult.ResultType != ResultType.Success)
                {
                    Application.Savelog(User, RunOption, LogType.Action, ResultType.NullData, Application.Message(Messages.ErrorEmptyData), "Application DataBase Error", vData.SqlResult.Note);
                    return new InitialResult(InitialStatus.Error, vData.SqlResult.Note);
                }
                else if (vData.Read())
                {
                    Application.ApplicationInfo = new ApplicationInfo(vData.RowToDetail());
                    return new InitialResult(InitialStatus.Success, Application.ApplicationInfo.ApplicationName);
                }
                else
                {
                    Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, "Can not Find Application", string.Empty);
                    // An empty result is an Error. Its note is localized through User.Message,
                    // while the log entry uses fixed text.
                    return new InitialResult(InitialStatus.Error, User.Message(Messages.ErrorInitialApplication));
                }
            }
        }
        catch (Exception ex)
        {
            Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, ex.Message, string.Empty);
            return new InitialResult(InitialStatus.Error, ex.Message);
        }
    }
    /// <summary>
    /// Replaces ApplicationInfo.Classes with the handler's list. A null list and an empty list are
    /// both Error, with the note taken from the handler's out message. If ApplicationInfo is null,
    /// the assignment throws and the catch returns Error with the exception text.
    /// </summary>
    public static InitialResult InitialApplicationClass(AdvUser User, RunOption RunOption)
    {
        try
        {
            ActionMessage vErrorMessage;
            Application.ApplicationInfo.Classes = ApplicationClassHandler.Loads(User, RunOption, out vErrorMessage);
            if (Application.ApplicationInfo.Classes != null && Application.ApplicationInfo.Classes.Count > 0)
            {
                return new InitialResult(InitialStatus.Success, Application.ApplicationInfo.Classes.ToString());
            }
            else
            {
                // vErrorMessage is read only on this path, so the handler has to set it whenever
                // it returns a null or empty list. Otherwise Note.ToString throws, and the catch
                // reports that exception instead.
                Application.SaveInitialLogs(User, RunOption, LogType.Error, vErrorMessage.ResultType, vErrorMessage.Note.ToString(), string.Empty);
                return new InitialResult(InitialStatus.Error, vErrorMessage.Note.ToString());
            }
        }
        catch (Exception ex)
        {
            Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, ex.Message, string.Empty);
            return new InitialResult(InitialStatus.Error, ex.Message);
        }
    }
    /// <summary>
    /// Follows the same flow as InitialApplicationClass, for roles. An empty role list is an Error,
    /// and the result note comes from the handler's message.
    /// </summary>
    public static InitialResult InitialApplicationRole(AdvUser User, RunOption RunOption)
    {
        try
        {
            ActionMessage vErrorMessage;
            Application.ApplicationInfo.Roles = ApplicationRoleHandler.Loads(User, RunOption, out vErrorMessage);
            if (Application.ApplicationInfo.Roles != null && Application.ApplicationInfo.Roles.Count > 0)
            {
                return new InitialResult(InitialStatus.Success, Application.ApplicationInfo.Roles.ToString());
            }
            else
            {
                Application.SaveInitialLogs(User, RunOption, LogType.Error, vErrorMessage.ResultType, vErrorMessage.Note.ToString(), string.Empty);
                return new InitialResult(InitialStatus.Error, vErrorMessage.Note.ToString());
            }
        }
        catch (Exception ex)
        {
            Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, ex.Message, string.Empty);
            return new InitialResult(InitialStatus.Error, ex.Message);
        }
    }
    /// <summary>
    /// In Install mode this step returns Success without touching Application.Programs.
    /// </summary>
    public static InitialResult InitialProgram(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (Application.ApplicationMode == ApplicationMode.Install)
            {
                return new InitialResult(InitialStatus.Success);
            }
            // The list is rebuilt on each run. Platform, with id -1, and Application, with id 0,
            // are added before any program from the database.
            Application.Programs.Clear();
            ProgramInfo vPlatformProgram = Application.Programs.Add(-1, "Platform", "Platform");
            vPlatformProgram.ProgramSystemic = true;
            vPlatformProgram.ProgramVisible = false;
            vPlatformProgram.ProgramActive = true;
            // Both systemic programs are hidden but active. Each also gets a wrapper object, built
            // with a final argument of 0, that is stored on Platform or Application rather than in
            // the Programs list.
            Platform.PlatformProgram = new PlatformProgram(User, RunOption, vPlatformProgram, 0);
            ProgramInfo vApplicationProgram = Application.Programs.Add(0, "Application", "Application");
            vApplicationProgram.ProgramSystemic = true;
            vApplicationProgram.ProgramVisible = false;
            vApplicationProgram.ProgramActive = true;
            Application.ApplicationProgram = new ApplicationProgram(User, RunOption, vApplicationProgram, 0);
            string vProgramId = string.Empty;
            // When AppPrograms is set, its value is split on commas and rejoined with commas into
            // vProgramId. Without it, vProgramId stays empty and is passed to ProgramHandler.Loads
            // as is.
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.AppPrograms))
            {
                ActionResult vProgramsResult = new ActionResult(ResultType.Success);
                // Only the whole value passes through Code.Trim. The items themselves go into the
                // rejoined list unchanged.
                string[] vPrograms = Code.Trim(Application.AppSettings.Get(PlatformSettingBase.AppPrograms).ToString()).Split(',');
                foreach (string s in vPrograms)
                {
                    // The first appended item gets no leading comma, and every later one is
                    // prefixed with ','.
                    if (vProgramsResult.IsNullOrEmpty())
                    {
                        vProgramsResult.Append(s);
                    }
                    else
                    {
                        vProgramsResult.Append("," + s);
                    }
                }
                vProgramId = vProgramsResult.ToString();
            }
            using (AdvData vData = ProgramHandler.Loads(User, RunOption, vProgramId))
            {
                // Any non-Success status ends the step with Error. The two systemic programs were
                // already added above, so they stay in the list.
                if (vData.SqlResult.ResultType != ResultType.Success)
                {
                    Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, Application.Message(Messages.ErrorFindProgram), string.Empty);
                    return new InitialResult(InitialStatus.Error, vData.SqlResult.Note);
                }
                while (vData.Read())
                {
                    // The reader itself is passed, so Programs.Add works from the current row.
                    Application.Programs.Add(vData);
                }
                return new InitialResult(InitialStatus.Success, Application.Programs.ToString());
            }
        }
        catch (Exception ex)
        {
            Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, ex.Message, string.Empty);
            return new InitialResult(InitialStatus.Error, ex.Message);
        }
    }
    /// <summary>
    /// The handler's result is stored without a null check. If it is null, ToString throws and the
    /// catch returns Error. The failure is logged through Savelog under the Initial title rather
    /// than SaveInitialLogs.
    /// </summary>
    public static InitialResult InitialAplicationBegin(AdvUser User, RunOption RunOption)
    {
        try
        {
            Application.ApplicationInfo.Begins = ApplicationBeginHandler.Loads(User, RunOption);
            return new InitialResult(InitialStatus.Success, Application.ApplicationInfo.Begins.ToString());
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.InitialBegin, ex.Message);
            return new InitialResult(InitialStatus.Error, ex.Message);
        }
    }
    /// <summary>
    /// Loads manifests into Application.Manifests. Only an Error status counts as failure, and that
    /// failure is reported as a Warning. Other non-Success statuses are treated like success. An
    /// empty result leaves any collection from an earlier run untouched, and if none exists yet the
    /// step succeeds with no note.
    /// </summary>
    public static InitialResult InitialAplicationManifest(AdvUser User, RunOption RunOption)
    {
        try
        {
            using (AdvData vData = ApplicationManifestHandler.Loads(User, RunOption))
            {
                if (vData.SqlResult.ResultType == ResultType.Error)
                {
                    // The database note is serialized through RunOption.SaveToJson for the log,
                    // while the raw note is returned in the result.
                    Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.ErrorDatabase, RunOption.SaveToJson(User, vData.SqlResult.Note));
                    return new InitialResult(InitialStatus.Warning, vData.SqlResult.Note);
                }
                else
                {
                    if (!vData.Empty())
                    {
                        // The collection is created on first use and cleared on later runs, but
                        // only when there are rows to load. An earlier non-empty set is therefore
                        // kept when the query returns nothing.
                        if (Application.Manifests == null)
                        {
                            Application.Manifests = new ApplicationManifests();
                        }
                        else
                        {
                            Application.Manifests.Clear();
                        }
                        while (vData.Read())
                        {
                            Application.Manifests.Add(new ApplicationManifest(vData.RowToDetail()));
                        }
                    }
                }

                // Application.Manifests can still be null here when no rows came back and nothing
                // was loaded before. Success is reported in both cases.
                if (Application.Manifests != null)
                {
                    return new InitialResult(InitialStatus.Success, Application.Manifests.ToString());
                }
                else
                {
                    return new InitialResult(InitialStatus.Success);
                }
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.InitialManifest, ex.Message);
            return new InitialResult(InitialStatus.Warning, ex.Message);
        }
    }
    /// <summary>
    /// Uses the manifest flow for Application.Icons. A database Error becomes a Warning, an empty
    /// result keeps the current icons, and an exception also gives a Warning, with its text
    /// serialized through RunOption.SaveToJson for the log.
    /// </summary>
    public static InitialResult InitialAplicationIcon(AdvUser User, RunOption RunOption)
    {
        try
        {
            using (AdvData vData = ApplicationIconHandler.Loads(User, RunOption))
            {
                if (vData.SqlResult.ResultType == ResultType.Error)
                {
                    Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.ErrorDatabase, RunOption.SaveToJson(User, vData.SqlResult.Note));
                    return new InitialResult(InitialStatus.Warning, vData.SqlResult.Note);
                }
                else
                {
                    if (!vData.Empty())
                    {
                        if (Application.Icons == null)
                        {
                            Application.Icons = new ApplicationIcons();
                        }
                        else
                        {
                            Application.Icons.Clear();
                        }
                        while (vData.Read())
                        {
                            Application.Icons.Add(new ApplicationIcon(vData.RowToDetail()));
                        }
                    }
                }

                if (Application.Icons != null)
                {
                    return new InitialResult(InitialStatus.Success, Application.Icons.ToString());
                }
                else
                {
                    return new InitialResult(InitialStatus.Success);
                }
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.InitialIcon, RunOption.SaveToJson(User, ex.Message));
            return new InitialResult(InitialStatus.Warning, ex.Message);
        }
    }
    /// <summary>
    /// Uses the manifest and icon flow for Application.Parameters. The difference is that a
    /// database Error and an exception both end the step with Error rather than Warning.
    /// </summary>
    public static InitialResult InitialAplicationParameter(AdvUser User, RunOption RunOption)
    {
        try
        {
            using (AdvData vData = ApplicationParameterHandler.Loads(User, RunOption))
            {
                if (vData.SqlResult.ResultType == ResultType.Error)
                {
                    Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.ErrorDatabase, RunOption.SaveToJson(User, vData.SqlResult.Note));
                    return new InitialResult(InitialStatus.Error, vData.SqlResult.Note);
                }
                else
                {
                    if (!vData.Empty())
                    {
                        if (Application.Parameters == null)
                        {
                            Application.Parameters = new ApplicationParameters();
                        }
                        else
                        {
                            Application.Parameters.Clear();
                        }
                        while (vData.Read())
                        {
                            Application.Parameters.Add(new ApplicationParameter(vData.RowToDetail()));
                        }
                    }
                }

                if (Application.Parameters != null)
                {
                    return new InitialResult(InitialStatus.Success, Application.Parameters.ToString());
                }
                else
                {
                    return new InitialResult(InitialStatus.Success);
                }
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.InitialParameter, RunOption.SaveToJson(User, ex.Message));
            return new InitialResult(InitialStatus.Error, ex.Message);
        }
    }
    /// <summary>
    /// Mirrors InitialAplicationBegin for ApplicationInfo.Starts. The result is stored unchecked,
    /// and a null result fails at ToString, which the catch turns into Error.
    /// </summary>
    public static InitialResult InitialAplicationStart(AdvUser User, RunOption RunOption)
    {
        try
        {
            Application.ApplicationInfo.Starts = ApplicationStartHandler.Loads(User, RunOption);
            return new InitialResult(InitialStatus.Success, Application.ApplicationInfo.Starts.ToString());
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.InitialStart, ex.Message);
            return new InitialResult(InitialStatus.Error, ex.Message);
        }
    }
    /// <summary>
    /// Private, so it is reached only through the delegate that Initial registers. Categories are
    /// loaded with argument 0. A null result or an exception yields Warning rather than Error, so a
    /// missing category list does not mark the step as failed.
    /// </summary>
    private static InitialResult InitialObjectCategory(AdvUser User, RunOption RunOption)
    {
        try
        {
            Application.ApplicationInfo.ObjectCategories = ObjectCategoryHandler.Loads(User, RunOption, 0);
            if (Application.ApplicationInfo.ObjectCategories != null)
            {
                return new InitialResult(InitialStatus.Success, Application.ApplicationInfo.ObjectCategories.ToString());
            }
            else
            {
                return new InitialResult(InitialStatus.Warning);
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.InitialObjectCategory, RunOption.SaveToJson(User, ex.Message));
            return new InitialResult(InitialStatus.Warning);
        }
    }
    /// <summary>
    /// Tags follow the manifest flow but are stored on ApplicationInfo. A null ApplicationInfo
    /// therefore throws and ends the step with a Warning that carries no note.
    /// </summary>
    private static InitialResult InitialObjectTag(AdvUser User, RunOption RunOption)
    {
        try
        {
            using (AdvData vData = ObjectTagHandler.Loads(User, RunOption, 0))
            {
                if (vData.SqlResult.ResultType == ResultType.Error)
                {
                    Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.ErrorDatabase, RunOption.SaveToJson(User, vData.SqlResult.Note));
                    return new InitialResult(InitialStatus.Warning, vData.SqlResult.Note);
                }
                else
                {
                    if (!vData.Empty())
                    {
                        if (Application.ApplicationInfo.ObjectTags == null)
                        {
                            Application.ApplicationInfo.ObjectTags = new AdvObjectTags();
                        }
                        else
                        {
                            Application.ApplicationInfo.ObjectTags.Clear();
                        }
                        while (vData.Read())
                        {
                            Application.ApplicationInfo.ObjectTags.Add(new AdvObjectTag(vData.RowToDetail()));
                        }
                    }
                }
                if (Application.ApplicationInfo.ObjectTags != null)
                {
                    return new InitialResult(InitialStatus.Success, Application.ApplicationInfo.ObjectTags.ToString());
                }
                else
                {
                    return new InitialResult(InitialStatus.Success);
                }
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.InitialObjectCategory, RunOption.SaveToJson(User, ex.Message));
            return new InitialResult(InitialStatus.Warning);
        }
    }
    /// <summary>
    /// Each permission is built from the current User and RunOption as well as the row data.
    /// Database errors and exceptions give Warning, and an empty result keeps the permissions
    /// already loaded.
    /// </summary>
    private static InitialResult InitialPermission(AdvUser User, RunOption RunOption)
    {
        try
        {
            using (AdvData vData = ApplicationPermissionHandler.Loads(User, RunOption))
            {
                if (vData.SqlResult.ResultType == ResultType.Error)
                {
                    Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.ErrorDatabase, RunOption.SaveToJson(User, vData.SqlResult.Note));
                    return new InitialResult(InitialStatus.Warning, vData.SqlResult.Note);
                }
                else
                {
                    if (!vData.Empty())
                    {
                        if (Application.ApplicationInfo.Permissions == null)
                        {
                            Application.ApplicationInfo.Permissions = new ApplicationPermissions();
                        }
                        else
                        {
                            Application.ApplicationInfo.Permissions.Clear();
                        }
                        while (vData.Read())
                        {
                            Application.ApplicationInfo.Permissions.Add(new ApplicationPermission(User, RunOption, vData.RowToDetail()));
                        }
                    }
                }

                if (Application.ApplicationInfo.Permissions != null)
                {
                    return new InitialResult(InitialStatus.Success, Application.ApplicationInfo.Permissions.ToString());
                }
                else
                {
                    return new InitialResult(InitialStatus.Success);
                }
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.InitialPermission, RunOption.SaveToJson(User, ex.Message));
            return new InitialResult(InitialStatus.Warning);
        }
    }
    /// <summary>
    /// Calls the static initializers of platform services in a fixed order and then reports
    /// Success. There is no try block, so an exception from any of them propagates to whoever runs
    /// the step, and the initializers after it are not called.
    /// </summary>
    private static InitialResult InitialPlatform(AdvUser User, RunOption RunOption)
    {
        // UltraWeb.Initial is the only call here that receives User and RunOption.
        UltraWeb.Initial(User, RunOption);
        Country_Zone.Initial();
        CountryHandler.Initial();
        CurrencyHandler.Initial();
        ZoneHandler.Initial();
        ShowCalendar.Initial();
        ShowLanguage.Initial();
        SEO.Initial();
        PlatformTools.Initial();
        ThemesManage.Initial();
        ThemesCompiler.initial();
        PlatformUpdate.Initial();
        BaseWebService.Initial();
        PlatformWebApp.Initial();
        PlatformAccount.Initial();
        ShortCodes.Initial();
        UltraCodes.Initial();
        UltraFunctions.Initial();
        UltraPlatform.Initial();
        ShortFunction.Initial();
        ListFunction.Initial();
        GraphicFunction.Initial();
        UltraFormula.Initial();
        Colors.Initial();
        Elements.Initial();
        DataList.Initial();
        PageLayouts.Initial();
        Advance.Layouts.Initial();
        ReportExports.Initial();
        ProgramInitialCompiler.Initial();
        ManageExtension.Initial();
        PlatformTransfer.Initail();
        return new InitialResult(InitialStatus.Success);
    }
    /// <summary>
    /// Loads named functions into ApplicationInfo.Functions and then copies each of them into
    /// Application.Functions, both tagged FunctionSource.Database. Rows with an empty FunctionName
    /// are skipped. Rows 'Sum', '' and 'Avg' give two functions and the note 'Sum | Avg | ', with
    /// the trailing separator kept.
    /// </summary>
    public static InitialResult InitialFunction(AdvUser User, RunOption RunOption)
    {
        try
        {
            var vMessage = new System.Text.StringBuilder();
            using (AdvData vData = ApplicationFunctionHandler.Loads(User, RunOption))
            {
                if (vData.SqlResult.ResultType != ResultType.Success)
                {
                    Application.Savelog(User, RunOption, LogType.Action, ResultType.NullData, Application.Message(Messages.ErrorEmptyData), "Error Group Data", vData.SqlResult.Note);
                    return new InitialResult(InitialStatus.Error, vData.SqlResult.Note);
                }
                else
                {
                    // ApplicationInfo.Functions is created or cleared even when the query returns
                    // no rows, so an empty result empties it. The manifest flow, by contrast,
                    // keeps its old set.
                    if (Application.ApplicationInfo.Functions == null)
                    {
                        Application.ApplicationInfo.Functions = new FunctionList();
                    }
                    else
                    {
                        Application.ApplicationInfo.Functions.Clear();
                    }
                    while (vData.Read())
                    {
                        if (!string.IsNullOrEmpty(vData["FunctionName"].ToString()))
                        {
                            vMessage.Append(vData["FunctionName"].ToString() + " | ");
                            Application.ApplicationInfo.Functions.Add(FunctionSource.Database, new Function(vData.RowToDetail()));
                        }
                    }
                    // Application.Functions is not cleared in this method, so a second run adds
                    // the database functions to it again. How a repeated entry is treated depends
                    // on that collection's Add.
                    foreach (Function vFunction in Application.ApplicationInfo.Functions)
                    {
                        Application.Functions.Add(FunctionSource.Database, vFunction);
                    }
                    return new InitialResult(InitialStatus.Success, vMessage.ToString());
                }
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Initial, Messages.InitialFunction, RunOption.SaveToJson(User, ex.Message));
            // An exception gives Error with no note, and its text appears only in the log.
            return new InitialResult(InitialStatus.Error);
        }
    }
    /// <summary>
    /// Loads each plugin named in the comma-separated Application.Option.Plugins. Empty entries are
    /// skipped, so 'A,,B,' loads A and B, and names are not trimmed. The result of each
    /// InitialPlugin call is ignored, so the step reports Success even when every plugin fails.
    /// Each plugin's outcome is recorded only in its PluginStatus and the log.
    /// </summary>
    public static InitialResult InitialPlugins(AdvUser User, RunOption RunOption)
    {
        string vPlugins = Application.Option.Plugins;
        // The raw list is logged before any plugin is loaded, even when it is empty.
        Application.Savelog(User, RunOption, LogType.Action, ResultType.None, Titles.InstallPlugin, Messages.InitialPlugins, RunOption.SaveToJson(User, vPlugins));
        if (!string.IsNullOrEmpty(vPlugins))
        {
            string[] vPluginList = vPlugins.Split(',');
            foreach (string vPluginName in vPluginList)
            {
                if (!string.IsNullOrEmpty(vPluginName))
                {
                    InitialPlugin(User, RunOption, vPluginName);
                }
            }
        }

        if (Application.Plugins != null)
        {
            return new InitialResult(InitialStatus.Success, Application.Plugins.ToString());
        }
        else
        {
            return new InitialResult(InitialStatus.Success);
        }
    }
    /// <summary>
    /// Loads one plugin assembly, runs its (AdvUser, RunOption) constructor and records the outcome
    /// on the PluginInfo registered first. Returns true when the constructor ran, even if the
    /// plugin version is older than the platform's. Returns false with a status code when the file,
    /// type or constructor is missing or when anything throws.
    /// </summary>
    public static bool InitialPlugin(AdvUser User, RunOption RunOption, string Plugin)
    {
        // The entry is registered before the try, so it exists for every outcome and each path
        // sets its status. An exception from Add itself is not caught here.
        PluginInfo vPluginInfo = Application.Plugins.Add(User, RunOption, Plugin);
        try
        {
            // The file must sit at DefaultPluginUrl + Name + '\' + Name + '.dll', so plugin 'Shop'
            // is expected as 'Shop\Shop.dll' under DefaultPluginUrl. Every status code starts with
            // '-' and the plugin name, such as '-Shop(f-find)' here.
            if (!Application.Files.Exists(User, RunOption, Application.DefaultPluginUrl + Plugin + "\\" + Plugin + ".dll"))
            {
                vPluginInfo.PluginStatus = "-" + Plugin + "(f-find)";
                Application.Savelog(User, RunOption, LogType.System, ResultType.None, Titles.InstallPlugin, Messages.ErrorInstallPlugin, RunOption.SaveToJson(User, Application.Message(Messages.ErrorFindFile) + ":" + Plugin));
                return false;
            }

            Assembly vAssembly;
            // Only in Develop mode is a matching .pdb loaded along with the assembly bytes, which
            // supplies debug symbols. Other modes load the .dll bytes alone.
            if (Application.ApplicationMode == ApplicationMode.Develop)
            {
                byte[] vDllBuffer = Application.Files.ReadBytes(User, RunOption, Application.DefaultPluginUrl + Plugin + "\\" + Plugin + ".dll");
                if (Application.Files.Exists(User, RunOption, Application.DefaultPluginUrl + Plugin + "\\" + Plugin + ".pdb"))
                {
                    byte[] vPdfBuffer = Application.Files.ReadBytes(User, RunOption, Application.DefaultPluginUrl + Plugin + "\\" + Plugin + ".pdb");
                    vAssembly = Assembly.Load(vDllBuffer, vPdfBuffer);
                }
                else
                {
                    vAssembly = Assembly.Load(vDllBuffer);
                }
            }
            else
            {
                vAssembly = Assembly.Load(Application.Files.ReadBytes(User, RunOption, Application.DefaultPluginUrl + Plugin + "\\" + Plugin + ".dll"));
            }

            Version vNowVersion = vAssembly.GetName().Version;
            // GetType needs the type's full name, including any namespace, to equal the plugin
            // name exactly. A missing type leads to the status '(f-item)'.
            Type vType = vAssembly.GetType(Plugin);
            if (vType != null)
            {
                // GetConstructor with these types finds only a public instance constructor taking
                // exactly (AdvUser, RunOption). Without one, the status is '(f-open)'.
                ConstructorInfo vObject = vType.GetConstructor(new Type[] { typeof(AdvUser), typeof(RunOption) });
                if (vObject != null)
                {
                    // The created object is discarded, so the plugin has to do its setup inside
                    // this constructor. The constructor runs before the version check, so an
                    // outdated plugin has already run its setup by the time it is flagged.
                    vObject.Invoke(new object[] { User, RunOption });
                    Version vPlatformVersion = new Version(Platform.PlatformVersion);
                    if (vNowVersion < vPlatformVersion)
                    {
                        // An old version is logged as an error and marked '(t-old)', but loading
                        // continues and the method returns true.
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.InstallPlugin, Messages.PluginOldVersion, Application.Title(Titles.Version) + ":" + vNowVersion.ToString());
                        vPluginInfo.PluginStatus = "-" + Plugin + "(t-old)";
                        vPluginInfo.PluginVersion = vNowVersion.ToString();
                    }
                    else
                    {
                        Application.Savelog(User, RunOption, LogType.Action, ResultType.NullData, Titles.InstallPlugin, Messages.InstalledPlugin, Application.Title(Titles.Plugin) + ":" + Plugin + Application.Title(Titles.Version) + vNowVersion.ToString());
                        vPluginInfo.PluginStatus = "-" + Plugin + "(t)";
                        vPluginInfo.PluginVersion = vNowVersion.ToString();
                    }

                    // Plugin language words are appended for current and old versions alike.
                    Application.AppendLanguage(User, RunOption, Plugin);
                    return true;
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.System, ResultType.None, Titles.InstallPlugin, Messages.ErrorInstallPlugin, Application.Message(Messages.ErrorOpenFile) + ":" + Plugin);
                    vPluginInfo.PluginStatus = "-" + Plugin + "(f-open)";
                    return false;
                }
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.System, ResultType.None, Application.Title(Titles.InstallPlugin), Application.Message(Messages.ErrorInstallPlugin) + ":" + Plugin, Application.Message(Messages.ErrorFindItem) + ":" + Plugin);
                vPluginInfo.PluginStatus = "-" + Plugin + "(f-item)";
                return false;
            }
        }
        catch (Exception ex)
        {
            // Catches exceptions from reading the file, loading the assembly or the plugin
            // constructor. For a constructor failure, Invoke wraps the exception in
            // TargetInvocationException, so ex.Message is the wrapper's message rather than the
            // plugin's.
            Application.Savelog(User, RunOption, LogType.System, ResultType.None, Application.Title(Titles.InstallPlugin), Application.Message(Messages.ErrorInstallPlugin) + ":" + Plugin, ex.Message);
            vPluginInfo.PluginStatus = "-" + Plugin + "(f-catch)";
            return false;
        }
    }
    /// <summary>
    /// In Install mode this step returns Success without touching Businesses. Otherwise, an empty
    /// result is an Error, because at least one business is required.
    /// </summary>
    public static InitialResult InitialBusiness(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (Application.ApplicationMode == ApplicationMode.Install)
            {
                return new InitialResult(InitialStatus.Success);
            }
            // Businesses are cleared before the query, so a failure below leaves the list empty
            // rather than holding the previous set.
            Application.Businesses.Clear();
            string vBusinesses = string.Empty;
            // AppBusinesses is rebuilt into a comma list the same way as AppPrograms in
            // InitialProgram. An empty string is passed to the handler when the setting is absent.
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.AppBusinesses))
            {
                ActionResult vBusinessesResult = new ActionResult(ResultType.Success);
                string[] vBusinessList = Code.Trim(Application.AppSettings.Get(PlatformSettingBase.AppBusinesses).ToString()).Split(',');
                foreach (string s in vBusinessList)
                {
                    if (vBusinessesResult.IsNullOrEmpty())
                    {
                        vBusinessesResult.Append(s);
                    }
                    else
                    {
                        vBusinessesResult.Append("," + s);
                    }
                }
                vBusinesses = vBusinessesResult.ToString();
            }
            using (AdvData vData = BusinessHandler.Loads(User, RunOption, vBusinesses))
            {
                // Any non-Success status is an Error with no note, and the handler's note goes
                // only to the log.
                if (vData.SqlResult.ResultType != ResultType.Success)
                {
                    Application.Savelog(User, RunOption, LogType.Action, ResultType.NullData, Application.Message(Messages.ErrorBadData), "Error Business Data", vData.SqlResult.Note);
                    return new InitialResult(InitialStatus.Error);
                }
                if (vData.Empty())
                {
                    Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, Application.Message(Messages.ErrorFindBusiness), string.Empty);
                    return new InitialResult(InitialStatus.Error);
                }
                while (vData.Read())
                {
                    Application.Businesses.Add(User, RunOption, vData.RowToDetail());
                }
                // The first business becomes DefaultBusiness and is initialized with true. The
                // first of its programs, if there is one, becomes DefaultProgram and is
                // initialized only while IsInitial is still false, so a program that is already
                // set up is not initialized twice.
                if (Application.Businesses.Count > 0)
                {
                    Application.DefaultBusiness = Application.Businesses.GetIndex(0);
                    Application.DefaultBusiness.Initial(User, RunOption, true);
                    if (Application.DefaultBusiness.Programs != null && Application.DefaultBusiness.Programs.Count > 0)
                    {
                        Application.DefaultProgram = Application.DefaultBusiness.Programs.GetIndex(0);
                        if (Application.DefaultProgram != null)
                        {
                            if (!Application.DefaultProgram.IsInitial)
                            {
                                Application.DefaultProgram.Initial(User, RunOption);
                            }
                        }
                    }
                }

                if (Application.Businesses != null)
                {
                    return new InitialResult(InitialStatus.Success, Application.Businesses.ToString());
                }
                else
                {
                    return new InitialResult(InitialStatus.Error);
                }
            }
        }
        catch (Exception ex)
        {
            Application.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.NullData, ex.Message, string.Empty);
            return new InitialResult(InitialStatus.Error);
        }
    }
    /// <summary>
    /// Copies the base AppSettings values into Application fields and reports the outcome both as
    /// an InitialResult and through the out Message. Each key is applied only when it is present
    /// and non-empty, so an absent key leaves the field's current value. Enum values fall back to
    /// the default given in each ToEnum call.
    /// </summary>
    public static InitialResult InitialAppVariable(AdvUser User, RunOption RunOption, out ActionMessage Message)
    {
        try
        {
            // ApplicationCode is taken from AppSettings only while Application.ApplicationCode is
            // empty. It is written into ApplicationInfo, so a null ApplicationInfo at this point
            // throws and the method returns Error.
            if (string.IsNullOrEmpty(Application.ApplicationCode) && !Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.ApplicationCode))
            {
                Application.ApplicationInfo.ApplicationCode = Application.AppSettings.Get(PlatformSettingBase.ApplicationCode).ToString();
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.PlatformAddress))
            {
                Application.DefaultPlatformUrl = Application.AppSettings.Get(PlatformSettingBase.PlatformAddress).ToString();
                // A trailing slash is ensured, so 'host/app' becomes 'host/app/' while 'host/app/'
                // stays as it is.
                if (!Application.DefaultPlatformUrl.EndsWith("/")) Application.DefaultPlatformUrl += "/";
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.AppSource))
            {
                Application.ApplicationSource = Code.ToEnum<ApplicationSource>(Application.AppSettings.Get(PlatformSettingBase.AppSource).ToString(), ApplicationSource.DataBase);
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.SecurityProtocol))
            {
                Application.SecurityProtocol = Code.ToEnum<SecurityProtocol>(Application.AppSettings.Get(PlatformSettingBase.SecurityProtocol).ToString(), SecurityProtocol.Base);
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.SecurityType))
            {
                Application.SecurityType = Code.ToEnum<SecurityType>(Application.AppSettings.Get(PlatformSettingBase.SecurityType).ToString(), SecurityType.Base);
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.SecurityConnection))
            {
                Application.SecurityConnection = Code.ToEnum<HashingOption>(Application.AppSettings.Get(PlatformSettingBase.SecurityConnection).ToString(), HashingOption.Base);
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.CheckRequest))
            {
                Application.IsCheckRequest = Code.CheckBoolean(Application.AppSettings.Get(PlatformSettingBase.CheckRequest).ToString());
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.CheckMethod))
            {
                Application.IsCheckMethod = Code.CheckBoolean(Application.AppSettings.Get(PlatformSettingBase.CheckMethod).ToString());
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.CheckSecure))
            {
                Application.IsCheckSecure = Code.CheckBoolean(Application.AppSettings.Get(PlatformSettingBase.CheckSecure).ToString());
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.CheckBusiness))
            {
                Application.IsCheckBusiness = Code.CheckBoolean(Application.AppSettings.Get(PlatformSettingBase.CheckBusiness).ToString());
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.ResponseCompress))
            {
                Application.ResponseCompress = Code.CheckBoolean(Application.AppSettings.Get(PlatformSettingBase.ResponseCompress).ToString());
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.ResponseCaching))
            {
                Application.ResponseCaching = Code.CheckBoolean(Application.AppSettings.Get(PlatformSettingBase.ResponseCaching).ToString());
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.AppHost))
            {
                Application.AppHost = Code.Trim(Application.AppSettings.Get(PlatformSettingBase.AppHost).ToString());
                // AppHostFixed is set only when a configured AppHost has been applied.
                Application.AppHostFixed = true;
            }
            // AppVirtualHost tells absent apart from empty. An absent key leaves the field
            // unchanged, a present but empty value sets '/', and any other value is trimmed and
            // used.
            if (!Application.AppSettings.IsNull(PlatformSettingBase.AppVirtualHost))
            {
                if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.AppVirtualHost))
                {
                    Application.AppVirtualHost = Code.Trim(Application.AppSettings.Get(PlatformSettingBase.AppVirtualHost).ToString());
                }
                else
                {
                    Application.AppVirtualHost = "/";
                }
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.AppType))
            {
                Application.ApplicationType = Code.ToEnum<ApplicationType>(Application.AppSettings.Get(PlatformSettingBase.AppType).ToString(), ApplicationType.Personal);
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.AppMode))
            {
                // InitialProgram, InitialBusiness and InitialPlugin read
                // Application.ApplicationMode, so the mode set here affects them only if this
                // method runs before those steps. Unknown text falls back to Run.
                Application.ApplicationMode = Code.ToEnum<ApplicationMode>(Application.AppSettings.Get(PlatformSettingBase.AppMode).ToString(), ApplicationMode.Run);
            }
            if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.AppRootPath))
            {
                Application.RootPath = Application.AppSettings.Get(PlatformSettingBase.AppRootPath).ToString();
            }

            // Message is assigned on both paths, as an out parameter requires: Success here, or
            // ErrorReadBaseSetting with the exception text in the catch.
            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return new InitialResult(InitialStatus.Success);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Default, Messages.ErrorInProcess, ex.Message);
            Message = new ActionMessage(ResultType.Error, Messages.ErrorReadBaseSetting, ex.Message);
            return new InitialResult(InitialStatus.Error);
        }
    }
    /// <summary>
    /// Applies runtime options from Application.Settings, which InitialSetting fills, to
    /// Application fields. A key that is missing or empty, or an integer value that does not parse,
    /// leaves the field as it was. Booleans go through Code.CheckBoolean and enums through
    /// Code.ToEnum with the default given in each call. The three size limits then get floors, and
    /// ResponseHeaders.Initial runs last, after every value is set.
    /// </summary>
    public static InitialResult InitialDefaultVariable(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppAccessType))
            {
                Application.AccessType = Code.ToEnum<AccessType>(Application.Settings.Get(SettingBase.AppAccessType).ToString(), AccessType.Access);
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppUserActive))
            {
                Application.UserActive = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppUserActive).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppUserLoginType))
            {
                Application.LoginType = Code.ToEnum<LoginType>(Application.Settings.Get(SettingBase.AppUserLoginType).ToString(), LoginType.DataBase);
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppIsSelectProgram))
            {
                Application.IsSelectProgram = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsSelectProgram).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppIsSelectLanguages))
            {
                Application.IsSelectLanguages = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsSelectLanguages).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppIsShowCaptcha))
            {
                Application.IsShowCaptcha = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsShowCaptcha).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppIsSelectUserGroup))
            {
                Application.IsSelectUserGroup = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsSelectUserGroup).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppIsSelectAuthorization))
            {
                Application.IsSelectAuthorization = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsSelectAuthorization).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppIsUserComplexPass))
            {
                Application.IsUserComplexPass = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsUserComplexPass).ToString());
            }
            // Integer settings are applied only when int.TryParse succeeds. '30' sets
            // UserExpireDay to 30, while '30d' leaves the previous value.
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppUserExpireDay) && int.TryParse(Application.Settings.Get(SettingBase.AppUserExpireDay).ToString(), out int vExpireDay))
            {
                Application.UserExpireDay = vExpireDay;
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppUserBlockCount) && int.TryParse(Application.Settings.Get(SettingBase.AppUserBlockCount).ToString(), out int vBlockCount))
            {
                Application.UserBlockCount = vBlockCount;
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppUserCaptchaCount) && int.TryParse(Application.Settings.Get(SettingBase.AppUserCaptchaCount).ToString(), out int vCaptchaCount))
            {
                Application.UserCaptchaCount = vCaptchaCount;
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppUserKeyLength) && int.TryParse(Application.Settings.Get(SettingBase.AppUserKeyLength).ToString(), out int vKeyLength))
            {
                Application.UserKeyLength = vKeyLength;
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.DataBaseVersion))
            {
                Application.DataBaseVersion = Application.Settings.Get(SettingBase.DataBaseVersion).ToString();
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppUrlType))
            {
                Application.UrlType = Code.ToEnum<UrlType>(Application.Settings.Get(SettingBase.AppUrlType).ToString(), UrlType.ShortUrl);
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppDefaultNoImage))
            {
                // The configured value is lowercased and passed through Application.CheckImageUrl.
                // The result is used only if Files.Exists finds it; otherwise NoImageAddress keeps
                // its earlier value.
                string vNoImageAddress = Application.CheckImageUrl(User, RunOption, Application.Settings.Get(SettingBase.AppDefaultNoImage).ToString().ToLower(), string.Empty, string.Empty);
                if (Application.Files.Exists(User, RunOption, vNoImageAddress))
                {
                    Application.NoImageAddress = vNoImageAddress;
                }
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppDefaultImageUrl))
            {
                Application.DefaultImageUrl = Application.Settings.Get(SettingBase.AppDefaultImageUrl).ToString().ToLower();
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppDefaultImageApp))
            {
                Application.DefaultImageApp = Application.Settings.Get(SettingBase.AppDefaultImageApp).ToString().ToLower();
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppDefaultScriptApp))
            {
                Application.DefaultScriptApp = Application.Settings.Get(SettingBase.AppDefaultScriptApp).ToString().ToLower();
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppMaxActionRun) && int.TryParse(Application.Settings.Get(SettingBase.AppMaxActionRun).ToString(), out int vAppMaxActionRun))
            {
                Application.MaxActionRun = vAppMaxActionRun;
            }
            // The floor applies whatever the value's source, and values below 10 become 50, not
            // 10. A setting of 5 ends as 50, and so does a missing setting when the field was 0.
            if (Application.MaxActionRun < 10)
            {
                Application.MaxActionRun = 50;
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppMaxDataCount) && int.TryParse(Application.Settings.Get(SettingBase.AppMaxDataCount).ToString(), out int vAppMaxDataCount))
            {
                Application.MaxDataCount = vAppMaxDataCount;
            }
            // MaxDataCount and MaxRowCount floor at 10 instead. A value of 3 becomes 10, and
            // values of 10 and above are kept.
            if (Application.MaxDataCount < 10)
            {
                Application.MaxDataCount = 10;
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppMaxRowCount) && int.TryParse(Application.Settings.Get(SettingBase.AppMaxRowCount).ToString(), out int vAppMaxRowCount))
            {
                Application.MaxRowCount = vAppMaxRowCount;
            }
            if (Application.MaxRowCount < 10)
            {
                Application.MaxRowCount = 10;
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppOnBrowse))
            {
                Application.OnBrowseAction = Application.Settings.Get(SettingBase.AppOnBrowse).ToString();
            }
            // OnBrowse is always reset to BaseOnBrowse, whether or not an OnBrowse action text was
            // configured. OnComplete is handled the same way below.
            Application.OnBrowse = Application.BaseOnBrowse;
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppOnComplete))
            {
                Application.OnCompleteAction = Application.Settings.Get(SettingBase.AppOnComplete).ToString();
            }
            Application.OnComplete = Application.BaseOnComplete;

            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppZone))
            {
                // Zone, country, currency and calendar type are resolved by name through
                // Application lookups. In the run-mode order, the Platform step, which calls the
                // zone, country and currency initializers, comes after Option.
                Application.Zone = Application.GetZone(Application.Settings.Get(SettingBase.AppZone).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppCountry))
            {
                Application.Country = Application.GetCountry(Application.Settings.Get(SettingBase.AppCountry).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppCurrency))
            {
                Application.Currency = Application.GetCurrency(Application.Settings.Get(SettingBase.AppCurrency).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppCalendarType))
            {
                Application.CalendarType = Application.GetCalendarType(Application.Settings.Get(SettingBase.AppCalendarType).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppShowThemes))
            {
                Application.ShowThemes = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppShowThemes).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.RegisterType))
            {
                Application.RegisterType = Code.ToEnum<RegisterType>(Application.Settings.Get(SettingBase.RegisterType).ToString(), RegisterType.unKnown);
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppIsCachingMemory))
            {
                Application.IsCachingMemory = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsCachingMemory).ToString());
            }
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppIsCachingDataBase))
            {
                Application.IsCachingDataBase = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsCachingDataBase).ToString());
            }
            
            ResponseHeaders.Initial();
            return new InitialResult(InitialStatus.Success);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.Default, Messages.ErrorInProcess, ex.Message);
            return new InitialResult(InitialStatus.Error);
        }
    }
    /// <summary>
    /// Builds objects in two passes. The first calls Application.InitialBaseObject for each base
    /// row whose ObjectId parses as an int, and the second calls Application.InitialObject for each
    /// row of the full object query. A database failure in either pass returns Error at once, so a
    /// failure in the first pass skips the second, while an empty pass is only logged. An exception
    /// also sets the application status to Error.
    /// </summary>
    public static InitialResult InitialObjects(AdvUser User, RunOption RunOption)
    {
        try
        {
            using (AdvData vData = ObjectHandler.LoadBase(User, RunOption))
            {
                if (vData.SqlResult.ResultType != ResultType.Success)
                {
                    Application.Savelog(User, RunOption, LogType.Action, ResultType.NullData, Application.Message(Messages.ErrorEmptyData), "Error Object Data", vData.SqlResult.Note);
                    return new InitialResult(InitialStatus.Error);
                }
                if (!vData.Empty())
                {
                    while (vData.Read())
                    {
                        // Rows whose ObjectId is not an integer are skipped without a log entry.
                        if (int.TryParse(vData["ObjectId"].ToString(), out int vObjectId))
                        {
                            Application.InitialBaseObject(User, RunOption, vObjectId);
                        }
                    }
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.NullData, Titles.InitialObject, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
                }
            }

            using (AdvData vData = ObjectHandler.Loads(User, RunOption))
            {
                if (vData.SqlResult.ResultType != ResultType.Success)
                {
                    Application.Savelog(User, RunOption, LogType.Action, ResultType.NullData, Application.Message(Messages.ErrorEmptyData), "Error Group Data", vData.SqlResult.Note);
                    return new InitialResult(InitialStatus.Error);
                }
                if (!vData.Empty())
                {
                    while (vData.Read())
                    {
                        // The reader itself is passed, so InitialObject works from the current
                        // row.
                        Application.InitialObject(User, RunOption, vData);
                    }
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.NullData, Titles.InitialObject, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
                }
            }
            return new InitialResult(InitialStatus.Success);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.InitialObject, Messages.ErrorInParser, RunOption.SaveToJson(User, ex.Message));
            Application.SetApplicationStatus(ApplicationState.Error);
            return new InitialResult(InitialStatus.Error);
        }
    }
    /// <summary>
    /// Runs the optional Application.InitialSoftware hook and returns its result unchanged, so the
    /// hook decides this step's status. With no hook, the step succeeds. An exception from the hook
    /// is logged, sets the application status to Error and returns Error.
    /// </summary>
    private static InitialResult InitialSoftware(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (Application.InitialSoftware != null)
            {
                return Application.InitialSoftware(User, RunOption);
            }
            return new InitialResult(InitialStatus.Success);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.NullData, Titles.InitialObject, Messages.ErrorInParser, RunOption.SaveToJson(User, ex.Message));
            Application.SetApplicationStatus(ApplicationState.Error);
            return new InitialResult(InitialStatus.Error);
        }
    }
}
