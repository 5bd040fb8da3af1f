/*
 * Holds the state of one user, signed in or anonymous, across requests: identity, group, locale
 * (language, zone, country, currency, calendar), selected business and program, settings, tokens
 * and log ids. Most values are resolved lazily, falling back to Application defaults. Most lookups
 * go through Business(RunOption), which picks the fixed default business, the user's or
 * host-filtered business list, or Application.Businesses, and initializes the chosen business on
 * first use. Program(RunOption, ...) then takes its program from the user's program list or from
 * the business default. SetBusiness, SetProgram and SetBegin change the cached business, program
 * and their ids together, and the program is cleared whenever the business or group changes. Login
 * and LoginOtp authenticate through UserHandler, while Themes, GetIcon and GetUrl build addresses
 * from the current theme, virtual host and develop mode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Serialization;

///<summary>
///AdvUser: get, set program user
///</summary>
public class AdvUser : UserInfo
{
    /// <summary>
    /// Read through WebLogId, which reports values not above Code.UserNoId as 0; only Reset writes
    /// it directly.
    /// </summary>
    private long _WebLogId;
    /// <summary>
    /// Readonly, so only a constructor can assign it; the copy constructor takes the source user's
    /// array reference rather than a new array.
    /// </summary>
    private readonly long[] _GroupsId;
    private int _ShowLogin;

    /// <summary>
    /// Cache filled by the first NumberFormat(RunOption) call and carried over by the copy
    /// constructor.
    /// </summary>
    public NumberFormat _NumberFormat;

    /// <summary>
    /// Token and TokenInitial can only be set from outside; GetToken and GetTokenInitial read them
    /// back, and Reset empties both.
    /// </summary>
    private string _Token { get; set; }
    private string _TokenInitial { get; set; }
    public string Token { set { _Token = value; } }
    public string TokenInitial { set { _TokenInitial = value; } }

    /// <summary>
    /// User Session table
    /// </summary>
    public UserSession Session { get; set; }

    /// <summary>
    /// User Class table
    /// </summary>
    public ApplicationClass UserClasses { get; set; }

    /// <summary> User class </summary>
    public ApplicationRoles UserRoles { get; set; }

    /// <summary>
    /// User Session Code
    /// </summary>
    private string _SecurityCode { get; set; }

    /// <summary>
    /// User selected business
    /// </summary>
    public bool IsSelectBusinesses { get; set; }

    /// <summary>
    /// Businesses this user may pick from. SetBusinesses, SetBusinessList, AddBusinessList,
    /// CheckBusiness or the host filter in Businesses(RunOption) fill it, and SetUser with
    /// ResetBusiness clears it. When it is non-empty, it takes precedence in BusinessId and
    /// Business(RunOption).
    /// </summary>
    [JsonIgnore][LoadIgnore] private Businesses _BusinessList { get; set; }
    /// <summary>
    /// Cached selected business. Business(RunOption, ...) fills it from the business list, and
    /// SetBusiness and ChangeBusiness replace it.
    /// </summary>
    private Business _Business { get; set; }

    /// <summary>
    /// SetPrograms sets this after a successful program choice, and SetUser with ResetProgram
    /// clears it.
    /// </summary>
    public bool IsSelectPrograms { get; set; }

    /// <summary>
    /// Program List after login
    /// </summary>
    private ProgramList _ProgramList { get; set; }

    /// <summary>
    /// Program base after login
    /// </summary>
    private ProgramBase _Program { get; set; }

    /// <summary>
    /// Program Type
    /// </summary>
    private string _ProgramType { get; set; }

    /// <summary> Program Type </summary>
    public string ProgramType
    {
        // Only _SetProgram writes it: the caller's tag plus the program id, e.g. "SetBegin:12", or
        // just the tag when the program is cleared.
        get { return _ProgramType; }
    }

    /// <summary>
    /// Platform Type
    /// </summary>
    public PlatformType PlatformType { get; set; }

    /// <summary>
    /// User Device Type
    /// </summary>
    public Smart.OperatingSystem OperatingSystem { get; set; }

    ///<summary>
    ///Page Request for security
    ///</summary>
    public int ActionCount { get; set; }

    ///<summary>
    ///Page Count for security
    ///</summary>
    public int DataCount { get; set; }

    ///<summary> Is secure login </summary>
    public bool IsSecure { get; set; }

    /// <summary> User E-mail </summary>
    public string Email { get; set; }

    /// <summary> User Themes </summary>
    public string UserThemes { get; set; }

    /// <summary> User DB Schema </summary>
    public string UserSchema { get; set; }

    /// <summary> User Default Page </summary>
    public string DefaultPage { get; set; }

    /// <summary>
    /// User Theme file name
    /// </summary>
    public string _ThemesName { get; set; }

    /// <summary>
    /// User WebLog Id
    /// </summary>
    public long WebLogId
    {
        get
        {
            // Any value not above Code.UserNoId is reported as 0, so callers never see the marker
            // itself.
            if (_WebLogId > Code.UserNoId)
            {
                return _WebLogId;
            }
            else
            {
                return 0;
            }
        }
        set
        {
            // Zero and negative values are ignored, so once set the id can only be replaced by
            // another positive one; Reset clears the field directly instead.
            if (value > 0)
            {
                _WebLogId = value;
            }
        }
    }

    ///<summary> User ServiceLog Id </summary>
    public long _ServiceLogId = Code.UserNoId;

    /// <summary>
    /// Unlike WebLogId, an unset value reads back as Code.UserNoId rather than 0. The setter
    /// likewise ignores values not above zero, which is why Reset writes the field directly.
    /// </summary>
    public long ServiceLogId
    {
        get
        {
            if (_ServiceLogId > Code.UserNoId)
            {
                return _ServiceLogId;
            }
            else
            {
                return Code.UserNoId;
            }
        }
        set
        {
            if (value > 0)
            {
                _ServiceLogId = value;
            }
        }
    }

    /// <summary> Is blocked </summary>
    public bool Blocked { get; set; }

    /// <summary> User Status </summary>
    public UserStatus Status { get; set; }

    /// <summary>
    /// Organizatin Root
    /// </summary>
    [LoadIgnore][JsonIgnore] public AdvCanvas Canvas { get; set; }

    /// <summary> OnBrowse result to be showed </summary>
    public string OnBrowseResult { get; set; }

    /// <summary> If user browse was modified and result resend to client </summary>
    private int _BranchId { get; set; } = Code.UserBusiness;
    /// <summary>
    /// Starts at Code.UserProgram, the marker that ProgramId, GetProgramId and Program treat as no
    /// program chosen yet.
    /// </summary>
    private int _ProgramId { get; set; } = Code.UserProgram;
    public bool Modify { get; set; }

    /// <summary> User initials </summary>
    [LoadIgnore][JsonIgnore] public UserInitials Initials { get; set; }

    /// <summary> User settings per each program </summary>
    [LoadIgnore][JsonIgnore] public UserSettings Settings { get; set; }

    /// <summary>Temp Options List</summary>
    [LoadIgnore][JsonIgnore] public JsonList TempOptions { get; set; }

    /// <summary>
    /// User duration
    /// </summary>
    public DateTime Duration { get; set; } = DateTime.Now;

    /// <summary>
    /// User has settings
    /// </summary>
    public bool HasUserSetting { get; set; } = true;

    /// <summary>
    /// Compares the group name with Application.DefaultAdminGroup, ignoring case; a null or empty
    /// ParentName is never the admin group. SetProgram lets only this group select program 0 or
    /// Code.UserNoId.
    /// </summary>
    public bool IsAdminGroup
    {
        get
        {
            return !String.IsNullOrEmpty(ParentName) &&
                String.Equals(ParentName, Application.DefaultAdminGroup, StringComparison.OrdinalIgnoreCase);
        }
    }


    /// <summary>
    /// True only for the configured administrator name, compared without case; CheckLogin accepts
    /// this user before any security check.
    /// </summary>
    public bool IsAdministrator
    {
        get
        {
            return !String.IsNullOrEmpty(UserName) &&
                String.Equals(UserName, Application.DefaultAdministrator, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Same case-insensitive match as IsAdministrator, against Application.DefaultSystemUser.
    /// </summary>
    public bool IsSystemUser
    {
        get
        {
            return !String.IsNullOrEmpty(UserName) &&
                String.Equals(UserName, Application.DefaultSystemUser, StringComparison.OrdinalIgnoreCase);
        }
    }

    public long[] GroupsId
    {
        get { return _GroupsId; }
    }

    public int ShowLogin
    {
        get { return _ShowLogin; }
        set
        {
            _ShowLogin = value;
        }
    }

    /// <summary>
    /// Resolution order: with FixDefaultBusiness, the default business's id, which is never stored.
    /// Otherwise, while the inherited _BusinessId still holds Code.UserBusiness, the search tries
    /// the first entry of the user's business list, then Application.DefaultBusiness, then the
    /// first of Application.Businesses. The first hit is stored in _BusinessId, so later reads skip
    /// the search. If nothing is found, the marker is returned.
    /// </summary>
    public override int BusinessId
    {
        get
        {
            if (Application.FixDefaultBusiness)
            {
                return Application.DefaultBusiness.BusinessId;
            }
            else
            {
                if (_BusinessId == Code.UserBusiness)
                {
                    if (_BusinessList != null && _BusinessList.Count > 0)
                    {
                        _BusinessId = _BusinessList.GetIndex(0).BusinessId;
                    }
                    else
                    {
                        if (Application.DefaultBusiness != null)
                        {
                            _BusinessId = Application.DefaultBusiness.BusinessId;
                        }
                        else
                        {
                            if (Application.Businesses.Count > 0)
                            {
                                _BusinessId = Application.Businesses.GetIndex(0).BusinessId;
                            }
                        }
                    }
                }
                return _BusinessId;
            }
        }
    }

    public int ProgramId
    {
        get
        {
            // Under FixDefaultProgram, only anonymous users (CheckUser false) are pinned to the
            // default program; a logged-in user falls through to the cached id.
            if ((Application.FixDefaultProgram) && (!(CheckUser())))
            {
                return Application.DefaultProgram.ProgramId;
            }
            else
            {
                // With no program chosen yet, the platform id is taken and stored, so later reads
                // return it until _SetProgram changes it.
                if (_ProgramId == Code.UserProgram)
                {
                    _ProgramId = Platform.PlatformId;
                }
                return _ProgramId;
            }
        }
    }

    /// <summary>
    /// Computed once, from the user's program or from ApplicationBase.NumberFormat when no program
    /// resolves, and then cached. A later program change does not refresh it.
    /// </summary>
    public NumberFormat NumberFormat(RunOption RunOption)
    {
        if (_NumberFormat == null)
        {
            ProgramBase UserProgram = Program(RunOption, Code.UserProgram);
            if (UserProgram != null)
            {
                _NumberFormat = UserProgram.NumberFormat;
            }
            else
            {
                _NumberFormat = ApplicationBase.NumberFormat;
            }
        }
        return _NumberFormat;
    }

    #region Constructor

    /// <summary>
    /// Begins with locale values from the default business, or from Application when there is no
    /// default business.
    /// </summary>
    public AdvUser()
    {
        Initial();
    }

    /// <summary>
    /// Copies identity, group, log ids, status, locale, counters and Duration from another user.
    /// Initial runs first, and the source's locale then overwrites its values. Tokens, session,
    /// security code, business list and program selection are not copied, so the new user resolves
    /// them again.
    /// </summary>
    public AdvUser(AdvUser User)
    {
        Initial();
        UserId = User.UserId;
        ParentId = User.ParentId;
        ParentName = User.ParentName;
        _GroupsId = User._GroupsId;
        WebLogId = User.WebLogId;
        ServiceLogId = User.ServiceLogId;
        Blocked = User.Blocked;
        Status = User.Status;
        Zone = User.Zone;
        Country = User.Country;
        Currency = User.Currency;
        UserCalendar = User.UserCalendar;
        _NumberFormat = User._NumberFormat;
        Modify = User.Modify;
        Language = User.Language;
        IsSecure = User.IsSecure;
        PlatformType = User.PlatformType;
        ActionCount = User.ActionCount;
        DataCount = User.DataCount;
        Duration = User.Duration;

        // New UserSettings and JsonArray instances are built from the source's, so this user's
        // Dispose disposes its own instances and not the source's.
        if (User.Settings != null) { Settings = new UserSettings(User.Settings); }
        if (User.TempOptions != null) { TempOptions = new JsonArray(User.TempOptions); }
    }
    #endregion

    #region LogIn

    /// <summary> Program list attached to the user </summary>
    /// <returns></returns>
    public ProgramList Programs(RunOption RunOption)
    {
        // With no cached list, every call fetches the list from UserHandler without storing it
        // here; SetProgramList and SetPrograms fill the cache.
        if (_ProgramList == null)
        {
            return UserHandler.GetPrograms(this, RunOption, UserId, ParentId);
        }
        else
        {
            return _ProgramList;
        }
    }

    /// <summary> Get list of business for user </summary>
    public Businesses Businesses(RunOption RunOption)
    {
        // A non-empty cached list always wins, whether it was set explicitly or by an earlier host
        // filter.
        if (_BusinessList != null && _BusinessList.Count > 0)
        {
            return _BusinessList;
        }
        else
        {
            if (Application.FixDefaultBusiness)
            {
                return Application.Businesses;
            }
            else
            {
                // With a page context and Application.IsCheckBusiness, the list becomes the
                // businesses whose BusinessDomain equals the request host, ignoring case. If none
                // match, the empty list is returned, and the next call filters again because an
                // empty list does not count as cached.
                if (IsCheckBusiness(RunOption))
                {
                    if (_BusinessList == null) { _BusinessList = new Businesses(); }
                    string Host = GetDomain(RunOption);
                    foreach (Business CurrentBusiness in Application.Businesses)
                    {
                        if (String.Equals(CurrentBusiness.BusinessDomain, Host, StringComparison.OrdinalIgnoreCase))
                        {
                            _BusinessList.Add(CurrentBusiness);
                        }
                    }
                    return _BusinessList;
                }
                else
                {
                    // Without a page context, or with host checking off, every application
                    // business is offered.
                    return Application.Businesses;
                }
            }
        }
    }

    /// <summary>
    /// Initial
    /// </summary>
    public void Initial()
    {
        // The default business's locale is preferred; the Application-wide values apply only when
        // no default business exists.
        if (Application.DefaultBusiness != null)
        {
            Currency = Application.DefaultBusiness.Currency;
            Country = Application.DefaultBusiness.Country;
            Zone = Application.DefaultBusiness.Zone;
            Language = Application.DefaultBusiness.Language;
        }
        else
        {
            Currency = Application.Currency;
            Country = Application.Country;
            Zone = Application.Zone;
            Language = Application.Language;
        }
    }

    /// <summary>
    /// Translate a Enum massage.
    /// </summary>
    /// <param name="Message"></param>
    /// <returns> The string of the enum Message </returns>
    public string Message(Enum Message)
    {
        // Text is looked up by the enum member's name; e.g. Messages.Success is looked up as
        // "Success". A null enum gives an empty string without any lookup.
        if (Message != null)
        {
            return Language.GetString(Message.ToString());
        }
        else
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Translate a Message.
    /// </summary>
    /// <param name="Message"></param>
    /// <returns> The string of the Enum:message Title </returns>
    public string Message(Messages Message)
    {
        return Language.GetString(Message.ToString());
    }

    /// <summary>
    /// Display the title
    /// </summary>
    /// <param name="Title"></param>
    /// <returns>The string of the Enum:Title Title</returns>
    public string Title(Titles Title)
    {
        return Language.GetString(Title.ToString());
    }
    /// <summary>
    /// Translates both members and joins them with one space: "&lt;action text&gt; &lt;title
    /// text&gt;".
    /// </summary>
    public string Title(Titles Action, Titles Title)
    {
        return Language.GetString(Action.ToString()) + " " + Language.GetString(Title.ToString());
    }

    /// <summary>
    /// Display the title
    /// </summary>
    /// <param name="Title"></param>
    /// <returns> The string of the Title enum Title </returns>
    public string Title(Enum Title)
    {
        if (Title != null)
        {
            return Language.GetString(Title.ToString());
        }
        else
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Translate a suggestion.
    /// </summary>
    /// <param name="Suggest"></param>
    /// <returns> The string of the Suggest enum </returns>
    public string Suggestion(Suggestions Suggest)
    {
        return Language.GetString(Suggest.ToString());
    }

    /// <summary>
    /// Return user Calendar
    /// </summary>
    public CalendarType CalendarType(RunOption RunOption)
    {
        // Order: a positive UserCalendar that is a defined CalendarType, then the business
        // calendar unless it is None, then the language's calendar. GetValueOrDefault turns a null
        // UserCalendar into 0, which falls through to the business.
        int UserCalendarId = UserCalendar.GetValueOrDefault();
        if (UserCalendarId > 0 && Code.CheckEnum(typeof(CalendarType), UserCalendarId))
        {
            return Code.ToEnum<CalendarType>(UserCalendarId, global::CalendarType.Gregorian);
        }
        else
        {
            if (Business(RunOption) != null && Business(RunOption).CalendarType != global::CalendarType.None)
            {
                return Business(RunOption).CalendarType;
            }
            else
            {
                return Language.CalendarType;
            }
        }
    }

    /// <summary>
    /// Both a page and its HTTP context must exist, because the host filter reads the request host.
    /// </summary>
    public bool IsCheckBusiness(RunOption RunOption)
    {
        return (RunOption.Page != null && RunOption.Page.Context != null) && (Application.IsCheckBusiness);
    }

    public string IpAddress(RunOption RunOption)
    {
        if (RunOption.Page.Context != null)
        {
            if (RunOption.Page.Context.Request.Headers.ContainsKey("CF-Connecting-IP"))
            {
                return RunOption.Page.Context.Request.Headers["CF-Connecting-IP"].ToString();

            }
            else
            {
                return RunOption.Page.Context.Connection.RemoteIpAddress.ToString();
            }
        }
        else
        {
            return "0.0.0.0";
        }
    }

    /// <summary>
    /// Returns the numeric value of the DebugMode member.
    /// </summary>
    public int GetDebug(DebugMode Debug)
    {
        return (int)Debug;
    }

    /// <summary> Get User Group </summary>
    /// <returns> This method create user group </returns>
    public UserGroup GetGroup(RunOption RunOption)
    {
        return GetGroup(RunOption, ParentId);
    }

    /// <summary>
    /// The long id is converted to int for the Groups indexer; Convert.ToInt32 throws
    /// OverflowException for ids outside the int range. The result is null when there is no
    /// business, no group table or no such group.
    /// </summary>
    public UserGroup GetGroup(RunOption RunOption, long GroupId)
    {
        Business Business = this.Business(RunOption);
        if (Business != null && Business.Groups != null && Business.Groups[Convert.ToInt32(GroupId)] != null)
        {
            return Business.Groups[Convert.ToInt32(GroupId)];
        }
        return null;
    }

    /// <summary> User program base </summary>
    /// <returns></returns>
    public ProgramBase Program(RunOption RunOption)
    {
        return Program(RunOption, Code.UserProgram);
    }
    /// <summary>
    /// An anonymous user gets the default program whenever one exists, initialized on first use,
    /// whatever id was asked for.
    /// </summary>
    public ProgramBase Program(RunOption RunOption, int ProgramId)
    {
        if ((!CheckUser()) && Application.DefaultProgram != null)
        {
            if (!(Application.DefaultProgram.IsRunning))
            {
                Application.DefaultProgram.Initial(this, RunOption);
            }
            return Application.DefaultProgram;
        }
        // A request for the user's own program is narrowed to the program the RunOption already
        // carries, if it carries one.
        if (ProgramId == Code.UserProgram && RunOption.ProgramId != Code.UserProgram) { ProgramId = RunOption.ProgramId; }

        // GetProgramId may itself pick and store the business default program, so it has to run
        // before _Program is checked below.
        int UserProgram = GetProgramId(RunOption);
        if (ProgramId == Code.UserProgram || ProgramId == UserProgram)
        {

            // The cached program is returned after Initial is called, which happens only when
            // IsRunning is false.
            if (_Program != null)
            {
                if (!(_Program.IsRunning))
                {
                    _Program.Initial(this, RunOption);
                }
                return _Program;
            }
            else
            {
                // The program comes from the user's list by id, or else from the business default.
                // _SetProgram stores it and also writes its id into RunOption.ProgramId. If the
                // business does not resolve, the method ends with null.
                if (Business(RunOption, BusinessId) != null)
                {
                    ProgramList UserPrograms = Programs(RunOption);
                    if (UserPrograms != null && UserPrograms[UserProgram] != null)
                    {
                        _SetProgram(RunOption, UserPrograms[UserProgram], "Program");
                    }
                    else
                    {
                        _SetProgram(RunOption, Business(RunOption).Program(this, RunOption), "Program");
                    }

                    if ((_Program != null) && (!(_Program.IsRunning)))
                    {
                        _Program.Initial(this, RunOption);
                    }
                    return _Program;
                }
            }
        }
        else
        {
            // Any other id is resolved the same way but is not cached, so the user's selected
            // program stays as it was.
            if (Business(RunOption, BusinessId) != null)
            {
                ProgramList UserPrograms = Programs(RunOption);
                ProgramBase TmpProgram = null;
                if (UserPrograms != null && UserPrograms[ProgramId] != null)
                {
                    TmpProgram = UserPrograms[ProgramId];
                }
                else
                {
                    TmpProgram = Business(RunOption).Program(this, RunOption);
                }

                if ((TmpProgram != null) && (!(TmpProgram.IsRunning)))
                {
                    TmpProgram.Initial(this, RunOption);
                }
                return TmpProgram;
            }
        }

        return null;
    }

    public Business Business(RunOption RunOption)
    {
        return Business(RunOption, BusinessId);
    }
    public Business Business(RunOption RunOption, int BusinessId)
    {
        return Business(RunOption, BusinessId, Code.UserBusiness);
    }
    /// <summary>
    /// With FixDefaultBusiness, the default business is always returned, initialized once.
    /// Otherwise a non-empty business list wins: the cached _Business, or the entry for
    /// this.BusinessId picked from Businesses(RunOption), is initialized if needed and returned.
    /// </summary>
    public Business Business(RunOption RunOption, int BusinessId, int BranchId)
    {
        if (Application.FixDefaultBusiness)
        {
            if ((Application.DefaultBusiness != null) && (!(Application.DefaultBusiness.IsInitial)))
            {
                Application.DefaultBusiness.Initial(this, RunOption, true);
            }
            return Application.DefaultBusiness;
        }
        else
        {
            if (_BusinessList != null && _BusinessList.Count > 0)
            {
                if (_Business == null)
                {
                    _Business = SelectFromBusinesses(Businesses(RunOption), this.BusinessId);
                }
                if (_Business != null && !_Business.IsInitial)
                {
                    _Business.Initial(this, RunOption, true);
                }
                return _Business;
            }
            // Anonymous users without a business list get the default business, which is not
            // initialized here.
            if ((!(CheckUser())) && Application.DefaultBusiness != null)
            {
                return Application.DefaultBusiness;
            }

            // Asking for the user's own business caches it in _Business. If the pick came from the
            // first-entry fallback and differs from this.BusinessId, SetBusiness moves the user to
            // it, which also clears the program and re-runs the group start.
            if ((BusinessId == Code.UserBusiness) || (BusinessId == this.BusinessId))
            {
                if (_Business == null)
                {
                    _Business = SelectFromBusinesses(Businesses(RunOption), this.BusinessId);
                }

                if ((_Business != null) && (_Business.BusinessId != this.BusinessId))
                {
                    SetBusiness(RunOption, UserId, ParentId, _Business.BusinessId, out ActionMessage Note);
                }

                if ((_Business != null) && (!(_Business.IsInitial)))
                {
                    _Business.Initial(this, RunOption, true);
                }
                return _Business;
            }
            else
            {
                // Another business id is looked up without changing the user's selection; if that
                // id is absent, the first business is returned instead.
                Business TmpBusiness = SelectFromBusinesses(Businesses(RunOption), BusinessId);
                if ((TmpBusiness != null) && (!(TmpBusiness.IsInitial)))
                {
                    TmpBusiness.Initial(this, RunOption, true);
                }
                return TmpBusiness;
            }

        }


    }

    /// <summary>
    /// Falls back to the first business when the id is not in the list, and returns null only for a
    /// null or empty list. Example: with ids 4 and 7, a request for 9 gives business 4.
    /// </summary>
    private Business SelectFromBusinesses(Businesses SelectBusinesses, int BusinessId)
    {
        Business Result = null;
        if (SelectBusinesses != null && SelectBusinesses.Count > 0)
        {
            if (SelectBusinesses[BusinessId] != null)
            {
                Result = SelectBusinesses[BusinessId];
            }
            else
            {
                Result = SelectBusinesses.GetIndex(0);
            }
        }
        return Result;
    }

    /// <summary>
    /// Set BusinessList
    /// </summary>
    /// <returns> Boolean (True) </returns>
    public bool SetBusinesses(RunOption runOption, Businesses Businesses)
    {
        _BusinessList = Businesses;
        if (_BusinessList != null && _BusinessList.Count > 0)
        {
            _BusinessId = _BusinessList.GetIndex(0).BusinessId;
            IsSelectBusinesses = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// The text is resolved through Application.Businesses.GetList, and the outcome is returned as
    /// a Success or ErrorFindBusiness message.
    /// </summary>
    public bool SetBusinesses(RunOption RunOption, string businesses, out ActionMessage Message)
    {
        bool Result = SetBusinesses(RunOption, Application.Businesses.GetList(businesses));
        if (Result)
        {
            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return Result;
        }
        else
        {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, this.Message(Messages.ErrorFindBusiness));
            return Result;
        }
    }

    /// <summary>
    /// Keeps only those programs of the current business named in Programs and selects the first.
    /// An empty result still leaves the empty list stored and returns false with ErrorFindProgram.
    /// </summary>
    public bool SetPrograms(RunOption RunOption, string Programs, out ActionMessage Message)
    {
        if (this.Business(RunOption).Programs != null)
        {
            SetProgramList(this.Business(RunOption).Programs.GetList(Programs));
            if (_ProgramList != null && _ProgramList.Count > 0)
            {
                Message = new ActionMessage(ResultType.Success, Messages.Success);
                _SetProgram(RunOption, _ProgramList.GetIndex(0), "SetPrograms");
                IsSelectPrograms = true;
                return true;
            }
            else
            {
                Message = new ActionMessage(ResultType.Error, Messages.ErrorFindProgram, this.Message(Messages.ErrorFindProgram));
                return false;
            }
        }
        else
        {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindProgram, this.Message(Messages.ErrorFindProgram));
            return false;
        }
    }

    /// <summary>
    /// Keeps _Program, _ProgramId and _ProgramType in step. For a real program, it also writes the
    /// id into RunOption.ProgramId so later lookups in the same run see it. The null branch never
    /// touches RunOption, which is why SetUser can pass null. Example: program 12 set from SetBegin
    /// gives _ProgramType "SetBegin:12".
    /// </summary>
    private void _SetProgram(RunOption RunOption, ProgramBase ProgramBase, string ProgramType)
    {
        if (ProgramBase != null)
        {
            _Program = ProgramBase;
            _ProgramId = ProgramBase.ProgramId;
            _ProgramType = ProgramType + ":" + ProgramBase.ProgramId.ToString();
            RunOption.ProgramId = ProgramBase.ProgramId;
        }
        else
        {
            _Program = null;
            _ProgramId = Code.UserProgram;
            _ProgramType = ProgramType;
        }
    }

    /// <summary>
    /// Unlike ProgramId, a missing program is resolved from the business default and stored through
    /// _SetProgram, not taken from the platform id. If the business has no default program, the
    /// marker is returned.
    /// </summary>
    public int GetProgramId(RunOption RunOption)
    {
        if ((Application.FixDefaultProgram) && (!(CheckUser())))
        {
            return Application.DefaultProgram.ProgramId;
        }
        else
        {
            if (_ProgramId == Code.UserProgram)
            {
                Business UserBusiness = Business(RunOption);
                if (UserBusiness != null)
                {
                    if (UserBusiness.Program(this, RunOption) != null)
                    {
                        _SetProgram(RunOption, UserBusiness.Program(this, RunOption), "GetProgramId");
                    }
                }
            }

            return _ProgramId;
        }
    }

    /// <summary>
    /// When the id is already selected and a program is loaded, nothing happens and the call
    /// succeeds. Otherwise, ids 0 and Code.UserNoId are refused outside the admin group. The
    /// program is looked up in the user's program list, or else requested from UserHandler for the
    /// group in ParentId, and SetBegin applies it. The list must be non-empty even when the default
    /// program ends up being used.
    /// </summary>
    public bool SetProgram(RunOption RunOption, long UserId, long ParentId, int SelectProgramId, out ActionMessage Note)
    {
        if (SelectProgramId != _ProgramId || _Program == null)
        {
            if ((SelectProgramId == 0) && (!(IsAdminGroup)))
            {
                Note = new ActionMessage(ResultType.Error, Messages.ErrorLoginInApplication, "ParentId:" + ParentId.ToString()); return false;
            }

            if ((SelectProgramId == Code.UserNoId) && (!(IsAdminGroup)))
            {
                Note = new ActionMessage(ResultType.Error, Messages.ErrorLoginInPlatform, "ParentId:" + ParentId.ToString()); return false;
            }

            Business UserBusiness = Business(RunOption);
            ProgramList BaseProgramList = UserHandler.GetUserProgramList(this, RunOption, UserId, ParentId);
            if (BaseProgramList != null && BaseProgramList.Count > 0)
            {
                UserGroup SelectGroup = UserBusiness.Groups[ParentId];
                if (SelectGroup != null)
                {
                    ProgramBase SelectProgram = BaseProgramList[SelectProgramId];
                    if (SelectProgram == null)
                    {
                        SelectProgram = UserHandler.GetDefaultProgram(this, RunOption, SelectGroup, SelectProgramId, out Note);
                        if (SelectProgram == null) { return false; }
                    }
                    // In any debug mode, the chosen program and the page path go to the
                    // application log.
                    if (RunOption.DebugMode != DebugMode.None)
                    {
                        Application.ApplicationLog.Append(LogType.Debugging, "SetProgram", SelectProgram.ToString() + ":" + RunOption.Page.Path(RunOption));
                    }

                    if (SetBegin(RunOption, SelectProgram, SelectGroup, out ActionMessage SetBeginNote))
                    {
                        Note = new ActionMessage(ResultType.Success, Messages.None, String.Empty);
                        return true;
                    }
                    else
                    {
                        // A failed SetBegin is reported as ErrorInLogin, with the group title and
                        // SetBegin's own note appended.
                        Note = new ActionMessage(ResultType.Error, Messages.ErrorInLogin, Title(Titles.Group) + ":" + SelectGroup.GroupTitle + " " + SetBeginNote?.ToString());
                        return false;
                    }
                }
                else
                {
                    Note = new ActionMessage(ResultType.Error, Messages.ErrorInLogin, Message(Messages.ErrorFindGroup));
                    return false;
                }
            }
            else
            {
                Note = new ActionMessage(ResultType.Error, Messages.ErrorFindListOfProgram, Message(Messages.ErrorFindListOfProgram)); ;
                return false;
            }
        }
        else
        {
            Note = new ActionMessage(ResultType.Success, Messages.None, String.Empty);
            return true;
        }
    }

    /// <summary>
    /// Only a real id that differs from the current one causes a switch; the same id or the marker
    /// succeeds with no change.
    /// </summary>
    public bool SetBusiness(RunOption RunOption, long UserId, long ParentId, int SelectBusiness, out ActionMessage Note)
    {
        if ((SelectBusiness != Code.UserBusiness) && (SelectBusiness != _BusinessId))
        {
            Businesses Businesses = this.Businesses(RunOption);
            if (Businesses != null && Businesses[SelectBusiness] != null)
            {
                // Order matters here. The program list and program are cleared before the business
                // is initialized, so the program chosen later belongs to the new business.
                // _SetProgram(null) also resets _ProgramId to Code.UserProgram before that id is
                // passed to GetDefaultProgram.
                _BusinessId = SelectBusiness;
                _Business = Businesses[_BusinessId];
                _ProgramList = null;
                _SetProgram(RunOption, null, "SetBusiness");
                if (_Business != null && !_Business.IsInitial && !_Business.Initial(this, RunOption, true))
                {
                    Note = new ActionMessage(ResultType.Error, Messages.ErrorInInitial, String.Empty); return false;
                }
                Language SelectLanguage = _Business.Language;

                // The user takes the business language when the business has one that differs from
                // the current language.
                if (SelectLanguage != null && Language.LanguageId != SelectLanguage.LanguageId)
                {
                    SetLanguage(RunOption, SelectLanguage);
                }

                // The user's current group must exist in the new business. Otherwise the switch
                // fails with ErrorNotAccess, although _BusinessId, _Business and the language have
                // already been changed by then.
                if (_Business.Groups != null && _Business.Groups[ParentId] != null)
                {
                    ProgramBase SelectProgram = UserHandler.GetDefaultProgram(this, RunOption, _Business.Groups[ParentId], _ProgramId, out Note);
                    if (SelectProgram == null) { return false; }
                    if (SetBegin(RunOption, SelectProgram, _Business.Groups[ParentId], out Note))
                    {
                        Note = new ActionMessage(ResultType.Success, Messages.None, String.Empty);
                        return true;
                    }
                    else
                    {
                        Note = new ActionMessage(ResultType.Error, Messages.ErrorNotAccess, "ParentId:" + ParentId.ToString()); return false;
                    }
                }
                else
                {
                    Note = new ActionMessage(ResultType.Error, Messages.ErrorNotAccess, "ParentId:" + ParentId.ToString()); return false;
                }
            }
            else { Note = new ActionMessage(ResultType.Error, Messages.ErrorFindListOfBusiness, "ParentId:" + ParentId.ToString()); return false; }
        }
        else
        {
            Note = new ActionMessage(ResultType.Success, Messages.None, String.Empty); return true;
        }
    }

    /// <summary>
    /// Like SetBusiness, but only swaps and initializes the business; the program, program list and
    /// language are left as they are.
    /// </summary>
    internal bool ChangeBusiness(RunOption RunOption, int SelectBusiness)
    {
        Businesses Businesses = this.Businesses(RunOption);
        if (Businesses != null && Businesses[SelectBusiness] != null)
        {
            _BusinessId = SelectBusiness;
            _Business = Businesses[_BusinessId];
            if ((_Business != null) && (!(_Business.IsInitial)) && !_Business.Initial(this, RunOption, true))
            {
                return false;
            }
            return true;
        }
        else { return false; }
    }

    /// <summary>
    /// Get Option from business database
    /// </summary>
    /// <returns></returns>
    public ActionResult GetOption(string OptionName)
    {
        // Builds a short-lived Browse RunOption, disposed after the lookup, for callers that have
        // none.
        using (RunOption NewOption = new RunOption("User", ActType.Browse))
        {
            return GetOption(NewOption, OptionName, null);
        }
    }

    public ActionResult GetOption(RunOption RunOption, string OptionName, JsonList BaseDetail)
    {
        return new ActionResult(ShortCodeUser.GetBaseOption(this, RunOption, this, OptionName, new JsonArray(), null, BaseDetail));
    }

    public string GetUserImage(RunOption RunOption)
    {
        // Order: the UserImage property, then the UserImg setting, then the theme's
        // /profile/unknown.png icon whenever the chosen path is empty or Application.Files does
        // not find it.
        string UrlImage = UserImage;
        if (String.IsNullOrEmpty(UrlImage) && HasSettings("UserImg"))
        {
            UrlImage = GetSettings("UserImg");
        }
        if (String.IsNullOrEmpty(UrlImage) || !(Application.Files.Exists(this, RunOption, UrlImage)))
        {
            UrlImage = GetIcon(RunOption, "/profile/unknown.png");
        }

        return UrlImage;
    }

    /// <summary>
    /// Replaces identity and group. ResetBusiness drops the cached business and list; ResetProgram
    /// drops the program list and, through _SetProgram, the program and its id. Null UserData
    /// blanks name, image, first and last name, but not Email or TwoFactorEnabled.
    /// </summary>
    public bool SetUser(long UserId, long ParentId, string ParentName, bool ResetBusiness, bool ResetProgram, JsonList UserData)
    {
        this.UserId = UserId;
        this.ParentId = ParentId;
        this.ParentName = ParentName;
        if (ResetBusiness == true)
        {
            IsSelectBusinesses = false;
            _Business = null; _BusinessList = null;
        }
        if (ResetProgram == true)
        {
            IsSelectPrograms = false;
            _ProgramList = null;
            _SetProgram(null, null, "SetUser");
        }

        if (UserData != null)
        {
            if (!(UserData.IsNullOrEmpty("UserName"))) { this.UserName = UserData["UserName"].ToString(); }
            // UserImg is used over UserImage when both are present.
            if (!(UserData.IsNullOrEmpty("UserImg"))) { this.UserImage = UserData["UserImg"].ToString(); }
            else
            {
                if (!(UserData.IsNullOrEmpty("UserImage"))) { this.UserImage = UserData["UserImage"].ToString(); }
            }


            if (!(UserData.IsNullOrEmpty("FirstName"))) { this.FirstName = UserData["FirstName"].ToString(); }
            if (!(UserData.IsNullOrEmpty("LastName"))) { this.LastName = UserData["LastName"].ToString(); }
            if (!(UserData.IsNullOrEmpty("UserEmail"))) { this.Email = UserData["UserEmail"].ToString(); }
            if (!(UserData.IsNullOrEmpty("TwoFactorEnabled"))) { this.TwoFactorEnabled = Code.CheckBoolean(UserData["TwoFactorEnabled"].ToString()); }
        }
        else
        {
            this.UserName = String.Empty;
            this.UserImage = String.Empty;
            this.FirstName = String.Empty;
            this.LastName = String.Empty;
        }

        // Only settings that already hold a non-empty ParentId or ParentName are updated; missing
        // entries are not added.
        if (Settings != null)
        {
            if (!(Settings.IsNullOrEmpty(0, "ParentId"))) { AddReplaceSettings(0, "ParentId", ParentId.ToString()); }
            if (!(Settings.IsNullOrEmpty(0, "ParentName"))) { AddReplaceSettings(0, "ParentName", ParentName); }
        }

        return true;
    }

    /// <summary>
    /// Create User Themes for load and style sheet
    /// </summary>
    /// <returns></returns>
    public string Themes(RunOption RunOption, ThemesType ThemesType = ThemesType.UserThemes)
    {
        // For a logged-in user asking for admin or platform themes, the theme comes from the
        // program's DefaultThemes user setting, then from the program default's theme.
        if (ThemesType == ThemesType.AdminThemes || ThemesType == ThemesType.PlatformThemes)
        {
            if (CheckLogin(RunOption) == true)
            {
                ProgramBase UserProgram = Program(RunOption, Code.UserProgram);
                if (UserProgram != null)
                {
                    // Its text is used as the theme folder name under DefaultThemesUrl.
                    UserSettingItem SettingProgramUse = UserSettingHandler.GetSetting(this, RunOption, UserProgram.ProgramId, "DefaultThemes");

                    if (SettingProgramUse != null)
                    {
                        return Application.DefaultThemesUrl + SettingProgramUse.ToString() + "/";
                    }
                    else
                    {
                        ProgramDefault ProgramDefault = UserProgram.Default(this, RunOption);
                        if (ProgramDefault != null && !String.IsNullOrEmpty(ProgramDefault.DefaultThemes))
                        {
                            return Application.DefaultThemesUrl + ProgramDefault.DefaultThemes + "/";
                        }
                    }
                }

                // An admin group with no program theme gets the admin themes path; other users go
                // on to the custom and user theme checks below.
                if (IsAdminGroup)
                {
                    return Application.DefaultThemesUrl + Application.DefaultAdminUrl;
                }


            }
            else
            {
                // Applies to a user who is not logged in with UserId 0. Any DefaultThemesUrl
                // already inside the setting is removed first, so a stored full address and a bare
                // name give the same result.
                if (this.UserId == 0 && HasSettings("DefaultThemes"))
                {
                    return Application.DefaultThemesUrl + GetSettings("DefaultThemes").Replace(Application.DefaultThemesUrl, "");
                }
            }
        }

        // Custom themes come from RunOption.Themes, and then from the current object's theme.
        if (RunOption != null && RunOption.ThemesType == ThemesType.CustomThemes)
        {
            if (!(string.IsNullOrEmpty(RunOption.Themes)))
            {
                return Application.DefaultThemesUrl + RunOption.Themes + "/";
            }
            else
            {
                if ((RunOption.Object != null) && !(string.IsNullOrEmpty(RunOption.Object.ObjectTheme)))
                {
                    return Application.DefaultThemesUrl + RunOption.Object.ObjectTheme + "/";
                }
            }
        }

        // A theme set through SetThemes, or the user's theme that the session token brings back
        // (UserThemes, the theme's name or address), overrides the business default; "Default/"
        // is the last fallback.
        string ThemesName = !String.IsNullOrEmpty(_ThemesName) ? _ThemesName : UserThemes?.Replace(Application.DefaultThemesUrl, "").Trim('/');
        if (!(String.IsNullOrEmpty(ThemesName)))
        {
            return Application.DefaultThemesUrl + ThemesName + "/";
        }
        else if (this.Business(RunOption) != null)
        {
            // With no user theme, the business's begin record for the current language supplies
            // the theme.
            BaseBegin BusinessBegin = this.Business(RunOption).Begin(Language);
            if (BusinessBegin != null && !(String.IsNullOrEmpty(BusinessBegin.BeginThemes)))
            {
                return Application.DefaultThemesUrl + BusinessBegin.BeginThemes + "/";
            }
        }

        return Application.DefaultThemesUrl + "Default/";
    }

    /// <summary>
    /// Return user directory
    /// </summary>
    public string Directory(RunOption RunOption)
    {
        // With a Directory setting, its value is combined under the program's root directory, or
        // under Application.DefaultFilesUrl when no program resolves. Without the setting, the
        // root itself is returned.
        if (HasSettings("Directory"))
        {
            if (Program(RunOption) != null) { return UltraUrl.Combine(Program(RunOption).Files.RootDirectory, GetSettings("Directory")); }
            else
            {
                return UltraUrl.Combine(Application.DefaultFilesUrl, GetSettings("Directory"));
            }
        }
        else
        {
            if (Program(RunOption) != null) { return Program(RunOption).Files.RootDirectory; }
            else { return Application.DefaultFilesUrl; }
        }
    }
    /// <summary>
    /// Same rules as Directory(RunOption), but the file system is passed in rather than taken from
    /// the program.
    /// </summary>
    public string Directory(FileSystem FileSys, RunOption RunOption)
    {
        if (HasSettings("Directory"))
        {
            if (FileSys != null) { return UltraUrl.Combine(FileSys.RootDirectory, GetSettings("Directory")); }
            else
            {
                return UltraUrl.Combine(Application.DefaultFilesUrl, GetSettings("Directory"));
            }
        }
        else
        {
            if (FileSys != null) { return FileSys.RootDirectory; }
            else { return Application.DefaultFilesUrl; }
        }
    }

    /// <summary>
    /// Create Url
    /// </summary>
    /// <returns> Url string </returns>
    public string GetUrl(RunOption RunOption, string Path)
    {
        // A null, empty or whitespace path gives an empty string. In a develop mode, non-file
        // paths are placed under /admin/studio/<mode>/show/ unless already there. A virtual host
        // other than "/" is prefixed. Example: mode name M, virtual host "/app" and path "list"
        // give UltraUrl.Combine("/app", "/admin/studio/M/show/", "list").
        if (!String.IsNullOrWhiteSpace(Path))
        {
            Path = Code.Trim(Path);
            if ((RunOption.DevelopMode != DevelopMode.None) && !(Code.IsFileUrl(Path))) //Admin
            {
                string Admin = String.Concat("/admin/studio/", RunOption.DevelopMode.ToString(), "/show/");
                if (!(String.Equals(Application.AppVirtualHost, "/")))
                {
                    if (Path.StartsWith(Admin, StringComparison.OrdinalIgnoreCase))
                    {
                        return UltraUrl.Combine(Application.AppVirtualHost, Path);
                    }
                    else
                    {
                        return UltraUrl.Combine(Application.AppVirtualHost, Admin, Path);
                    }
                }
                else
                {
                    if (Path.StartsWith(Admin, StringComparison.OrdinalIgnoreCase)) { return Path; }
                    else { return UltraUrl.Combine(Admin, Path); }
                }
            }
            else
            {
                if (!(String.Equals(Application.AppVirtualHost, "/")))
                {
                    return UltraUrl.Combine(Application.AppVirtualHost, Path);
                }
                else
                {
                    return Path;
                }
            }
        }
        else
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Base and path are combined first, so the develop-mode prefix and virtual host go in front of
    /// the combined path.
    /// </summary>
    public string GetUrl(RunOption RunOption, string BaseUrl, string Path)
    {
        return GetUrl(RunOption, UltraUrl.Combine(BaseUrl, Path));
    }

    public ActionResult CreateUrl(RunOption RunOption, string Path)
    {
        return new ActionResult(GetUrl(RunOption, Path));
    }

    public ActionResult CreateUrl(RunOption RunOption, string BaseUrl, string Path)
    {
        return new ActionResult(GetUrl(RunOption, BaseUrl, Path));
    }

    /// <summary>
    /// The fragment from Code.SetBackUrl is appended as it is, after the combined address.
    /// </summary>
    public ActionResult CreateUrl(RunOption RunOption, string BaseUrl, string Path, string BackUrl)
    {
        return new ActionResult(GetUrl(RunOption, BaseUrl, Path) + Code.SetBackUrl(RunOption, BackUrl));
    }

    /// <summary>
    /// An empty path gives Application.NoImageAddress.
    /// </summary>
    public string GetIcon(RunOption RunOption, string Path)
    {
        if (String.IsNullOrEmpty(Path))
        {
            return Application.NoImageAddress;
        }

        string CurrentTheme;
        // With no theme type on the run, logged-in users get the admin themes and everyone else
        // the default themes.
        if (RunOption.ThemesType == ThemesType.None)
        {
            if (CheckLogin(RunOption) == true)
            {
                CurrentTheme = Themes(RunOption, ThemesType.AdminThemes);
            }
            else
            {
                CurrentTheme = Themes(RunOption, ThemesType.DefaultThemes);
            }
        }
        else
        {
            CurrentTheme = Themes(RunOption, RunOption.ThemesType);
        }

        // A path already under the current theme or the base themes URL is returned unchanged.
        if (Path.StartsWith(CurrentTheme) || Path.StartsWith(Application.DefaultThemesBaseUrl))
        {
            return Path;
        }
        if (Application.Files.Exists(this, RunOption, CurrentTheme + Path))
        {
            return UltraUrl.Combine(CurrentTheme, Path);
        }
        // For a .png that is missing from the theme, a .svg of the same name is tried there; e.g.
        // "/icons/save.png" is tried as "/icons/save.svg". Failing both, the path goes under
        // DefaultThemesBaseUrl without an existence check.
        if (String.Equals(Code.GetExtension(Path), ".png", StringComparison.OrdinalIgnoreCase))
        {
            //svg Support
            string PathSVG = Path.Replace(".png", ".svg", StringComparison.OrdinalIgnoreCase);
            if (Application.Files.Exists(this, RunOption, CurrentTheme + PathSVG))
            {
                return UltraUrl.Combine(CurrentTheme, PathSVG);
            }
        }
        return UltraUrl.Combine(Application.DefaultThemesBaseUrl, Path);
    }

    public AdvObjectImage CreateIcon(RunOption RunOption, string Path)
    {
        return new AdvObjectImage(GetIcon(RunOption, Path));
    }

    /// <summary>
    /// Set user themes
    /// </summary>
    /// <param name="ThemesName"></param>
    /// <returns></returns>
    public bool SetThemes(RunOption RunOption, string ThemesName)
    {
        // The name "base" also switches off Application.ResponseCompress, an application-wide
        // flag, and the page is marked not to be cached. Themes checks the stored name before
        // UserThemes and the business theme.
        if (String.Equals(ThemesName, "base", StringComparison.OrdinalIgnoreCase)) { Application.ResponseCompress = false; }
        RunOption.Page.CacheType = CacheType.do_not_cache;
        _ThemesName = ThemesName;
        return true;
    }

    public bool SetLanguage(RunOption RunOption, string LanguageNme)
    {
        // A numeric string is read as a language id and anything else as a name; e.g. "3" looks up
        // id 3. Unknown ids and names leave the language unchanged and return false.
        if (int.TryParse(LanguageNme, out int Result))
        {
            if (Application.Languages.GetById(Result) != null) { return SetLanguage(RunOption, Application.Languages.GetById(Result)); }
        }
        else if (Application.Languages[LanguageNme] != null) { return SetLanguage(RunOption, Application.Languages[LanguageNme]); }
        return false;
    }

    /// <summary>
    /// Set LanguageId
    /// </summary>
    /// <returns> Boolean (True) </returns>
    public bool SetLanguage(RunOption RunOption, int LanguageId)
    {
        // The lookup result replaces the language even when it is null, and only then does the
        // business language take its place. The result is true only in that fallback case.
        Language = Application.Languages.GetById(LanguageId);
        if (Language == null && Business(RunOption) != null)
        {
            Language = Business(RunOption).Language;
            return true;
        }
        return false;
    }

    /// <summary>
    /// A null language falls back to the business language. The result is false only when neither
    /// exists, and then the language is left unchanged.
    /// </summary>
    public bool SetLanguage(RunOption RunOption, Language Language)
    {
        if (Language != null)
        {
            this.Language = Language;
            return true;
        }

        if (this.Business(RunOption) != null)
        {
            this.Language = this.Business(RunOption).Language;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Set Zone
    /// </summary>
    public bool SetZone(RunOption RunOption, int ZoneId)
    {
        // Same pattern as SetLanguage(RunOption, int): the lookup result is stored, a null is
        // replaced by the business zone, and true marks only that fallback.
        this.Zone = Application.Zones.GetById(ZoneId);
        if (this.Zone == null && Business(RunOption) != null)
        {
            this.Zone = Business(RunOption).Zone;
            return true;
        }
        return false;
    }
    public void SetZone(Zone Zone)
    {
        this.Zone = Zone;
    }

    /// <summary>
    /// Set Country
    /// </summary>
    /// <returns> Boolean (True) </returns>
    public bool SetCountry(RunOption RunOption, int CountryId)
    {
        // Same lookup-then-business-fallback pattern as SetZone, applied to Country.
        this.Country = Application.Countries.GetById(CountryId);
        if (this.Country == null && Business(RunOption) != null)
        {
            this.Country = Business(RunOption).Country;
            return true;
        }
        return false;
    }
    public void SetCountry(Country Country)
    {
        this.Country = Country;
    }

    /// <summary>
    /// Set Currency
    /// </summary>
    /// <returns> Boolean (True) </returns>
    public bool SetCurrency(RunOption RunOption, int CurrencyId)
    {
        // Same lookup-then-business-fallback pattern as SetZone, applied to Currency.
        this.Currency = Application.Currencies.GetById(CurrencyId);
        if (this.Currency == null && Business(RunOption) != null)
        {
            this.Currency = Business(RunOption).Currency;
            return true;
        }
        return false;
    }
    public void SetCurrency(Currency Currency)
    {
        this.Currency = Currency;
    }

    public bool SetCalendar(CalendarType CalendarType)
    {
        UserCalendar = (int)CalendarType;
        return true;
    }
    /// <summary>
    /// Unlike SetCalendar(CalendarType), the id is checked with CalendarTypes.CheckById and left
    /// unchanged when it is invalid.
    /// </summary>
    public bool SetCalendar(RunOption RunOption, int CalendarType)
    {
        if (CalendarTypes.CheckById(CalendarType))
        {
            this.UserCalendar = CalendarType;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies profile values from UserData. Each of zone, country, currency, calendar and language
    /// is taken from its field when that field parses as an int, and otherwise from the business,
    /// which is resolved once up front. The DefaultThemes field is stored as the "Themes" setting
    /// for program 0. Null UserData changes nothing.
    /// </summary>
    internal void SetProperty(RunOption RunOption, JsonList UserData)
    {
        if (UserData != null)
        {
            if (!(UserData.IsNullOrEmpty("DefaultThemes"))) { AddReplaceSettings(0, "Themes", UserData["DefaultThemes"].ToString()); }

            Business UserBusiness = Business(RunOption);
            if (!(UserData.IsNullOrEmpty("UserZone")) && Int32.TryParse(UserData["UserZone"].ToString(), out int UserZoneId)) { SetZone(RunOption, UserZoneId); }
            else if (UserBusiness != null) { SetZone(UserBusiness.Zone); }

            if (!(UserData.IsNullOrEmpty("UserCountry")) && Int32.TryParse(UserData["UserCountry"].ToString(), out int UserCountryId)) { SetCountry(RunOption, UserCountryId); }
            else if (UserBusiness != null) { SetCountry(UserBusiness.Country); }

            if (!(UserData.IsNullOrEmpty("UserCurrency")) && Int32.TryParse(UserData["UserCurrency"].ToString(), out int UserCurrency)) { SetCurrency(RunOption, UserCurrency); }
            else if (UserBusiness != null) { SetCurrency(UserBusiness.Currency); }

            if (!(UserData.IsNullOrEmpty("UserCalendarType")) && Int32.TryParse(UserData["UserCalendarType"].ToString(), out int UserCalendarType)) { SetCalendar(RunOption, UserCalendarType); }
            else if (UserBusiness != null) { SetCalendar(UserBusiness.CalendarType); }

            if (!(UserData.IsNullOrEmpty("UserLanguage")) && Int32.TryParse(UserData["UserLanguage"].ToString(), out int UserLanguage)) { SetLanguage(RunOption, UserLanguage); }
            else
            {
                if (UserBusiness != null) { SetLanguage(RunOption, UserBusiness.Language); }
            }
        }

    }

    /// <summary>
    /// Plain read of the stored code; only the four-argument SetSecurityCode checks a code against
    /// the session store.
    /// </summary>
    public string GetSecurityCode()
    {
        return _SecurityCode;
    }

    public void SetSecurityCode(string SecurityCode)
    {
        _SecurityCode = SecurityCode;
    }

    /// <summary>
    /// Set Session Code Return Boolean if finding session code
    /// </summary>
    /// <returns> Boolean (If found true, if not found false) </returns>
    public bool SetSecurityCode(RunOption RunOption, string SecurityCode, PlatformType PlatformType, out ActionMessage SecurityMessage)
    {
        // An empty code fails before any lookup.
        if (String.IsNullOrEmpty(SecurityCode))
        {
            SecurityMessage = new ActionMessage(ResultType.Error, Messages.ErrorGetSession, Message(Messages.EmptyUserKey));
            return false;
        }

        // The AdvData reader is disposed when the block ends. Only its first row is read: a row
        // means the code matched, so the session is built from it and the code is stored.
        using (AdvData Test = UserHandler.CheckSessionCode(this, RunOption, SecurityCode, PlatformType))
        {
            if (Test != null && Test.Read() == true)
            {
                Session = new UserSession(Test);
                _SecurityCode = SecurityCode;
                SecurityMessage = new ActionMessage(ResultType.Success, Messages.None, String.Empty);
                return true;
            }
            else
            {
                SecurityMessage = new ActionMessage(ResultType.Error, Messages.ErrorGetSession, Message(Messages.ErrorNotFindData));
                return false;
            }

        }
    }

    /// <summary>
    /// Looks up the action for the currently selected _ProgramId and this object name; an unknown
    /// action gives an empty ProgramAccess, never null.
    /// </summary>
    public ProgramAccess GetAccess(RunOption RunOption, string ObjectName)
    {
        ActionItem ObjectAccess = Application.Actions[_ProgramId, ObjectName];
        if (ObjectAccess != null)
        {
            return ProgramAccessHandler.Load(this, RunOption, ObjectAccess);
        }
        else
        {
            return new ProgramAccess();
        }
    }
    public ProgramAccess GetAccess(RunOption RunOption, ActionItem AccessItem)
    {
        if (AccessItem != null)
        {
            return ProgramAccessHandler.Load(this, RunOption, AccessItem);
        }
        else
        {
            return new ProgramAccess();
        }
    }

    #endregion Step1_Public for LogIn

    #region LogIn

    /// <summary> Login for user. kin the application</summary>
    /// <returns>ResulstType UserInLogin If the user have been logged successfuly</returns>
    public ActionResult Login(RunOption RunOption, string UserName, string UserPass, string RedirectUrl, JsonList BaseDetail)
    {
        JsonList UserList = new JsonArray();
        try
        {
            // The user name "Support", in any case, forces support login whatever
            // Application.LoginType says. Other types use their own handler, with database login
            // as the default.
            LoginType LoginType = Application.LoginType;
            if (String.Equals(UserName, global::SmartPlatform.BaseLibrary.LoginType.Support.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                LoginType = global::SmartPlatform.BaseLibrary.LoginType.Support;
            }

            ActionMessage LoginNote;
            switch (LoginType)
            {
                case global::SmartPlatform.BaseLibrary.LoginType.ActiveDirectory:
                    UserList = UserHandler.LoginActiveDirectory(this, RunOption, UserName, UserPass, out LoginNote);
                    break;
                case global::SmartPlatform.BaseLibrary.LoginType.WebService:
                    UserList = UserHandler.LoginWebService(this, RunOption, UserName, UserPass, out LoginNote);
                    break;
                case global::SmartPlatform.BaseLibrary.LoginType.Support:
                    UserList = UserHandler.LoginSupport(this, RunOption, UserName, UserPass, out LoginNote);
                    break;
                default:
                    UserList = UserHandler.LoginDataBase(this, RunOption, UserName, UserPass, out LoginNote);
                    break;
            }

            // A non-empty user list means the credentials passed. The session is set up, then
            // either the web or the web service login step runs, depending on ApplicationSource.
            if (UserList != null && UserList.Count > 0)
            {
                UserHandler.GetSession(this, RunOption, UserList);
                if (Application.ApplicationSource != ApplicationSource.Webservice)
                {
                    return UserHandler.Login(this, RunOption, UserList, RedirectUrl, BaseDetail);
                }
                else
                {
                    return UserHandler.LoginService(this, RunOption, UserList, RedirectUrl, BaseDetail);
                }
            }
            else
            {
                // The password in BaseDetail is masked before BaseDetail is written to the log.
                if (!(BaseDetail.IsNullOrEmpty("password"))) { BaseDetail["password"].Value = "*---*"; }
                Application.Savelog(this, RunOption, LogType.MessageError, ResultType.Error409, Titles.Login, Messages.ErrorUserNamePassword, RunOption.SaveToJson(this, BaseDetail));
                // The handler's note is the text for the user (the support or web service site's own message).
                return new ActionResult(LoginNote.ResultType, LoginNote.ToString());
            }
        }
        finally
        {
            // The user list is disposed after the login step has used it, whether login succeeded,
            // failed or threw.
            if (UserList != null) UserList.Dispose();
        }
    }
    public ActionResult LoginOtp(RunOption RunOption, string UserPhone, string SecurityCode, string UserCode, string RedirectUrl, JsonArray BaseDetail)
    {
        // A non-null result from UserRequestHandler.Check means phone, code and user code matched.
        // The user is then loaded by phone and goes through the same session and login steps as
        // Login.
        if (UserRequestHandler.Check(this, RunOption, UserPhone, SecurityCode, UserCode, out ActionMessage NotMessage) != null)
        {
            using (UserInfo LoginUser = UserHandler.LoadByPhone(this, RunOption, UserPhone))
            {
                if (LoginUser != null)
                {
                    UserHandler.GetSession(this, RunOption, LoginUser.ToDetail());
                    if (Application.ApplicationSource != ApplicationSource.Webservice)
                    {
                        return UserHandler.Login(this, RunOption, LoginUser.ToDetail(), RedirectUrl, BaseDetail);
                    }
                    else
                    {
                        return UserHandler.LoginService(this, RunOption, LoginUser.ToDetail(), RedirectUrl, BaseDetail);
                    }
                }
                else
                {
                    Application.Savelog(this, RunOption, LogType.MessageError, ResultType.Error409, Titles.Login, Messages.UserNotLogin, RunOption.SaveToJson(this, BaseDetail));
                    return new ActionResult(ResultType.Error, Message(Messages.UserNotLogin));
                }
            }
        }
        else
        {
            // As in Login, the password is masked before logging; the returned text is the
            // translation of NotMessage's message.
            if (!(BaseDetail.IsNullOrEmpty("password"))) { BaseDetail["password"].Value = "*---*"; }
            Application.Savelog(this, RunOption, LogType.MessageError, ResultType.Error409, Titles.Login, Messages.ErrorUserNamePassword, RunOption.SaveToJson(this, BaseDetail));
            return new ActionResult(NotMessage.ResultType, Message(NotMessage.Message));
        }
    }

    public bool SetWebLog(long WebLogId)
    {
        // Zero is rejected here; the WebLogId setter additionally ignores negative values.
        if (WebLogId != 0)
        {
            this.WebLogId = WebLogId;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The int id is widened to long, and zero is ignored.
    /// </summary>
    public void SetServiceLog(int ServiceLogId)
    {
        if (ServiceLogId != 0)
        {
            this.ServiceLogId = ServiceLogId;
        }
    }
    #endregion

    public bool ChangeLanguage(RunOption RunOption, string LanguageName)
    {
        try
        {
            // The theme name is what remains after removing DefaultThemesUrl, e.g.
            // "<DefaultThemesUrl>Blue/" gives "Blue/"; an empty result becomes "Default".
            string SkinName = Themes(RunOption, ThemesType.DefaultThemes).Replace(Application.DefaultThemesUrl, "");
            if (String.IsNullOrEmpty(SkinName)) { SkinName = "Default"; }
            if (!String.IsNullOrEmpty(LanguageName))
            {
                SetLanguage(RunOption, LanguageName);
            }
            // The business's begin record for the new language decides the stored Themes setting.
            // When that record names no theme, an error is logged and "Default" is stored. Any
            // exception, including one from a null begin record, makes the method return false.
            if (Business(RunOption) != null)
            {
                BaseBegin Begin = Business(RunOption).Begin(Language);
                if (!String.IsNullOrEmpty(Begin.BeginThemes))
                {
                    SkinName = Begin.BeginThemes;
                }
                else
                {
                    Application.Savelog(this, RunOption, LogType.Error, ResultType.Error909, Application.Title(Titles.Language), "11000:2362:" + Application.Message(Messages.ErrorFindSetting, null), Message(Messages.ErrorFindItem) + "Setting Language " + LanguageName);
                    SkinName = "Default";
                }
                AddReplaceSettings(0, "Themes", SkinName);
                return true;
            }
            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Serializes only UserId, through DetailCompiler, as JSON.
    /// </summary>
    public override string ToString()
    {
        using (JsonArray TmpList = new JsonArray())
        {
            TmpList.Add("UserId", this.UserId, FieldType.Number);
            return DetailCompiler.SaveToJson(TmpList, DataType.JSon);
        }
    }

    #region Step3_Public for Security

    /// <summary>
    /// If the user is not empty (Login)
    /// </summary>
    /// <returns> Boolean (True) </returns>
    public bool CheckUser()
    {
        return UserId > 0;
    }

    /// <summary>
    /// CheckLogin overwrites both on each call.
    /// </summary>
    private ProgramDefault Default { get; set; }
    private ApplicationStart DefaultStart { get; set; }

    /// <summary>
    /// If the user is logged in.
    /// </summary>
    /// <returns> Boolean Is login </returns>
    public bool CheckLogin(RunOption RunOption)
    {
        // Order: no user id fails, and the administrator passes. A class start whose security is
        // not None makes IsSecure the answer. Otherwise the program default decides: it passes
        // when there is no default, when its security is None, or when IsSecure is set. A
        // logged-in user with no program selected passes.
        if (UserId > 0)
        {
            if (IsAdministrator)
            {
                return true;
            }
            if (UserClasses != null)
            {
                // DefaultStart and Default are read again on each check, so they follow the
                // current class and program.
                DefaultStart = Application.ApplicationInfo.Starts[UserClasses.ApplicationClassId];
                if ((DefaultStart != null) && (DefaultStart.StartSecurity != UserSecurity.None))
                {
                    return IsSecure;
                }
            }

            if (_Program != null)
            {
                Default = _Program.Default(this, RunOption);
                if ((Default == null) || (Default.DefaultSecurity == UserSecurity.None || IsSecure)) { return true; } else { return false; }
            }
            else { return true; }

        }
        return false;
    }

    /// <summary>
    /// Order: the business begin record for the user's language, then Application.Begins by
    /// language id, then ApplicationDefault.DefaultBegin.
    /// </summary>
    public BaseBegin Begin(RunOption RunOption)
    {
        BaseBegin TmpBegin;
        if (Business(RunOption) != null)
        {
            BaseBegin BusinessBegin = Business(RunOption).Begin(Language);
            if (BusinessBegin != null) { return BusinessBegin; }
        }

        TmpBegin = Application.Begins[Language.LanguageId];
        if (TmpBegin != null) { return TmpBegin; }

        return ApplicationDefault.DefaultBegin(Language.LanguageId);
    }

    /// <summary>
    /// Reset action count
    /// </summary>
    public void ResetCount(RunOption RunOption)
    {
        ActionCount = 0;
    }

    /// <summary>
    /// Program 0 is the slot that the overloads without a program id read and write.
    /// </summary>
    public bool HasSettings(int ProgramId, string SettingName) { return (Settings != null && Settings[ProgramId, SettingName] != null); }
    public bool HasSettings(string SettingName) { return (Settings != null && Settings[0, SettingName] != null); }

    public string GetSettings(int ProgramId, string SettingName)
    {
        if (Settings != null && Settings[ProgramId, SettingName] != null)
        {
            return Settings[ProgramId, SettingName].ToString();
        }
        else
        {
            return String.Empty;
        }
    }
    public string GetSettings(string SettingName)
    {
        if (Settings != null && Settings[0, SettingName] != null)
        {
            return Settings[0, SettingName].ToString();
        }
        else
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Settings is created on the first write.
    /// </summary>
    public UserSettingItem AddSettings(string SettingName, string SerringValue)
    {
        if (Settings == null) { Settings = new UserSettings(); }
        return Settings.Add(SettingName, SerringValue);
    }

    public UserSettingItem AddSettings(int ProgramId, string SettingName, string SerringValue)
    {
        if (Settings == null) { Settings = new UserSettings(); }
        return Settings.Add(ProgramId, SettingName, SerringValue);
    }

    /// <summary>
    /// Adds the setting or overwrites it for the given program; Settings is created if needed.
    /// </summary>
    public UserSettingItem AddReplaceSettings(int ProgramId, string SettingName, object SerringValue)
    {
        if (Settings == null) { Settings = new UserSettings(); }
        return Settings.AddReplace(ProgramId, SettingName, SerringValue);
    }

    /// <summary>
    /// Removes only the program-0 entry, and does nothing when there are no Settings.
    /// </summary>
    public void RemoveSettings(string SettingName)
    {
        if (Settings != null) { Settings.Remove(0, SettingName); }
    }


    internal ProgramList GetProgramList()
    {
        return _ProgramList;
    }

    public string GetToken()
    {
        return _Token;
    }
    public string GetTokenInitial()
    {
        return _TokenInitial;
    }

    /// <summary>
    /// A request to localhost is matched as Application.AppHost, so Businesses and CheckBusiness
    /// compare business domains against the configured host. A page with an HTTP context is
    /// required.
    /// </summary>
    public string GetDomain(RunOption RunOption)
    {
        string Host = RunOption.Page.Context.Request.Host.Host;
        if (String.Equals(Host, "localhost", StringComparison.OrdinalIgnoreCase))
        {
            Host = Application.AppHost;
        }
        return Host;
    }

    public string CurrentHost(RunOption RunOption)
    {
        StringBuilder Host = new("/");
        if (RunOption is not null && RunOption.Page is not null && RunOption.Page.Context is not null)
        {
            var Data = RunOption.Page.Context.Request.Host;

            Host = new(RunOption.Page.Context.Request.Scheme + "://" + Data.Host);
            if (Data.Port.HasValue)
            {
                if (Data.Port.Value != 80 && Data.Port.Value != 443)
                {
                    Host.Append(":" + Data.Port.Value.ToString());
                }
            }
        }
        if (Application.AppVirtualHost != "/")
        {
            Host.Append(Application.AppVirtualHost);
        }
        return Host.ToString();
    }

    /// <summary>
    /// Adds the businesses whose domain matches the request host to the business list, creating the
    /// list if needed, and reports whether the list is non-empty. Entries already in the list stay.
    /// </summary>
    public bool CheckBusiness(RunOption RunOption)
    {

        //Server
        string Host = GetDomain(RunOption);
        if (_BusinessList == null) { _BusinessList = new Businesses(); }
        foreach (Business CurrentBusiness in Application.Businesses)
        {
            if ((!String.IsNullOrEmpty(Host)) && String.Equals(CurrentBusiness.BusinessDomain, Host, StringComparison.OrdinalIgnoreCase))
            {
                _BusinessList.Add(CurrentBusiness);
            }
        }

        return _BusinessList.Count > 0;
    }

    /// <summary>
    /// Replaces the business list without selecting a business or setting IsSelectBusinesses,
    /// unlike SetBusinesses.
    /// </summary>
    public Businesses SetBusinessList(Businesses businesses)
    {
        _BusinessList = businesses;
        return businesses;
    }
    public Business AddBusinessList(Business business)
    {
        if (_BusinessList == null) { _BusinessList = new Businesses(); }
        _BusinessList.Add(business);
        return business;
    }

    /// <summary>
    /// Replaces the cached program list; from then on, Programs(RunOption) returns it while it is
    /// not null.
    /// </summary>
    public void SetProgramList(ProgramList programList)
    {
        _ProgramList = programList;
    }


    public UserGroups Groups(RunOption runOption)
    {
        return UserHandler.GetGroups(this, runOption);
    }


    /// <summary>
    /// A null group fails with ErrorFindGroup. UserHandler.SetBegin runs on a copy of the RunOption
    /// whose ProgramId is the selected program. On success, a group change first calls SetUser with
    /// ResetProgram, which clears the program. Only after that does _SetProgram store the new
    /// program on the caller's RunOption; the other order would erase the selection.
    /// </summary>
    public bool SetBegin(RunOption RunOption, ProgramBase SelectProgram, UserGroup SelectGroup, out ActionMessage BeginNote)
    {
        if (SelectGroup == null)
        {
            BeginNote = new ActionMessage(ResultType.Error, Messages.ErrorFindGroup, String.Empty); return false;
        }
        using (RunOption Option = new RunOption(RunOption))
        {
            Option.ProgramId = SelectProgram.ProgramId;
            if (UserHandler.SetBegin(this, Option, SelectProgram, SelectGroup, out BeginNote))
            {
                if (SelectGroup.GroupId != ParentId)
                {
                    SetUser(UserId, SelectGroup.GroupId, SelectGroup.GroupName, false, true, null);
                }

                if (RunOption.DebugMode == DebugMode.Debug)
                {
                    // The log is written before _SetProgram, so Base shows the program held at
                    // that moment and Desc the new one.
                    Application.Savelog(this, Option, LogType.Process, ResultType.InLogin, Title(Titles.SelectProgram), "Base:" + _Program?.ToString() + "Desc:" + SelectProgram?.ToString(), ToData(0).ToJson());
                }
                _SetProgram(RunOption, SelectProgram, "SetBegin");
                return true;

            }
            return false;
        }


    }

    /// <summary>
    /// Null when no business list resolves or the id is not in it. Unlike Business(RunOption, int),
    /// there is no first-entry fallback and no initialization.
    /// </summary>
    public Business SelectBusiness(RunOption RunOption, int BusinessId)
    {
        Businesses Businesses = this.Businesses(RunOption);
        if (Businesses != null)
        {
            return Businesses[BusinessId];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Looks the id up in Programs(RunOption) without initializing the program or changing the
    /// selection.
    /// </summary>
    public ProgramBase SelectProgram(RunOption RunOption, int ProgramId)
    {
        ProgramList Programs = this.Programs(RunOption);
        if (Programs != null)
        {
            return Programs[ProgramId];
        }
        else
        {
            return null;
        }
    }

    public UserTasks Tasks(RunOption RunOption)
    {
        return UserTaskHandler.GetTasks(this, RunOption);
    }
    public UserTasks TaskByType(RunOption RunOption, TaskType TaskType)
    {
        return UserTaskHandler.GetTask(this, RunOption, TaskType);
    }

    /// <summary>
    /// A non-zero ActProgram on the run's action item selects that program; otherwise the user's
    /// own program is used.
    /// </summary>
    public AdvQueryBase Query(RunOption RunOption)
    {
        int ProgramId = Code.UserProgram;
        if (RunOption.ActionItem != null && RunOption.ActionItem.ActProgram != 0)
        {
            ProgramId = RunOption.ActionItem.ActProgram;
        }
        return Program(RunOption, ProgramId).Query(this, RunOption);
    }

    /// <summary>
    /// In High Activity (Data and Action) 
    /// </summary>
    public string CreateVirtual(RunOption RunOption, string Url)
    {
        // URLs longer than 256 characters are saved as a user note under a 32-character GUID and
        // replaced by a short address. For example, a 300-character URL becomes
        // "/user/run/<guid>/", or "/user/error/" when saving fails. Shorter URLs are returned with
        // each "//" replaced by "/".
        if (!String.IsNullOrEmpty(Url))
        {
            if (Url.Length > 256)
            {
                string Guid = Code.GetGuid(32);
                if (UserNoteHandler.SaveNote(this, RunOption, UserNoteType.Unknown, String.Empty, Guid, Url.Replace("//", "/"), String.Empty).ResultType == ResultType.Success)
                {
                    return "/user/run/" + Guid + "/";
                }
                else
                {
                    return "/user/error/";
                }
            }
            else
            {
                return Url.Replace("//", "/");
            }
        }
        else
        {
            return Url.Replace("//", "/");
        }
    }

    /// <summary>
    /// Returns the user to an anonymous state. Tokens are cleared, identity and group are set to
    /// Code.UserNoId with the business and program selections dropped, and the class, log ids and
    /// settings are cleared. The log id fields are written directly because their setters ignore
    /// zero. Locale then comes from whatever Business(RunOption) now resolves, or the default
    /// business, or Application.
    /// </summary>
    public bool Reset(RunOption RunOption)
    {
        _Token = String.Empty;
        _TokenInitial = String.Empty;
        SetUser(Code.UserNoId, Code.UserNoId, "", true, true, null);
        UserClasses = null;
        _WebLogId = 0;
        _ServiceLogId = 0;
        if (Settings != null)
        {
            Settings.Clear();
        }
        Business Business = this.Business(RunOption); if (Business == null) { Business = Application.DefaultBusiness; }
        if (Business != null)
        {
            UserCalendar = (int)Business.CalendarType;
            Currency = Business.Currency;
            Country = Business.Country;
            Zone = Business.Zone;
            Language = Business.Language;
        }
        else
        {
            UserCalendar = (int)Application.CalendarType;
            Currency = Application.Currency;
            Country = Application.Country;
            Zone = Application.Zone;
            Language = Application.Language;
        }
        return true;
    }

    /// <summary>
    /// The group's own start wins; otherwise the start registered for the group's class is
    /// returned, or null.
    /// </summary>
    public BaseStart GetStart(RunOption RunOption, long GroupId)
    {
        UserGroup Group = GetGroup(RunOption, GroupId);
        if (Group != null)
        {
            if (Group.GroupStart != null)
            {
                return Group.GroupStart;
            }
            else
            {
                if (Group.GroupClass != null && Application.ApplicationInfo.Starts != null)
                {
                    return Application.ApplicationInfo.Starts[Group.GroupClass.ApplicationClassId];
                }
            }
        }
        return null;
    }
    public BaseStart GetStart(RunOption RunOption)
    {
        return GetStart(RunOption, ParentId);
    }

    /// <summary>
    /// The business's CaptchaPattern chooses the checker: "reCaptcha", "MathCaptcha" and
    /// "PuzzleCaptcha" match by exact name, and anything else goes to UserHandler.CheckCaptcha. The
    /// math, puzzle and default checkers read the "Captcha" field.
    /// </summary>
    public bool CheckCaptcha(RunOption RunOption, Parameters BaseDetail, out ActionMessage CaptchaMessage)
    {
        switch (Business(RunOption).Option.CaptchaPattern)
        {
            case "reCaptcha":
                return AdvreCaptcha.CheckCaptcha(this, RunOption, (BaseDetail as Parameters), out CaptchaMessage);
            case "MathCaptcha":
                return AdvMathCaptcha.CheckCaptcha(this, RunOption, "Captcha", (BaseDetail as Parameters).GetList(), out CaptchaMessage);
            case "PuzzleCaptcha":
                return AdvPuzzleCaptcha.CheckCaptcha(this, RunOption, "Captcha", (BaseDetail as Parameters), out CaptchaMessage);
            default:
                return UserHandler.CheckCaptcha(this, RunOption, "Captcha", (BaseDetail as Parameters).GetList(), out CaptchaMessage) == true;
        }
    }

    #endregion Step3_Public for Security

    #region Step4_Other

    /// <summary>
    /// Settings and TempOptions are disposed only on an explicit dispose, while the zone, country
    /// and currency references are cleared in both cases. The disposed flag keeps this block from
    /// running twice.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Settings != null) { Settings.Dispose(); }
                Settings = null;


                if (TempOptions != null) { TempOptions.Dispose(); }
                TempOptions = null;

            }
            Zone = null;
            Country = null;
            Currency = null;
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}
