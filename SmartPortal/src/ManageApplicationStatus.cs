/*
 * Builds the administrator's application status page and handles its clear command. Draw reads the
 * command from the request. A "clear" command goes to ClearStatus, which empties the application
 * log and forces a garbage collection. Any other command builds a six-tab view: three tabs of
 * label summaries (from Summary, SummaryBusiness and SummaryProgram) and three tabs rendering the
 * initial, task and application logs. The tab tree is compiled to markup and wrapped by
 * UltraPage.ShowPage with a back link and a clear link. The shared BaseUrl field is the route
 * prefix used both to parse the command and to build the clear link, so the two stay consistent
 * only while they read the same value.
 */
using System;
using System.Linq;
using SmartFramework;

/// <summary>
/// 管理应用状态
/// </summary>
public static class ManageApplicationStatus
{

    /// <summary>
    /// Entry point for the status route. It returns either the bare "OK" result of ClearStatus or a
    /// full page; no tab content is built on the clear path because the check comes first.
    /// BaseDetail carries request parameters into every compile call, and Draw also writes the
    /// "GroupKeyActive" entry into it before the page is shown, so that entry reaches ShowPage.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        //获取命令
        string _Command = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // Plain ordinal string comparison: only the exact lower-case "clear" triggers clearing,
        // and any other value, including null or empty, falls through to drawing the page.
        if (_Command == "clear")
        {
            return ClearStatus(User, RunOption, BaseDetail);
        }
        //输出
        ActionResult Result = new ActionResult(ResultType.OK);

        using (ClientLog _Log = new ClientLog())
        {
            // Root of the tab strip. Each child added below becomes one tab panel in insertion
            // order. The panel's Title is the tab caption and its Value is markup already compiled
            // by the helper methods, so the tab order on screen is the order of these Add calls.
            using (AdvObjectItem _TabList = new AdvObjectItem("TabList", ComponentType.JQueryUITab))
            {
                // Items must be assigned before any Add call because the container starts without
                // a collection here; the same pattern repeats for every container in this class.
                _TabList.Items = new AdvObjectItems();

                AdvObjectItem _SummaryStatus = _TabList.Items.Add("SummaryStatus", ComponentType.JQueryUITabPanel);
                _SummaryStatus.Title = new AdvObjectPart(User.Title(Titles.Summary));
                // Summary catches its own exceptions and returns the message text as the panel
                // content, so a failure reading any one status value replaces this whole tab with
                // an error string instead of aborting the page.
                _SummaryStatus.Value = Summary(User, RunOption, BaseDetail);

                AdvObjectItem _BusinessStatus = _TabList.Items.Add("BusinessStatus", ComponentType.JQueryUITabPanel);
                _BusinessStatus.Title = new AdvObjectPart(User.Title(Titles.Business));
                _BusinessStatus.Value = SummaryBusiness(User, RunOption, BaseDetail);

                AdvObjectItem _ProgramStatus = _TabList.Items.Add("ProgramStatus", ComponentType.JQueryUITabPanel);
                _ProgramStatus.Title = new AdvObjectPart(User.Title(Titles.Program));
                _ProgramStatus.Value = SummaryProgram(User, RunOption, BaseDetail);

                AdvObjectItem _InitialStatus = _TabList.Items.Add("InitialStatus", ComponentType.JQueryUITabPanel);
                _InitialStatus.Title = new AdvObjectPart(User.Title(Titles.Initial));
                // The three log tabs share one renderer, ClientLog.ShowLog, and differ only in
                // which application-wide log is converted with ToData for this user and run
                // option. The same request parameter list is passed in each time.
                _InitialStatus.Value = ClientLog.ShowLog(User, RunOption, Application.InitialLog.ToData(User, RunOption), BaseDetail.GetList());

                AdvObjectItem _TasksStatus = _TabList.Items.Add("TasksStatus", ComponentType.JQueryUITabPanel);
                _TasksStatus.Title = new AdvObjectPart(User.Title(Titles.Tasks));
                _TasksStatus.Value = ClientLog.ShowLog(User, RunOption, Application.TaskLog.ToData(User, RunOption), BaseDetail.GetList());

                AdvObjectItem _LogStatus = _TabList.Items.Add("LogStatus", ComponentType.JQueryUITabPanel);
                _LogStatus.Title = new AdvObjectPart(User.Title(Titles.Log));
                // The application log shown here is the one ClearStatus empties. After a clear
                // request, this tab is the one expected to come back shorter; the initial and task
                // logs are not touched by clearing.
                _LogStatus.Value = ClientLog.ShowLog(User, RunOption, Application.ApplicationLog.ToData(User, RunOption), BaseDetail.GetList());

                //组织活动块
                using (AdvData _Data = new AdvData())
                {
                    // Accumulates the key-activation text for all business groups into one result.
                    // Text is appended in group iteration order, so the final string depends on
                    // how Groups is ordered.
                    ActionResult Value = new ActionResult(ResultType.OK);
                    // Worked example: with groups A (start active, time 30), B (no GroupStart) and
                    // C (start active, time 0), the appended text becomes "-A(30)-C". B is skipped
                    // by the null check, and C gets no parenthesis because its time is zero.
                    foreach (var _Group in User.Business(RunOption).Groups)
                    {
                        // The null check must come first, because StartKeyActive is read through
                        // GroupStart and short-circuit evaluation stops the second test from
                        // running when there is no start record. Comparing to true also makes the
                        // condition explicit if the property type is nullable.
                        if (_Group.GroupStart != null && _Group.GroupStart.StartKeyActive == true)
                        {
                            Value.Append("-" + _Group.GroupName);
                            // A zero time is treated as "no time to show", so only the group name
                            // is appended for it; any non-zero value, including negatives, is
                            // printed in parentheses.
                            if (_Group.GroupStart.StartKeyTime != 0)
                            {
                                Value.Append("(" + _Group.GroupStart.StartKeyTime.ToString() + ")");
                            }
                        }

                        //当前用户组密钥激活状态
                        BaseDetail.Add("GroupKeyActive", Value.ToString());
                    }

                    //分页的链接
                    using (AdvObjectItem _PageLinks = new AdvObjectItem("PageLinks", ComponentType.UltraPageLink))
                    {
                        // The link bar is passed to ShowPage as its own argument rather than being
                        // placed inside the tab tree, so these buttons render outside the tab
                        // panels.
                        _PageLinks.Items = new AdvObjectItems();

                        // Anchor-style button that returns to the parent application admin route;
                        // its URL is built from a fixed path, not from BaseUrl.
                        AdvObjectItem _Link = _PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.AnchorLink);
                        _Link.Action = User.CreateUrl(RunOption, "/admin/application/");
                        _Link.Title = new AdvObjectPart(User.Title(Titles.Back));
                        _Link.Image = User.CreateIcon(RunOption, "/object/back.png");

                        // This second button reuses the item name "Back" but is the clear action.
                        // Its URL is BaseUrl followed by "/clear/", the same prefix Draw passes to
                        // Code.GetActionType when deciding whether to call ClearStatus.
                        _Link = _PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.AnchorLink);
                        _Link.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/");
                        _Link.Title = new AdvObjectPart(User.Title(Titles.Clear));
                        _Link.Image = User.CreateIcon(RunOption, "/object/Clear.png");

                        // The tab tree is compiled here, inside all the using blocks, because the
                        // items are disposed as soon as control leaves them. The return value is
                        // computed first, and the disposals of _PageLinks, _Data, _TabList and
                        // _Log then run on the way out. "Status" is passed as the page identifier,
                        // and BaseDetail, now holding GroupKeyActive, goes to ShowPage as well.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Status), ElementCompiler.Compile(User, RunOption, _TabList, RunOption.DrawOption, BaseDetail.GetList()), "Status", "", "", _PageLinks, BaseDetail);
                    }
                }
            }
        }
    }


    /// <summary>
    /// 归纳程序运行状态
    /// </summary>
    private static ActionResult Summary(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Root container for the summary tab. It holds five fieldsets (platform, website, program,
        // server, user), each wrapping a tag-style div of label items. Labels take their captions
        // from language strings and their values from application-wide or per-user state read at
        // render time.
        using (AdvObjectItem _Page = new AdvObjectItem("Page", ComponentType.Div))
        {
            _Page.Items = new AdvObjectItems();
            // The whole build is wrapped so that an exception from any property read, such as a
            // null Zone or ParentName, returns only the exception message as this panel's content.
            // Nothing built before the failure is compiled or shown.
            try
            {
                //开放平台
                AdvObjectItem _Platform = _Page.Items.Add("Platform", ComponentType.Fieldset);
                _Platform.Items = new AdvObjectItems();
                _Platform.Title = new AdvObjectPart(User.Title(Titles.OpenPlatform));
                AdvObjectItem _PlatformContainer = _Platform.Items.Add("PlatformContainer", ComponentType.Div, HtmlDivisionType.Tag);
                _PlatformContainer.Items = new AdvObjectItems();

                AdvObjectItem _PlatformVersion = _PlatformContainer.Items.Add("PlatformVersion", ComponentType.TagLabel);
                _PlatformVersion.Title = new AdvObjectPart(User.Language.GetString("PlatformVersion"));
                _PlatformVersion.Value = new ActionResult(Platform.PlatformVersion);
                // XSlat 6 is applied to most labels in this class; its layout meaning is defined
                // by the framework and is not decided here.
                _PlatformVersion.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _DataBaseVersion = _PlatformContainer.Items.Add("DataBaseVersion", ComponentType.TagLabel);
                _DataBaseVersion.Title = new AdvObjectPart(User.Language.GetString("DataBaseVersion"));
                _DataBaseVersion.Value = new ActionResult(Application.DataBaseVersion.ToString());
                _DataBaseVersion.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _ApplicationMode = _PlatformContainer.Items.Add("ApplicationMode", ComponentType.TagLabel);
                _ApplicationMode.Title = new AdvObjectPart(User.Language.GetString("ApplicationMode"));
                _ApplicationMode.Value = new ActionResult(Application.ApplicationMode.ToString());
                _ApplicationMode.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _ApplicationStatus = _PlatformContainer.Items.Add("ApplicationStatus", ComponentType.TagLabel);
                _ApplicationStatus.Title = new AdvObjectPart(User.Language.GetString("ApplicationStatus"));
                _ApplicationStatus.Value = new ActionResult(Application.ApplicationState.ToString());
                _ApplicationStatus.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _Domain = _PlatformContainer.Items.Add("Domain", ComponentType.TagLabel);
                _Domain.Title = new AdvObjectPart(User.Language.GetString("Domain"));
                // The "Domain" label displays Application.Active, converted with ToString, so what
                // appears is whatever that value's string form is.
                _Domain.Value = new ActionResult(Application.Active.ToString());
                _Domain.AddAttribute(ItemAttribute.XSlat, 6);

                //网站
                AdvObjectItem _WebSite = _Page.Items.Add("WebSite", ComponentType.Fieldset);
                _WebSite.Items = new AdvObjectItems();
                _WebSite.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                AdvObjectItem _WebSiteContainer = _WebSite.Items.Add("WebSiteContainer", ComponentType.Div, HtmlDivisionType.Tag);
                _WebSiteContainer.Items = new AdvObjectItems();

                AdvObjectItem _Host = _WebSiteContainer.Items.Add("host", ComponentType.TagLabel);
                _Host.Title = new AdvObjectPart(User.Language.GetString("host"));
                _Host.Value = new ActionResult(Application.AppHost.ToString());
                _Host.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _ApplicationType = _WebSiteContainer.Items.Add("ApplicationType", ComponentType.TagLabel);
                _ApplicationType.Title = new AdvObjectPart(User.Language.GetString("ApplicationType"));
                _ApplicationType.Value = new ActionResult(Application.ApplicationType.ToString());
                _ApplicationType.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _UserActive = _WebSiteContainer.Items.Add("UserActive", ComponentType.TagLabel);
                _UserActive.Title = new AdvObjectPart(User.Language.GetString("PlatformDate"));
                _UserActive.Value = new ActionResult(Application.UserActive.ToString());
                // The caption uses the language key "PlatformDate" while the item name and value
                // come from UserActive; the caption and the data source are chosen separately.
                _UserActive.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _OnBrowse = _WebSiteContainer.Items.Add("OnBrowse", ComponentType.TagLabel);
                _OnBrowse.Title = new AdvObjectPart(User.Language.GetString("OnBrowse"));
                _OnBrowse.Value = new ActionResult(Application.OnBrowse.ToString());
                _OnBrowse.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _SecurityConnection = _WebSiteContainer.Items.Add("SecurityConnection", ComponentType.TagLabel);
                _SecurityConnection.Title = new AdvObjectPart(User.Language.GetString("SecurityConnection"));
                _SecurityConnection.Value = new ActionResult(Application.SecurityConnection.ToString());
                _SecurityConnection.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _CompressData = _WebSiteContainer.Items.Add("CompressData", ComponentType.TagLabel);
                _CompressData.Title = new AdvObjectPart(User.Language.GetString("CompressData"));
                _CompressData.Value = new ActionResult(Application.ResponseCompress.ToString());
                _CompressData.AddAttribute(ItemAttribute.XSlat, 6);

                //程序项
                AdvObjectItem _Program = _Page.Items.Add("Program", ComponentType.Fieldset);
                _Program.Items = new AdvObjectItems();
                _Program.Title = new AdvObjectPart(User.Title(Titles.Program));
                AdvObjectItem _ProgramContainer = _Program.Items.Add("ProgramContainer", ComponentType.Div, HtmlDivisionType.Tag);
                _ProgramContainer.Items = new AdvObjectItems();

                AdvObjectItem _ProgramTitle = _ProgramContainer.Items.Add("ProgramTitle", ComponentType.TagLabel);
                _ProgramTitle.Title = new AdvObjectPart(User.Language.GetString("ProgramTitle"));
                // The program title stored on the business program is passed through GetString, so
                // it is treated as a language key and shown translated. If that lookup has no
                // entry, what appears depends on GetString's fallback.
                _ProgramTitle.Value = new ActionResult(User.Language.GetString(User.Business(RunOption).Program(User, RunOption).ProgramTitle));
                _ProgramTitle.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _Plugins = _ProgramContainer.Items.Add("plugins", ComponentType.TagLabel);
                // Plugins and Languages carry an Action URL to their settings pages, so these two
                // labels link to the matching admin screens; SettingCount gets an empty action
                // instead.
                _Plugins.Action = User.CreateUrl(RunOption, "/admin/setting/plugin/");
                _Plugins.Title = new AdvObjectPart(User.Language.GetString("plugins"));
                _Plugins.Value = new ActionResult(Application.Plugins.ToString());

                AdvObjectItem _Languages = _ProgramContainer.Items.Add("Languages", ComponentType.TagLabel);
                _Languages.Action = User.CreateUrl(RunOption, "/admin/language/setting/");
                _Languages.Title = new AdvObjectPart(User.Language.GetString("Languages"));
                _Languages.Value = new ActionResult(Application.Languages.ToString());
                _Languages.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _SettingCount = _ProgramContainer.Items.Add("SettingCount", ComponentType.TagLabel);
                _SettingCount.Action = new ActionResult("");
                _SettingCount.Title = new AdvObjectPart(User.Language.GetString("SettingCount"));
                // The counts are taken from collection sizes at render time. They can differ
                // between page loads if settings, actions or web services are registered while the
                // application runs.
                _SettingCount.Value = new ActionResult(Application.Settings.Count.ToString());
                _SettingCount.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _ActionCount = _ProgramContainer.Items.Add("ActionCount", ComponentType.TagLabel);
                _ActionCount.Title = new AdvObjectPart(User.Language.GetString("ActionCount"));
                _ActionCount.Value = new ActionResult(Application.Actions.Count.ToString());
                _ActionCount.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _ServiceCount = _ProgramContainer.Items.Add("ServiceCount", ComponentType.TagLabel);
                _ServiceCount.Title = new AdvObjectPart(User.Language.GetString("ServiceCount"));
                _ServiceCount.Value = new ActionResult(Application.WebServices.Count.ToString());
                _ServiceCount.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _LoginType = _ProgramContainer.Items.Add("LoginType", ComponentType.TagLabel);
                _LoginType.Title = new AdvObjectPart(User.Language.GetString("LoginType"));
                _LoginType.Value = new ActionResult(Application.LoginType.ToString());
                _LoginType.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _Zone = _ProgramContainer.Items.Add("Zone", ComponentType.TagLabel);
                _Zone.Title = new AdvObjectPart(User.Language.GetString("Zone"));
                // Zone, Country and Currency are shown through DisplayName rather than ToString,
                // so each of these objects must be non-null here or the catch below replaces the
                // panel.
                _Zone.Value = new ActionResult(Application.Zone.DisplayName);
                _Zone.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _Country = _ProgramContainer.Items.Add("Country", ComponentType.TagLabel);
                _Country.Title = new AdvObjectPart(User.Language.GetString("Country"));
                _Country.Value = new ActionResult(Application.Country.DisplayName);
                _Country.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _Currency = _ProgramContainer.Items.Add("Currency", ComponentType.TagLabel);
                _Currency.Title = new AdvObjectPart(User.Language.GetString("Currency"));
                _Currency.Value = new ActionResult(Application.Currency.DisplayName);
                _Currency.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _CalendarType = _ProgramContainer.Items.Add("CalendarType", ComponentType.TagLabel);
                _CalendarType.Title = new AdvObjectPart(User.Language.GetString("CalendarType"));
                _CalendarType.Value = new ActionResult(Application.CalendarType.ToString());
                _CalendarType.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _SessionCount = _ProgramContainer.Items.Add("SessionCount", ComponentType.TagLabel);
                _SessionCount.Title = new AdvObjectPart(User.Language.GetString("SessionCount"));
                _SessionCount.Value = new ActionResult(Application.SessionCount.ToString());
                _SessionCount.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _Language = _ProgramContainer.Items.Add("Language", ComponentType.TagLabel);
                _Language.Title = new AdvObjectPart(User.Language.GetString("Language"));
                _Language.Value = new ActionResult(Application.Language.LanguageTitle);
                _Language.AddAttribute(ItemAttribute.XSlat, 6);

                //服务器端
                AdvObjectItem _Server = _Page.Items.Add("Program", ComponentType.Fieldset);
                _Server.Items = new AdvObjectItems();
                _Server.Title = new AdvObjectPart(User.Title(Titles.Server));
                AdvObjectItem ServerContainer = _Server.Items.Add("ServerContainer", ComponentType.Div, HtmlDivisionType.Tag);
                ServerContainer.Items = new AdvObjectItems();

                AdvObjectItem _getDate = ServerContainer.Items.Add("getDate", ComponentType.TagLabel);
                _getDate.Title = new AdvObjectPart(User.Language.GetString("ServerDate"));
                // DateTime.Now gives the server's local clock, and ToString with no format uses
                // the current thread culture. The displayed format therefore follows the server or
                // request culture, not a fixed pattern.
                _getDate.Value = new ActionResult(DateTime.Now.ToString());
                _getDate.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _netVersion = ServerContainer.Items.Add("netVersion", ComponentType.TagLabel);
                _netVersion.Title = new AdvObjectPart(User.Language.GetString("netVersion"));
                // The "netVersion" caption shows the same Platform.PlatformVersion value as the
                // platform fieldset, not a runtime version read from the framework.
                _netVersion.Value = new ActionResult(Platform.PlatformVersion);
                _netVersion.AddAttribute(ItemAttribute.XSlat, 6);

                //用户项
                AdvObjectItem _Users = _Page.Items.Add("Users", ComponentType.Fieldset);
                _Users.Items = new AdvObjectItems();
                _Users.Title = new AdvObjectPart(User.Title(Titles.User));
                AdvObjectItem _UsersContainer = _Users.Items.Add("UsersContainer", ComponentType.Div, HtmlDivisionType.Tag);
                _UsersContainer.Items = new AdvObjectItems();

                AdvObjectItem _UsersLabel = _UsersContainer.Items.Add("Users", ComponentType.TagLabel);
                _UsersLabel.Title = new AdvObjectPart(User.Language.GetString("Users"));
                // The Users label is given an empty value, so it renders only its caption, as a
                // heading row for the user details that follow.
                _UsersLabel.Value = new ActionResult("");
                _UsersLabel.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _WebLogId = _UsersContainer.Items.Add("WebLogId", ComponentType.TagLabel);
                _WebLogId.Title = new AdvObjectPart(User.Language.GetString("WebLogId"));
                _WebLogId.Value = new ActionResult(User.WebLogId.ToString());
                _WebLogId.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _UserKey = _UsersContainer.Items.Add("UserKey", ComponentType.TagLabel);
                _UserKey.Title = new AdvObjectPart(User.Language.GetString("UserKey"));
                // The key comes from UserHandler for this user and run option and is rendered as a
                // visible label value on the status page.
                _UserKey.Value = new ActionResult(UserHandler.UserKey(User, RunOption));
                _UserKey.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _GroupNames = _UsersContainer.Items.Add("ActiveGroup", ComponentType.TagLabel);
                _GroupNames.Title = new AdvObjectPart(User.Language.GetString("ActiveGroup"));
                // The value starts as an empty OK result, and group titles are appended to it.
                // Each title is followed by a comma, so groups "Admin" and "Editor" give
                // "Admin,Editor," with a trailing comma, and no groups leave it empty.
                _GroupNames.Value = new ActionResult(ResultType.OK);
                // The groups collection is disposed when the loop ends; only the appended title
                // strings outlive it.
                using (UserGroups _Groups = UserHandler.GetGroups(User, RunOption))
                {
                    foreach (UserGroup _Group in _Groups)
                    {
                        _GroupNames.Value.Append(_Group.GroupTitle + ",");
                    }
                }
                _GroupNames.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _UserId = _UsersContainer.Items.Add("UserId", ComponentType.TagLabel);
                _UserId.Title = new AdvObjectPart(User.Language.GetString("UserId"));
                _UserId.Value = new ActionResult(User.UserId.ToString());
                _UserId.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _LoginName = _UsersContainer.Items.Add("ParentName", ComponentType.TagLabel);
                _LoginName.Title = new AdvObjectPart(User.Language.GetString("ParentName"));
                // ToString on ParentName throws if it is null. That exception is caught below, and
                // the entire summary tab is then replaced by its message.
                _LoginName.Value = new ActionResult(User.ParentName.ToString());
                _LoginName.AddAttribute(ItemAttribute.XSlat, 6);

                AdvObjectItem _Themes = _UsersContainer.Items.Add("Themes", ComponentType.TagLabel);
                _Themes.Title = new AdvObjectPart(User.Language.GetString("Themes"));
                // The NoStyle theme form is requested, so the raw theme value is shown as text
                // rather than as stylesheet markup.
                _Themes.Value = new ActionResult(User.Themes(RunOption, ThemesType.NoStyle));
                _Themes.AddAttribute(ItemAttribute.XSlat, 6);
            }
            catch (Exception ex)
            {
                // The message alone is returned as the panel content. No stack trace or type is
                // kept, and the partly built _Page is discarded when the using block ends.
                return new ActionResult(ex.Message);
            }
            // Compilation sits outside the try, so errors raised while compiling the tree are not
            // caught here and propagate to Draw.
            return ElementCompiler.Compile(User, RunOption, _Page, RunOption.DrawOption, null, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// 归纳业务初始化状态
    /// </summary>
    private static ActionResult SummaryBusiness(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Lists the business-level initialisation flags as labels. Each value is the ToString form
        // of a property on the user's business object taken once at the start, so all labels
        // reflect the same instance.
        using (AdvObjectItem _Page = new AdvObjectItem("Page", ComponentType.Div))
        {
            _Page.Items = new AdvObjectItems();
            Business _Business = User.Business(RunOption);
            AdvObjectItem _Status = _Page.Items.Add("Status", ComponentType.Fieldset);
            _Status.Items = new AdvObjectItems();
            _Status.Title = new AdvObjectPart(User.Title(Titles.Business));
            // This container uses ComponentType.Container with the "sp-p-flat" class, unlike the
            // Div containers in the other summary methods, so its layout differs from the program
            // tab.
            AdvObjectItem _StatusContainer = _Status.Items.Add("StatusContainer", ComponentType.Container, HtmlDivisionType.Tag);
            _StatusContainer.Items = new AdvObjectItems();
            _StatusContainer.Class.Append("sp-p-flat");

            AdvObjectItem _InitialLanguage = _StatusContainer.Items.Add("InitialLanguage", ComponentType.TagLabel);
            _InitialLanguage.Title = new AdvObjectPart(User.Language.GetString("InitialLanguage"));
            _InitialLanguage.Value = new ActionResult(_Business.IsInitialLanguage.ToString());
            _InitialLanguage.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialGroups = _StatusContainer.Items.Add("IsInitialGroups", ComponentType.TagLabel);
            _IsInitialGroups.Title = new AdvObjectPart(User.Language.GetString("IsInitialGroups"));
            _IsInitialGroups.Value = new ActionResult(_Business.IsInitialGroups.ToString());
            _IsInitialGroups.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialDefault = _StatusContainer.Items.Add("IsInitialDefault", ComponentType.TagLabel);
            _IsInitialDefault.Title = new AdvObjectPart(User.Language.GetString("IsInitialDefault"));
            // The label keyed "IsInitialDefault" shows _Business.IsInitialBegin. The caption key
            // and the property read are separate choices, so renaming one does not change the
            // other.
            _IsInitialDefault.Value = new ActionResult(_Business.IsInitialBegin.ToString());
            _IsInitialDefault.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialSetting = _StatusContainer.Items.Add("IsInitialSetting", ComponentType.TagLabel);
            _IsInitialSetting.Title = new AdvObjectPart(User.Language.GetString("IsInitialSetting"));
            _IsInitialSetting.Value = new ActionResult(_Business.IsInitialSetting.ToString());
            _IsInitialSetting.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialRewriting = _StatusContainer.Items.Add("IsInitialRewriting", ComponentType.TagLabel);
            _IsInitialRewriting.Title = new AdvObjectPart(User.Language.GetString("IsInitialRewriting"));
            _IsInitialRewriting.Value = new ActionResult(_Business.IsInitialRewriting.ToString());
            _IsInitialRewriting.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialRestrict = _StatusContainer.Items.Add("IsInitialRestrict", ComponentType.TagLabel);
            _IsInitialRestrict.Title = new AdvObjectPart(User.Language.GetString("IsInitialRestrict"));
            _IsInitialRestrict.Value = new ActionResult(_Business.IsInitialRestrict.ToString());
            _IsInitialRestrict.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialTask = _StatusContainer.Items.Add("IsInitialTask", ComponentType.TagLabel);
            _IsInitialTask.Title = new AdvObjectPart(User.Language.GetString("IsInitialTask"));
            _IsInitialTask.Value = new ActionResult(_Business.IsInitialTask.ToString());
            _IsInitialTask.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialManifest = _StatusContainer.Items.Add("IsInitialManifest", ComponentType.TagLabel);
            _IsInitialManifest.Title = new AdvObjectPart(User.Language.GetString("IsInitialManifest"));
            _IsInitialManifest.Value = new ActionResult(_Business.IsInitialManifest.ToString());
            _IsInitialManifest.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialIcon = _StatusContainer.Items.Add("IsInitialIcon", ComponentType.TagLabel);
            _IsInitialIcon.Title = new AdvObjectPart(User.Language.GetString("IsInitialIcon"));
            _IsInitialIcon.Value = new ActionResult(_Business.IsInitialIcon.ToString());
            _IsInitialIcon.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialRule = _StatusContainer.Items.Add("IsInitialRule", ComponentType.TagLabel);
            _IsInitialRule.Title = new AdvObjectPart(User.Language.GetString("IsInitialRule"));
            _IsInitialRule.Value = new ActionResult(_Business.IsInitialRule.ToString());
            _IsInitialRule.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialParameter = _StatusContainer.Items.Add("IsInitialParameter", ComponentType.TagLabel);
            _IsInitialParameter.Title = new AdvObjectPart(User.Language.GetString("IsInitialParameter"));
            _IsInitialParameter.Value = new ActionResult(_Business.IsInitialParameter.ToString());
            _IsInitialParameter.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialNeed = _StatusContainer.Items.Add("IsInitialNeed", ComponentType.TagLabel);
            _IsInitialNeed.Title = new AdvObjectPart(User.Language.GetString("IsInitialNeed"));
            _IsInitialNeed.Value = new ActionResult(_Business.IsInitialNeed.ToString());
            _IsInitialNeed.AddAttribute(ItemAttribute.XSlat, 6);

            // Compiled while _Page is still alive inside the using block; the returned markup is
            // what Draw stores in the business tab panel.
            return ElementCompiler.Compile(User, RunOption, _Page, RunOption.DrawOption, null, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// 归纳程序初始化状态
    /// </summary>
    private static ActionResult SummaryProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Same layout as SummaryBusiness but reads the program object of the user for this run
        // option. It lists seven program-level initialisation flags in a plain tag-style div.
        using (AdvObjectItem _Page = new AdvObjectItem("Page", ComponentType.Div))
        {
            _Page.Items = new AdvObjectItems();
            // The program is obtained directly from User.Program here, while Summary reaches a
            // program through User.Business(RunOption).Program; both take the same run option.
            ProgramBase _Program = User.Program(RunOption);
            AdvObjectItem _Status = _Page.Items.Add("Status", ComponentType.Fieldset);
            _Status.Items = new AdvObjectItems();
            _Status.Title = new AdvObjectPart(User.Title(Titles.Program));
            AdvObjectItem _StatusContainer = _Status.Items.Add("StatusContainer", ComponentType.Div, HtmlDivisionType.Tag);
            _StatusContainer.Items = new AdvObjectItems();

            AdvObjectItem _IsInitialDefault = _StatusContainer.Items.Add("IsInitialDefault", ComponentType.TagLabel);
            _IsInitialDefault.Title = new AdvObjectPart(User.Language.GetString("IsInitialDefault"));
            _IsInitialDefault.Value = new ActionResult(_Program.IsInitialDefault.ToString());
            _IsInitialDefault.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialElement = _StatusContainer.Items.Add("IsInitialElement", ComponentType.TagLabel);
            _IsInitialElement.Title = new AdvObjectPart(User.Language.GetString("IsInitialElement"));
            _IsInitialElement.Value = new ActionResult(_Program.IsInitialElement.ToString());
            _IsInitialElement.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialSetting = _StatusContainer.Items.Add("IsInitialSetting", ComponentType.TagLabel);
            _IsInitialSetting.Title = new AdvObjectPart(User.Language.GetString("IsInitialSetting"));
            _IsInitialSetting.Value = new ActionResult(_Program.IsInitialSetting.ToString());
            _IsInitialSetting.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialSettingPage = _StatusContainer.Items.Add("IsInitialSettingPage", ComponentType.TagLabel);
            _IsInitialSettingPage.Title = new AdvObjectPart(User.Language.GetString("IsInitialSettingPage"));
            _IsInitialSettingPage.Value = new ActionResult(_Program.IsInitialSettingPage.ToString());
            _IsInitialSettingPage.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialPermission = _StatusContainer.Items.Add("IsInitialPermission", ComponentType.TagLabel);
            _IsInitialPermission.Title = new AdvObjectPart(User.Language.GetString("IsInitialPermission"));
            _IsInitialPermission.Value = new ActionResult(_Program.IsInitialPermission.ToString());
            _IsInitialPermission.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialParameter = _StatusContainer.Items.Add("IsInitialParameter", ComponentType.TagLabel);
            _IsInitialParameter.Title = new AdvObjectPart(User.Language.GetString("IsInitialParameter"));
            _IsInitialParameter.Value = new ActionResult(_Program.IsInitialParameter.ToString());
            _IsInitialParameter.AddAttribute(ItemAttribute.XSlat, 6);

            AdvObjectItem _IsInitialBoard = _StatusContainer.Items.Add("IsInitialBoard", ComponentType.TagLabel);
            _IsInitialBoard.Title = new AdvObjectPart(User.Language.GetString("IsInitialBoard"));
            _IsInitialBoard.Value = new ActionResult(_Program.IsInitialBoard.ToString());
            _IsInitialBoard.AddAttribute(ItemAttribute.XSlat, 6);

            // Returns compiled markup for the program tab; the item tree is disposed right after
            // this call returns.
            return ElementCompiler.Compile(User, RunOption, _Page, RunOption.DrawOption, null, BaseDetail.GetList());
        }
    }


    /// <summary>
    /// 清除状态
    /// </summary>
    private static ActionResult ClearStatus(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        //日志
        Application.ApplicationLog.Clear();
        //清理垃圾对象
        System.GC.Collect();
        // Only the application log is cleared, and the initial and task logs are left intact. A
        // full blocking collection is then forced across all generations before the plain "OK"
        // text result is returned. The caller gets no rendered page, and the user and parameter
        // arguments are not read.
        return new ActionResult("OK");
    }

    /// <summary>
    /// Public and mutable, and read on every request. Draw uses it to parse the command, as the
    /// page URL passed to ShowPage, and as the prefix of the clear link. Reassigning it at run time
    /// moves all three together for later requests.
    /// </summary>
    public static string BaseUrl = "/admin/application/status/";
}
