/*
 * Registers the user-area actions and routes every request under the default user URL to a handler
 * chosen by the first path segment. Initial adds three actions and hooks the account renderers
 * into the shortcode layer. User is the dispatcher: some segments are open to anyone, "verify"
 * needs only CheckUser, and the rest need CheckLogin, which also switches the theme to admin.
 * Handlers either build an AdvObjectItem tree and compile it with ElementCompiler, or return a
 * notice, note or redirect. SaveSetting is shared: UserNight calls it to store its toggle, and any
 * segment that matches nothing ends on the login page.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Runtime.InteropServices;
//==============================================================
//==============================================================
//==============================================================
using Leash = BaseOption;
//==============================================================
internal static class PlatformAccount {
    /// <summary>
    /// Passed as the LogTypeId value when Confirm writes the user log for a confirmed email; it is
    /// not used anywhere else here.
    /// </summary>
    private const int ConfirmEmailLogTypeId = 8;

    /// <summary>
    /// Creates the user, login and user-info actions and sets the shortcode delegates. The
    /// dispatcher User is reached only through the "Platform.User" action registered here.
    /// InitialAccountSetting is called last.
    /// </summary>
    public static void Initial() {
        // The main user action routes to User and is kept in Application.ActionUser. All three
        // actions are marked Systemic and Base, use high security and the user themes, and get
        // ActProgram set to 0 right after they are added.
        Application.ActionUser = Application.Add( "Platform.User", "User", User, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, Application.DefaultUserUrl);
        Application.ActionUser.ActProgram = 0;

        // The login action points straight at AccountLogin.Draw, so "/login/" under the user URL
        // reaches it without going through User. User's "login" case also leads there.
        ActionItem login = Application.Add("Platform.Login", "Login", AccountLogin.Draw, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, UltraUrl.Combine(Application.DefaultUserUrl, "/login/"));
        login.ActTitle = new AdvObjectPart("language.Login");
        login.ActProgram = 0;

        // Only the user-info action adds the Protected and Widget types; its handler is
        // ShowUserInfo further down.
        ActionItem user_info = Application.Add("Platform.UserInfo", "UserInfo", ShowUserInfo, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Widget }, SecurityType.High, ThemesType.UserThemes, UltraUrl.Combine(Application.DefaultUserUrl, "/info/"));
        user_info.ActTitle = new AdvObjectPart("language.UserInfo");
        user_info.ActProgram = 0;
        //================================================================================
        ShortCodeUser.ShowMenu = AccountMenu.ShowMenu;
        // These assignments, together with ShowMenu on the line above, let shortcode rendering
        // call the account menu, group, notification and offer renderers without referring to
        // those classes directly.
        ShortCodeUser.ShowGroup = AccountGroup.ShowGroups;
        ShortCodeUser.ShowNotification = AccountNotification.ShowNotification;
        ShortCodeUser.ShowOffer = AccountOffer.ShowOffer;
        //================================================================================
        InitialAccountSetting();
    }

    /// <summary>
    /// Dispatches on the part of the path after the user URL. Open segments come first, then
    /// "verify" for users passing CheckUser, then the logged-in segments. Anything left, including
    /// a logged-in segment requested without a login, gets the login page.
    /// </summary>
    public static ActionResult User(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        // The prefix is built by plain concatenation with "/" rather than UltraUrl.Combine, so
        // GetActionType returns the remainder after "<DefaultUserUrl>/".
        string action_type = Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultUserUrl + "/");
        // Only the first segment picks the handler, e.g. "profile/edit/5" becomes "profile".
        // Sub-handlers such as UserSetting and UserRun read the deeper segments again themselves.
        if (action_type.Contains('/')) {
            action_type = action_type.Substring(0, action_type.IndexOf('/'));
        }
        // These segments need no login: login, direct login by code, logout, client error logging,
        // uploads, email confirmation, redirect check, captcha, registration, recovery and oauth.
        switch (action_type) {
            case "login":
                return AccountLogin.Draw(User, RunOption, BaseDetail);
            case "direct":
                return Direct(User, RunOption, BaseDetail);
            case "logoff":
            case "logout":
                return LogOut(User, RunOption, BaseDetail);
            case "error":
                return Error(User, RunOption, BaseDetail);
            case "upload":
                return Upload(User, RunOption, BaseDetail);
            case "confirm":
                return Confirm(User, RunOption, BaseDetail);
            case "check":
                return Check(User, RunOption, BaseDetail);
            case "captcha":
                // Captcha is the only open handler that gets the raw list from
                // BaseDetail.GetList() instead of the Parameters object.
                return AccountControl.Captcha(User, RunOption, BaseDetail.GetList());
            case "register":
                return AccountRegister.Draw(User, RunOption, BaseDetail);
            case "recovery":
                return AccountRecovery.Recovery(User, RunOption, BaseDetail);
            case "oauth":
                return AccountAuthorazation.Draw(User, RunOption, BaseDetail);
        }
        //========================================================================
        if (User.CheckUser() && action_type == "verify") {
            // This runs only when the segment is "verify" and CheckUser holds. Direct sends a
            // visitor who fails CheckLogin but passes CheckUser to the same AccountVerify.Draw.
            return AccountVerify.Draw(User, RunOption, BaseDetail);
        }
        //========================================================================
        if (User.CheckLogin(RunOption)) {
            // The admin theme is set before the switch. A logged-in request whose segment matches
            // no case therefore still renders the fallback login page with the admin theme.
            RunOption.ThemesType = ThemesType.AdminThemes;
            switch (action_type) {
                case "change":
                case "password":
                    return ChangePass(User, RunOption, BaseDetail);
                case "setting":
                    return UserSetting(User, RunOption, BaseDetail);
                case "night":
                    return UserNight(User, RunOption, BaseDetail);
                case "debug":
                    return UserDebug(User, RunOption, BaseDetail);
                case "run":
                    return UserRun(User, RunOption, BaseDetail);
                case "language":
                    return UserLanguage(User, RunOption, BaseDetail);
                case "blog":
                    return AccountBlog.Draw(User, RunOption, BaseDetail);
                case "help":
                    return AccountHelp.Draw(User, RunOption, BaseDetail);
                case "application":
                    return AccountApplication.Draw(User, RunOption, BaseDetail);
                case "program":
                    return AccountProgram.Draw(User, RunOption, BaseDetail);
                case "business":
                    return AccountBusiness.Draw(User, RunOption, BaseDetail);
                case "favorite":
                    return AccountFavorite.Draw(User, RunOption, BaseDetail);
                case "profile":
                    return AccountProfile.Draw(User, RunOption, BaseDetail);
                case "notification":
                    return AccountNotification.Draw(User, RunOption, BaseDetail);
                case "dashboard":
                    return AccountDashboard.Draw(User, RunOption, BaseDetail);
                case "offer":
                    return AccountOffer.Draw(User, RunOption, BaseDetail);
                case "secure":
                    return AccountSecure.Draw(User, RunOption, BaseDetail);
                case "note":
                    return AccountNote.Draw(User, RunOption, BaseDetail);
                case "message":
                    return AccountMessage.Draw(User, RunOption, BaseDetail);
                case "quick":
                    // "quick" renders the account menu inline with an empty string and a null
                    // argument and wraps the result; it does not go through AccountMenu.UserMenu
                    // like "menu" does.
                    return new ActionResult(AccountMenu.ShowMenu(User, RunOption, "", null, BaseDetail.GetList()));
                case "menu":
                    return AccountMenu.UserMenu(User, RunOption, BaseDetail);
                case "group":
                    return AccountGroup.Draw(User, RunOption, BaseDetail);
                case "apikey":
                    // "apikey" shows only a successful note with the Coming Soon message and has
                    // no handler of its own.
                    return UltraPage.ShowNote(User, RunOption, ResultType.Successful, User.Title(Titles.Account), User.Message(Messages.ComingSoon), "","","");
                case "default":
                    return AccountDefault.Draw(User, RunOption, BaseDetail);
                case "config":
                    return AccountConfig.Draw(User, RunOption, BaseDetail);
            }
        }
        // Reached for unknown segments, for "verify" when CheckUser fails, and for logged-in
        // segments when CheckLogin fails.
        return AccountLogin.Draw(User, RunOption, BaseDetail);
    }

    #region "Account"
    /// <summary>
    /// Handles "&lt;user url&gt;/direct/&lt;code&gt;/&lt;redirect&gt;". A logged-in user is sent to
    /// their start page or the default page. Otherwise the code is looked up with
    /// SpCheckUserSecurity, and on a match the user is logged in and sent to the redirect path.
    /// </summary>
    public static ActionResult Direct(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        if (User.CheckLogin(RunOption)) {
            // GetStart may return null, and its StartProgramPage may be empty. In both cases the
            // default page is shown instead of a redirect.
            BaseStart base_start = User.GetStart(RunOption);
            if (base_start is not null) {
                if (!string.IsNullOrEmpty(base_start.StartProgramPage)) {
                    return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, base_start.StartProgramPage, BaseDetail);
                }
            }
            return UserHandler.DefaultPage(User, RunOption, BaseDetail);
        } else {
            if (User.CheckUser()) {
                // A user who passes CheckUser but not CheckLogin is sent to verification, the same
                // as the "verify" segment in User.
                return AccountVerify.Draw(User, RunOption, BaseDetail);
            }
            // The whole path is lower-cased before the code is cut out of it, so the code and the
            // redirect path are always compared in lower case.
            string url = RunOption.Page.Path(RunOption).ToLower();
            string redirect_url = "";
            // An empty path, or the bare direct URL with no code after it, ends here with the
            // direct-login error message.
            if (string.IsNullOrEmpty(url) || string.Equals(url, UltraUrl.Combine(Application.DefaultUserUrl, "/direct/"), System.StringComparison.OrdinalIgnoreCase)) {
                return new ActionResult(User.Message(Messages.ErrorInLoginDirect));
            } else {
                // Strips the direct prefix and splits the rest at the first slash. For example,
                // "<user url>/direct/abc12/admin/home" gives security_code "abc12" and
                // redirect_url "admin/home". With no slash, the whole remainder is the code and
                // redirect_url stays empty.
                url = url.ToLower().Replace(UltraUrl.Combine(Application.DefaultUserUrl, "/direct/"), "");
                string security_code;
                if (url.Contains('/')) {
                    security_code = url.Substring(0, url.IndexOf('/'));
                    // TrimStart removes any run of leading slashes and backslashes, so "abc//x"
                    // still yields redirect_url "x".
                    redirect_url = url.Substring(url.IndexOf('/')).TrimStart('/', '\\');
                } else {
                    security_code = url;
                }
                // The code is checked only when UserId is -1. Any other user who fails CheckLogin
                // and CheckUser falls through to the plain redirect at the end of the method.
                if (User.UserId == -1) {
                    // A code containing a single quote is rejected before any query is run.
                    if (security_code.Contains('\'')) {
                        return new ActionResult(User.Message(Messages.ErrorSecurityCode));
                    }
                    // The code is sent as the SecurityCode parameter of SpCheckUserSecurity on the
                    // platform SQL source. The list, the option and the returned data are all
                    // disposed when the block ends.
                    using (JsonList query_pars = new JsonArray()) {
                        query_pars.Add("SecurityCode", security_code);
                        //========================================================================
                        using (SqlOption option = new SqlOption(SqlSource.Platform)) {
                            //========================================================================
                            using (AdvData data = User.Business(RunOption).Query().ExecPro(User, RunOption, option, "SpCheckUserSecurity", query_pars)) {
                                // A non-empty result means the code matched. Its first row is read
                                // as the login detail, and the redirect is rooted, so "admin/home"
                                // becomes "/admin/home" and an empty redirect becomes "/".
                                if (!data.Empty()) {
                                    if (!redirect_url.StartsWith('/')) {
                                        redirect_url = "/" + redirect_url;
                                    }
                                    ActionResult login_result = UserHandler.Login(User, RunOption, data.ToDetailByRead(), redirect_url, BaseDetail.GetList());
                                    //OperatingSystem
                                    if (!BaseDetail.IsNullOrEmpty("OperatingSystem")) {
                                        // The OperatingSystem parameter is applied after
                                        // UserHandler.Login has run, with Web passed to ToEnum as
                                        // the fallback value. The login result is returned
                                        // unchanged.
                                        User.OperatingSystem = Code.ToEnum<Smart.OperatingSystem>(BaseDetail["OperatingSystem"].ToString(), Smart.OperatingSystem.Web);
                                    }
                                    return login_result;
                                } else {
                                    // A failed lookup saves a general log entry with the code,
                                    // then shows the login error page with the security-code
                                    // message.
                                    Application.Savelog(User, RunOption, LogType.General, ResultType.Failed, Application.Title(Titles.Login), Application.Message(Messages.ErrorInLoginDirect), "SecurityCode:" + security_code);
                                    return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Failed, "UserDirect", User.Message(Messages.ErrorInLogin), User.Message(Messages.ErrorSecurityCode));
                                }
                            }
                        }
                    }
                }
            }
            // The Please Wait text is prefixed to a redirect to redirect_url. Here redirect_url
            // still has no leading slash, because only the success branch adds one.
            return new ActionResult(User.Message(Messages.PleaseWait) + UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, redirect_url, BaseDetail));
        }
    }

    /// <summary>
    /// Logs the user out first, then redirects. A "redirect" parameter is kept as given only when
    /// it starts with exactly one "/". For example, "/admin/" stays as it is, while "admin/", "//x"
    /// and "/\x" all get DefaultPlatformUrl prepended. Without the parameter, the target is
    /// AppVirtualHost.
    /// </summary>
    public static ActionResult LogOut(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        UserHandler.Logout(User, RunOption);
        string LogoutRedirectUrl;
        if (BaseDetail != null && BaseDetail["redirect"] != null) {
            LogoutRedirectUrl = BaseDetail["redirect"].ToString();
            if (!LogoutRedirectUrl.StartsWith('/') || LogoutRedirectUrl.StartsWith("//") || LogoutRedirectUrl.StartsWith("/\\")) {
                LogoutRedirectUrl = Application.DefaultPlatformUrl + LogoutRedirectUrl;
            }
        } else
            LogoutRedirectUrl = Application.AppVirtualHost;
        // The logout response is marked NoCache, and its header URL is fixed to the logout address
        // whatever path was actually requested.
        RunOption.Page.CacheType = CacheType.NoCache;
        RunOption.Page.Header.Url = UltraUrl.Combine(Application.DefaultUserUrl, "/logout/");
        return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, LogoutRedirectUrl, BaseDetail);
    }

    /// <summary>
    /// Wraps a login-style Body in a fixed layout: an outer "sp-login" division, an
    /// "sp-login-container" division, a header with the optional business logo and title plus the
    /// given title and note, and a body division. Unlike the handlers, it takes a JsonList and
    /// passes it to ElementCompiler.Compile.
    /// </summary>
    public static ActionResult LoginContainer(AdvUser User, RunOption RunOption, Titles Title, string Note, ActionResult Body, JsonList BaseDetail) {
        using (AdvObjectItem container = new AdvObjectItem("Login", ComponentType.Division, HtmlDivisionType.NoContainer)) {
            container.Items = new AdvObjectItems();
            container.Class.Append("sp-login");
            //========================================================================
            AdvObjectItem backContainer = container.Items.Add("Container", ComponentType.Division, HtmlDivisionType.NoContainer);
            backContainer.Items = new AdvObjectItems();
            backContainer.Class.Append("sp-login-container");
            //========================================================================
            AdvObjectItem logo_box = backContainer.Items.Add("login-header", ComponentType.Division, HtmlDivisionType.NoContainer);
            logo_box.Items = new AdvObjectItems();
            logo_box.Class.Append("sp-login-header");
            //========================================================================
            if (User.Business(RunOption) is not null) {
                if (ValidationCompiler.IsValidImage(User, RunOption, User.Business(RunOption).BusinessLogo)) {
                    AdvObjectItem logo = logo_box.Items.AddByDivision("BusinessLogo", ComponentType.Picture, "sp-login-logo");
                    logo.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                    logo.Image = new AdvObjectImage(User.Business(RunOption).BusinessLogo);
                }
                AdvObjectItem businessTitle = logo_box.Items.AddByDivision("BusinessTitle", ComponentType.Label, "sp-login-row sp-center");
                businessTitle.Class.Append("sp-font-bold");
                businessTitle.Class.Append("sp-white");
                businessTitle.Value = new ActionResult(User.Business(RunOption).BusinessTitle);
            }
            AdvObjectItem titleLogin = logo_box.Items.AddByDivision("LoginTitle", ComponentType.Label, "sp-login-row sp-center");
            titleLogin.Class.Append("sp-font-bold");
            titleLogin.Class.Append("sp-white");
            titleLogin.Value = new ActionResult(User.Title(Title));
            //========================================================================
            AdvObjectItem noteLogin = logo_box.Items.AddByDivision("LoginNote", ComponentType.Label, "sp-login-row sp-center");
            noteLogin.Class.Append("sp-font-bold");
            noteLogin.Class.Append("sp-white");
            noteLogin.Value = new ActionResult(Note);
            //========================================================================
            AdvObjectItem logo_body = backContainer.Items.AddByDivision("Body", ComponentType.Division, "sp-login-body");
            logo_body.Items = new AdvObjectItems();
            // The supplied Body becomes the body division's Value, so its Items list stays empty.
            logo_body.Value = Body;
            //========================================================================
            return ElementCompiler.Compile(User, RunOption, container, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Changes the current user's password. With OldPass or NewPass missing it shows the change
    /// form; with both present it calls UserHandler.ChangePassword and returns that result as plain
    /// content instead of a page.
    /// </summary>
    public static ActionResult ChangePass(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        // Users with UserId zero or below get the login error message before any parameter is
        // read.
        if (User.UserId <= 0) {
            return new ActionResult(User.Message(Messages.ErrorInLogin));
        }
        string OldPass = (BaseDetail["OldPass"] != null) ? BaseDetail["OldPass"].ToString() : "";
        string NewPass = (BaseDetail["NewPass"] != null) ? BaseDetail["NewPass"].ToString() : "";

        ActionResult DrawBody;
        ActionResult returnValue;
        // If either value is missing, the form page is built instead of changing anything.
        if (string.IsNullOrEmpty(OldPass) || string.IsNullOrEmpty(NewPass)) {
            DrawBody = new ActionResult(ResultType.Successful);
            // A registered PlatformObject.ChangePass object replaces the built-in form entirely,
            // receiving the request list. The page header below is still applied around it.
            if (Application.CheckObject(User, RunOption, PlatformObject.ChangePass)) {
                DrawBody = Application.OpenObject(User, RunOption, PlatformObject.ChangePass, true, BaseDetail.GetList());
                //=========================================
            } else {
                using (AdvObjectItem box = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer)) {
                    box.Items = new AdvObjectItems();
                    // A new GUID goes into both the form action and the button action as the
                    // "security" query value, so a submit posts back to "/password/" with that
                    // value.
                    string securityCode = Code.GetGuid(0);
                    //=====================================
                    AdvObjectItem form = box.Items.Add("Form", ComponentType.Form, HtmlFormType.NoContainer);
                    form.Items = new AdvObjectItems();
                    form.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/password/?security=" + securityCode));
                    form.Class.Append("sp-p-flat");

                    form.Items.Add("Logo", ComponentType.Picture).Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/large/password.png"));
                    //=========================================
                    AdvObjectItem oldPass = form.Items.Add("OldPass", ComponentType.TextBox, HtmlTextType.Password);
                    oldPass.Title = new AdvObjectPart(User.Title(Titles.Password));
                    oldPass.ItemIsRequired = true;
                    // Data and tab indexes run 0, 1, 2 across old, new and confirm, which sets the
                    // field order when the form is submitted and tabbed through.
                    oldPass.ItemDataIndex = 0;
                    oldPass.ItemTabIndex = 0;
                    //=========================================
                    AdvObjectItem newPass = form.Items.Add("NewPass", ComponentType.TextBox, HtmlTextType.Password);
                    newPass.Title = new AdvObjectPart(User.Title(Titles.New));
                    newPass.ItemIsRequired = true;
                    newPass.ItemDataIndex = 1;
                    newPass.ItemTabIndex = 1;
                    //=========================================
                    AdvObjectItem ConfirmPass = form.Items.Add("ConfirmPass", ComponentType.TextBox, HtmlTextType.Password);
                    ConfirmPass.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                    ConfirmPass.ItemIsRequired = true;
                    ConfirmPass.ItemDataIndex = 2;
                    ConfirmPass.ItemTabIndex = 2;
                    //=========================================
                    AdvObjectItem btnSubmit = form.Items.Add("ChangePass", ComponentType.Button, HtmlButtonType.Form);
                    btnSubmit.Title = new AdvObjectPart(User.Title(Titles.ChangePass));
                    btnSubmit.Action = new ActionResult("/password/?security=" + securityCode);
                    // The button runs the form and writes the response into the "divChange"
                    // division added just after it, so the result appears inside the form rather
                    // than on a new page.
                    btnSubmit.AddAttribute(ItemAttribute.Ultra_Target, "divChange");
                    btnSubmit.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    form.Items.Add("divChange", ComponentType.Division, HtmlDivisionType.NoContainer);
                    //=========================================
                    DrawBody = ElementCompiler.Compile(User, RunOption, box, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            // The admin theme is set here as well, because this method can be reached from the
            // "change" and "password" segments; the header's description comes from the business
            // title.
            RunOption.ThemesType = ThemesType.AdminThemes;
            using (AdvPageHeader header = new AdvPageHeader()) {
                header.Url = UltraUrl.Combine(Application.DefaultUserUrl, "/password/");
                header.SetTitle(User.Title(Titles.ChangePass));
                header.Description = User.Business(RunOption).BusinessTitle;
                header.Image = "ChangePass";
                //=========================================
                returnValue = UltraPage.ShowPage(User, RunOption, header, DrawBody, BaseDetail);
            }
        } else if (!string.IsNullOrEmpty(OldPass) & !string.IsNullOrEmpty(NewPass)) {
            // Only this branch changes the password, and it returns without building a page.
            return new ActionResult(UserHandler.ChangePassword(User, RunOption, OldPass, NewPass));
        } else {
            return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
        }
        return returnValue;
    }

    /// <summary>
    /// Confirms an email from "Email" and "SecurityCode" parameters. A matching, non-deleted
    /// UsersInfo row sets UserConfirmEmail on that user, writes a user log entry, and shows either
    /// the ConfirmEmail object or a short thank-you page. Every failure goes to ShowProlog.
    /// </summary>
    public static ActionResult Confirm(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        if (BaseDetail["Email"] != null && BaseDetail["SecurityCode"] != null) {
            // Codes shorter than 16 characters are refused before the database is touched; a
            // 15-character code fails here, a 16-character one goes on.
            if (BaseDetail["SecurityCode"].ToString().Length < 16) {
                return Application.ShowProlog(User, RunOption, LogType.General, ResultType.Failed, User.Title(Titles.Confirm), User.Message(Messages.ErrorFindItem) + "base Parameters", "Error In Confirm Email");
            }
            //=========================================
            string UserEmail = BaseDetail["Email"].ToString();
            string SecurityCode = BaseDetail["SecurityCode"].ToString();
            // Values containing a single quote are refused. Both values are placed into the SQL
            // text through Code.Quote.
            if (UserEmail.Contains('\'') || SecurityCode.Contains('\'')) {
                return Application.ShowProlog(User, RunOption, LogType.General, ResultType.Failed, User.Title(Titles.Confirm), "Can not Confirm Email", "Error In Confirm Email");
            }
            //=========================================
            using (SqlOption custom_option = new SqlOption(SqlSource.Platform)) {
                // The scalar UserId is turned into a string, and an empty string is treated as no
                // match.
                string UserId = (User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, custom_option, "Select UserId From UsersInfo where (UserEmail=" + Code.Quote(UserEmail) + ")and(SecurityCode=" + Code.Quote(SecurityCode) + ")and(Deleted=0)", "UserId").Result).ToString();
                //=========================================
                if (!string.IsNullOrEmpty(UserId)) {
                    //==================================================================================================
                    User.Business(RunOption).Query().RunSQL(User, RunOption, custom_option, "Update top(1) users set UserConfirmEmail = 1 where userid=" + UserId);
                    using (JsonList parameters = new JsonArray()) {
                        // The user log gets the matched UserId and ConfirmEmailLogTypeId as text.
                        parameters.Add("UserId", UserId);
                        parameters.Add("LogTypeId", ConfirmEmailLogTypeId.ToString());
                        //=========================================================================
                        UserLogHandler.SaveUserLog(User, RunOption, parameters);
                    }
                    //=========================================
                    if (Application.CheckObject(User, RunOption, PlatformObject.ConfirmEmail)) {
                        // UserId is added to the incoming parameters so the ConfirmEmail object
                        // can tell which account was confirmed.
                        BaseDetail.Add("UserId", UserId);
                        return Application.OpenObject(User, RunOption, PlatformObject.ConfirmEmail, true, BaseDetail.GetList());
                    } else {
                        // The fallback page is two unnamed divisions with fixed English text that
                        // is not taken from the message tables.
                        using (AdvObjectItem container = new AdvObjectItem("Page", ComponentType.Division)) {
                            container.Items = new AdvObjectItems();
                            //====================================================
                            AdvObjectItem label1 = container.Items.Add("", ComponentType.Division, HtmlDivisionType.NoContainer);
                            label1.Value = new ActionResult("Thank you");
                            //====================================================
                            AdvObjectItem label2 = container.Items.Add("", ComponentType.Division, HtmlDivisionType.NoContainer);
                            label2.Value = new ActionResult("your Email become Confirm");
                            //=======================================================
                            return ElementCompiler.Compile(User, RunOption, container, RunOption.DrawOption, BaseDetail.GetList());
                        }
                    }
                    //===========================================================
                } else {
                    return Application.ShowProlog(User, RunOption, LogType.General, ResultType.Failed, User.Title(Titles.Confirm), "Can not Confirm Email", "Error In Confirm Email");
                }
            }
        }
        //================================
        return Application.ShowProlog(User, RunOption, LogType.General, ResultType.Failed, User.Title(Titles.Confirm), User.Message(Messages.ErrorNotEnoughParam), "Error In Confirm Email");
    }

    /// <summary>
    /// For a logged-in request with a "redirect" parameter, it takes everything after "redirect="
    /// in the raw query string and hands it to Application.Redirect. Every other case shows the
    /// login page.
    /// </summary>
    public static ActionResult Check(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        if (BaseDetail["redirect"] != null) {
            if (User.CheckLogin(RunOption)) {
                string Redirect = RunOption.Page.Context.Request.QueryString.ToString();
                // The 9 is the length of "redirect=", so the tail after it is kept, including any
                // later parameters. For example, "redirect=admin/home&x=1" gives "admin/home&x=1".
                Redirect = Redirect.Substring(Redirect.IndexOf("redirect=") + 9, Redirect.Length - Redirect.IndexOf("redirect=") - 9);
                // A relative target is placed under "/platform/", so "admin/home" becomes
                // "/platform/admin/home".
                if (!Redirect.StartsWith('/')) {
                    Redirect = "/platform/" + Redirect;
                }
                // Only the boolean from Application.Redirect decides the result: true returns an
                // empty Successful result, false returns the redirect error message.
                if (Application.Redirect(User, RunOption, Redirect, false, false)) {
                    return new ActionResult(ResultType.Successful);
                } else {
                    return new ActionResult(User.Message(Messages.ErrorInRedirect));
                }
            } else {
                return AccountLogin.Draw(User, RunOption, BaseDetail);
            }
        } else {
            return AccountLogin.Draw(User, RunOption, BaseDetail);
        }
    }

    #endregion
    #region "User"
    /// <summary>
    /// Reads the segment after "/setting/". "save" stores a setting through SaveSetting; anything
    /// else, including an empty segment, shows a page holding a single color picker named "Color".
    /// </summary>
    public static ActionResult UserSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        string action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/setting/"));
        if (action == "save") {
            return SaveSetting(User, RunOption, BaseDetail);
        } else {
            using (AdvObjectItem container = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer)) {
                container.Items = new AdvObjectItems();
                //===================================================
                container.Items.Add("Color", ComponentType.ColorPicker);
                //===================================================
                return ElementCompiler.Compile(User, RunOption, container, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Stores one setting for the current user and program through SpSaveUserSetting, with
    /// SettingPlatform fixed to 1. SettingName and SettingValue are read without a null check, so
    /// callers must supply both. ObjectId defaults to "0" when it is missing or empty.
    /// </summary>
    public static ActionResult SaveSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        using (JsonList _pars = new JsonArray()) {
            string objectId = "0";
            if (!BaseDetail.IsNullOrEmpty("ObjectId")) {
                objectId = BaseDetail["ObjectId"].ToString();
            }
            _pars.Add("UserId", User.UserId.ToString(), FieldType.Numeric);
            _pars.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Numeric);
            _pars.Add("ObjectId", objectId, FieldType.Numeric);
            _pars.Add("SettingPlatform", "1", FieldType.Numeric);
            _pars.Add("SettingName", BaseDetail["SettingName"].ToString());
            _pars.Add("SettingValue", BaseDetail["SettingValue"].ToString());
            //=================================================================
            using (SqlOption option = new SqlOption(SqlSource.Platform)) {
                SqlResult Resulted = User.Business(RunOption).Query().RunPro(User, RunOption, option, "SpSaveUserSetting", _pars);
                if (Resulted.ResultType == ResultType.Successful) {
                    // Only user-level settings (ObjectId "0") are also written to the in-memory
                    // settings with AddReplaceSettings under key 0, so HasSettings and GetSettings
                    // see them at once. Object-level settings are only saved to the database.
                    if (string.Equals(objectId, "0", StringComparison.OrdinalIgnoreCase)) {
                        User.AddReplaceSettings(0, BaseDetail["SettingName"].ToString(), BaseDetail["SettingValue"].ToString());
                    }
                    // Success returns a JavaScript information notice; failure passes the
                    // SqlResult on to an error notice.
                    return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
                } else {
                    return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, Resulted);
                }
            }
        }
    }

    /// <summary>
    /// Renders the user-info widget as three labels: user name, email and the value from
    /// UserHandler.GetLastLogin.
    /// </summary>
    static ActionResult ShowUserInfo(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        using (AdvObjectItem container = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer)) {
            container.Items = new AdvObjectItems();
            //===================================================
            container.Items.Add("UserName", ComponentType.Label).Value = new ActionResult(User.UserName);
            container.Items.Add("UserEmail", ComponentType.Label).Value = new ActionResult(User.Email);
            container.Items.Add("LastLogin", ComponentType.Label).Value = new ActionResult(UserHandler.GetLastLogin(User, RunOption, BaseDetail.GetList()));
            //===================================================
            return ElementCompiler.Compile(User, RunOption, container, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Switches the "UserSchema" setting between "dark" and empty. For example, a stored "Dark"
    /// (any casing) becomes "", and a missing or other value becomes "dark".
    /// </summary>
    static ActionResult UserNight(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        using (JsonList parameters = new JsonArray()) {
            string userSchema = "";
            if (User.HasSettings("UserSchema")) {
                userSchema = User.GetSettings("UserSchema");
            }
            if (string.Equals(userSchema, "dark", StringComparison.OrdinalIgnoreCase)) {
                userSchema = "";
            } else {
                userSchema = "dark";
            }
            parameters.Add("SettingName", "UserSchema");
            parameters.Add("SettingValue", userSchema);
            // The new Parameters has no ObjectId, so SaveSetting saves it at user level and
            // updates the in-memory settings. The notice text is concatenated with a redirect to
            // "/admin/" so the page reloads with the new schema.
            return new ActionResult((SaveSetting(User, RunOption, new Parameters(parameters))).ToString() + UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, "/admin/", BaseDetail));
        }
    }

    /// <summary>
    /// With a "Debug" parameter it sets RunOption.DebugMode from "debug", "analyze" or "full", in
    /// any casing; any other value gives None. The mode is only assigned to RunOption, and nothing
    /// here writes it to storage. Without the parameter it shows the selection page.
    /// </summary>
    public static ActionResult UserDebug(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        if (BaseDetail["Debug"] is not null) {
            switch (BaseDetail["Debug"].ToString().ToLower()) {
                case "debug":
                    RunOption.DebugMode = DebugMode.Debug;
                    break;
                case "analyze":
                    RunOption.DebugMode = DebugMode.Analyze;
                    break;
                case "full":
                    RunOption.DebugMode = DebugMode.Full;
                    break;
                default:
                    RunOption.DebugMode = DebugMode.None;
                    break;
            }
            return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
        } else {
            // The form's select lists the DebugMode enum through UltraData.Create, uses the
            // "title" column for both text and value, and is preselected with the current mode's
            // name.
            using (AdvObjectItem box = new AdvObjectItem("Panel", ComponentType.Division, HtmlDivisionType.NoContainer)) {
                box.Items = new AdvObjectItems();
                //===================================================
                AdvObjectItem form = box.Items.Add("Form", ComponentType.Form);
                form.Items = new AdvObjectItems();
                form.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/debug/"));
                form.Class.Append("sp-f-flat");
                //===================================================
                AdvObjectItem Debug = form.Items.Add("Debug", ComponentType.Select);
                Debug.Title = new AdvObjectPart(User.Title(Titles.Debug));
                Debug.Value = new ActionResult(RunOption.DebugMode.ToString());
                Debug.Data = UltraData.Create(User, RunOption, typeof(DebugMode));
                Debug.AddAttribute(ItemAttribute.Title, "title");
                Debug.AddAttribute(ItemAttribute.Value, "title");
                Debug.ItemDataIndex = 0;
                Debug.ItemTabIndex = 0;
                //===================================================
                AdvObjectItem SubButton = form.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
                SubButton.Title = new AdvObjectPart(User.Title(Titles.Submit));
                SubButton.Action = new ActionResult("/");
                SubButton.Class.Append(PlatformClass.sp_btn);
                SubButton.Class.Append("sp-btn-save");
                SubButton.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");
                SubButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                SubButton.ItemDataIndex = 1;
                SubButton.ItemTabIndex = 1;
                form.Items.Add("divMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
                //===================================================
                using (AdvObjectItem mTool = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
                    mTool.Items = new AdvObjectItems();
                    AdvObjectItem SubLink = mTool.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
                    SubLink.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/profile/"));
                    SubLink.Title = new AdvObjectPart(User.Title(Titles.Back));
                    SubLink.Image = User.CreateIcon(RunOption, "/object/back.png");
                    //===================================================
                    RunOption.ThemesType = ThemesType.AdminThemes;
                    //===================================================
                    return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/Debug/"), User.Title(Titles.Debug), ElementCompiler.Compile(User, RunOption, box, RunOption.DrawOption, BaseDetail.GetList()), "debug", "", "", mTool, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Uses the segment after "/run/" as the key of a user note. The first row's NoteText is a URL
    /// that is parsed, has its extra parameters merged into a copy of the request parameters, and
    /// selects a program by path before Application.Run runs it.
    /// </summary>
    public static ActionResult UserRun(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        string action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/run/"));
        using (AdvData query = UserHandler.Note(User, RunOption, UserNoteType.Unknown, action)) {
            if (query.Read()) {
                string Url = query["NoteText"].ToString();
                using (JsonList param = new JsonArray(BaseDetail.GetList())) {
                    try {
                        // ParserUrl returns the path and, through urlParameters, any parameters it
                        // extracted; these are appended to the copied list. Double slashes in the
                        // path are collapsed, so "/a//b" becomes "/a/b".
                        Url = Code.ParserUrl(Url, out JsonList urlParameters).Replace("//", "/");
                        if (urlParameters is not null) {
                            foreach (JsonItem item in urlParameters) {
                                param.Add(item);
                            }
                        }
                        // SetProgramByPath must succeed before running. Otherwise its
                        // ActionMessage note is shown as an error note and nothing runs.
                        if (UserHandler.SetProgramByPath(User, RunOption, Url, out ActionMessage actionMessage)) {
                            return Application.Run(User, RunOption, Url, new Parameters(param));
                        }
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Run), actionMessage.Note.ToString(),"","","");
                    } finally {
                        #region ========== Dispose ==========
                        param.Dispose();
                        #endregion
                    }
                }                
            } else {
                // When no note row exists for the key, the error page shows the query's SqlResult
                // note.
                return UltraPage.ShowError(User, RunOption, Messages.Error, 
                    query.SqlResult.Note, Suggestions.PleaseControlData);
                            }
        }        
    }

    /// <summary>
    /// Picks a new language and applies it only when it differs from the current one. With a
    /// business, the sources are tried in order: path segment, then "Language", then "LanguageId".
    /// Without a business, the path is applied first and then overridden by "Language" or
    /// "LanguageId", so a path "x" plus Language "y" ends as "y".
    /// </summary>
    public static ActionResult UserLanguage(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        Language newLanguage = User.Language;        
        Business business = User.Business(RunOption);
        if(business is not null)
        {
            string path = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/language/"));
            if (!string.IsNullOrEmpty(path)) {
                // Business languages are looked up by key from the path or the "Language"
                // parameter, or by numeric id when only "LanguageId" parses as an int.
                newLanguage = business.Languages[path];
            } else if (!BaseDetail.IsNullOrEmpty("Language")) {
                newLanguage = business.Languages[BaseDetail["Language"].ToString()];
            } else if (!BaseDetail.IsNullOrEmpty("LanguageId") && int.TryParse(BaseDetail["LanguageId"].ToString(), out int lang)) {
                newLanguage = business.Languages.GetById(lang);
            }
        }
        else
        {
            string path = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/language/"));
            if (!string.IsNullOrEmpty(path)) {
                newLanguage = Application.Languages[path];
            }
            if (!BaseDetail.IsNullOrEmpty("Language")) {
                newLanguage = Application.Languages[BaseDetail["Language"].ToString()];
            } else if (!BaseDetail.IsNullOrEmpty("LanguageId") && int.TryParse(BaseDetail["LanguageId"].ToString(), out int lang)) {
                newLanguage = Application.Languages.GetById(lang);
            }
        }
        // The same language gives a general Warning notice. A change that SetLanguage accepts
        // redirects to the admin URL; a refused change gives a Can Not Change error notice.
        if (User.Language != newLanguage) {
            if (User.SetLanguage(RunOption, newLanguage)) {
                return UltraPage.ShowRedirect(User, RunOption, Titles.Language, Messages.SuccessUpdate, Application.DefaultAdminUrl, BaseDetail);
            } else {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Language, Messages.CanNotChange, "", "");
            }
        } else {
            return JavaScript.ShowNotice(User, LogType.General, Titles.Language, Messages.Warning, "", "");
        }
    }
    #endregion

    #region "File"
    /// <summary>
    /// Saves a client-reported error. The segment after "/error/" is stored as the log's URL, and
    /// LogTitle and LogText must all be non-empty; if any is missing, only the
    /// not-enough-parameters message is returned.
    /// </summary>
    public static ActionResult Error(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        string url = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/error/"));
        string LogTitle = "";
        if (BaseDetail["LogTitle"] != null) {
            LogTitle = BaseDetail["LogTitle"].ToString();
        }
        string LogText = "";
        if (BaseDetail["LogText"] != null) {
            LogText = BaseDetail["LogText"].ToString();
        }
        if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(LogTitle) && !string.IsNullOrEmpty(LogText)) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, url, LogTitle, LogText);
            return new ActionResult(User.Message(Messages.SuccessSave));
        } else {
            return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
        }
    }

    /// <summary>
    /// "check" previews a file whether or not a link code is present. Every other action needs
    /// "linkCode": without it the request is logged as JSON and an error page is shown. "link"
    /// shows the upload form and "confirm" attaches an uploaded file; any other action returns the
    /// not-enough-parameters message.
    /// </summary>
    public static ActionResult Upload(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        string action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/upload/"));
        if (string.Equals(action, "check", StringComparison.OrdinalIgnoreCase)) {
            return CheckUpload(User, RunOption, BaseDetail);
        } else {
            if (BaseDetail["linkCode"] == null) {
                // The returned log id is put on the error message, and Call With Support is the
                // only suggestion given.
                long logId = Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, Titles.Upload, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, BaseDetail.GetList()));
                using (ActionMessage msg = new ActionMessage(ResultType.InvalidParameter)) {
                    msg.Message = Messages.ErrorEnoughColumn;
                    msg.Note = User.Message(Messages.ErrorNotEnoughParam);
                    msg.LogId = logId;
                    msg.Suggestions = [Suggestions.CallWithSupport];
                    return UltraPage.ShowError(User, RunOption, msg);
                }
            } else if (string.Equals(action, "link", StringComparison.OrdinalIgnoreCase)) {
                using (AdvObjectItem container = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer)) {
                    container.Items = new AdvObjectItems();
                    //======================================================
                    AdvObjectItem form = container.Items.Add("Form", ComponentType.Form);
                    form.Items = new AdvObjectItems();
                    form.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/upload/"));
                    form.Class.Append("sp-f-flat");
                    //======================================================
                    form.Items.Add("LinkCode", ComponentType.Hidden).Value = new ActionResult(BaseDetail["linkCode"].ToString());
                    //======================================================
                    AdvObjectItem Title = form.Items.Add("Name", ComponentType.TextBox);
                    Title.Title = new AdvObjectPart(User.Title(Titles.Name));
                    Title.ItemDataIndex = 0;
                    Title.ItemTabIndex = 0;
                    //======================================================
                    AdvObjectItem Link = form.Items.Add("FileAddress", ComponentType.Image, HtmlImageType.Upload);
                    Link.Title = new AdvObjectPart(User.Title(Titles.File));
                    Link.ItemDataIndex = 1;
                    Link.ItemTabIndex = 1;
                    //======================================================
                    AdvObjectItem Confirm = form.Items.Add("Confirm", ComponentType.Button, HtmlButtonType.Form);
                    Confirm.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                    // The confirm button runs the form against "/confirm/" and writes the reply
                    // into "divConfirmMessage" below it; the page uses the default themes, not the
                    // admin ones.
                    Confirm.Action = new ActionResult("/confirm/");
                    Confirm.AddAttribute(ItemAttribute.Ultra_Target, "divConfirmMessage");
                    Confirm.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    Confirm.ItemDataIndex = 2;
                    Confirm.ItemTabIndex = 2;
                    //======================================================
                    form.Items.Add("divConfirmMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
                    //=======================================================
                    RunOption.ThemesType = ThemesType.DefaultThemes;
                    //====================================================
                    return ElementCompiler.Compile(User, RunOption, container, RunOption.DrawOption, BaseDetail.GetList());
                }
            } else if (string.Equals(action, "confirm", StringComparison.OrdinalIgnoreCase)) {
                if (BaseDetail["FileAddress"] != null) {
                    // The file address and link code are handed to BusinessFileHandler.Confirm,
                    // whose result is ignored. The literal text "Confirm" is returned whenever
                    // "FileAddress" is present.
                    BusinessFileHandler.Confirm(User, RunOption, BaseDetail["FileAddress"].ToString(), BaseDetail["LinkCode"].ToString());
                    //===================================================
                    return new ActionResult("Confirm");
                } else {
                    return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.ErrorNotEnoughParam, "", "");
                }
            } else {
                return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
            }
        }
    }

    /// <summary>
    /// Answers an upload check with a JSON object whose status is always "success" and whose
    /// fileUrl echoes the filename. previewUrl is a thumbnail when Extensions.GetByFile finds an
    /// extension whose type is not Icon. For example, an unrecognised extension or an icon-type
    /// file gives an empty previewUrl.
    /// </summary>
    static ActionResult CheckUpload(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        string filename = "";
        if (BaseDetail["filename"] != null) {
            filename = BaseDetail["filename"].ToString();
        }
        string previewUrl = "";
        ExtensionItem temp_ext = Extensions.GetByFile(filename);
        if (temp_ext is not null) {
            if (temp_ext.ExtensionType != ExtensionType.Icon) {
                previewUrl = temp_ext.Thumbnail(User, RunOption, filename,BaseDetail.GetList()).ToString();
            }
        }
        //=================================
        using (JsonList returnValue = new JsonArray()) {
            returnValue.Add("status", "success");
            returnValue.Add("message", "");
            returnValue.Add("fileUrl", filename);
            returnValue.Add("previewUrl", previewUrl);
            //=================================
            return new ActionResult(DetailCompiler.SaveToJson(returnValue, DataType.JavaScript));
        }
    }
    #endregion

    public static void InitialAccountSetting() {
    }
}
