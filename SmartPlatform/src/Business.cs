/*
 * Represents one business loaded from a JSON record. It holds the business's licence token state,
 * branches, user groups, languages, settings, and per-business tables such as rewritings,
 * restricts, icons, rules, parameters and connections, along with the timers that run scheduled
 * work. Initial drives all loading: it runs each Initial* step whose IsInitial* flag is still
 * false, stores the outcome in that flag, and reports it through SaveInitialLogs, where
 * Error-level entries move BusinessState to Error. Initial then starts a timer that calls the
 * static OnStart callback. InitialThread later stops and replaces the timers according to Option,
 * and the timer handlers resolve the business to work on through a fresh AdvUser.
 */
using System;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading;
using System.Timers;
public class Business:BusinessInfo
{
    /// <summary>
    /// Before a token is validated, the business carries placeholder support and expiry dates.
    /// InitialToken overwrites them only when BusinessTokenHandler returns a token object.
    /// </summary>
    [JsonIgnore][LoadIgnore] public DateTime EndSupportDate { get; set; } = new DateTime(2020,01,01);
    [JsonIgnore][LoadIgnore] public DateTime ExpireDate { get; set; } = new DateTime(2020,01,01);
    /// <summary>
    /// Starts true and stays true unless a validated token reports otherwise. InitialToken also
    /// forces it back to true when validation returns null.
    /// </summary>
    [JsonIgnore][LoadIgnore] public bool IsExpired { get; set; } = true;
    /// <summary>
    /// Position supplied by the caller at construction. Being readonly, it cannot change for the
    /// life of the instance.
    /// </summary>
    public readonly int Index;
    /// <summary>
    /// Changed only through SetBusinessStatus, which SaveInitialLogs calls with Error. Showlogs
    /// displays it.
    /// </summary>
    public ApplicationState BusinessState { get; private set; }
    /// <summary>
    /// Query object for ConnectionString, created once in the constructor. Because the field is
    /// readonly, a later Update that rebuilds ConnectionString does not change the connection this
    /// object was given.
    /// </summary>
    private readonly AdvQueryBase _Query;
    /// <summary>
    /// Filled lazily by the LogQuery overload that takes a connection string. After the first call
    /// the cached object is returned whatever string is passed.
    /// </summary>
    private AdvQueryBase _LogQuery = null;
    /// <summary>
    /// Query object for ConnectionData, built in the constructor and returned by DataQuery.
    /// </summary>
    private readonly AdvQueryBase _DataQuery;
    /// <summary>
    /// Static, so one callback is shared by every Business instance. OnStart_Elapsed invokes it and
    /// stops the timer once it has run without throwing.
    /// </summary>
    public static BaseOnRun OnStart { get; set; }
    /// <summary>
    /// Shared by two uses. Initial assigns a 12000 ms timer bound to OnStart_Elapsed, and
    /// InitialThread stops that timer and may replace it with one bound to Thread_Elapsed that
    /// carries ThreadAction. RunTheard reads TimerCount and ThreadAction from whichever timer is
    /// current.
    /// </summary>
    public AdvTimer Thread { get; set; }
    /// <summary>
    /// Re-entry guard for RunTheard. It is set at the start of a run and cleared at the end, so a
    /// timer tick that arrives mid-run returns immediately.
    /// </summary>
    private bool TheardIsRun = false;
    /// <summary>
    /// Set at the very start of Initial and returned at its end, so it reports that initialization
    /// was attempted, not that every step succeeded.
    /// </summary>
    [JsonIgnore][LoadIgnore] public bool IsInitial { get; set; } = false;
    /// <summary>
    /// Each IsInitial* flag holds whether its step in Initial last succeeded. Initial skips steps
    /// whose flag is already true, so calling Initial again retries only the steps that failed.
    /// </summary>
    [JsonIgnore][LoadIgnore] public bool IsInitialToken { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialBranch { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialLanguage { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialGroups { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialBegin { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialSetting { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialBoard { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialRewriting { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialRestrict { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialTask { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialManifest { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialAuthorization { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialIcon { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialRule { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialParameter { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialConnection { get; set; } = false;
    [JsonIgnore][LoadIgnore] public bool IsInitialNeed { get; set; } = false;
    /// <summary>
    /// HasSupport, HasToken, HasPublicKey and IsValidPublicKey are copied from a validated token.
    /// When validation returns null they keep their previous values, which for a fresh instance is
    /// false.
    /// </summary>
    [JsonIgnore][LoadIgnore] public bool HasSupport { get; set;}
    [JsonIgnore][LoadIgnore] public bool HasToken { get; set; }
    [JsonIgnore][LoadIgnore] public bool HasPublicKey { get; set; }
    [JsonIgnore][LoadIgnore] public bool IsValidPublicKey { get; set; }
    // Default Variable System
    public NumberFormat NumberFormat { get; set; } = new NumberFormat("Default","","." ,",");
    /// <summary>
    /// Uses BusinessCalendar only when it is positive and Code.CheckEnum accepts it as a
    /// CalendarType; otherwise it falls back to the application's calendar. For example,
    /// BusinessCalendar 0 yields Application.CalendarType.
    /// </summary>
    public CalendarType CalendarType { get { if ((BusinessCalendar > 0) && (Code.CheckEnum(typeof(CalendarType),BusinessCalendar))) return Code.ToEnum(BusinessCalendar,CalendarType.Default); else return Application.CalendarType; } }
    /// <summary>
    /// Same fallback rule as CalendarType. A positive BusinessCountry that the application's
    /// country list can find wins; zero, a negative value or an unknown id gives
    /// Application.Country.
    /// </summary>
    public Country Country { get { if ((BusinessCountry > 0) && (Application.Countries.CheckById(BusinessCountry))) return Application.Countries.GetById(BusinessCountry); else return Application.Country; } }
    /// <summary>
    /// Positive BusinessCurrency ids found in Application.Currencies win; anything else gives
    /// Application.Currency.
    /// </summary>
    public Currency Currency { get { if ((BusinessCurrency > 0) && (Application.Currencies.CheckById(BusinessCurrency))) return Application.Currencies.GetById(BusinessCurrency); else return Application.Currency; } }
    /// <summary>
    /// Positive BusinessZone ids found in Application.Zones win; anything else gives
    /// Application.Zone.
    /// </summary>
    public Zone Zone { get { if ((BusinessZone > 0) && (Application.Zones.CheckById(BusinessZone))) return Application.Zones.GetById(BusinessZone); else return Application.Zone; } }
    /// <summary>
    /// Resolved on every read in three tiers: the language whose id is LanguageId, then the first
    /// entry of Languages, then LanguagePlatform.Default. Message and Title read from it. Initial
    /// calls Message for the token and branch steps before InitialLanguage replaces Languages, so
    /// those texts come from the collection set at construction or from the fallbacks.
    /// </summary>
    public Language Language { 
        get { 
            // The lookup runs twice, once to test and once to return, so it must be free of side
            // effects.
            if (Languages.GetById(this.LanguageId) != null) return Languages.GetById(this.LanguageId);
            else if (Languages.Count>0) return Languages[0];
            return LanguagePlatform.Default;
        }
    }
    /// <summary>
    /// Replaced by InitialLanguage with Application.Languages, which changes what the Language
    /// property resolves to.
    /// </summary>
    public Languages Languages { get; set; } = new Languages();
    // Default Variable Table
    public BusinessRewritings Rewriting { get; set; }
    /// <summary>
    /// Null until InitialRestricts loads successfully. On a later load error, the previous
    /// collection stays in place but emptied.
    /// </summary>
    public BusinessRestricts Restricts { get; set; }
    /// <summary>
    /// Created on the first manifest row, then only appended to, because InitialManifest never
    /// clears it.
    /// </summary>
    public BusinessManifests Manifests { get; set; }
    /// <summary>
    /// InitialBoard assigns a new collection on every call, even when the load reports an error.
    /// </summary>
    public BusinessDashboards Dashboards { get; set; }
    /// <summary>
    /// Stays null unless a load returns at least one row.
    /// </summary>
    public BusinessIcons Icons { get; set; }
    /// <summary>
    /// Starts empty. InitialBegin replaces it with the loaded begins, or with the application's
    /// begins when none are stored for this business.
    /// </summary>
    public BusinessBegins Begins { get; set; } = new BusinessBegins();
    /// <summary>
    /// Each entry holds one AdvRule at index 0, built by InitialRule; GetRule reads that entry.
    /// </summary>
    public AdvObjectRules Rules { get; set; }
    /// <summary>
    /// Created in the constructor with a reference to this business. Its TaskActive, TaskTime,
    /// ThreadActive, ThreadTime and ThreadAction values decide which timers InitialThread creates.
    /// </summary>
    public BusinessOption Option { get; set; }
    /// <summary>
    /// Business parameters loaded from the database, followed by the application-wide ones appended
    /// by InitialParameter.
    /// </summary>
    public BusinessParameters Parameters { get; set; }
    /// <summary>
    /// Starts empty. InitialSetting replaces it with a set seeded from Application.Settings, then
    /// overlays the rows stored for this business.
    /// </summary>
    public BusinessSettings Settings { get; set; } = new BusinessSettings();
    // Log
    public AdvListLog InitialLog { get; set; } = new AdvListLog();
    /// <summary>
    /// Timer created by InitialThread only when Option enables the task with a positive interval.
    /// Task_Elapsed runs on its ticks.
    /// </summary>
    public AdvTimer Task { get; set; }
    /// <summary>
    /// System user prepared by InitialTask. Task_Elapsed runs Application.OnTask only when this
    /// user is non-null and CheckLogin succeeds.
    /// </summary>
    public AdvUser TaskUser { get; set; }
    public AdvStackLog TaskLog { get; set; } = new AdvStackLog();
    public BusinessRequestCount RequestCount { get; set; } = new BusinessRequestCount();
    // Management Object
    public BusinessBranches Branches { get; private set; }
    /// <summary>
    /// Cleared and refilled by InitialGroups, except when the application mode is None.
    /// </summary>
    public UserGroups Groups { get; private set; }
    /// <summary>
    /// The application's file system object, assigned in the constructor.
    /// </summary>
    public FileSystem Files { get; private set; }
    /// <summary>
    /// InitialAuthorization resets it to null and creates it only when at least one row is read, so
    /// null means nothing was loaded.
    /// </summary>
    public BusinessAuthorizations Authorazations { get; set; }
    public BusinessStatus Status {get;set;}
    public bool IsProcessStatus {get;set;}
    /// <summary>
    /// Created lazily on the first AddNofitication call.
    /// </summary>
    public BusinessNotifications Notifications { get; set; }
    /// <summary>
    /// InitialConnection guarantees it is non-null after a call, even when the load fails.
    /// </summary>
    public BusinessConnections Connections {get;set;}
    // Property Generate Program
    public bool IsPaging {get;set;}
    /// <summary>
    /// Program list of the current branch, or null when Branches has no entry for BranchId.
    /// Showlogs renders the null case as None.
    /// </summary>
    public ProgramList Programs {
        get {
            if (Branches[BranchId] != null){return Branches[BranchId].Programs;}
            return null;
        }
    }
    //Max Row Count SQL Row
    public int MaxRowCount {get;set;} = 20;
    /// <summary>
    /// A stored value of -1 means the business's own id is used as the branch id. For example, with
    /// _BranchId at -1 and BusinessId 7, BranchId returns 7; any other stored value is returned as
    /// is.
    /// </summary>
    public int BranchId {
        get {
            if (_BranchId == -1){return BusinessId;}
            return _BranchId;
        }
    }
    /// <summary>
    /// Taken from Code.UserBusiness and not reassigned anywhere in this class.
    /// </summary>
    private int _BranchId = Code.UserBusiness;
    //Pro Generate Program
    public bool IsNeedUserProgram {get;private set;}
    /// <summary>
    /// Set by InitialNeed to whether any non-deleted UserBusinesses row exists for this business.
    /// </summary>
    public bool IsNeedUserBusiness { get; private set; }
    public AdvQueryBase Query() { return _Query; }
    /// <summary>
    /// Returns the same object as Query(). A separate log connection is available only through the
    /// overload that takes a connection string.
    /// </summary>
    public AdvQueryBase LogQuery() { return _Query; }
    public AdvQueryBase DataQuery() { return _DataQuery; }
    /// <summary>
    /// GetLogo, GetBackground and GetCover treat an image path equal to this value, compared
    /// case-insensitively, the same as an empty path.
    /// </summary>
    public string NoImageAddress = "/themes/base/images/nopicture.png";
    public ReportThemes ReportThemes { get; } = new ReportThemes();
    public EmailThemes EmailThemes { get; } = new EmailThemes();
    /// <summary>
    /// base(Base) runs first, so the two query objects use whatever ConnectionString and
    /// ConnectionData the BusinessInfo base holds at that point. Nothing is read from the database
    /// here; Initial must be called to load the tables and flags.
    /// </summary>
    public Business(AdvUser User,RunOption RunOption, int Index, JsonList Base) :base(Base)
    {
        this.Index = Index;
        this._Query = new AdvQuerySQL(User, RunOption, this.ConnectionString, string.Empty);
        this._DataQuery = new AdvQuerySQL(User, RunOption, this.ConnectionData, string.Empty);
        this.Branches = new BusinessBranches(this);
        this.Groups =new UserGroups();
        this.Option = new BusinessOption(this);
        this.Files = Application.Files;
    }
    public void SetBusinessStatus(ApplicationState BusinessStatus) {this.BusinessState = BusinessStatus;}
    /// <summary>
    /// Every message is first appended to InitialLog. A Warning escalates BusinessState to Error
    /// only while the application itself is in the Warning state. An Error always sets
    /// BusinessState to Error. Any exception is swallowed so that logging can never abort Initial
    /// part-way.
    /// </summary>
    public void SaveInitialLogs(AdvUser User, RunOption RunOption, LogType LogType, ResultType LogCode, string LogTitle, string LogNote = "")
    {
        try
        {
            this.InitialLog.Append(LogType,LogTitle,LogNote);
            if ((LogType == LogType.Warning) && (Application.ApplicationState == ApplicationState.Warning)) {this.SetBusinessStatus(ApplicationState.Error);}
            if (LogType == LogType.Error)
            {
                this.SetBusinessStatus(ApplicationState.Error);
                // The database log is written only when the platform query reports Connect. Errors
                // raised before a database is reachable therefore stay in InitialLog alone.
                if ((this.Query() !=null) && (this.Query().IsConnected(User,RunOption, false) == ConnectionType.Connect))
                {
                    ProgramLogHandler.Save(User, RunOption, LogTitle, LogNote);
                }
            }
        }
        catch (Exception){}
    }
    /// <summary>
    /// The enum member's name is the key looked up in the resolved Language, which is why the
    /// message text follows LanguageId and its fallbacks.
    /// </summary>
    public string Message(Messages Message, string[] args = null) { return Language.GetString(Message.ToString()); }
    public string Title(Titles Title) { return Language.GetString(Title.ToString()); }
    
    /// <summary>
    /// Steps run in a fixed order: token, branch, language, groups, rewriting, restrict, begin,
    /// setting, board, the optional task, manifest, authorization, icon, rule, parameter,
    /// connection, need. Failures in the first four are logged as Error and therefore set
    /// BusinessState to Error; later failures are logged as Warning; a task failure is logged as
    /// Information. The method returns true whenever it returns, and a step that throws outside its
    /// own try, such as InitialTask, ends the call.
    /// </summary>
    public bool Initial(AdvUser User, RunOption RunOption, bool IsReadSetting = true)
    {
        this.IsInitial = true;
        // InitialToken reports Success whenever a token is present, even if validation fails and
        // only IsExpired changes. An empty token yields Warning, so the flag stays false and
        // ErrorIsInitialToken is logged as an Error.
        if (!IsInitialToken)
        {
            InitialResult InitialResult = this.InitialToken(User,RunOption);
            this.IsInitialToken = (InitialResult.Status == InitialStatus.Success);
            if (this.IsInitialToken)
                SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None,this.Message(Messages.IsInitialToken));
            else
                SaveInitialLogs(User,RunOption,LogType.Error,ResultType.None,this.Message(Messages.ErrorIsInitialToken));
        }
        // With the business row missing, InitialBranch returns false and Branches stays empty, so
        // Programs and Program return null until a later Initial call succeeds.
        if (!this.IsInitialBranch)
        {
            this.IsInitialBranch = this.InitialBranch(User, RunOption);
            if (this.IsInitialBranch)
                this.SaveInitialLogs(User, RunOption, LogType.Information, ResultType.None, this.Message(Messages.IsInitialBranch));
            else
                this.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.None, this.Message(Messages.ErrorIsInitialBranch));
        }
        // InitialLanguage returns true whenever it returns, so this step fails only if it throws.
        if (!this.IsInitialLanguage)
        {
            this.IsInitialLanguage = this.InitialLanguage(User,RunOption);
            if (this.IsInitialLanguage)
                SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None,this.Message(Messages.InitialLanguage));
            else
                SaveInitialLogs(User,RunOption,LogType.Error,ResultType.None,this.Message(Messages.ErrorInitialLanguage));
        }
        if (!IsInitialGroups)
        {
            this.IsInitialGroups = this.InitialGroups(User, RunOption);
            if (this.IsInitialGroups)
                this.SaveInitialLogs(User, RunOption, LogType.Information, ResultType.None, this.Message(Messages.InitialUserGroups));
            else
                this.SaveInitialLogs(User, RunOption, LogType.Error, ResultType.None, this.Message(Messages.ErrorInitialUserGroups));
        }
        // InitialRewriting returns Success even when the load reports an error and only an
        // exception produces Error, so this flag is normally set after the first attempt.
        if (!IsInitialRewriting)
        {
            InitialResult InitialResult = this.InitialRewriting(User, RunOption);
            this.IsInitialRewriting = InitialResult.Status == InitialStatus.Success;
            if (this.IsInitialRewriting)
                this.SaveInitialLogs(User, RunOption, LogType.Information, ResultType.None, this.Message(Messages.InitialRewriting));
            else
                this.SaveInitialLogs(User, RunOption, LogType.Warning, ResultType.None, this.Message(Messages.ErrorInitialRewriting));
        }
        // InitialRestricts returns false only on an exception; a database error is logged inside
        // it and still counts as success.
        if (!this.IsInitialRestrict)
        {
            this.IsInitialRestrict = this.InitialRestricts(User,RunOption);
            if (this.IsInitialRestrict)
                SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None,this.Message(Messages.InitialRestrict));
            else
                SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.None,this.Message(Messages.ErrorInitialRestrict));
        }
        // InitialBegin returns false only when an exception is caught inside it.
        if (!this.IsInitialBegin)
        {
            this.IsInitialBegin = this.InitialBegin(User,RunOption);
            if (this.IsInitialBegin)
                this.SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None,this.Message(Messages.InitialBegin));
            else
                this.SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.None,this.Message(Messages.ErrorInitialDefault));
        }
        // Unlike the steps before it, a failure here is logged with ResultType.InitialFaillog.
        if (!this.IsInitialSetting)
        {
            this.IsInitialSetting = this.InitialSetting(User,RunOption);
            if (this.IsInitialSetting)
                this.SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None,this.Message(Messages.ReadDataBaseSetting));
            else
                this.SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.InitialFaillog,this.Message(Messages.ErrorReadDataBaseSetting));
        }
        if (!this.IsInitialBoard)
        {
             this.IsInitialBoard = this.InitialBoard(User,RunOption);
            if (IsInitialBoard)
                this.SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None,this.Message(Messages.InitialBoard));
            else
                this.SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.InitialFaillog,this.Message(Messages.ErrorInitialBoard));
        }
        // The task user is prepared only when the application is not in the Error state and runs
        // in Develop or Upgrade mode. In every other case IsInitialTask stays false and TaskUser
        // stays unset, so Task_Elapsed does nothing.
        if ((Application.ApplicationState != ApplicationState.Error) && (Application.ApplicationMode != ApplicationMode.None))
        {
            if ((Application.ApplicationMode == ApplicationMode.Develop) || (Application.ApplicationMode == ApplicationMode.Upgrade))
            {
                 if (!this.IsInitialTask)
                {
                    this.IsInitialTask = InitialTask(User,RunOption);
                    if (this.IsInitialTask)
                        SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None, this.Message(Messages.InitialTask)); 
                    else
                        SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None, this.Message(Messages.ErrorInitialTask)); 
                }
            }
        }
        // The remaining steps log failures as Warning with InitialFaillog, so they never move
        // BusinessState to Error unless the application is already in the Warning state.
        if (!IsInitialManifest)
        {
            this.IsInitialManifest = this.InitialManifest(User,RunOption);
            if (this.IsInitialManifest)
                this.SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None,this.Message(Messages.InitialManifest));
            else
                this.SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.InitialFaillog,this.Message(Messages.ErrorInitialManifest));
        }
        if (!IsInitialAuthorization)
        {
            this.IsInitialAuthorization = this.InitialAuthorization(User,RunOption);
            if (this.IsInitialAuthorization)
                this.SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None,this.Message(Messages.InitialAuthorization));
            else
                this.SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.InitialFaillog,this.Message(Messages.ErrorInitialAuthorization));
        }
        if (!IsInitialIcon)
        {
            this.IsInitialIcon = this.InitialIcon(User,RunOption);
            if (this.IsInitialIcon)
                this.SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None, this.Message(Messages.InitialIcon));
            else
                this.SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.InitialFaillog, this.Message(Messages.ErrorInitialIcon));
        }
        if (!IsInitialRule)
        {
            this.IsInitialRule = this.InitialRule(User,RunOption);
            if (this.IsInitialRule)
                this.SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None, this.Message(Messages.InitialRule));
            else
                this.SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.InitialFaillog, this.Message(Messages.ErrorInitialRule));
        }
        if (!IsInitialParameter)
        {
            InitialResult InitialResult = InitialParameter(User,RunOption);
            this.IsInitialParameter = (InitialResult.Status == InitialStatus.Success);
            if (this.IsInitialParameter)
                this.SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None, this.Message(Messages.InitialParameter));
            else
                this.SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.InitialFaillog, this.Message(Messages.ErrorInitialParameter));
        }
        if (!IsInitialConnection)
        {
            InitialResult InitialResult = InitialConnection(User,RunOption);
            this.IsInitialConnection = (InitialResult.Status == InitialStatus.Success);
            if (this.IsInitialConnection)
                this.SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None, this.Message(Messages.InitialConnction));
            else
                this.SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.InitialFaillog, this.Message(Messages.ErrorInitialConnction));
        }
        if (!IsInitialNeed)
        {
            this.IsInitialNeed = InitialNeed(User,RunOption);
            if (this.IsInitialNeed)
                this.SaveInitialLogs(User,RunOption,LogType.Information,ResultType.None, this.Message(Messages.InitialNeed));
            else
                this.SaveInitialLogs(User,RunOption,LogType.Warning,ResultType.InitialFaillog, this.Message(Messages.ErrorInitialNeed));
        }
        // Assigns a fresh 12000 ms timer on every Initial call. OnStart_Elapsed stops it once
        // OnStart has run without throwing, and InitialThread stops and discards it.
        this.Thread = new AdvTimer(12000,OnStart_Elapsed);
        return this.IsInitial;
    }
    /// <summary>
    /// Delegates to the current branch and returns null when Branches has no entry for BranchId.
    /// </summary>
    public ProgramBase Program(AdvUser User, RunOption RunOption)
    {
        if (Branches[BranchId] != null){return Branches[BranchId].Program(User, RunOption);}
        return null;
    }
    /// <summary>
    /// The first call decides the connection: LogConnectionString when non-empty, otherwise the
    /// business ConnectionString. The result is cached in _LogQuery, so later arguments are
    /// ignored.
    /// </summary>
    public AdvQueryBase LogQuery(AdvUser User, RunOption RunOption, string LogConnectionString)
    {
        if (_LogQuery == null){
            if (!string.IsNullOrEmpty(LogConnectionString)){ _LogQuery = new AdvQuerySQL(User, RunOption, LogConnectionString, string.Empty); }
            else { _LogQuery = new AdvQuerySQL(User, RunOption, ConnectionString, string.Empty); }
        }
        return _LogQuery;
    }
    /// <summary>
    /// Takes the application's language collection as this business's own, so Language now resolves
    /// against it.
    /// </summary>
    public bool InitialLanguage(AdvUser User, RunOption RunOption)
    {
        this.Languages = Application.Languages;
        return true;
    }    
    /// <summary>
    /// Validates BusinessToken against BusinessCode after trimming. A returned token fills the
    /// expiry, support and key flags; a null result only marks the business expired but still
    /// reports Success. An empty token reports Warning, and an exception is logged and reported as
    /// Error with its message.
    /// </summary>
    public InitialResult InitialToken(AdvUser User, RunOption RunOption)
    {
        try
        {
            if ((this.BusinessToken != null) && (!string.IsNullOrEmpty(this.BusinessToken))) 
            {
                BusinessToken B = BusinessTokenHandler.ValidateToken(this.BusinessCode, Code.Trim(this.BusinessToken),out ActionMessage Message);
                if (B != null)
                {    
                    this.IsExpired = B.IsExipred;
                    this.ExpireDate = B.ExpireDate;
                    this.EndSupportDate = B.EndSupportDate;
                    this.HasSupport = B.HasSupport;
                    this.HasToken = B.HasToken;
                    this.HasPublicKey = B.HasPublicKey;
                    this.IsValidPublicKey = B.isValidPublicKey;
                }
                else {this.IsExpired = true;}
                return new InitialResult(InitialStatus.Success);
            }
            return new InitialResult(InitialStatus.Warning, "Empty Token");
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.None, Titles.Initial, Messages.ErrorInitialUserGroups, E.Message);
            return new InitialResult(InitialStatus.Error,E.Message);
        }
    }
    /// <summary>
    /// Clears Branches, then loads this business's own record as the first branch, followed by
    /// every row from BusinessHandler.Loads with an empty filter. Returns false without adding
    /// anything when the business row is missing. Exceptions are logged and return false, possibly
    /// leaving a partly filled collection.
    /// </summary>
    public bool InitialBranch(AdvUser User, RunOption RunOption)
    {
        try
        {
            this.Branches.Clear();
            using (AdvData DataSet = BusinessHandler.Load(User, RunOption, this.BusinessId))
            {
                if (DataSet.Read())
                {
                    this.Branches.Add(User, RunOption, DataSet.RowToDetail());
                    using (AdvData LBranchs = BusinessHandler.Loads(User, RunOption, "", this.BusinessId))
                    {
                        while (LBranchs.Read()) {this.Branches.Add(User, RunOption, LBranchs.RowToDetail());}
                    }
                    return true;
                }
                return false;
            }
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.None, Titles.Initial, Messages.ErrorInitialUserGroups, E.Message);
            return false;
        }
    }
    /// <summary>
    /// In ApplicationMode.None it returns true without loading, leaving Groups as it was. Otherwise
    /// an empty result is logged as Error and returns false.
    /// </summary>
    public bool InitialGroups(AdvUser User, RunOption RunOption)
    {
        try 
        {
            if (Application.ApplicationMode == ApplicationMode.None) return true;
            this.Groups.Clear();
            using(AdvData DataSet = GroupHandler.Loads(User, RunOption, this.BusinessId))
            {
                if (DataSet.Empty())
                {
                    Application.Savelog(User,RunOption,LogType.Error,ResultType.None,Titles.Initial,Messages.ErrorFindGroup,DataSet.SqlResult.Note);
                    return false;
                }
                else
                {
                    // Messages from InitialRole and InitialStart for every group are collected
                    // here. The step succeeds only when the combined ResultType is Successfully,
                    // so one failing group fails the whole step, though all groups are still
                    // added.
                    ActionMessages MLog = new ActionMessages();
                    while (DataSet.Read())
                    {
                        UserGroup Group = Groups.Add(DataSet);
                        Group.InitialRole(User,RunOption,out ActionMessage Message);
                        MLog.Add(Message);
                        Group.InitialStart(User, RunOption, out ActionMessage M);
                        MLog.Add(M);
                    }
                    // Renew runs once after every group has been added, not once per group.
                    Groups.Renew();
                    return (MLog.ResultType == ResultType.Successfully);
                }
            }
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.None, Titles.Initial, Messages.ErrorInitialUserGroups, E.Message);
            return false;
        }
    }
    /// <summary>
    /// On a load error the existing collection stays cleared rather than being replaced. A
    /// successful load always builds a new collection, even an empty one.
    /// </summary>
    public InitialResult InitialRewriting(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (Rewriting != null) this.Rewriting.Clear();
            using(AdvData DataSet = BusinessRewritingHandler.Loads(User,RunOption,BusinessId))
            {
                if (DataSet.SqlResult.ResultType == ResultType.Error)
                {
                    Application.Savelog(User,RunOption,LogType.Information,ResultType.None,Titles.ReWriting,Messages.ErrorInLoad,DataSet.SqlResult.Note);
                }
                else
                {
                    Rewriting = new BusinessRewritings();
                    while (DataSet.Read()) {Rewriting.Add(new BusinessRewriting(DataSet.RowToDetail()));}
                }
                return new InitialResult(InitialStatus.Success);
            }
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Information, ResultType.None, Titles.ReWriting, Messages.InitialRewriting, E.Message);
            return new InitialResult(InitialStatus.Error,E.Message);
        }
    }
    /// <summary>
    /// Opens' result replaces Begins. When it returns an empty collection, the application's begins
    /// are used instead; a null result leaves Begins null, and Begin then returns null.
    /// </summary>
    public bool InitialBegin(AdvUser User, RunOption RunOption)
    {
        try
        {
            this.Begins.Clear();
            this.Begins = BusinessBeginHandler.Opens(User,RunOption,BusinessId);
            if ((this.Begins != null) && (this.Begins.Count == 0)) {this.Begins = new BusinessBegins(Application.Begins);}
            return true;
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialDefault, E.Message);
            return false;
        }
    }
    /// <summary>
    /// The loader receives this whole business rather than its id. Each row is added with its
    /// RestrictIPAddress value passed as both arguments. A database error is logged but the method
    /// still returns true.
    /// </summary>
    public bool InitialRestricts(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (this.Restricts != null) this.Restricts.Clear();
            using(AdvData DataSet = BusinessRestrictHandler.Loads(User,RunOption, this))
            {
                if (DataSet.SqlResult.ResultType == ResultType.Error)
                {
                    Application.Savelog(User,RunOption,LogType.Error,ResultType.None,Titles.Initial,Messages.ErrorDatabase,DataSet.SqlResult.Note);
                }
                else
                {
                    this.Restricts = new BusinessRestricts();
                    while (DataSet.Read())
                    {
                        this.Restricts.Add(DataSet["RestrictIPAddress"].ToString(),DataSet["RestrictIPAddress"].ToString());
                    }
                }
                return true;
            }
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.InitialRestrict, E.Message);
            return false;
        }
    }
    /// <summary>
    /// Starts from a new AdvUser and fills it from the user named by Application.DefaultSystemUser.
    /// It returns true only when ConnectionString is set, the user row exists, both UserId and
    /// ParentId parse as integers, and SetUser accepts them. Each failure path except the empty
    /// connection string is logged with the system user's name.
    /// </summary>
    private bool InitialTask(AdvUser User, RunOption RunOption)
    {
        this.TaskUser = new AdvUser();
        if (!String.IsNullOrEmpty(this.ConnectionString))
        {
            using (AdvData DataSet = UserHandler.GetData(this.TaskUser,RunOption,Application.DefaultSystemUser))
            {
                if (DataSet.Read())
                {
                    if ((Int32.TryParse(DataSet["UserId"].ToString(), out int UserId))&&(Int32.TryParse(DataSet["ParentId"].ToString(), out int ParentId)))
                    {
                        if (TaskUser.SetUser(UserId,ParentId,DataSet["ParentName"]?.ToString() ?? "",true,true,DataSet.RowToDetail())) return true;
                        else Application.Savelog(this.TaskUser, RunOption,LogType.Error,ResultType.None,Titles.Task,Messages.ErrorSetUser,Application.DefaultSystemUser);
                    }
                    else Application.Savelog(this.TaskUser, RunOption,LogType.Error,ResultType.None,Titles.Task,Messages.ErrorSetUser,Application.DefaultSystemUser);
                    return false;
                }
                else {Application.Savelog(this.TaskUser, RunOption,LogType.Error,ResultType.None,Titles.Task,Messages.ErrorFindUser,Application.DefaultSystemUser);}
                return false;
            }
        }     
        else return false;
    }
    /// <summary>
    /// Performs no loading and returns false.
    /// </summary>
    public bool InitialDefault(AdvUser User, RunOption RunOption)
    {
        return false;       
    }
    /// <summary>
    /// The old Settings is disposed and replaced with a copy seeded from Application.Settings, so
    /// any stored business row overrides the application value with the same name. An empty result
    /// still returns true and keeps the application values.
    /// </summary>
    public bool InitialSetting(AdvUser User, RunOption RunOption)
    {
        try
            {
                ActionResult O = new ActionResult(ResultType.Successfully);
                if (Settings != null) Settings.Dispose();
                this.Settings = new BusinessSettings(Application.Settings);
                using(AdvData DataSet = BusinessSettingHandler.Loads(User,RunOption,this.BusinessId))
                {
                    if (!DataSet.Empty())
                    {
                        while(DataSet.Read())
                        {
                            string S = DataSet["SettingName"].ToString();
                            // A name already present, whether inherited from the application or
                            // seen earlier in this result set, is replaced through AddReplace; a
                            // new name is appended.
                            BusinessSetting V = Settings[S];
                            if (Int32.TryParse(DataSet["BusinessSettingId"].ToString(),out int Id))
                            {
                                if(V == null)
                                {
                                    Settings.Append(Id, S, DataSet["SettingValue"].ToString());
                                }
                                else{Settings.AddReplace(Id, S, DataSet["SettingValue"].ToString());}  
                            }
                            else {O.Append("Can not set setting Id SettingName:" + S + " SettingId:" + DataSet["BusinessSettingId"].ToString());}
                        }
                        if (!String.IsNullOrEmpty(O.ToString())) Application.Savelog(User, RunOption,LogType.Information,ResultType.None,Titles.Setting,Messages.InitialSetting,"Duplicate Setting" + O.ToString());
                    }
                return true;
                }
            }
            catch (Exception E)
            {
                Application.Savelog(User,RunOption,LogType.Warning, ResultType.None,Titles.Setting,Messages.InitialSetting,E.Message);
                return false;
            }
    }
    /// <summary>
    /// Merges one program's setting rows into the current Settings without reseeding or clearing
    /// it, so program values override business and application values for every later reader. It
    /// keys on the SettingId column rather than BusinessSettingId. An empty result is logged at
    /// Information and still returns true.
    /// </summary>
    public bool InitialProgramSetting(AdvUser User, RunOption RunOption, int ProgramId)
    {
        try
            {
                ActionResult O = new ActionResult(ResultType.Successfully);
                using(AdvData DataSet = ProgramSettingHandler.Loads(User,RunOption,this.BusinessId, ProgramId))
                {
                    if (DataSet.Empty()) { Application.Savelog(User,RunOption,LogType.Information, ResultType.None,Titles.Setting,Messages.ErrorEmptySetting,DataSet.SqlResult.Note);}
                    else
                    while(DataSet.Read())
                    {
                        string S = DataSet["SettingName"].ToString();
                        BusinessSetting V = Settings[S];
                        if (Int32.TryParse(DataSet["SettingId"].ToString(),out int Id))
                        {
                            if(V == null)
                            {
                                Settings.Append(Id, S, DataSet["SettingValue"].ToString());
                            }
                            else{Settings.AddReplace(Id, S, DataSet["SettingValue"].ToString());}  
                        }
                        else {O.Append("Can not set setting Id SettingName:" + S + " SettingId:" + DataSet["SettingId"].ToString());}
                    }
                    if (!String.IsNullOrEmpty(O.ToString())) Application.Savelog(User, RunOption,LogType.Information,ResultType.None,Titles.Setting,Messages.InitialSetting,"Duplicate Setting" + O.ToString());
                    return true;
                }
            }
            catch (Exception E)
            {
                Application.Savelog(User,RunOption,LogType.Warning, ResultType.None,Titles.Setting,Messages.InitialSetting,E.Message);
                return false;
            }
    }
    
    /// <summary>
    /// A load error is logged and the new empty collection is kept. The method returns false only
    /// on an exception.
    /// </summary>
    public bool InitialBoard(AdvUser User, RunOption RunOption)
    {
        try
        {   
            using(AdvData DataSet = BusinessDashboardHandler.Loads(User,RunOption,BusinessId,""))
            {
                this.Dashboards = new BusinessDashboards();
                if (DataSet.SqlResult.ResultType == ResultType.Error)
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialManifest, DataSet.SqlResult.Note);
                else while (DataSet.Read())
                {
                    this.Dashboards.Add(new BusinessDashboard(DataSet.RowToDetail()));
                }
                return true;
            }
        }
        catch(Exception E )
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialBoard, E.Message);
            return false;
        }
    }
    /// <summary>
    /// Reads at most one row per call. Manifests is created on first use and never cleared, so each
    /// successful call appends one more manifest.
    /// </summary>
    public bool InitialManifest(AdvUser User, RunOption RunOption)
    {
        try
        {   
            using(AdvData DataSet = BusinessManifestHandler.Loads(User,RunOption,BusinessId))
            {
                if (DataSet.SqlResult.ResultType == ResultType.Error)
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialManifest, DataSet.SqlResult.Note);
                else if (DataSet.Read())
                {
                    if (Manifests == null) Manifests = new BusinessManifests();
                    Manifests.Add(new BusinessManifest(DataSet.RowToDetail()));
                }
                return true;
            }
        }
        catch(Exception E )
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialManifest, E.Message);
            return false;
        }
    }
    /// <summary>
    /// A load error or an empty result leaves Authorazations null. Otherwise it holds one entry per
    /// row.
    /// </summary>
    public bool InitialAuthorization(AdvUser User, RunOption RunOption)
    {
        try
        {   
            Authorazations = null;
            using(AdvData DataSet = BusinessAuthorizationHandler.Loads(User,RunOption,BusinessId))
            {
                if (DataSet.SqlResult.ResultType == ResultType.Error)
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialAuthorization, DataSet.SqlResult.Note);
                else
                while (DataSet.Read())
                {
                    if (Authorazations == null) Authorazations = new BusinessAuthorizations();
                    Authorazations.Add(new BusinessAuthorization(DataSet.RowToDetail()));
                }
                return true;
            }
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialManifest, E.Message);
            return false;
        }
    }    
    /// <summary>
    /// The old collection is cleared first. A new one is created only when rows exist, so a load
    /// error or an empty result leaves the cleared old collection, or null.
    /// </summary>
    public bool InitialIcon(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (this.Icons != null) this.Icons.Clear();
            using(AdvData DataSet = BusinessIconHandler.Loads(User,RunOption,BusinessId))
            {
                if (DataSet.SqlResult.ResultType == ResultType.Error)
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialIcon, DataSet.SqlResult.Note);
                else if (!DataSet.Empty())
                    {
                        this.Icons = new BusinessIcons();
                        while (DataSet.Read()) {this.Icons.Add(new BusinessIcon(DataSet.RowToDetail()));}
                    }
                return true;
            }
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialIcon, E.Message);
            return false;
        }
    }
    /// <summary>
    /// Each row becomes an AdvObjectRule with exactly one AdvRule holding the row's ObjectRuleCode,
    /// or an empty code when that column is null or empty, and its CanUse flag parsed by
    /// Code.CheckBoolean. GetRule later tests that single entry.
    /// </summary>
    public bool InitialRule(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (this.Rules != null) this.Rules.Clear();
            using(AdvData DataSet = BusinessRuleHandler.Loads(User,RunOption, BusinessId))
            {
                if (DataSet.SqlResult.ResultType == ResultType.Error)
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialRule, DataSet.SqlResult.Note);
                else
                    if (!DataSet.Empty())
                    {
                        this.Rules = new AdvObjectRules();
                        while (DataSet.Read())
                        {
                            AdvObjectRule BaseRule = new AdvObjectRule(DataSet.RowToDetail());
                            BaseRule.Rules = new AdvRules();
                            string R = "";
                            if (!DataSet.IsNullOrEmpty("ObjectRuleCode")) R = DataSet["ObjectRuleCode"].ToString();
                            BaseRule.Rules.Add(BaseRule.ObjectRuleId,R,0,Code.CheckBoolean(DataSet["CanUse"].ToString()));
                            Rules.Add(BaseRule);
                        }
                    }
                return true;
            }
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialRule, E.Message);
            return false;
        }
    }
    /// <summary>
    /// Loads business parameters, then appends every application parameter after them, even when
    /// the database load failed. As a result, Parameters can end up holding application parameters
    /// only.
    /// </summary>
    public InitialResult InitialParameter(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (this.Parameters != null) this.Parameters.Clear();
            using(AdvData DataSet = BusinessParameterHandler.Loads(User,RunOption, BusinessId))
            {
                if (DataSet.SqlResult.ResultType == ResultType.Error)
                {
                    Application.Savelog(User,RunOption,LogType.Error,ResultType.None,Titles.Initial,Messages.ErrorInitialRule,DataSet.SqlResult.Note);
                }
                else
                if (!DataSet.Empty())
                {
                    Parameters = new BusinessParameters();
                    while (DataSet.Read())
                        Parameters.Add(new BusinessParameter(DataSet.RowToDetail()));
                }
            }
            // Parameters is created here only if the database load did not create it. The
            // application's parameters are added to whichever collection exists.
            if (Application.Parameters != null)
                foreach (BaseParameter Parameter in Application.Parameters)
                {
                    if (Parameters == null) Parameters = new BusinessParameters();
                    Parameters.Add(Parameter);
                }
            return new InitialResult(InitialStatus.Success);
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialRule, E.Message);
            return new InitialResult(InitialStatus.Error);
        }
    }    
    /// <summary>
    /// Connections is emptied or created before the load, so after a call it is never null. A load
    /// error is logged and still reports Success; only an exception yields Error.
    /// </summary>
    public InitialResult InitialConnection(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (this.Connections != null) {this.Connections.Clear();}
            else {this.Connections =new BusinessConnections();}
            using(AdvData DataSet = BusinessConnectionHandler.Loads(User,RunOption, BusinessId))
            {
                if (DataSet.SqlResult.ResultType == ResultType.Error)
                {
                    Application.Savelog(User,RunOption,LogType.Error,ResultType.None,Titles.Initial,Messages.ErrorInitialConnection, DataSet.SqlResult.Note);
                }
                else
                if (!DataSet.Empty())
                {
                    while (DataSet.Read())   { Connections.Add(new BusinessConnection(DataSet.RowToDetail()));}
                }
            }
            return new InitialResult(InitialStatus.Success);
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialConnection, E.Message);
            return new InitialResult(InitialStatus.Error);
        }
    }
    /// <summary>
    /// Runs two count queries against the platform source and sets each flag from whether the count
    /// text differs from "0". For example, ACount 3 sets the flag true and ACount 0 sets it false.
    /// If a query returns no row, that flag keeps its previous value.
    /// </summary>
    public bool InitialNeed(AdvUser User, RunOption RunOption)
    {
        try
        {
            using(SqlOption CopyOption = new SqlOption(SqlSource.Platform))
            {
                using(AdvData DataSet = this.Query().ExecSQL(User,RunOption,CopyOption,"Select Count(1) as ACount from UserBusinesses where (BusinessId=" + this.BusinessId + ")and(Deleted=0)"))
                {
                    if (DataSet.Read()) IsNeedUserBusiness = (DataSet["ACount"].ToString() != "0");
                }
                using(AdvData DataSet = this.Query().ExecSQL(User,RunOption,CopyOption,"Select Count(1) as ACount from UserPrograms where (BusinessId=" + this.BusinessId + ")and(Deleted=0)"))
                {
                    if (DataSet.Read()) IsNeedUserProgram = (DataSet["ACount"].ToString() != "0");
                }
            }
            return true;
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Initial, Messages.ErrorInitialRule, E.Message);
            return false;
        }
    }
    /// <summary>
    /// Builds one label/value row: an outer sp-panel-row div with a title child, whose text is the
    /// user's translation of Title, and a value child. All three take their ids from a temporary
    /// AdvObjectItem. The rendered markup is returned, and the tag and item are disposed
    /// afterwards.
    /// </summary>
    private ActionResult AppendRow(AdvUser User, RunOption RunOption, Titles Title, string Value, JsonList BaseDetail)
    {
        using(AdvObjectItem AObjectItem = new AdvObjectItem("Label", ComponentType.LabelValue))
        using (HtmlTag CDiv = new HtmlTag(AObjectItem.ObjectDetailId.ToString(), "div", ""))
        {
            CDiv.Class.Append("sp-panel-row");
            HtmlTag CLabel = CDiv.Add(AObjectItem.ObjectDetailId.ToString(), "div");
            CLabel.Class.Append("sp-panel-title");
            CLabel.InnerHtml = new ActionResult(User.Title(Title));
            HtmlTag CValue = CDiv.Add(AObjectItem.ObjectDetailId.ToString(), "div");
            CValue.Class.Append("sp-panel-value");
            CValue.InnerHtml = new ActionResult(Value);
            return new ActionResult(CDiv.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
        }
    }
    /// <summary>
    /// Appends one rendered row per field in a fixed order. Collections show their count, and
    /// nullable members show the user's None message instead of throwing. BaseDetail.GetList() is
    /// passed to every row.
    /// </summary>
    public ActionResult Showlogs(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult LR = new ActionResult(ResultType.Successfully);
        LR.Append(this.AppendRow(User, RunOption, Titles.BusinessId, this.BusinessId.ToString(), BaseDetail.GetList()));
        LR.Append(this.AppendRow(User, RunOption, Titles.BusinessName, this.BusinessName, BaseDetail.GetList()));
        LR.Append(this.AppendRow(User, RunOption, Titles.BusinessTitle, this.BusinessTitle, BaseDetail.GetList()));
        LR.Append(this.AppendRow(User, RunOption, Titles.Code, this.BusinessCode, BaseDetail.GetList()));
        LR.Append(this.AppendRow(User, RunOption, Titles.Status, this.BusinessState.ToString(), BaseDetail.GetList()));
        LR.Append(this.AppendRow(User, RunOption, Titles.CalendarType, this.CalendarType.ToString(), BaseDetail.GetList()));
        LR.Append(this.AppendRow(User, RunOption, Titles.Country, this.Country.ToString(), BaseDetail.GetList()));
        LR.Append(this.AppendRow(User, RunOption, Titles.Currency, this.Currency.ToString(), BaseDetail.GetList()));
        LR.Append(this.AppendRow(User, RunOption, Titles.Zone, this.Zone.ToString(), BaseDetail.GetList()));
        if (Programs != null) LR.Append(this.AppendRow(User, RunOption, Titles.Program, Programs.ToString(), BaseDetail.GetList()));
        else LR.Append(this.AppendRow(User, RunOption, Titles.Program, User.Message(Messages.None), BaseDetail.GetList()));
        if (NumberFormat != null) LR.Append(this.AppendRow(User, RunOption, Titles.NumberFormat, NumberFormat.ToString(), BaseDetail.GetList()));
        else LR.Append(this.AppendRow(User, RunOption, Titles.NumberFormat, User.Message(Messages.None), BaseDetail.GetList()));
        if (Language != null) LR.Append(this.AppendRow(User, RunOption, Titles.Language, Language.ToString(), BaseDetail.GetList()));
        else LR.Append(this.AppendRow(User, RunOption, Titles.Language, User.Message(Messages.None), BaseDetail.GetList()));
        if (Rewriting != null) LR.Append(this.AppendRow(User, RunOption, Titles.ReWriting, Rewriting.Count.ToString(), BaseDetail.GetList()));
        else LR.Append(this.AppendRow(User, RunOption, Titles.ReWriting, User.Message(Messages.None), BaseDetail.GetList()));
        if (Restricts != null) LR.Append(this.AppendRow(User, RunOption, Titles.Restrict, Restricts.Count.ToString(), BaseDetail.GetList()));
        else LR.Append(this.AppendRow(User, RunOption, Titles.Restrict, User.Message(Messages.None), BaseDetail.GetList()));
        if (Groups != null) LR.Append(this.AppendRow(User, RunOption, Titles.Groups, Groups.Count.ToString(), BaseDetail.GetList()));
        else LR.Append(this.AppendRow(User, RunOption, Titles.Groups, User.Message(Messages.None), BaseDetail.GetList()));
        return LR;
    }
    /// <summary>
    /// The business value wins when present; otherwise whatever Application.Settings returns for
    /// the key is passed back, which may itself be null.
    /// </summary>
    public BaseSetting GetSetting(string KeyName)
    {
        BaseSetting BaseSetting;
        if (Settings[KeyName] != null) BaseSetting = Settings[KeyName];
        else  BaseSetting = Application.Settings[KeyName];
        return BaseSetting;
    }
    
    /// <summary>
    /// Stops and drops both existing timers before deciding on new ones, which also ends the
    /// OnStart timer created by Initial. Times are in milliseconds and the log shows whole seconds
    /// by integer division, so TaskTime 1500 logs as 1(sec).
    /// </summary>
    public void InitialThread(AdvUser User, RunOption RunOption)
    {
        if (this.Task != null)
        {
            this.Task.Stop();
            this.Task = null;
        }
        // The task timer is created only when the task is active and TaskTime is positive.
        // Otherwise the inactive state is logged.
        if ((Option.TaskActive) && (Option.TaskTime > 0))
        {
            Application.Savelog(User, RunOption,LogType.Information,ResultType.None,Titles.Task,Messages.ErrorInParser,string.Concat(Application.Title(Titles.Active),":",(Option.TaskTime / 1000).ToString(),"(sec)"));
            this.Task = new AdvTimer(Option.TaskTime, Task_Elapsed);
        }
        else Application.Savelog(User,RunOption,LogType.Information,ResultType.None,Titles.Thread,Messages.InitialTask,Application.Title(Titles.InActive));
        if (this.Thread != null)
        {
            this.Thread.Stop();
            this.Thread = null;
        }
        // The thread timer also needs a non-empty ThreadAction, which is copied onto the timer for
        // RunTheard to read.
        if ((Option.ThreadActive) && (Option.ThreadTime > 0) && (!String.IsNullOrEmpty(Option.ThreadAction)))
        {
            Application.Savelog(User, RunOption,LogType.Information,ResultType.None,Titles.Thread,Messages.Error,Application.Title(Titles.Thread) + ":" + Application.Title(Titles.Active) + ":" + (Option.ThreadTime / 1000).ToString() + "(sec)");
            this.Thread = new AdvTimer(Option.ThreadTime, Thread_Elapsed);
            this.Thread.ThreadAction = Option.ThreadAction;
        }
    }
    /// <summary>
    /// Static, so it works on the business that a new AdvUser resolves, not on the instance that
    /// owns the timer. It stamps ThreadUpdate on every tick, but Application.OnTask runs only when
    /// a task user exists and is logged in.
    /// </summary>
    public static void Task_Elapsed(Object sender, ElapsedEventArgs e) 
    { 
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("Task", ActType.Task))
        {
            Business CurrentB = User.Business(RunOption);
            if (CurrentB.Task != null) 
            {
                CurrentB.Task.ThreadUpdate = DateTime.Now;
                if ((CurrentB.TaskUser != null)&&(CurrentB.TaskUser.CheckLogin(RunOption)))
                {
                    using (Parameters Parameters = new Parameters())
                    {
                        Application.OnTask.Invoke(CurrentB.TaskUser, RunOption, Parameters);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The null check reads this instance's Thread, but the work runs on the business that
    /// User.Business resolves, which RunTheard then guards separately.
    /// </summary>
    public void Thread_Elapsed(Object sender, ElapsedEventArgs e) 
    { 
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("Theard", ActType.Task))
        {
            if (Thread == null) return;
            User.Business(RunOption).RunTheard(User,RunOption);
        }
    }
    /// <summary>
    /// Two guards prevent overlap: TheardIsRun, and a TimerCount that must be 0. TimerCount is
    /// raised before the work and lowered after it, on success and on exception alike, so it
    /// returns to 0 for the next tick.
    /// </summary>
    public void RunTheard(AdvUser User, RunOption RunOption)
    {
        if ((Thread == null)||(this.TheardIsRun)) return;
        this.TheardIsRun = true;
        if (Thread.TimerCount == 0)
        {
            Thread.TimerCount++;
            string S = Thread.ThreadAction;
            if (!String.IsNullOrEmpty(S))
            {
                string FTC = string.Empty;
                try
                {
                    // Uses the current user's program id when one resolves; otherwise
                    // Code.UserProgram.
                    int ProgramId = Code.UserProgram;
                    if (User.Program(RunOption)!=null)
                        ProgramId = User.Program(RunOption).ProgramId;
                    // ThreadAction is a comma-separated list. For example, "A,B" runs A, then B,
                    // each with its own RunOption and a Parameters object whose ObjectName is that
                    // name. An exception stops the remaining names.
                    string[] F = S.Split(',');
                    foreach(string N in F)
                    {
                        using (RunOption RunOption1 = new RunOption(RunOption, ProgramId, N, ActType.Task))
                        using (Parameters Parameters = new Parameters())
                        {
                            Parameters.Add("ObjectName",N);
                            // Holds the name being run so the catch block can report which entry
                            // failed.
                            FTC = N;
                            string MT = Application.Run(User,RunOption1,N,Parameters).ToString();
                                Application.Savelog(User,RunOption1,LogType.Information,ResultType.None,Titles.Thread,Messages.Error,N + "-" + MT.PadLeft(50) + "-Count:" + Thread.TimerCount.ToString());
                        }
                    }
                    // ThreadUpdate is stamped only after every name has run without an exception.
                    Thread.ThreadUpdate = DateTime.Now;
                    Thread.TimerCount--;
                }
                catch (Exception E)
                {
                        Application.Savelog(User,RunOption,LogType.Error,ResultType.None,Titles.Thread,Messages.Error,FTC + ":" + E.Message.PadLeft(50)  + "-Count:" + Thread.TimerCount.ToString());
                        Thread.TimerCount--;
                }
            }
        }
        TheardIsRun = false;
    }
    /// <summary>
    /// Builds the parameter set for the SpSelectUsers procedure on the platform source. An empty
    /// ParentId is sent as a null numeric, and the page index and page size come from SqlPaging.
    /// </summary>
    public AdvData Users(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, string ParentId, string Text, string OrderBy)
    {
        using(JsonObject BaseDetail = new JsonObject())
        {
            BaseDetail.Add("BusinessId",this.BusinessId,FieldType.Numeric);
            if (!String.IsNullOrEmpty(ParentId))
                BaseDetail.Add("ParentId",ParentId,FieldType.Numeric);
            else BaseDetail.Add("ParentId",null,FieldType.Numeric);
            BaseDetail.Add("Text",Text);
            BaseDetail.Add("OrderBy",OrderBy);
            BaseDetail.Add("PageIndex",SqlPaging.PageIndex, FieldType.Numeric);
            BaseDetail.Add("PagingCount",SqlPaging.PagingCount, FieldType.Numeric);
            // The using covers only the return statement, so CopyOption is disposed right after
            // ExecPro returns its data.
            using(SqlOption CopyOption = new SqlOption(SqlSource.Platform))
            return Query().ExecPro(User,RunOption,CopyOption, SqlPaging,"SpSelectUsers",BaseDetail);
        }
    }
    /// <summary>
    /// A rule is returned when its first AdvRule exists and allows use; failing that, when it is
    /// marked RuleDefault; otherwise null. For example, a rule with CanUse false but RuleDefault
    /// true is still returned.
    /// </summary>
    public AdvObjectRule GetRule(AdvUser User, RunOption RunOption, string RuleName)
    {
        if (this.Rules != null)
        {
            AdvObjectRule ObjectRule = this.Rules[RuleName];
            if (ObjectRule != null)
            {
                if ((ObjectRule.Rules != null)&&(ObjectRule.Rules.Count > 0))
                {
                    AdvRule Rule = ObjectRule.Rules[0];
                    if ((Rule != null)&&(Rule.CanUse)) return ObjectRule;
                }
                if (ObjectRule.RuleDefault) return ObjectRule;
            }
        }
        return null;
    }
    /// <summary>
    /// Same decision as the name overload, but looks the rule up by its ObjectRuleId.
    /// </summary>
    public AdvObjectRule GetRule(AdvUser User, RunOption RunOption, int ObjectRuleId)
    {
        if (this.Rules != null)
        {
            AdvObjectRule ObjectRule = this.Rules.GetById(ObjectRuleId);
            if (ObjectRule != null)
            {
                if ((ObjectRule.Rules != null)&&(ObjectRule.Rules.Count > 0))
                {
                    AdvRule Rule = ObjectRule.Rules[0];
                    if ((Rule != null)&&(Rule.CanUse)) return ObjectRule;
                }
                if (ObjectRule.RuleDefault) return ObjectRule;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the begin entry indexed by the language's id, or null when Begins itself is null.
    /// </summary>
    public BaseBegin Begin(Language SelectLanguage)
    {
        if (this.Begins != null)    {return Begins[SelectLanguage.LanguageId];}
        else return null;
    }
    /// <summary>
    /// Creates Notifications on first use. Each call records an Error-type, unread entry titled
    /// with the application's translation of Title, holding resultMessage and the current time.
    /// </summary>
    public void AddNofitication(LogType error, ResultType none, Titles Title, Messages message, string resultMessage)
    {
        if (this.Notifications == null) this.Notifications = new BusinessNotifications();
        this.Notifications.Add(NotificationType.Error,Application.Title(Title),resultMessage,"",DateTime.Now,false);
    }
    /// <summary>
    /// Runs the static OnStart callback, logs its result to the task log, and stops the timer so it
    /// fires only once. When OnStart is null, the timer is left running and the empty message is
    /// logged on every tick; an exception is logged and also leaves the timer running, so the call
    /// is retried on the next tick.
    /// </summary>
    public void OnStart_Elapsed(Object sender, ElapsedEventArgs e)
    {
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("Thread",ActType.Process))
        { 
            try
            {
                if (OnStart != null)
                {
                    using (JsonObject Parameters = new JsonObject())
                    {
                        ActionResult ARResult = Business.OnStart(User,RunOption,Parameters);
                        Application.SaveTaskLogs(LogType.Information,ResultType.None,ARResult.ToString());
                    }
                    this.Thread.Stop();
                }
                else Application.SaveTaskLogs(LogType.Information,ResultType.None,"OnStart Application is empty");
            }
            catch(Exception)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Start, Messages.Warning,"Error In Run OnStart Application");
            }
        } 
    } 
    /// <summary>
    /// CheckImageUrl's result is used only when BusinessLogo is set, differs from NoImageAddress
    /// and exists in Application.Files; otherwise the user's default business icon is returned.
    /// </summary>
    public object GetLogo(AdvUser User, RunOption RunOption)
    {
        string URL = Application.CheckImageUrl(User,RunOption,this.BusinessLogo,"","");
        if ((String.IsNullOrEmpty(this.BusinessLogo))||(String.Equals(this.BusinessLogo,this.NoImageAddress,StringComparison.OrdinalIgnoreCase))||(!Application.Files.Exists(User,RunOption,this.BusinessLogo)))
            URL = User.GetIcon(RunOption,"/object/Business.png");
        return URL;
    }
    /// <summary>
    /// Same rule as GetLogo, with a fixed background image as the fallback.
    /// </summary>
    public object GetBackground(AdvUser User, RunOption RunOption)
    {
        string URL = Application.CheckImageUrl(User,RunOption,this.BusinessBackground,"","");
        if ((String.IsNullOrEmpty(this.BusinessBackground))||(String.Equals(this.BusinessBackground,this.NoImageAddress,StringComparison.OrdinalIgnoreCase))||(!Application.Files.Exists(User,RunOption,this.BusinessBackground)))
        {
            URL = "/themes/base/images/background.png";
        }   
        return URL;
    }  
    /// <summary>
    /// Same rule as GetLogo, with a fixed cover image as the fallback.
    /// </summary>
    public object GetCover(AdvUser User, RunOption RunOption)
    {
        string URL = Application.CheckImageUrl(User,RunOption,this.BusinessCover,"","");
        if ((String.IsNullOrEmpty(this.BusinessCover))||(String.Equals(this.BusinessCover,this.NoImageAddress,StringComparison.OrdinalIgnoreCase))||(!Application.Files.Exists(User,RunOption,this.BusinessCover)))
        {
            URL = "/themes/base/images/cover.png";
        }   
        return URL;
    }
    /// <summary>
    /// Returns false and changes nothing when Base is null. The query objects built in the
    /// constructor are not rebuilt, so they keep the connection strings they were given.
    /// </summary>
    public bool Update(AdvUser User, RunOption RunOption, Business Base)
    {
        if (Base!=null)
        {
            // Only the record's fields (BusinessInfo) are copied: the running business keeps its
            // branches, programs, groups, options and languages. After copying, the connection
            // strings are rebuilt from BusinessConnection and BusinessData. Each falls back to the
            // application connection string when its name is empty.
            this.Copy(new BusinessInfo(Base));
            this.ConnectionString = Application.ConnectionString;
            if (!string.IsNullOrEmpty(this.BusinessConnection))
                this.ConnectionString = Application.GetConnectionString(User,RunOption,this.BusinessConnection);
            else
                this.ConnectionString = Application.ConnectionString;
            this.ConnectionData = Application.ConnectionString;
            if (!string.IsNullOrEmpty(this.BusinessData))
                this.ConnectionData = Application.GetConnectionString(User,RunOption,this.BusinessData);
            return true;
        }
        return false;
    }
    /// <summary>
    /// The Business section is always written. Each of the other sections is added only when its
    /// collection is non-null and non-empty, in the order Settings, Rewriting, Restricts,
    /// Manifests, Icons, begins, Rules, Parameters, and each item is serialized through its own
    /// ToJson.
    /// </summary>
    public Json SaveToJson(AdvUser User, RunOption RunOption)
    {
        Json BaseL = new Json();
        BaseL.Add("Business", this.ToJson()).Type = DataType.Json;
        if ((Settings!= null)&&(Settings.Count>0))
        {
            JsonItem BaseItem = BaseL.Add("Settings", "");
            BaseItem.Type = DataType.Group;
            BaseItem.Items = new JsonArray();
            foreach (BusinessSetting BaseClass in Settings)
            {
                var BaseItem1 = BaseItem.Items.Append("","");
                BaseItem1.Type = DataType.Json;
                BaseItem1.Items = BaseClass.ToJson().ToArray();
            }
        }
        if ((Rewriting!= null)&&(Rewriting.Count>0))
        {
            JsonItem BaseItem = BaseL.Add("Rewriting", "");
            BaseItem.Type = DataType.Group;
            BaseItem.Items = new JsonArray();
            foreach (BusinessRewriting BaseClass in Rewriting)
            {
                var BaseItem1 = BaseItem.Items.Append("","");
                BaseItem1.Type = DataType.Json;
                BaseItem1.Items = BaseClass.ToJson().ToArray();
            }
        }
        if ((Restricts!= null)&&(Restricts.Count>0))
        {
            JsonItem BaseItem = BaseL.Add("Restricts", "");
            BaseItem.Type = DataType.Group;
            BaseItem.Items = new JsonArray();
            foreach (BusinessRestrict BaseClass in Restricts)
            {
                var BaseItem1 = BaseItem.Items.Append("","");
                BaseItem1.Type = DataType.Json;
                BaseItem1.Items = BaseClass.ToJson().ToArray();
            }
        }
        if ((Manifests!= null)&&(Manifests.Count>0))
        {
            JsonItem BaseItem = BaseL.Add("Manifests", "");
            BaseItem.Type = DataType.Group;
            BaseItem.Items = new JsonArray();
            foreach (BusinessManifest BaseClass in Manifests)
            {
                var BaseItem1 = BaseItem.Items.Append("","");
                BaseItem1.Type = DataType.Json;
                BaseItem1.Items = BaseClass.ToJson().ToArray();
            }
        }
        if ((Icons!= null)&&(Icons.Count>0))
        {
            JsonItem BaseItem = BaseL.Add("Icons", "");
            BaseItem.Type = DataType.Group;
            BaseItem.Items = new JsonArray();
            foreach (BaseIcon BaseClass in Icons)
            {
                var BaseItem1 = BaseItem.Items.Append("","");
                BaseItem1.Type = DataType.Json;
                BaseItem1.Items = BaseClass.ToJson().ToArray();
            }
        }
        if ((Begins!= null)&&(Begins.Count>0))
        {
            // The begins collection is written under the key "Defaults", not "Begins".
            JsonItem BaseItem = BaseL.Add("Defaults", "");
            BaseItem.Type = DataType.Group;
            BaseItem.Items = new JsonArray();
            foreach (BusinessBegin BaseClass in Begins)
            {
                var BaseItem1 = BaseItem.Items.Append("","");
                BaseItem1.Type = DataType.Json;
                BaseItem1.Items = BaseClass.ToJson().ToArray();
            }
        }
        if ((Rules!= null)&&(Rules.Count>0))
        {
            JsonItem BaseItem = BaseL.Add("Rules", "");
            BaseItem.Type = DataType.Group;
            BaseItem.Items = new JsonArray();
            foreach (AdvObjectRule BaseClass in Rules)
            {
                var BaseItem1 = BaseItem.Items.Append("","");
                BaseItem1.Type = DataType.Json;
                BaseItem1.Items = BaseClass.ToJson().ToArray();
            }
        }
        if ((Parameters!= null)&&(Parameters.Count>0))
        {
            JsonItem BaseItem = BaseL.Add("Parameters", "");
            BaseItem.Type = DataType.Group;
            BaseItem.Items = new JsonArray();
            foreach (BusinessParameter BaseClass in Parameters)
            {
                var BaseItem1 = BaseItem.Items.Append("","");
                BaseItem1.Type = DataType.Json;
                BaseItem1.Items = BaseClass.ToJson().ToArray();
            }
        }
        return BaseL;
    }
    /// <summary>
    /// Returns BusinessName, which is null after Dispose.
    /// </summary>
    public override string ToString(){ return this.BusinessName; }
    /// <summary>
    /// The disposed flag makes the field clearing run once. base.Dispose(true) is called on every
    /// invocation, so the base class must tolerate repeated calls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            this.BusinessName = null;
            this.BusinessTitle = null;
            this.BusinessLogo = null;
            this.BusinessWebsite = null;
            this.BusinessEmail = null;
            this.BusinessTaxId = null;
            this.BusinessTel = null;
            this.BusinessPost = null;
            this.BusinessAddress = null;
            this.BusinessDataBase = null;
            this.BusinessConnection = null;    
            this.BusinessDomain = null;
            this.BusinessCode = null;
            disposed = true;
        }
        base.Dispose(true);
    }
}
