/*
 * Holds the application-wide state as static members, together with the code that starts the
 * application and sends requests to registered actions. Start must run first: it sets paths and
 * files, flattens appSettings.json into AppSettings and prepares the start steps.
 * InitialAppConnection then opens the database or falls into Install mode, and Initial runs the
 * start steps and sets ApplicationState and Active. For each request, Request_Initial fills the
 * parameters and the run's system keys, and Page_Initial checks the session. Run, RunApp,
 * RunService, RunFrame and OpenObject then resolve a name or address through FindAction into an
 * ActionItem, which RunAction executes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http;

/// <summary>
/// The platform's application: its settings and registries (actions, functions, programs,
/// businesses, languages ...), the start (Start, InitialAppConnection, Initial), the request
/// (Request_Initial, Run and its kin) and the application's logs.
/// </summary>
public static partial class Application
{
    #region Members

    /// <summary>
    /// The settings file read by Start from the content root.
    /// </summary>
    public const string SettingFile = "appSettings.json";

    public static ApplicationInfo ApplicationInfo { get; set; } = new ApplicationInfo();
    public static ApplicationOption Option { get; } = new ApplicationOption();
    /// <summary>
    /// Settings of appSettings.json (read by Start) and those the program sets in code.
    /// </summary>
    public static ApplicationSettings AppSettings { get; set; } = new ApplicationSettings();
    /// <summary>
    /// Settings of the database (the Setting step).
    /// </summary>
    public static ApplicationSettings Settings { get; set; } = new ApplicationSettings();

    /// <summary>
    /// Null when there is no connection string. InitialAppConnection sets it, and Savelog and
    /// ReadyQuery test it before they touch the database.
    /// </summary>
    public static AdvQueryBase Query { get; set; }
    public static AdvDatabase DataBase { get; set; } = new AdvDatabase();
    /// <summary>
    /// Null until Start sets it; several helpers below check for null because of that.
    /// </summary>
    public static FileSystem Files { get; set; }
    public static ApplicationCache Cache { get; } = new ApplicationCache();

    public static ActionList Actions { get; } = new ActionList();
    public static ActionList WebServices { get; } = new ActionList();
    public static ActionList WebApps { get; } = new ActionList();
    public static ActionList WebFrames { get; } = new ActionList();
    public static FunctionList Functions { get; } = new FunctionList();
    public static FunctionList WhileFunctions { get; } = new FunctionList();
    public static UltraObjects Objects { get; } = new UltraObjects();
    public static UltraObjects ServiceObjects { get; } = new UltraObjects();
    public static UltraObjects AppObjects { get; } = new UltraObjects();
    public static UltraObjects FrameObjects { get; } = new UltraObjects();
    public static ProgramSettingPages SettingPages { get; } = new ProgramSettingPages();
    public static Programs Programs { get; } = new Programs();
    public static Businesses Businesses { get; } = new Businesses();
    public static Languages Languages { get; } = new Languages();
    public static Countries Countries { get; } = new Countries();
    public static Zones Zones { get; } = new Zones();
    public static Currencies Currencies { get; } = new Currencies();
    public static Plugins Plugins { get; } = new Plugins();
    public static AdvConsoles Consoles { get; } = new AdvConsoles();
    public static AdvGroups Groups { get; set; } = new AdvGroups();
    public static ObjectSyncs ObjectSyncs { get; set; } = new ObjectSyncs();
    public static MessageProviders MessageProviders { get; set; }
    public static ApplicationTasks Tasks { get; set; }
    public static ApplicationVerifications Verifications { get; set; }
    public static ApplicationWaterMarks WaterMarks { get; set; }
    public static ApplicationManifests Manifests { get; set; }
    public static ApplicationIcons Icons { get; set; }
    public static ApplicationParameters Parameters { get; set; }
    public static ApplicationNotifications Notifications { get; set; }
    /// <summary>
    /// The hashing of stored connections and service results; without a key it keeps texts as
    /// they are.
    /// </summary>
    public static AdvHashing Hashing { get; set; } = new AdvHashing(HashingType.SHA);
    /// <summary>
    /// Browser sessions by user key (SmartClient).
    /// </summary>
    public static JsonList Session { get; } = new JsonObject();
    /// <summary>
    /// Refresh with IsBlock sets this back to null.
    /// </summary>
    public static JsonList UserBlock { get; set; }

    /// <summary>
    /// Every Savelog call appends here, whether or not a database is open. Like the other logs, it
    /// keeps at most MaxCount of the newest entries.
    /// </summary>
    public static AdvListLog ApplicationLog { get; } = new AdvListLog();
    public static AdvListLog InitialLog { get; } = new AdvListLog();
    /// <summary>
    /// A stack log, so its ToData lists the newest task entry first.
    /// </summary>
    public static AdvStackLog TaskLog { get; } = new AdvStackLog();
    /// <summary>
    /// Null until something sets it.
    /// </summary>
    public static AdvListLog DebugLog { get; set; }

    public static Business DefaultBusiness { get; set; }
    public static ProgramBase DefaultProgram { get; set; }
    public static ApplicationProgram ApplicationProgram { get; set; }
    public static ActionItem ActionUser { get; set; }
    public static ActionItem ActionPlatform { get; set; }
    public static ActionItem ActionDefault { get; set; }

    public static Zone Zone { get; set; } = new Zone();
    public static Country Country { get; set; } = new Country();
    public static Currency Currency { get; set; } = new Currency();
    public static CalendarType CalendarType { get; set; } = CalendarType.Gregorian;

    public static ApplicationMode ApplicationMode { get; set; } = ApplicationMode.Run;
    public static ApplicationType ApplicationType { get; set; }
    public static ApplicationSource ApplicationSource { get; set; }
    public static ApplicationRoot ApplicationRoot { get; set; } = ApplicationRoot.SmartPortal;
    public static ApplicationState ApplicationState { get; set; } = ApplicationState.Start;
    /// <summary>
    /// The state of the application under its other name.
    /// </summary>
    public static ApplicationState ApplicationStatus => ApplicationState;
    public static ApplicationStructure ApplicationStructure { get; set; }
    public static SecurityProtocol SecurityProtocol { get; set; } = SecurityProtocol.Base;
    public static SecurityType SecurityType { get; set; } = SecurityType.Base;
    public static HashingOption SecurityConnection { get; set; } = HashingOption.Base;
    public static AccessType AccessType { get; set; } = AccessType.Access;
    public static LoginType LoginType { get; set; } = LoginType.DataBase;
    public static UrlType UrlType { get; set; } = UrlType.ShortUrl;
    public static RegisterType RegisterType { get; set; } = RegisterType.unKnown;
    public static SameSiteMode SameSiteMode { get; set; } = SameSiteMode.Unspecified;

    public static string ConnectionName { get; set; } = "ConnectionString";
    public static string ConnectionString { get; set; } = string.Empty;
    public static string DataBaseVersion { get; set; } = string.Empty;
    public static string RootPath { get; set; } = string.Empty;
    public static string PhysicalPath { get; set; } = string.Empty;
    public static string ApplicationPath { get; set; } = "/";
    public static string PlatformPath { get; set; } = "/platform/";
    public static string AppHost { get; set; } = "localhost";
    public static bool AppHostFixed { get; set; }
    public static string AppVirtualHost { get; set; } = "/";
    public static string AppSourceDomain { get; set; } = string.Empty;

    public static string DefaultPlatformUrl { get; set; } = "/platform/";
    public static string DefaultAdminUrl { get; set; } = "/admin/";
    public static string DefaultUserUrl { get; set; } = "/user/";
    public static string DefaultWebAppUrl { get; set; } = "/app";
    public static string DefaultServiceUrl { get; set; } = "/services";
    public static string DefaultThemesUrl { get; set; } = "/themes/";
    public static string DefaultThemesBaseUrl { get; set; } = "/themes/base";
    public static string DefaultPluginUrl { get; set; } = "/plugins/";
    public static string DefaultFilesUrl { get; set; } = "/files/";
    public static string DefaultSecureUrl { get; set; } = "/secure/";
    public static string DefaultObjectsUrl { get; set; } = "/objects/";
    public static string DefaultImageUrl { get; set; } = "/images/";
    public static string DefaultImageApp { get; set; } = string.Empty;
    public static string DefaultScriptApp { get; set; } = string.Empty;
    public static string NoImageAddress { get; set; } = "/themes/base/images/noimage.png";
    public static string DefaultSystemUser { get; set; } = "system";
    public static string DefaultAdminGroup { get; set; } = "administrators";
    public static string DefaultAdministrator { get; set; } = "administrator";
    public static string OnBrowseAction { get; set; } = string.Empty;
    public static string OnCompleteAction { get; set; } = string.Empty;

    public static int MaxRowCount { get; set; } = 20;
    public static int MaxDataCount { get; set; } = 1000;
    public static int MaxActionRun { get; set; } = 50;
    public static int MaxCriticalError { get; set; } = 10;
    public static int CriticalError { get; set; }
    public static int UserCaptchaCount { get; set; } = 3;
    public static int UserBlockCount { get; set; } = 10;
    public static int UserExpireDay { get; set; }
    public static int UserKeyLength { get; set; } = 6;
    public static int SessionCount { get; set; }
    public static long CachingCount { get; set; }
    public static long CachingSize { get; set; }

    public static bool Active { get; set; }
    public static bool IsCheckBusiness { get; set; }
    public static bool IsCheckRequest { get; set; }
    public static bool IsCheckMethod { get; set; }
    public static bool IsCheckSecure { get; set; }
    /// <summary>
    /// The hardware-key check that SmartLock.Initial sets, and the time of its last pass.
    /// </summary>
    public static BaseSecurity OnCheckSecure { get; set; }
    public static DateTime CheckSecureTime { get; set; }
    public static bool ResponseCompress { get; set; }
    public static bool ResponseCaching { get; set; }
    public static bool UserActive { get; set; }
    public static bool IsSelectProgram { get; set; }
    public static bool IsSelectLanguages { get; set; }
    public static bool IsSelectUserGroup { get; set; }
    public static bool IsSelectAuthorization { get; set; }
    public static bool IsShowCaptcha { get; set; } = true;
    public static bool IsUserComplexPass { get; set; }
    public static bool ShowThemes { get; set; } = true;
    public static bool IsCachingMemory { get; set; }
    public static bool IsCachingDataBase { get; set; }
    public static bool IsDebug { get; set; }
    public static bool IsPaging { get; set; } = true;
    public static bool WebService { get; set; }
    public static bool WebApp { get; set; }
    public static bool FixDefaultBusiness { get; set; }
    public static bool FixDefaultProgram { get; set; }
    /// <summary>
    /// Theme settings of the businesses, read under these names.
    /// </summary>
    public static bool AppThemesLoading => Code.CheckBoolean(GetSetting(nameof(AppThemesLoading)));
    /// <summary>
    /// These are read from GetSetting again on every access, so a changed setting is seen at once;
    /// CheckBoolean turns the text into a flag.
    /// </summary>
    public static bool AppThemesIndicator => Code.CheckBoolean(GetSetting(nameof(AppThemesIndicator)));
    public static string AppThemesScheme => GetSetting(nameof(AppThemesScheme));
    public static bool DevelopMode => ApplicationMode == ApplicationMode.Develop;
    public static bool AttackMode { get; set; }

    /// <summary>
    /// The page for the root ("/"), and in Install, Upgrade and Verification mode for every request:
    /// the one handed to Initial.
    /// </summary>
    public static BaseOnPage OnDefault { get; set; }
    public static BaseOnPage OnRestart { get; set; }
    public static BaseOnPage OnWebService { get; set; }
    public static BaseOnPage OnWebApp { get; set; }
    public static BaseOnPage OnBrowse { get; set; }
    public static BaseOnPage OnComplete { get; set; }
    public static BaseOnPage OnShowObject { get; set; }
    public static BaseOnPage OnShowWebService { get; set; }
    public static BaseOnPage OnShowWebApp { get; set; }
    public static BaseOnPage OnTask { get; set; }
    public static BaseOnInitial InitialSoftware { get; set; }
    public static BaseOnRun OnShowLogs { get; set; }
    public static BaseOnRun ShowModule { get; set; }
    // The page hooks hand the text on unchanged until a module sets its own.
    public static BaseOnShowPage OnShowHeader { get; set; } = (User, RunOption, Html) => new ActionResult(Html);
    public static BaseOnShowPage OnShowFooter { get; set; } = (User, RunOption, Html) => new ActionResult(Html);
    public static Func<AdvUser, RunOption, string, string> ShowHeader { get; set; }
    public static Func<AdvUser, RunOption, string, string> ShowFooter { get; set; }
    public static BaseOnResult SaveWebLog { get; set; }
    public static BaseOnResult StartWebLog { get; set; }
    public static BaseOnResult OnSaveWebLog { get; set; }

    /// <summary>
    /// The steps of the last Initial and their results.
    /// </summary>
    private static InitialSteps LastSteps;
    /// <summary>
    /// Maps each security code to the page path it was issued for. Keys compare ignoring case, and
    /// every access locks the dictionary so concurrent requests can add codes.
    /// </summary>
    private static readonly Dictionary<string, string> SecurityCodes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// These read through ApplicationInfo, which can be replaced and may be null; the text is empty
    /// then.
    /// </summary>
    public static string ApplicationCode => ApplicationInfo != null ? ApplicationInfo.ApplicationCode : string.Empty;
    public static string ApplicationName => ApplicationInfo != null ? ApplicationInfo.ApplicationName : string.Empty;
    public static string ApplicationTitle => ApplicationInfo != null ? ApplicationInfo.ApplicationTitle : string.Empty;
    public static string ApplicationSlogon => ApplicationInfo != null ? ApplicationInfo.ApplicationSlogon : string.Empty;
    public static string ApplicationVersion => ApplicationInfo != null ? ApplicationInfo.ApplicationVersion : string.Empty;
    public static ApplicationBegins Begins => ApplicationInfo != null ? ApplicationInfo.Begins : null;

    /// <summary>
    /// The application's language: the first one loaded, else the platform's default.
    /// </summary>
    public static Language Language
    {
        get
        {
            // Languages[0] is the first language loaded. With none loaded,
            // LanguagePlatform.Default answers, so Message and Title still give text during the
            // start.
            if (Languages != null && Languages.Count > 0)
            {
                return Languages[0];
            }
            return LanguagePlatform.Default;
        }
    }

    #endregion

    #region Start

    /// <summary>
    /// First step of the start: the paths, the files, appSettings.json and the variables it sets,
    /// and the registry of the start steps. False when the settings file can't be read.
    /// </summary>
    public static bool Start(AdvUser User, RunOption RunOption, string ContentRootPath)
    {
        try
        {
            // The state stays Start until Initial sets it from the results of the steps.
            ApplicationState = ApplicationState.Start;
            PhysicalPath = ContentRootPath;
            RootPath = ContentRootPath;
            // A first file system rooted at the content root, so files can be read before any
            // setting is known.
            Files = new FileWindows(ContentRootPath, "/");
            // Theme and /javascript/ addresses are served from wwwroot (Platform.OnValidateDirectory).
            Files.OnValidateDirectory = Platform.OnValidateDirectory;
            // The platform's own files stay rooted at the content root, even when Files moves to
            // RootPath below.
            Platform.PlatformFiles = new FileWindows(ContentRootPath, "/");
            Platform.Initial();
            // Startup reads the same file beside the program (AppContext.BaseDirectory); the
            // content root's copy wins when there is one.
            string FileName = Path.Combine(ContentRootPath, SettingFile);
            // Example: when the content root has no appSettings.json, the copy in
            // AppContext.BaseDirectory is read. When neither exists, ReadSettingFile logs a
            // warning and the start goes on with the settings set in code.
            if (!File.Exists(FileName))
            {
                FileName = Path.Combine(AppContext.BaseDirectory, SettingFile);
            }
            if (!ReadSettingFile(User, RunOption, FileName))
            {
                return false;
            }
            // Reads the variables from the settings loaded just above, so it has to follow
            // ReadSettingFile. A failed message is logged, but it does not stop the start.
            ApplicationInitial.InitialAppVariable(User, RunOption, out ActionMessage Message);
            if (Message != null && Message.ResultType != ResultType.Success)
            {
                InitialLog.Append(LogType.Error, Message.Note ?? string.Empty, string.Empty);
            }
            // RootPath was set to the content root above, so only the calls since then can have
            // changed it. In that case Files is rebuilt at the new root, with the same directory
            // check.
            if (!string.IsNullOrEmpty(RootPath) && RootPath != ContentRootPath)
            {
                Files = new FileWindows(RootPath, "/");
                Files.OnValidateDirectory = Platform.OnValidateDirectory;
            }
            // Initial calls ApplicationInitial.Initial again before it runs the steps.
            ApplicationInitial.Initial();
            return true;
        }
        catch (Exception ex)
        {
            // Savelog also appends to ApplicationLog, so the failure appears there twice: once
            // under "Start" and once under the system title.
            ApplicationLog.Append(LogType.Error, "Start", ex.Message);
            Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.System, Messages.ErrorInProcess, ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Reads the top-level values of the settings file (and those of its sections) into
    /// AppSettings. A missing file leaves AppSettings as the code set it.
    /// </summary>
    private static bool ReadSettingFile(AdvUser User, RunOption RunOption, string FileName)
    {
        if (!File.Exists(FileName))
        {
            InitialLog.Append(LogType.Warning, SettingFile, "Not found: " + FileName);
            // Returning true lets Start go on; only a file that exists but can't be read or parsed
            // stops it.
            return true;
        }
        try
        {
            // Comments and trailing commas are accepted. The document is disposed after reading,
            // because JsonDocument holds pooled memory.
            using (JsonDocument Document = JsonDocument.Parse(File.ReadAllText(FileName), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                ReadSettings(Document.RootElement);
            }
            return true;
        }
        catch (Exception ex)
        {
            // A parse error gives false, and Start then gives false as well.
            InitialLog.Append(LogType.Error, SettingFile, ex.Message);
            return false;
        }
    }

    private static void ReadSettings(JsonElement Element)
    {
        if (Element.ValueKind != JsonValueKind.Object)
        {
            return;
        }
        // Sections are flattened: the properties of a nested object are stored under their own
        // names, without the section's name. Example: {"Data":{"DataType":"x"},"DataType":"y"}
        // stores DataType once, and the value read last, "y", wins because AddReplace replaces.
        foreach (JsonProperty Property in Element.EnumerateObject())
        {
            switch (Property.Value.ValueKind)
            {
                case JsonValueKind.Object:
                    ReadSettings(Property.Value);
                    break;
                case JsonValueKind.Array:
                    // Example: ["a", 2, true] becomes "a,2,true". Strings lose their quotes, and
                    // other values keep their JSON text.
                    AppSettings.AddReplace(Property.Name, string.Join(",", Property.Value.EnumerateArray().Select(V => V.ValueKind == JsonValueKind.String ? V.GetString() : V.GetRawText())));
                    break;
                case JsonValueKind.String:
                    AppSettings.AddReplace(Property.Name, Property.Value.GetString());
                    break;
                case JsonValueKind.Null:
                    // A JSON null becomes an empty value, which GetSetting treats as not set.
                    AppSettings.AddReplace(Property.Name, string.Empty);
                    break;
                default:
                    // Numbers and booleans keep their JSON text: true becomes "true", and 1.50
                    // stays "1.50".
                    AppSettings.AddReplace(Property.Name, Property.Value.GetRawText());
                    break;
            }
        }
    }

    /// <summary>
    /// Opens the application's database from the connection string under ConnectionName. Without
    /// one the application has no database and starts in Install mode; that is no failure.
    /// </summary>
    public static bool InitialAppConnection(AdvUser User, RunOption RunOption, string ConnectionName, out ActionMessage Message)
    {
        try
        {
            // GetSetting reads the database settings first, then AppSettings from the file.
            string Connection = GetSetting(ConnectionName);
            if (string.IsNullOrEmpty(Connection))
            {
                Query = null;
                ConnectionString = string.Empty;
                // Here, and also when the database does not answer, the mode drops to Install and
                // the call still succeeds; only an exception gives false.
                ApplicationMode = ApplicationMode.Install;
                Message = new ActionMessage(ResultType.Success, Messages.Success);
                return true;
            }
            ConnectionString = Connection;
            // The DataType and DataVersion settings are handed to CreateQuery together with the
            // connection string.
            Query = DataBase.CreateQuery(User, RunOption, GetSetting("DataType"), GetSetting("DataVersion"), Connection);
            if (Query == null || Query.IsConnected(User, RunOption, true) != ConnectionType.Connect)
            {
                ApplicationMode = ApplicationMode.Install;
                InitialLog.Append(LogType.Warning, ConnectionName, Application.Message(Messages.ErrorDatabase));
            }
            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return true;
        }
        catch (Exception ex)
        {
            Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.System, Messages.ErrorDatabase, ex.Message);
            Message = new ActionMessage(ResultType.Error, Messages.ErrorDatabase, ex.Message);
            return false;
        }
    }

    /// <summary>
    /// True when the application's database answers.
    /// </summary>
    public static bool ReadyQuery(AdvUser User, RunOption RunOption)
    {
        try
        {
            // The connection is checked on each call, and any exception counts as not connected.
            return Query != null && Query.IsConnected(User, RunOption, false) == ConnectionType.Connect;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Runs the start steps in their order, registers the platform and the default page, and sets
    /// the application state from the steps' results.
    /// </summary>
    public static InitialStatus Initial(AdvUser User, RunOption RunOption, InitialSteps Steps, BaseOnPage DefaultPage)
    {
        ApplicationInitial.Initial();
        Authorizations.Initial();
        // OnDefault is stored even when it is null; the default action is registered only when
        // there is a page.
        OnDefault = DefaultPage;
        if (DefaultPage != null)
        {
            // Registered at AppVirtualHost. FindAction sends root addresses to this same item
            // through ActionDefault.
            ActionDefault = Actions.Add("Platform.DefaultPage", "DefaultPage", DefaultPage, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.Base, ThemesType.UserThemes, AppVirtualHost, string.Empty);
        }
        // The platform pages live at DefaultPlatformUrl. FindAction falls back to this item for
        // any address under that path, in the Actions list only.
        ActionPlatform = Actions.Add("Platform.Platform", "Platform", Platform.Draw, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Platform }, SecurityType.Base, ThemesType.AdminThemes, DefaultPlatformUrl, string.Empty);
        // Kept for GetInitialStatus, and for RunStep, which records later reruns into the same
        // steps.
        LastSteps = Steps;
        InitialStatuses Statuses = new InitialStatuses();
        // Steps run in the order of Steps.Keys. A step with no registered item or no action is
        // skipped and gets no status.
        foreach (InitialStep Step in Steps.Keys)
        {
            ApplicationInitialItem Item = ApplicationInitial.GetByStep(Step);
            if (Item == null || Item.Action == null)
            {
                continue;
            }
            InitialResult Result;
            try
            {
                // A step that returns null counts as an error, and so does one that throws; the
                // exception's text becomes the result's message.
                Result = Item.Action(User, RunOption) ?? new InitialResult(InitialStatus.Error);
            }
            catch (Exception ex)
            {
                Result = new InitialResult(InitialStatus.Error, ex.Message);
            }
            // Each result is written back into Steps, so the caller and GetInitialStatus see how
            // each step ended.
            Steps.Set(Step, Result.Status);
            Statuses.Add(Result);
            if (Result.Status == InitialStatus.Success)
            {
                InitialLog.Append(LogType.Information, Message(Item.SucceccMessage), Result.Message ?? string.Empty);
            }
            else
            {
                // A Warning result is logged as a warning; any other result that is not Success is
                // logged as an error.
                InitialLog.Append(Result.Status == InitialStatus.Warning ? LogType.Warning : LogType.Error, Message(Item.ErrorMessage), Result.Message ?? string.Empty);
            }
        }
        // Total comes from InitialStatuses.Total. None, as when no step ran, is recorded as
        // Success for the Final step.
        InitialStatus Total = Statuses.Total();
        Steps.Set(InitialStep.Final, Total == InitialStatus.None ? InitialStatus.Success : Total);
        switch (Total)
        {
            case InitialStatus.Error:
                SetApplicationStatus(ApplicationState.Error);
                break;
            case InitialStatus.Warning:
                SetApplicationStatus(ApplicationState.Warning);
                break;
            default:
                SetApplicationStatus(ApplicationState.Run);
                break;
        }
        // Active is false only after an Error total; a Warning total still lets the application
        // run.
        Active = ApplicationState != ApplicationState.Error;
        return Total;
    }

    public static void SetApplicationStatus(ApplicationState State)
    {
        ApplicationState = State;
    }

    /// <summary>
    /// The steps of the start with their results, one a line.
    /// </summary>
    public static string GetInitialStatus(AdvUser User, RunOption RunOption)
    {
        StringBuilder Result = new StringBuilder();
        if (LastSteps != null)
        {
            foreach (InitialStep Step in LastSteps.Keys)
            {
                // One line per step, for example "Setting:Success". The text is empty before
                // Initial has run.
                Result.AppendLine(Step.ToString() + ":" + LastSteps[Step].ToString());
            }
        }
        return Result.ToString();
    }

    private static InitialStatus RunStep(AdvUser User, RunOption RunOption, InitialStep Step)
    {
        ApplicationInitialItem Item = ApplicationInitial.GetByStep(Step);
        if (Item == null)
        {
            // None marks a step that has no registered item.
            return InitialStatus.None;
        }
        // Runs without Initial's exception handling and logging. The status is stored only when
        // Initial has set LastSteps.
        InitialResult Result = Item.Action(User, RunOption);
        LastSteps?.Set(Step, Result.Status);
        return Result.Status;
    }

    public static InitialStatus InitialSetting(AdvUser User, RunOption RunOption)
    {
        return RunStep(User, RunOption, InitialStep.Setting);
    }

    public static InitialStatus InitialApplication(AdvUser User, RunOption RunOption)
    {
        return RunStep(User, RunOption, InitialStep.Application);
    }

    public static InitialStatus InitialBusiness(AdvUser User, RunOption RunOption)
    {
        return RunStep(User, RunOption, InitialStep.Business);
    }

    public static InitialStatus InitialLanguage(AdvUser User, RunOption RunOption)
    {
        return RunStep(User, RunOption, InitialStep.Language);
    }

    public static bool InitialPlugin(AdvUser User, RunOption RunOption, string Plugin)
    {
        return ApplicationInitial.InitialPlugin(User, RunOption, Plugin);
    }

    /// <summary>
    /// Adds a plugin's words (&lt;plugin folder&gt;/&lt;name&gt;/language/&lt;language&gt;.ini) to
    /// each loaded language.
    /// </summary>
    public static void AppendLanguage(AdvUser User, RunOption RunOption, string Plugin)
    {
        foreach (Language Item in Languages)
        {
            // Example: plugin "Blog" and language "en" give DefaultPluginUrl +
            // "Blog/language/en.ini".
            string FileName = DefaultPluginUrl + Plugin + "/language/" + Item.LanguageName + ".ini";
            if (Files != null && Files.Exists(User, RunOption, FileName))
            {
                using (JsonList Words = DetailCompiler.LoadFromText(User, RunOption, Files.ReadText(User, RunOption, FileName)))
                {
                    if (Words != null && Item.Words != null)
                    {
                        foreach (JsonItem Word in Words)
                        {
                            // A plugin word replaces a language word of the same name. The parsed
                            // list is disposed once its words are copied.
                            Item.Words.AddReplace(Word.Name, Word.ToString());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads one object row of the database into the action list its type names (0 actions,
    /// 1 web services, 2 web apps, 3 web frames).
    /// </summary>
    public static bool InitialObject(AdvUser User, RunOption RunOption, AdvData Data)
    {
        try
        {
            // A row without an ObjectName is refused before anything is registered.
            if (Data == null || Data.IsNullOrEmpty("ObjectName"))
            {
                return false;
            }
            // A missing or non-numeric ProgramId or ObjectPlatform parses as 0, so such an object
            // lands in Actions for program 0.
            int.TryParse(Data["ProgramId"]?.ToString(), out int ProgramId);
            int.TryParse(Data["ObjectPlatform"]?.ToString(), out int ObjectPlatform);
            string ObjectName = Data["ObjectName"].ToString();
            ActionList List = GetObjectList(ObjectPlatform);
            // Web frames (3) use OnShowObject like plain objects; only services and apps have
            // handlers of their own.
            BaseOnPage Show = ObjectPlatform switch { 1 => OnShowWebService, 2 => OnShowWebApp, _ => OnShowObject };
            // HasId decides whether the item gets an ActionId. The closure below captures ObjectId
            // either way, which is 0 when it did not parse.
            bool HasId = int.TryParse(Data["ObjectId"]?.ToString(), out int ObjectId);
            // Opened by its own address, the object names itself to the handler, which reads ObjectId.
            BaseOnPage Run = Show == null ? null : (User, RunOption, BaseDetail) => { if (BaseDetail.IsNullOrEmpty("ObjectId")) { BaseDetail.AddReplace("ObjectId", ObjectId); } return Show(User, RunOption, BaseDetail); };
            // An empty ObjectUrl registers the object without an address, so it can only be
            // reached by name.
            string Url = Data.IsNullOrEmpty("ObjectUrl") ? string.Empty : Data["ObjectUrl"].ToString();
            // Objects are registered with High security and user themes, and the row's ObjectImg
            // becomes the icon.
            ActionItem Item = new ActionItem(ObjectName, ObjectName, Run, new ActionType[] { ActionType.Object }, SecurityType.High, ThemesType.UserThemes, Url, Data.IsNullOrEmpty("ObjectImg") ? string.Empty : Data["ObjectImg"].ToString());
            Item.ActProgram = ProgramId;
            if (HasId)
            {
                Item.ActionId = ObjectId;
            }
            // The item goes into the list that its ObjectPlatform selects, through GetObjectList.
            List.Add(Item);
            return true;
        }
        catch (Exception ex)
        {
            Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.InitialObject, Messages.ErrorInParser, ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Loads the object with ObjectId from the database (InitialObject).
    /// </summary>
    public static bool InitialBaseObject(AdvUser User, RunOption RunOption, int ObjectId)
    {
        try
        {
            // The loaded data is disposed when the block ends, after InitialObject has read it.
            using (AdvData Data = ObjectHandler.Load(User, RunOption, ObjectId))
            {
                // Read moves to the first row; an id that loads no row gives false.
                if (Data != null && Data.Read())
                {
                    return InitialObject(User, RunOption, Data);
                }
            }
        }
        catch (Exception ex)
        {
            Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.InitialObject, Messages.ErrorInParser, ex.Message);
        }
        return false;
    }

    private static ActionList GetObjectList(int ObjectPlatform)
    {
        // Any value other than 1, 2 or 3, including 0 from a failed parse, selects Actions.
        switch (ObjectPlatform)
        {
            case 1: return WebServices;
            case 2: return WebApps;
            case 3: return WebFrames;
            default: return Actions;
        }
    }

    /// <summary>
    /// Reloads the parts of the application that the flags name and clears the ones it caches.
    /// </summary>
    public static void Refresh(AdvUser User, RunOption RunOption, ref bool IsProgram, ref bool IsOption, ref bool IsDefault, ref bool IsCache, ref bool IsObject, ref bool IsService, ref bool IsDashboard, ref bool IsBlock)
    {
        // Each requested flag comes back as whether its rerun succeeded. Flags that were not
        // requested stay false, and IsCache and IsBlock stay true once their work is done.
        if (IsProgram) IsProgram = RunStep(User, RunOption, InitialStep.Program) == InitialStatus.Success;
        if (IsOption) IsOption = RunStep(User, RunOption, InitialStep.Option) == InitialStatus.Success;
        // IsDefault reruns the Business step.
        if (IsDefault) IsDefault = RunStep(User, RunOption, InitialStep.Business) == InitialStatus.Success;
        if (IsCache) { Cache.Clear(); }
        if (IsObject) IsObject = RunStep(User, RunOption, InitialStep.Object) == InitialStatus.Success;
        // WebServices is emptied and BaseWebService.Initial runs before the Object step runs
        // again; IsService reports that step's result.
        if (IsService) { WebServices.Clear(); BaseWebService.Initial(); IsService = RunStep(User, RunOption, InitialStep.Object) == InitialStatus.Success; }
        if (IsBlock) { UserBlock = null; }
    }

    #endregion

    #region Request

    /// <summary>
    /// Reads the request into the run's parameters: query, form, a JSON body, and the request's own
    /// keys (_Url, _RequestType). Values named by a SystemKey set the page. Status tells how far it
    /// came: Run when the request is ready to run.
    /// </summary>
    public static Parameters Request_Initial(AdvUser User, RunOption RunOption, ref Status Status)
    {
        Parameters Result = new Parameters();
        // Parser marks a request whose reading failed: an exception skips the change to Run at the
        // end.
        Status = Status.Parser;
        try
        {
            // Without a page context, as in a run that no web request started, nothing is read and
            // Status still becomes Run, with empty parameters.
            HttpContext Context = RunOption?.Page?.Context;
            if (Context != null)
            {
                HttpRequest Request = Context.Request;
                // Query values go in first, so a form or JSON value of the same name replaces
                // them.
                foreach (var Item in Request.Query)
                {
                    Result.AddReplace(Item.Key, Item.Value.ToString());
                }
                if (Request.HasFormContentType)
                {
                    IFormCollection Form = Request.ReadFormAsync().GetAwaiter().GetResult();
                    // Example: a query with UserSettingId=7 and a form field UserSettingId that is
                    // empty keeps 7. An empty field with no query value of that name is stored as
                    // empty.
                    foreach (var Item in Form)
                    {
                        // An empty field keeps the value that the address names (a grid row's link
                        // sends the page's fields with its own ?UserSettingId=...).
                        if (Item.Value.ToString() != "" || Result[Item.Key] == null)
                            Result.AddReplace(Item.Key, Item.Value.ToString());
                    }
                }
                else if (!string.IsNullOrEmpty(Request.ContentType) && Request.ContentType.Contains("json", StringComparison.OrdinalIgnoreCase))
                {
                    string Body;
                    using (StreamReader Reader = new StreamReader(Request.Body, Encoding.UTF8))
                    {
                        // The whole body is read synchronously as UTF-8. Only the top-level items
                        // of the JSON are copied, each through its ToString.
                        Body = Reader.ReadToEndAsync().GetAwaiter().GetResult();
                    }
                    if (!string.IsNullOrWhiteSpace(Body))
                    {
                        using (JsonList Json = JsonParser.Parser(Body, User.NumberFormat(RunOption), out _))
                        {
                            if (Json != null)
                            {
                                foreach (JsonItem Item in Json)
                                {
                                    Result.AddReplace(Item.Name, Item.ToString());
                                }
                            }
                        }
                    }
                }
                // Set after the client's values, so values the client sends under these names are
                // replaced. _Url is the run's path: an existing BasePath, else PathBase plus Path.
                Result.AddReplace("_Url", RunOption.Page.Path(RunOption));
                Result.AddReplace("_RequestType", Request.Method);
                // The session that UserHandler.SetSession keeps in the cookies, for GetSession.
                User.Token = RunOption.Page.Cookies?["token"]?.ToString();
                User.TokenInitial = RunOption.Page.Cookies?["initial"]?.ToString();
                foreach (JsonItem Item in Result)
                {
                    // Only names that start with "_" and that Code.TryEnum matches to a SystemKey
                    // are handed to SetSystemKey; other names with "_" stay plain parameters.
                    if (!string.IsNullOrEmpty(Item.Name) && Item.Name.StartsWith("_") && Code.TryEnum(typeof(SystemKey), Item.Name, out object Key))
                    {
                        RunOption.SetSystemKey(User, (SystemKey)Key, Item.ToString());
                    }
                }
                if (!Result.IsNullOrEmpty("_ActionType"))
                {
                    // A non-empty _ActionType sets the run's action type, on top of whatever the
                    // system keys set.
                    RunOption.ActionType = Result["_ActionType"].ToString();
                }
                // Path returns an existing BasePath when there is one, so a path set before the
                // request was read is kept; otherwise the request path is fixed here.
                RunOption.BasePath = RunOption.Page.Path(RunOption);
            }
            Status = Status.Run;
        }
        catch (Exception ex)
        {
            Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.System, Messages.ErrorInParser, ex.Message);
        }
        return Result;
    }

    /// <summary>
    /// Checks the session of the request for Path; the message is Successful when the page may
    /// run, else it tells why not.
    /// </summary>
    public static ActionMessage Page_Initial(AdvUser User, RunOption RunOption, string Path, Parameters BaseDetail, ref Status Status)
    {
        // SetSession marks a request that stopped at the session check; only a passing check moves
        // it on to Run.
        Status = Status.SetSession;
        if (UserHandler.GetSession(User, RunOption, Path, out ActionMessage Message))
        {
            Status = Status.Run;
            // On success, the session's own message is disposed and replaced by a plain
            // Successful.
            Message?.Dispose();
            return new ActionMessage(ResultType.Success, Messages.Successful);
        }
        // A failed check with no message from GetSession gets the generic not-access message.
        return Message ?? new ActionMessage(ResultType.NotAccess, Messages.ErrorNotAccess);
    }

    /// <summary>
    /// Checks the session of a web service request: empty when the service may run, else the
    /// reason it may not.
    /// </summary>
    public static ActionResult Service_Initial(AdvUser User, RunOption RunOption, Parameters BaseDetail, ref Status Status)
    {
        // The session is checked against the page's own path, and the message is disposed when
        // this method returns.
        using (ActionMessage Message = Page_Initial(User, RunOption, RunOption.Page.Path(RunOption), BaseDetail, ref Status))
        {
            if (Status == Status.Run)
            {
                return new ActionResult(ResultType.Success);
            }
            string Note = Message.Note != null ? Message.Note.ToString() : string.Empty;
            // When the session gave no note, the user's language supplies the not-access text.
            return new ActionResult(ResultType.NotAccess, string.IsNullOrEmpty(Note) ? User.Message(Messages.ErrorNotAccess) : Note);
        }
    }

    private static int CurrentProgram(AdvUser User, RunOption RunOption)
    {
        try
        {
            // An explicit ProgramId on the run wins over the user's program. Any exception, or no
            // program at all, falls back to Code.UserProgram.
            if (RunOption != null && RunOption.ProgramId != 0)
            {
                return RunOption.ProgramId;
            }
            if (User != null && User.Program(RunOption) != null)
            {
                return User.Program(RunOption).ProgramId;
            }
        }
        catch (Exception)
        {
        }
        return Code.UserProgram;
    }

    /// <summary>
    /// Finds the action of an address in a list: the full address, then the admin and user areas
    /// (as AdvHttp.Compile does).
    /// </summary>
    private static ActionItem FindAction(ActionList List, int ProgramId, string Action)
    {
        if (string.IsNullOrEmpty(Action))
        {
            return null;
        }
        // A plain name, without a leading "/", is looked up by program and name, with no address
        // handling.
        if (!Action.StartsWith("/"))
        {
            return List[ProgramId, Action];
        }
        string Path = Action;
        // The query part is dropped, so "/admin/Role/?Id=3" is matched as "/admin/Role/".
        int QueryIndex = Path.IndexOf('?');
        if (QueryIndex >= 0)
        {
            Path = Path.Substring(0, QueryIndex);
        }
        if (string.Equals(Path, AppVirtualHost, StringComparison.OrdinalIgnoreCase) || Path == "/")
        {
            // Root addresses go to the default page; this is null when Initial was given no
            // default page.
            return ActionDefault;
        }
        // First, the exact address registered for the program.
        ActionItem Item = List.CheckUrl(ProgramId, Path);
        // The admin fallback cuts the address after the first segment below the admin URL. Example
        // with DefaultAdminUrl "/admin/" (7 characters): for "/admin/Role/objects/" the search for
        // "/" starts at index 9 and finds it at 11, so "/admin/Role/" is looked up. The "+ 2"
        // requires a segment of at least two characters.
        if (Item == null && Path.StartsWith(DefaultAdminUrl, StringComparison.OrdinalIgnoreCase) && Path.Length > DefaultAdminUrl.Length + 2 && Path.IndexOf("/", DefaultAdminUrl.Length + 2) != -1)
        {
            Item = List.GetUrl(ProgramId, Path.Substring(0, Path.IndexOf("/", DefaultAdminUrl.Length + 2) + 1));
        }
        if (Item == null && Path.StartsWith(DefaultUserUrl, StringComparison.OrdinalIgnoreCase))
        {
            // Any address under the user URL goes to ActionUser, or to the action named "user"
            // when ActionUser is not set.
            Item = ActionUser ?? List[ProgramId, "user"];
        }
        // This fallback applies only to the Actions list, so services, apps and frames never
        // resolve to the platform page.
        if (Item == null && Path.StartsWith(DefaultPlatformUrl, StringComparison.OrdinalIgnoreCase) && List == Actions)
        {
            Item = ActionPlatform;
        }
        return Item;
    }

    /// <summary>
    /// Runs an action by name or address.
    /// </summary>
    public static ActionResult Run(AdvUser User, RunOption RunOption, string Action, Parameters BaseDetail)
    {
        // The program comes from the run or from the user, through CurrentProgram.
        ActionItem Item = FindAction(Actions, CurrentProgram(User, RunOption), Action);
        if (Item == null)
        {
            // An unknown action is logged as a warning and answered with the error page, which
            // also sets the page's status.
            Savelog(User, RunOption, LogType.Warning, ResultType.NotFindAction, Titles.Platform, Messages.ErrorNotFindAction, Action);
            return Page_Error(User, RunOption, ResultType.NotFindAction, BaseDetail);
        }
        // An address run within the request is the run's path while it runs, as Page_load's is, so
        // that its page reads its own sub-page (a tab loading "/admin/Role/objects/" is not its page again).
        string BasePath = RunOption.BasePath;
        // Only an address with a leading "/" replaces BasePath; a plain name keeps the caller's
        // path.
        if (Action.StartsWith('/'))
            RunOption.BasePath = Action.Trim();
        try
        {
            // The run's current DeepLevel is passed on, so Platform.Ready judges the nested run by
            // it.
            return RunAction(User, RunOption, Item, RunOption.DeepLevel, BaseDetail);
        }
        finally
        {
            // Restored in finally, so the caller's BasePath comes back even when the action
            // throws.
            RunOption.BasePath = BasePath;
        }
    }

    public static ActionResult Run(AdvUser User, RunOption RunOption, string Action, JsonList BaseDetail)
    {
        return Run(User, RunOption, Action, new Parameters(BaseDetail));
    }

    public static ActionResult Run(AdvUser User, RunOption RunOption, string Action, DetailList BaseDetail)
    {
        return Run(User, RunOption, Action, ToParameters(BaseDetail));
    }

    private static Parameters ToParameters(DetailList BaseDetail)
    {
        Parameters Result = new Parameters();
        if (BaseDetail != null)
        {
            foreach (DetailItem Item in BaseDetail)
            {
                // AddReplace keeps one entry per name, so with two details of one name the last
                // one wins.
                Result.AddReplace(Item.DetailName, Item.DetailValue);
            }
        }
        return Result;
    }

    private static DetailList ToDetailList(Parameters BaseDetail)
    {
        DetailList Result = new DetailList();
        if (BaseDetail != null)
        {
            foreach (JsonItem Item in BaseDetail)
            {
                // The reverse of ToParameters; ToPage uses it to give BaseRun handlers a
                // DetailList.
                Result.AddReplace(Item.Name, Item.Value);
            }
        }
        return Result;
    }

    /// <summary>
    /// Runs an action: the loop guard (Platform.Ready), then the action's handler under the run.
    /// </summary>
    public static ActionResult RunAction(AdvUser User, RunOption RunOption, ActionItem Item, int DeepLevel, Parameters BaseDetail)
    {
        if (Item == null || Item.ActRun == null)
        {
            return Page_Error(User, RunOption, ResultType.NotFindAction, BaseDetail);
        }
        // A null parameter list becomes an empty one, so the handler is always given a list.
        BaseDetail ??= new Parameters();
        // Platform.Ready checks the run against DeepLevel before anything on the run is changed.
        // When it refuses, its message is the answer.
        if (!Platform.Ready(User, RunOption, BaseDetail.GetList(), DeepLevel, out ActionMessage Message))
        {
            return new ActionResult(Message.ResultType, Message.Note.ToString());
        }
        // The action, its access rights and its themes are set on RunOption before the handler
        // runs, so the handler and everything it calls read them from there.
        RunOption.ActionItem = Item;
        RunOption.Access = ProgramAccessHandler.Load(User, RunOption, Item);
        RunOption.ThemesType = Item.ThemesType;
        // A handler that returns null counts as Success with no content.
        return Item.ActRun(User, RunOption, BaseDetail) ?? new ActionResult(ResultType.Success);
    }

    public static ActionResult RunApp(AdvUser User, RunOption RunOption, string Action, int DeepLevel, Parameters BaseDetail)
    {
        // An app name is searched in WebApps first and then in Actions, so an app address can also
        // open a normal action.
        ActionItem Item = FindAction(WebApps, CurrentProgram(User, RunOption), Action) ?? FindAction(Actions, CurrentProgram(User, RunOption), Action);
        if (Item == null)
        {
            Savelog(User, RunOption, LogType.Warning, ResultType.NotFindAction, Titles.Platform, Messages.ErrorNotFindAction, Action);
            return Page_Error(User, RunOption, ResultType.NotFindAction, BaseDetail);
        }
        return RunAction(User, RunOption, Item, DeepLevel, BaseDetail);
    }

    public static ActionResult RunApp(AdvUser User, RunOption RunOption, string Action, Parameters BaseDetail)
    {
        return RunApp(User, RunOption, Action, RunOption.DeepLevel, BaseDetail);
    }

    public static ActionResult RunApp(AdvUser User, RunOption RunOption, string Action, JsonList BaseDetail)
    {
        return RunApp(User, RunOption, Action, RunOption.DeepLevel, new Parameters(BaseDetail));
    }

    public static ActionResult RunApp(AdvUser User, RunOption RunOption, string Action, int DeepLevel, JsonList BaseDetail)
    {
        return RunApp(User, RunOption, Action, DeepLevel, new Parameters(BaseDetail));
    }

    public static ActionResult RunApp(AdvUser User, RunOption RunOption, string Action, DetailList BaseDetail)
    {
        return RunApp(User, RunOption, Action, RunOption.DeepLevel, ToParameters(BaseDetail));
    }

    public static ActionResult RunService(AdvUser User, RunOption RunOption, string Action, int DeepLevel, Parameters BaseDetail)
    {
        ActionItem Item = FindAction(WebServices, CurrentProgram(User, RunOption), Action);
        if (Item == null)
        {
            Savelog(User, RunOption, LogType.Warning, ResultType.NotFindAction, Titles.Platform, Messages.ErrorNotFindAction, Action);
            // A missing service gets a plain NotFindAction result, without the page status that
            // Page_Error sets.
            return new ActionResult(ResultType.NotFindAction, Message(Messages.ErrorNotFindAction));
        }
        // Set before the run, so the handler can still change the content type.
        RunOption.Page.ContentType = "application/json";
        return RunAction(User, RunOption, Item, DeepLevel, BaseDetail);
    }

    public static ActionResult RunService(AdvUser User, RunOption RunOption, string Action, int DeepLevel, JsonList BaseDetail)
    {
        return RunService(User, RunOption, Action, DeepLevel, new Parameters(BaseDetail));
    }

    public static ActionResult RunFrame(AdvUser User, RunOption RunOption, string Frame, Parameters BaseDetail)
    {
        // Frames are always looked up for program 0, whatever the current program is.
        ActionItem Item = FindAction(WebFrames, 0, Frame);
        if (Item == null)
        {
            Savelog(User, RunOption, LogType.Warning, ResultType.NotFindAction, Titles.Platform, Messages.ErrorNotFindAction, Frame);
            return new ActionResult(ResultType.NotFindAction, Message(Messages.ErrorNotFindAction));
        }
        return RunAction(User, RunOption, Item, RunOption.DeepLevel, BaseDetail);
    }

    /// <summary>
    /// Runs a stored object by name: its action when one is registered (other than the action that
    /// asks, which an object of its own name replaces), else through the object handler
    /// (OnShowObject) with ObjectName.
    /// </summary>
    public static ActionResult OpenObject(AdvUser User, RunOption RunOption, string ObjectName, bool IsSystem, Parameters BaseDetail)
    {
        if (string.IsNullOrEmpty(ObjectName))
        {
            return new ActionResult(ResultType.NotFindAction, Message(Messages.ErrorFindObject));
        }
        BaseDetail ??= new Parameters();
        // IsSystem looks the name up for program 0; otherwise the current program is used.
        ActionItem Item = FindAction(Actions, IsSystem ? 0 : CurrentProgram(User, RunOption), ObjectName);
        // The check against RunOption.ActionItem keeps an object from running the action that
        // opened it again; that case goes to OnShowObject instead.
        if (Item != null && Item != RunOption.ActionItem)
        {
            return RunAction(User, RunOption, Item, RunOption.DeepLevel, BaseDetail);
        }
        if (OnShowObject != null)
        {
            // ObjectName is set to the name asked for and ObjectId to -1, replacing any values the
            // caller sent.
            BaseDetail.AddReplace("ObjectName", ObjectName);
            BaseDetail.AddReplace("ObjectId", "-1");
            return OnShowObject(User, RunOption, BaseDetail);
        }
        return new ActionResult(ResultType.NotFindAction, Message(Messages.ErrorFindObject));
    }

    public static ActionResult OpenObject(AdvUser User, RunOption RunOption, string ObjectName, bool IsSystem, JsonList BaseDetail)
    {
        return OpenObject(User, RunOption, ObjectName, IsSystem, new Parameters(BaseDetail));
    }

    public static ActionResult OpenObject(AdvUser User, RunOption RunOption, Enum Object, bool IsSystem, Parameters BaseDetail)
    {
        return OpenObject(User, RunOption, Object.ToString(), IsSystem, BaseDetail);
    }

    public static ActionResult OpenObject(AdvUser User, RunOption RunOption, Enum Object, bool IsSystem, JsonList BaseDetail)
    {
        return OpenObject(User, RunOption, Object.ToString(), IsSystem, new Parameters(BaseDetail));
    }

    public static ActionResult OpenObject(AdvUser User, RunOption RunOption, string ObjectName, bool IsSystem, DetailList BaseDetail)
    {
        return OpenObject(User, RunOption, ObjectName, IsSystem, ToParameters(BaseDetail));
    }

    public static ActionResult OpenObject(AdvUser User, RunOption RunOption, Enum Object, bool IsSystem, DetailList BaseDetail)
    {
        return OpenObject(User, RunOption, Object.ToString(), IsSystem, ToParameters(BaseDetail));
    }

    public static ActionResult RunObject(AdvUser User, RunOption RunOption, string ObjectName, Parameters BaseDetail)
    {
        // Always opened as a system object, so the lookup uses program 0.
        return OpenObject(User, RunOption, ObjectName, true, BaseDetail);
    }

    public static ActionResult RunObject(AdvUser User, RunOption RunOption, Enum ObjectName, Parameters BaseDetail)
    {
        return OpenObject(User, RunOption, ObjectName.ToString(), true, BaseDetail);
    }

    /// <summary>
    /// Runs an action named in a setting; an empty name gives an empty result.
    /// </summary>
    public static ActionResult Execute(AdvUser User, RunOption RunOption, string Action, Parameters BaseDetail)
    {
        if (string.IsNullOrWhiteSpace(Action))
        {
            // A blank name answers Success with no content, so an unset OnBrowseAction or
            // OnCompleteAction does nothing.
            return new ActionResult(ResultType.Success);
        }
        // The name is trimmed, so an action name or address with stray spaces from a setting still
        // matches.
        return Run(User, RunOption, Action.Trim(), BaseDetail);
    }

    public static ActionResult Execute(AdvUser User, RunOption RunOption, string Action, JsonList BaseDetail)
    {
        return Execute(User, RunOption, Action, new Parameters(BaseDetail));
    }

    public static ActionResult Execute(AdvUser User, RunOption RunOption, string Action, DetailList BaseDetail)
    {
        return Execute(User, RunOption, Action, ToParameters(BaseDetail));
    }

    /// <summary>
    /// Runs an action and reads its answer as JSON.
    /// </summary>
    public static JsonList ExecuteJson(AdvUser User, RunOption RunOption, string Action, Parameters BaseDetail)
    {
        using (ActionResult Result = Execute(User, RunOption, Action, BaseDetail))
        {
            // The answer's text is parsed with the user's number format, and the result is
            // disposed after parsing.
            return JsonParser.Parser(Result.ToString(), User.NumberFormat(RunOption), out _);
        }
    }

    public static JsonList ExecuteJson(AdvUser User, RunOption RunOption, string Action, JsonList BaseDetail)
    {
        return ExecuteJson(User, RunOption, Action, new Parameters(BaseDetail));
    }

    public static JsonList ExecuteJson(AdvUser User, RunOption RunOption, string Action, DetailList BaseDetail)
    {
        return ExecuteJson(User, RunOption, Action, ToParameters(BaseDetail));
    }

    /// <summary>
    /// The run of the action OnBrowseAction names, before every page.
    /// </summary>
    public static ActionResult BaseOnBrowse(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return Execute(User, RunOption, OnBrowseAction, BaseDetail);
    }

    /// <summary>
    /// The run of the action OnCompleteAction names, after every page.
    /// </summary>
    public static ActionResult BaseOnComplete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return Execute(User, RunOption, OnCompleteAction, BaseDetail);
    }

    /// <summary>
    /// The error page of a status.
    /// </summary>
    public static ActionResult Page_Error(AdvUser User, RunOption RunOption, ResultType ResultType, Parameters BaseDetail)
    {
        if (RunOption != null && RunOption.Page != null)
        {
            // The status is recorded on the page when there is one; the answer's text is the
            // not-found message.
            RunOption.Page.PageStatus = ResultType;
        }
        return new ActionResult(ResultType, Message(Messages.ErrorNotFindAction));
    }

    public static ActionResult Page_Error(AdvUser User, RunOption RunOption, ResultType ResultType, JsonList BaseDetail)
    {
        return Page_Error(User, RunOption, ResultType, new Parameters(BaseDetail));
    }

    /// <summary>
    /// Runs an action for a page address.
    /// </summary>
    public static ActionResult Page_load(AdvUser User, RunOption RunOption, ActionItem Item, string Path, string Action, Parameters BaseDetail)
    {
        // BasePath is set to the page's address before the run and not reset afterwards, so Path
        // returns this address while the page builds its links.
        RunOption.BasePath = Path;
        return RunAction(User, RunOption, Item, RunOption.DeepLevel, BaseDetail);
    }

    /// <summary>
    /// Moves the request to another address: a known action is run at once, an address outside the
    /// application is sent to the browser.
    /// </summary>
    public static bool Redirect(AdvUser User, RunOption RunOption, string Address, bool IsPermanent, bool IsRewrite)
    {
        if (string.IsNullOrEmpty(Address) || RunOption?.Page?.Context == null)
        {
            // With no address or no request, the result is false and nothing is sent.
            return false;
        }
        // Only a local address (leading "/") is rewritten in place. Any other address, or
        // IsRewrite false, goes to the browser as a 301 when IsPermanent is set, else as a 302.
        if (IsRewrite && Address.StartsWith("/"))
        {
            RewriteContext(User, RunOption, RunOption.Page.Context, Address);
            return true;
        }
        RunOption.Page.Context.Response.Redirect(Address, IsPermanent);
        return true;
    }

    /// <summary>
    /// Serves the request as if it had asked for Address.
    /// </summary>
    public static void RewriteContext(AdvUser User, RunOption RunOption, HttpContext Context, string Address)
    {
        if (Context == null || string.IsNullOrEmpty(Address))
        {
            return;
        }
        // Example: "~/admin/Role/?Id=3" becomes the path "/admin/Role/" with the query "?Id=3";
        // QueryString needs the leading "?", which Substring keeps. Without a "?", the request's
        // old query string stays.
        Address = Address.Replace("~", string.Empty);
        int QueryIndex = Address.IndexOf('?');
        if (QueryIndex >= 0)
        {
            Context.Request.QueryString = new QueryString(Address.Substring(QueryIndex));
            Address = Address.Substring(0, QueryIndex);
        }
        Context.Request.Path = new PathString(Address);
    }

    /// <summary>
    /// Writes bytes as the page's answer (images, files).
    /// </summary>
    public static void WriteBody(AdvUser User, RunOption RunOption, byte[] Bytes)
    {
        if (RunOption?.Page == null || Bytes == null)
        {
            return;
        }
        // The previous answer stream is disposed first; AdvPage.Dispose later disposes the new
        // one.
        RunOption.Page.Stream?.Dispose();
        RunOption.Page.Stream = new MemoryStream(Bytes);
    }

    /// <summary>
    /// Lets the browser keep the answer: cache headers for Minutes, and its date.
    /// </summary>
    public static void CachePage(HttpContext Context, CacheType CacheType, ActionResult Content, DateTime LastWriteTime, int Minutes)
    {
        if (Context == null)
        {
            return;
        }
        // max-age is in seconds, so 10 minutes gives 600.
        Context.Response.Headers["Cache-Control"] = "public, max-age=" + (Minutes * 60).ToString();
        // The "R" format writes the RFC 1123 date that HTTP headers use; Last-Modified is
        // converted to UTC first.
        Context.Response.Headers["Last-Modified"] = LastWriteTime.ToUniversalTime().ToString("R");
        Context.Response.Headers["Expires"] = DateTime.UtcNow.AddMinutes(Minutes).ToString("R");
    }

    public static string CurrentHost(AdvUser User, RunOption RunOption)
    {
        HttpContext Context = RunOption?.Page?.Context;
        if (Context != null)
        {
            // Host.Value keeps a non-default port. AppVirtualHost is added only when it is not
            // "/", which avoids a double slash.
            return Context.Request.Scheme + "://" + Context.Request.Host.Value + (AppVirtualHost == "/" ? string.Empty : AppVirtualHost);
        }
        // Without a request, the scheme is http and the host is AppHost.
        return "http://" + AppHost + (AppVirtualHost == "/" ? string.Empty : AppVirtualHost);
    }

    public static bool IsDevelop(RunOption RunOption)
    {
        // True in Develop mode for every run, or for a single run that is in debug mode.
        return ApplicationMode == ApplicationMode.Develop || (RunOption != null && RunOption.IsDebugMode());
    }

    /// <summary>
    /// True when the request asks for the enter action (the submit of a form).
    /// </summary>
    public static bool BaseEnterAction(JsonList BaseDetail)
    {
        return BaseDetail != null && (!BaseDetail.IsNullOrEmpty("_Enter") || !BaseDetail.IsNullOrEmpty("EnterAction"));
    }

    public static bool BaseEnterAction(Parameters BaseDetail)
    {
        return BaseEnterAction(BaseDetail != null ? BaseDetail.GetList() : null);
    }

    public static bool BaseEnterAction(DetailList BaseDetail)
    {
        return BaseEnterAction(ToParameters(BaseDetail));
    }

    /// <summary>
    /// Keeps a security code handed to a page address, for the check of the form that comes back.
    /// </summary>
    public static void AddSecurityCode(string SecurityCode, string Path)
    {
        if (!string.IsNullOrEmpty(SecurityCode))
        {
            lock (SecurityCodes)
            {
                // Issuing the same code again replaces its path, and a null path is stored as
                // empty.
                SecurityCodes[SecurityCode] = Path ?? string.Empty;
            }
        }
    }

    /// <summary>
    /// The security check of the software: the check registered in OnCheckSecure (the hardware
    /// key, set by SmartLock.Initial where the portal checks its lock), or none.
    /// </summary>
    public static SecurityResult CheckSecurity(AdvUser User, RunOption RunOption)
    {
        if (OnCheckSecure != null)
        {
            return OnCheckSecure(User, RunOption);
        }
        // With no check registered, the result is SecurityError.None.
        return new SecurityResult(SecurityError.None);
    }

    /// <summary>
    /// True when the application is running and its database answers.
    /// </summary>
    public static bool Ready(AdvUser User, RunOption RunOption)
    {
        // A Warning state still counts as ready; only the Error state, or a database that does not
        // answer, does not.
        return ApplicationState != ApplicationState.Error && ReadyQuery(User, RunOption);
    }

    #endregion

    #region Registry

    public static ActionItem Add(string ActName, string ActAction, BaseOnPage ActRun, ActionType[] ActType, SecurityType SecurityType, ThemesType ThemesType, string ActUrl, string ActIcon = "")
    {
        // Registers in Actions. The BaseRun and BaseOnRun overloads wrap their handler with ToPage
        // and end up here.
        return Actions.Add(ActName, ActAction, ActRun, ActType, SecurityType, ThemesType, ActUrl, ActIcon);
    }

    // A method taking Parameters or JsonList also converts to BaseRun through DetailList's
    // implicit conversions; this keeps such a method on its own overload.
    [System.Runtime.CompilerServices.OverloadResolutionPriority(-1)]
    public static ActionItem Add(string ActName, string ActAction, BaseRun ActRun, ActionType[] ActType, SecurityType SecurityType, ThemesType ThemesType, string ActUrl, string ActIcon = "")
    {
        return Add(ActName, ActAction, ToPage(ActRun), ActType, SecurityType, ThemesType, ActUrl, ActIcon);
    }

    public static ActionItem Add(string ActName, string ActAction, BaseOnRun ActRun, ActionType[] ActType, SecurityType SecurityType, ThemesType ThemesType, string ActUrl, string ActIcon = "")
    {
        return Add(ActName, ActAction, ToPage(ActRun), ActType, SecurityType, ThemesType, ActUrl, ActIcon);
    }

    // The plugins register a page without a separate action: the name serves as both.
    public static ActionItem Add(string ActName, BaseOnPage ActRun, ActionType[] ActType, SecurityType SecurityType, ThemesType ThemesType = ThemesType.NoneThemes, string ActUrl = "", string ActIcon = "")
    {
        return Add(ActName, ActName, ActRun, ActType, SecurityType, ThemesType, ActUrl, ActIcon);
    }

    [System.Runtime.CompilerServices.OverloadResolutionPriority(-1)]
    public static ActionItem Add(string ActName, BaseRun ActRun, ActionType[] ActType, SecurityType SecurityType, ThemesType ThemesType, string ActUrl, string ActIcon = "")
    {
        return Add(ActName, ActName, ActRun, ActType, SecurityType, ThemesType, ActUrl, ActIcon);
    }

    public static ActionItem AddFile(string ActName, string ActAction, BaseOnPage ActRun, ActionType[] ActType, SecurityType SecurityType, ThemesType ThemesType, string ActUrl, string ActIcon = "")
    {
        ActionItem Item = Add(ActName, ActAction, ActRun, ActType, SecurityType, ThemesType, ActUrl, ActIcon);
        if (Item != null)
        {
            // Files are registered with ActionCache set to None.
            Item.ActionCache = ActionCache.None;
        }
        return Item;
    }

    [System.Runtime.CompilerServices.OverloadResolutionPriority(-1)]
    public static ActionItem AddFile(string ActName, string ActAction, BaseRun ActRun, ActionType[] ActType, SecurityType SecurityType, ThemesType ThemesType, string ActUrl, string ActIcon = "")
    {
        return AddFile(ActName, ActAction, ToPage(ActRun), ActType, SecurityType, ThemesType, ActUrl, ActIcon);
    }

    public static ActionItem AddFile(string ActName, string ActAction, BaseOnRun ActRun, ActionType[] ActType, SecurityType SecurityType, ThemesType ThemesType, string ActUrl, string ActIcon = "")
    {
        return AddFile(ActName, ActAction, ToPage(ActRun), ActType, SecurityType, ThemesType, ActUrl, ActIcon);
    }

    /// <summary>
    /// A web service under DefaultServiceUrl (answers JSON).
    /// </summary>
    public static ActionItem AddService(string ActName, string ActAction, BaseOnPage ActRun, ActionType[] ActType, string ActUrl = "")
    {
        // Services are always registered with High security and no themes; RunService sets their
        // JSON content type.
        return WebServices.Add(ActName, ActAction, ActRun, ActType, SecurityType.High, ThemesType.NoneThemes, ActUrl, string.Empty);
    }

    [System.Runtime.CompilerServices.OverloadResolutionPriority(-1)]
    public static ActionItem AddService(string ActName, string ActAction, BaseRun ActRun, ActionType[] ActType, string ActUrl = "")
    {
        return AddService(ActName, ActAction, ToPage(ActRun), ActType, ActUrl);
    }

    public static ActionItem AddService(string ActName, string ActAction, BaseOnRun ActRun, ActionType[] ActType, string ActUrl = "")
    {
        return AddService(ActName, ActAction, ToPage(ActRun), ActType, ActUrl);
    }

    /// <summary>
    /// A page of the web app under DefaultWebAppUrl.
    /// </summary>
    public static ActionItem AddApp(string ActName, string ActAction, BaseOnPage ActRun, ActionType[] ActType, string ActUrl = "")
    {
        // Apps, like services, get High security and no themes.
        return WebApps.Add(ActName, ActAction, ActRun, ActType, SecurityType.High, ThemesType.NoneThemes, ActUrl, string.Empty);
    }

    [System.Runtime.CompilerServices.OverloadResolutionPriority(-1)]
    public static ActionItem AddApp(string ActName, string ActAction, BaseRun ActRun, ActionType[] ActType, string ActUrl = "")
    {
        return AddApp(ActName, ActAction, ToPage(ActRun), ActType, ActUrl);
    }

    public static ActionItem AddApp(string ActName, string ActAction, BaseOnRun ActRun, ActionType[] ActType, string ActUrl = "")
    {
        return AddApp(ActName, ActAction, ToPage(ActRun), ActType, ActUrl);
    }

    private static BaseOnPage ToPage(BaseRun Run)
    {
        if (Run == null) return null;
        // A new DetailList is built from the parameters on every call, and the BaseRun handler
        // works on that list.
        return (User, RunOption, BaseDetail) => Run(User, RunOption, ToDetailList(BaseDetail));
    }

    private static BaseOnPage ToPage(BaseOnRun Run)
    {
        if (Run == null) return null;
        // BaseOnRun handlers get the list that GetList returns, or null when there are no
        // parameters.
        return (User, RunOption, BaseDetail) => Run(User, RunOption, BaseDetail != null ? BaseDetail.GetList() : null);
    }

    /// <summary>
    /// True when an action or an object type of that name is registered.
    /// </summary>
    public static bool IsObject(string Name)
    {
        if (string.IsNullOrEmpty(Name))
        {
            return false;
        }
        // True for a registered action name or an object type in Objects; the service, app and
        // frame lists are not searched.
        return Actions.ContainsKey(Name) || Objects[Name] != null;
    }

    /// <summary>
    /// True when the object can be opened for the user's program: a designed object of that name
    /// (an action loaded from an object row, or the row itself), not a built-in page.
    /// </summary>
    public static bool CheckObject(AdvUser User, RunOption RunOption, string ObjectName)
    {
        if (string.IsNullOrEmpty(ObjectName))
        {
            return false;
        }
        ActionItem Item = FindAction(Actions, CurrentProgram(User, RunOption), ObjectName);
        // A registered action counts only when it is typed Object and is not the action now
        // running.
        if (Item != null && Item != RunOption.ActionItem && Item.ActType != null && Array.IndexOf(Item.ActType, ActionType.Object) >= 0)
        {
            return true;
        }
        try
        {
            // The SqlOption scope aims the lookup at the platform source and ends with the using
            // block. An id above 0 means a stored object exists, and any error counts as no
            // object.
            using (new SqlOption(SqlSource.Platform))
            {
                return ObjectHandler.GetId(User, RunOption, CurrentProgram(User, RunOption), ObjectName, out ActionMessage Message) > 0;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static bool CheckObject(AdvUser User, RunOption RunOption, Enum Object)
    {
        return CheckObject(User, RunOption, Object.ToString());
    }

    #endregion

    #region Settings

    /// <summary>
    /// A setting's value: the database's settings first, then appSettings.json; empty when neither
    /// has it.
    /// </summary>
    public static string GetSetting(string Name)
    {
        if (string.IsNullOrEmpty(Name))
        {
            return string.Empty;
        }
        // IsNullOrEmpty lets an empty database value fall through: an empty database value and a
        // file value "dark" give "dark".
        if (Settings != null && !Settings.IsNullOrEmpty(Name))
        {
            return Settings[Name].SettingValue ?? string.Empty;
        }
        if (AppSettings != null && !AppSettings.IsNullOrEmpty(Name))
        {
            return AppSettings[Name].SettingValue ?? string.Empty;
        }
        return string.Empty;
    }

    public static string GetSetting(Enum Name)
    {
        return GetSetting(Name.ToString());
    }

    public static bool CheckEvent(ApplicationEvent Event)
    {
        // An event counts as set when a setting named after it has a value.
        return !string.IsNullOrEmpty(GetSetting(Event.ToString()));
    }

    public static string GetEvent(ApplicationEvent Event)
    {
        return GetSetting(Event.ToString());
    }

    /// <summary>
    /// The connection string a name stands for: a setting of that name, else the value itself
    /// (decrypted), else the application's.
    /// </summary>
    public static string GetConnectionString(AdvUser User, RunOption RunOption, string Connection)
    {
        if (string.IsNullOrEmpty(Connection))
        {
            return ConnectionString;
        }
        // Example: for "Archive" with a setting Archive, that setting's text is returned as it is,
        // without decrypting. Otherwise the given text itself is decrypted.
        string Value = GetSetting(Connection);
        if (!string.IsNullOrEmpty(Value))
        {
            return Value;
        }
        return GetDecryptConnection(Connection);
    }

    public static string GetEncryptConnection(string Connection)
    {
        if (string.IsNullOrEmpty(Connection) || SecurityConnection == HashingOption.Base)
        {
            return Connection;
        }
        // With HashingOption.Base the text is stored as it is; otherwise Hashing encrypts it.
        return Hashing.Encrypt(Connection);
    }

    /// <summary>
    /// A stored connection string in plain text; one that is plain already stays as it is.
    /// </summary>
    public static string GetDecryptConnection(string Connection)
    {
        // Text that contains "=" is taken as a plain connection string, since those are key=value
        // pairs. A value that fails to decrypt is returned as given.
        if (string.IsNullOrEmpty(Connection) || Connection.Contains('=') || SecurityConnection == HashingOption.Base)
        {
            return Connection;
        }
        try
        {
            return Hashing.Decrypt(Connection);
        }
        catch (Exception)
        {
            return Connection;
        }
    }

    public static CalendarType GetCalendarType(string Value)
    {
        return Code.ToEnum<CalendarType>(Value, CalendarType);
    }

    public static Zone GetZone(string Value)
    {
        if (string.IsNullOrEmpty(Value)) return Zone;
        // A numeric text is tried as an id first. A number that is no known id is then compared
        // with the names, and no match gives the application's Zone.
        if (int.TryParse(Value, out int Id) && Zones.CheckById(Id)) return Zones.GetById(Id);
        foreach (Zone Item in Zones)
        {
            if (string.Equals(Item.Name, Value, StringComparison.OrdinalIgnoreCase) || string.Equals(Item.IsoName, Value, StringComparison.OrdinalIgnoreCase) || string.Equals(Item.DisplayName, Value, StringComparison.OrdinalIgnoreCase))
            {
                return Item;
            }
        }
        return Zone;
    }

    public static Country GetCountry(string Value)
    {
        if (string.IsNullOrEmpty(Value)) return Country;
        // The same order as GetZone, without the Name match.
        if (int.TryParse(Value, out int Id) && Countries.CheckById(Id)) return Countries.GetById(Id);
        foreach (Country Item in Countries)
        {
            if (string.Equals(Item.IsoName, Value, StringComparison.OrdinalIgnoreCase) || string.Equals(Item.DisplayName, Value, StringComparison.OrdinalIgnoreCase))
            {
                return Item;
            }
        }
        return Country;
    }

    public static Currency GetCurrency(string Value)
    {
        if (string.IsNullOrEmpty(Value)) return Currency;
        if (int.TryParse(Value, out int Id) && Currencies.CheckById(Id)) return Currencies.GetById(Id);
        foreach (Currency Item in Currencies)
        {
            if (string.Equals(Item.IsoName, Value, StringComparison.OrdinalIgnoreCase) || string.Equals(Item.DisplayName, Value, StringComparison.OrdinalIgnoreCase))
            {
                return Item;
            }
        }
        return Currency;
    }

    #endregion

    #region Texts and logs

    /// <summary>
    /// A message in the application's language; Params fill {0}, {1} ...
    /// </summary>
    public static string Message(Messages Message, params object[] Params)
    {
        // The message's enum name is the key looked up in the language's words.
        string Text = Language.GetString(Message.ToString());
        if (Params != null && Params.Length > 0)
        {
            try
            {
                // A text whose placeholders do not fit the parameters is returned unformatted
                // instead of throwing.
                return string.Format(Text, Params);
            }
            catch (FormatException)
            {
            }
        }
        return Text;
    }

    public static string Title(Titles Title)
    {
        return Language.GetString(Title.ToString());
    }

    /// <summary>
    /// A numbered message ("file:number") of the compiler with its parameters.
    /// </summary>
    public static string SmartMessage(AdvUser User, RunOption RunOption, JsonList BaseDetail, string Code, params object[] Params)
    {
        string Text = Language.GetString(Code);
        if (Params != null && Params.Length > 0)
        {
            // Parameters are appended, not placed into the text: parameters "a" and 5 give the
            // text followed by ":a,5", and a null parameter adds an empty item.
            Text += ":" + string.Join(",", Params.Select(P => P?.ToString()));
        }
        return Text;
    }

    private static string TextOf(object Text)
    {
        switch (Text)
        {
            case null: return string.Empty;
            // Titles and Messages are translated into the application's language; any other object
            // uses its ToString.
            case Titles T: return Title(T);
            case Messages M: return Message(M);
            default: return Text.ToString();
        }
    }

    /// <summary>
    /// Writes a log: to the application's log in memory, and to the program log of the database
    /// when there is one. Returns the log's id, or -1 when it stays in memory.
    /// </summary>
    public static long Savelog(AdvUser User, RunOption RunOption, LogType LogType, ResultType ResultType, object Title, object Message, object Note = null)
    {
        string LogTitle = TextOf(Title);
        string LogText = TextOf(Message);
        string LogNote = TextOf(Note);
        // The memory entry joins the message and the note with ":"; an empty note adds nothing.
        ApplicationLog.Append(LogType, LogTitle, LogText + (string.IsNullOrEmpty(LogNote) ? string.Empty : ":" + LogNote));
        // Without a user, a run, a connection string or a query, the log stays in memory. That
        // includes Install mode without a connection string.
        if (User == null || RunOption == null || string.IsNullOrEmpty(ConnectionString) || Query == null)
        {
            return -1;
        }
        try
        {
            AdvLogItem Item = new AdvLogItem(LogType, LogTitle, LogText, LogNote);
            Item.ActionType = ResultType.ToString();
            Item.LogId = ProgramLogHandler.SaveProgramLog(User, RunOption, Item);
            // The last log saved to the database is kept on the run.
            RunOption.LogItem = Item;
            return Item.LogId;
        }
        catch (Exception ex)
        {
            // A failed database write is logged only in memory, so Savelog never calls itself.
            ApplicationLog.Append(LogType.Error, "Savelog", ex.Message);
            return -1;
        }
    }

    /// <summary>
    /// Logs like Savelog and gives the message back as the page's answer.
    /// </summary>
    public static ActionResult ShowProlog(AdvUser User, RunOption RunOption, LogType type, ResultType result, object hash, object fileName = null, object suggestion = null)
    {
        Savelog(User, RunOption, type, result, hash, fileName, suggestion);
        // The answer shows the message's text, or the title's when the message is empty.
        string Text = TextOf(fileName);
        if (string.IsNullOrEmpty(Text))
        {
            Text = TextOf(hash);
        }
        return new ActionResult(result, Text);
    }

    public static void SaveInitialLogs(AdvUser User, RunOption RunOption, LogType LogType, ResultType ResultType, string Title, string Note)
    {
        InitialLog.Append(LogType, Title, Note);
        // The note becomes InitialLog's text, and Savelog's note with an empty message.
        Savelog(User, RunOption, LogType, ResultType, Title, string.Empty, Note);
    }

    public static void SaveTaskLogs(LogType LogType, ResultType ResultType, string Note)
    {
        // The result type's name becomes the title of the entry.
        TaskLog.Append(LogType, ResultType.ToString(), Note);
    }

    /// <summary>
    /// Logs a change of data made by a user.
    /// </summary>
    public static long SaveDbLog(AdvUser User, RunOption RunOption, UserLogType LogType, string TableName, string Value, long RecordId)
    {
        // global:: is needed because the parameter LogType hides the LogType enum. The record id
        // leads the note, as in "42:" followed by the value.
        return Savelog(User, RunOption, global::LogType.Information, ResultType.Success, LogType.ToString(), TableName, RecordId.ToString() + ":" + Value);
    }

    /// <summary>
    /// Opens a debug entry of the user's console.
    /// </summary>
    public static AdvConsoleItem CreateConsole(AdvUser User, RunOption RunOption, DebugType DebugType, string ObjectName, Json Input, string Text)
    {
        AdvConsoleItem Item = new AdvConsoleItem();
        Item.DebugType = DebugType;
        Item.ObjectName = ObjectName;
        Item.Input = Input;
        Item.ConsoleText = Text;
        // Only an entry with a user is added to Consoles; without a user it is returned but not
        // kept.
        if (User != null)
        {
            Item.UserId = User.UserId;
            Item.WebLogId = User.WebLogId.ToString();
            Consoles.Add(User, Item);
        }
        if (RunOption != null)
        {
            Item.ProgramId = RunOption.ProgramId;
            Item.ObjectAction = RunOption.ActionName;
        }
        return Item;
    }

    /// <summary>
    /// Closes a debug entry with its result.
    /// </summary>
    public static void SaveConsole(AdvUser User, RunOption RunOption, AdvConsoleItem Item, ResultType ResultType, Json Variable, string Message)
    {
        if (Item == null)
        {
            return;
        }
        // EndDate is taken in local time.
        Item.EndDate = DateTime.Now;
        Item.ResultType = ResultType;
        Item.Variable = Variable;
        Item.Message = Message;
    }

    #endregion

    #region Files and images

    /// <summary>
    /// The address of an image: as given when it is a full or known address, under the user's
    /// files otherwise; NoImageAddress when empty.
    /// </summary>
    public static string CheckImageUrl(AdvUser User, RunOption RunOption, string Url, string Default = "", string Prefix = "")
    {
        if (string.IsNullOrWhiteSpace(Url))
        {
            return string.IsNullOrEmpty(Default) ? NoImageAddress : Default;
        }
        Url = Url.Trim();
        // Absolute, data and rooted addresses are used as they are.
        if (Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) || Url.StartsWith("data:", StringComparison.OrdinalIgnoreCase) || Url.StartsWith("/"))
        {
            return Url;
        }
        // Example: "logo.png" is joined with DefaultFilesUrl ("/files/" by default) unless a
        // Prefix is given.
        return UltraUrl.Combine(string.IsNullOrEmpty(Prefix) ? DefaultFilesUrl : Prefix, Url);
    }

    public static string CheckFileUrl(AdvUser User, RunOption RunOption, string Url)
    {
        if (string.IsNullOrWhiteSpace(Url))
        {
            return string.Empty;
        }
        // Every "~" is removed, so "~/files/a.pdf" becomes "/files/a.pdf".
        Url = Url.Trim().Replace("~", string.Empty);
        if (Url.StartsWith("/"))
        {
            return Url;
        }
        return UltraUrl.Combine(DefaultFilesUrl, Url);
    }

    /// <summary>
    /// The icon of an object: its own when it exists, else the icon of the object's name under the
    /// base theme, else Default.
    /// </summary>
    public static string DefaultIcon(AdvUser User, RunOption RunOption, string Icon, string Name = "", string Default = "")
    {
        if (!string.IsNullOrEmpty(Icon))
        {
            return CheckImageUrl(User, RunOption, Icon);
        }
        if (!string.IsNullOrEmpty(Name))
        {
            // Example: the name "Users" is looked up as DefaultThemesBaseUrl +
            // "/images/icons/users.png".
            string NameIcon = DefaultThemesBaseUrl + "/images/icons/" + Name.ToLower() + ".png";
            if (Files != null && Files.Exists(User, RunOption, NameIcon))
            {
                return NameIcon;
            }
        }
        return string.IsNullOrEmpty(Default) ? NoImageAddress : Default;
    }

    public static bool IsBaseImage(AdvUser User, RunOption RunOption, string Path)
    {
        // Theme images and the no-image address count as base images.
        return !string.IsNullOrEmpty(Path) && (Path.StartsWith(DefaultThemesUrl, StringComparison.OrdinalIgnoreCase) || string.Equals(Path, NoImageAddress, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// A directory under the user's files ("/files/&lt;dir&gt;/"), without parent steps.
    /// </summary>
    public static string ValidateDirectory(AdvUser User, string Directory)
    {
        // Example: "..\x\y\" becomes "../x/y/", then "/x/y/" once ".." is removed, then "x/y"
        // after trimming, and the result is "x/y/".
        string Result = (Directory ?? string.Empty).Replace("\\", "/").Replace("..", string.Empty).Trim('/');
        return string.IsNullOrEmpty(Result) ? string.Empty : Result + "/";
    }

    /// <summary>
    /// A file name that is not in use yet under Directory: Prefix, a random part and Extension.
    /// </summary>
    public static string GetRandomFileName(AdvUser User, RunOption RunOption, string Directory, string Prefix, string Extension, int Count = 0)
    {
        if (!string.IsNullOrEmpty(Extension) && !Extension.StartsWith("."))
        {
            // "jpg" becomes ".jpg".
            Extension = "." + Extension;
        }
        string FileName;
        do
        {
            // The random part is 12 hex characters of a new GUID.
            FileName = UltraUrl.Combine(Directory, Prefix + Guid.NewGuid().ToString("N").Substring(0, 12) + Extension);
        }
        while (Files != null && Files.Exists(User, RunOption, FileName) && Count++ < 100);
        // The loop stops once Count reaches 100, even when the name exists. Starting from 0, that
        // is at most 101 names tried, and the last one is returned.
        return FileName;
    }

    /// <summary>
    /// Opens a platform page file and runs it as the object's page.
    /// </summary>
    public static ActionResult OpenFile(AdvUser User, RunOption RunOption, PlatformObject Object, string FileName, Parameters BaseDetail, ActionCache ActionCache = ActionCache.None)
    {
        // A designed object with the PlatformObject's name is opened in place of the built-in
        // file.
        if (CheckObject(User, RunOption, Object))
        {
            return OpenObject(User, RunOption, Object, true, BaseDetail);
        }
        return Files.OpenFile(User, RunOption, FileName, ActionCache, out ActionMessage Message);
    }

    public static ActionResult OpenFile(AdvUser User, RunOption RunOption, PlatformObject Object, string FileName, JsonList BaseDetail, ActionCache ActionCache = ActionCache.None)
    {
        return OpenFile(User, RunOption, Object, FileName, new Parameters(BaseDetail), ActionCache);
    }

    public static ActionResult OpenFile(AdvUser User, RunOption RunOption, PlatformObject Object, string FileName, DetailList BaseDetail, ActionCache ActionCache = ActionCache.None)
    {
        return OpenFile(User, RunOption, Object, FileName, ToParameters(BaseDetail), ActionCache);
    }

    /// <summary>
    /// Checks that every named parameter has a value; Message names the missing ones.
    /// </summary>
    public static bool CheckParam(JsonList BaseDetail, string[] Names, out ActionMessage Message)
    {
        List<string> Missing = new List<string>();
        if (Names != null)
        {
            foreach (string Name in Names)
            {
                // A null list counts every name as missing, and all missing names are collected
                // before the check fails.
                if (BaseDetail == null || BaseDetail.IsNullOrEmpty(Name))
                {
                    Missing.Add(Name);
                }
            }
        }
        if (Missing.Count > 0)
        {
            // Example: names Id and Name with only Id set give the not-enough-parameters text
            // followed by ":Name".
            Message = new ActionMessage(ResultType.Error, Messages.ErrorNotEnoughParam, Application.Message(Messages.ErrorNotEnoughParam) + ":" + string.Join(",", Missing));
            return false;
        }
        Message = new ActionMessage(ResultType.Success, Messages.Success);
        return true;
    }

    public static bool CheckParam(Parameters BaseDetail, string[] Names, out ActionMessage Message)
    {
        return CheckParam(BaseDetail != null ? BaseDetail.GetList() : null, Names, out Message);
    }

    public static bool CheckParam(DetailList BaseDetail, string[] Names, out ActionMessage Message)
    {
        return CheckParam(ToParameters(BaseDetail), Names, out Message);
    }

    #endregion
}
