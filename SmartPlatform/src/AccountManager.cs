/*
 * Registers the account actions and routes every request under the default user URL to a handler
 * chosen by the first path segment after it. Routes such as login, direct, logout, confirm,
 * register and recovery run for anyone. The remaining routes need CheckLogin, switch to admin
 * themes, and otherwise fall back to the login page. Login, Direct and Verify form one chain: a
 * signed-in user goes to the start page, a user who passes CheckUser but not CheckLogin gets the
 * verification code form, and anyone else gets the form built by LoginPage inside LoginContainer.
 * Failed attempts raise User.ShowLogin and add entries to Application.UserBlock keyed by WebLogId,
 * which together decide when a captcha is shown and when the client is blocked. Any redirect
 * target taken from the request passes IsLocalRedirect before Login, LogOut, Verify or Check uses
 * it.
 */
using System;
using System.Text;
using static Platform.Client.ClientClass;

/// <summary>
/// Holds no state of its own; the login counters live on AdvUser and the block list lives on
/// Application, so these static methods can be called in any order per request.
/// </summary>
internal static class AccountManager
{
    #region function

    //public
    //--------------
    public static void Initial()
    {
        // Registers the root account action, with User as its dispatcher, and keeps it on
        // Application.ActionUser; the Login and UserInfo actions below are registered under
        // sub-paths of the same DefaultUserUrl.
        Application.ActionUser = Application.Add("Platform.User", "User", User, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, Application.DefaultUserUrl, "");
        Application.ActionUser.ActProgram = 0;

        // Login is also registered as its own action at the /login/ sub-path, so it can be reached
        // without going through the User dispatcher.
        ActionItem aiUserLogin = Application.Add("Platform.Login", "Login", Login, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, UltraUrl.Combine(Application.DefaultUserUrl, "/login/"), "");
        aiUserLogin.ActTitle = new AdvObjectPart("language.Login");
        aiUserLogin.ActProgram = 0;

        // The info action is marked Protected and Widget as well as Systemic and Base, and is
        // bound to the private ShowUserInfo renderer at the /info/ sub-path.
        ActionItem aiUserInfo = Application.Add("Platform.UserInfo", "UserInfo", ShowUserInfo, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Widget }, SecurityType.High, ThemesType.UserThemes, UltraUrl.Combine(Application.DefaultUserUrl, "/info/"), "");
        aiUserInfo.ActTitle = new AdvObjectPart("language.UserInfo");
        aiUserInfo.ActProgram = 0;

        // These are delegate assignments on ShortCodeUser; until Initial runs, those hooks hold
        // whatever they held before, so short codes for menus, groups, notifications and offers
        // depend on this call having been made.
        ShortCodeUser.ShowMenu = AccountMenu.ShowMenu;
        ShortCodeUser.ShowGroup = AccountGroup.ShowGroups;
        ShortCodeUser.ShowNotification = AccountNotification.ShowNotification;
        ShortCodeUser.ShowOffer = AccountOffer.ShowOffer;
        InitialAccountSetting();
    }

    /// <summary>
    /// Dispatches one account request. The first path segment picks the handler, and the chosen
    /// handler's result is returned unchanged. Unknown codes, and protected codes requested without
    /// a login, end in Login.
    /// </summary>
    public static ActionResult User(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // GetActionType is given DefaultUserUrl as its base; only the text before the first slash
        // of its result is used, so "setting/save" selects "setting" and the setting handler reads
        // the rest again itself.
        string ActionCode = Code.GetActionType(User, RunOption, BaseDetail, Application.DefaultUserUrl);
        if (ActionCode.Contains("/"))
        {
            ActionCode = ActionCode.Substring(0, ActionCode.IndexOf("/"));
        }
        // Nothing in this outer switch checks the login state; each of these handlers decides on
        // its own what an anonymous user may do.
        switch (ActionCode)
        {
            case "login":
                return Login(User, RunOption, BaseDetail);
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
                return AccountControl.Captcha(User, RunOption, BaseDetail);
            case "register":
                return AccountRegister.Draw(User, RunOption, BaseDetail);
            case "recovery":
                return AccountRecovery.Recovery(User, RunOption, BaseDetail);
            case "oauth"://for oauth
                return AccountAuthorazation.Draw(User, RunOption, BaseDetail);
            default:
                // "verify" is allowed for a user who passes CheckUser even when CheckLogin fails;
                // this is the same half-signed-in state in which Login sends the user to Verify.
                if (User.CheckUser() && "verify".Equals(ActionCode))
                    return Verify(User, RunOption, BaseDetail);
                if (User.CheckLogin(RunOption))
                {
                    // The theme is set before the inner switch, so every signed-in page below
                    // renders with admin themes unless its handler sets another theme.
                    RunOption.ThemesType = ThemesType.AdminThemes;
                    switch (ActionCode)
                    {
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
                            return AccountContent.Blog(User, RunOption, BaseDetail);
                        case "help":
                            return AccountContent.Help(User, RunOption, BaseDetail);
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
                        case "apikey":
                            // The apikey route has no handler of its own and always answers with a
                            // success note that carries the ComingSoon message.
                            return UltraPage.ShowNote(User, RunOption, ResultType.Success, User.Title(Titles.Account), User.Message(Messages.ComingSoon), "", "", "");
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
                            // "quick" calls the same AccountMenu.ShowMenu that Initial wires into
                            // ShortCodeUser.ShowMenu, passing an empty string and a null argument.
                            return AccountMenu.ShowMenu(User, RunOption, "", null, BaseDetail);
                        case "menu":
                            return AccountMenu.UserMenu(User, RunOption, BaseDetail);
                        case "group":
                            return AccountGroup.UserGroup(User, RunOption, BaseDetail);
                    }
                }
                // This is reached by any code not listed above, and by a protected code when
                // CheckLogin fails. Login then handles the signed-in and CheckUser cases itself,
                // so the fallback never shows the form to a user who is already in.
                return Login(User, RunOption, BaseDetail);
        }
    }

    /// <summary>
    /// Handles both showing the login form and accepting a posted login. The checks run in order:
    /// already signed in, CheckUser, the anonymous DefaultPage setting, block state, then field
    /// checks, method check, captcha, credentials, and finally the second-factor requirement.
    /// </summary>
    public static ActionResult Login(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // A signed-in user never sees the form; the user is redirected to the start program page
        // when one is set, and otherwise gets the default page.
        if (User.CheckLogin(RunOption))
        {
            BaseStart Start = User.GetStart(RunOption);
            if (Start != null && !string.IsNullOrEmpty(Start.StartProgramPage))
            {
                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Start.StartProgramPage, BaseDetail);
            }
            return UserHandler.DefaultPage(User, RunOption, BaseDetail);
        }

        // CheckUser without CheckLogin means the password step is done but verification is not, so
        // the code form is shown instead of the login form.
        if (User.CheckUser())
        {
            return Verify(User, RunOption, BaseDetail);
        }

        // An anonymous visitor (UserId 0) with a DefaultPage setting runs that page instead of the
        // form, unless the setting is "login" in any letter case, which would send the request
        // back here.
        if (User.UserId == 0 && User.HasSettings("DefaultPage"))
        {
            string DefaultPage = User.GetSettings("DefaultPage");
            if (!string.Equals(DefaultPage, "login", StringComparison.OrdinalIgnoreCase))
                return Application.Run(User, RunOption, DefaultPage, BaseDetail);
        }

        // The captcha starts from the application default and is forced on once ShowLogin reaches
        // UserCaptchaCount. For example, with UserCaptchaCount 3, three counted attempts leave
        // ShowLogin at 3 and the next form shows the captcha.
        bool IsShowCaptcha = Application.IsShowCaptcha;
        if (User.ShowLogin >= Application.UserCaptchaCount) //روش فعال سازی کد امنیتی در ورود نسبت به تعداد دفعات ورود ناموفق نام کاربری 
            IsShowCaptcha = true;

        // Once ShowLogin reaches UserBlockCount, this client's WebLogId entry in
        // Application.UserBlock is created with the value "block" if it is missing. Login is
        // refused unless the entry's value, compared in lower case, is "confirm".
        if (User.ShowLogin >= Application.UserBlockCount) //روش فعال سازی بلاک در ورود نسبت به تعداد دفعات ورود ناموفق نام کاربری 
        {
            // The shared block list is created on first use, by either this branch or the failure
            // branch below.
            if (Application.UserBlock == null)
                Application.UserBlock = new DetailList();
            if (Application.UserBlock[User.WebLogId.ToString()] == null)
                Application.UserBlock.Add(User.WebLogId.ToString(), "block");
            if (Application.UserBlock[User.WebLogId.ToString()].ToString().ToLower() != "confirm")
            {
                // A blocked client gets only the ErrorBlockUser message, with no form, and
                // User.Blocked stays true for later checks.
                User.Blocked = true;
                ActionResult resultBlocked = new ActionResult(User.Message(Messages.ErrorBlockUser));
                return resultBlocked;
            }
            // A "confirm" entry clears Blocked and lets the attempt continue, even though the
            // count is still over the limit.
            User.Blocked = false;
        }

        string Redirect = string.Empty;
        // When the raw query text contains "redirect", the target is the text 9 characters past
        // the first "redirect", which skips the word and the "=" after it. This value is only a
        // default; a posted Redirect field replaces it below.
        if (RunOption.Page.Context != null && RunOption.Page.Context.Request.Query.ToString().Contains("redirect"))
        {//رفتن به صفحه مشخص شده برای نمایش پس از ورود 
            Redirect = RunOption.Page.Context.Request.Query.ToString();
            if (Redirect.Contains("redirect"))
                Redirect = Redirect.Substring(Redirect.IndexOf("redirect") + 9);
        }


        // With no posted fields, this is a first visit, so the form is rendered with no message
        // and ShowLogin is not raised.
        if (BaseDetail == null || BaseDetail.Count == 0)
        {
            return LoginPage(User, RunOption, BaseDetail, Redirect, IsShowCaptcha, string.Empty);
        }

        string UserName = string.Empty;
        if (!BaseDetail.IsNullOrEmpty("UserName"))
        {
            UserName = BaseDetail["UserName"].ToString(FieldType.nvarchar, 50);
        }

        string UserPass = string.Empty;
        if (!BaseDetail.IsNullOrEmpty("UserPass"))
        {
            UserPass = BaseDetail["UserPass"].ToString(FieldType.nvarchar, 32);
        }

        // The password is read from UserPass and, when that is empty, from Password; the built-in
        // form posts its field as Password, so both form styles reach the same check.
        if (string.IsNullOrEmpty(UserPass) && !BaseDetail.IsNullOrEmpty("Password"))
        {
            UserPass = BaseDetail["Password"].ToString(FieldType.nvarchar, 32);
        }

        string UserLanguage = string.Empty;
        if (!BaseDetail.IsNullOrEmpty("Language"))
        {
            UserLanguage = BaseDetail["Language"].ToString();
        }

        bool UserRemember = false;
        if (!BaseDetail.IsNullOrEmpty("Remember"))
        {
            // Remember defaults to false and is parsed only when present, using Code.CheckBoolean.
            UserRemember = Code.CheckBoolean(BaseDetail["Remember"].ToString());
        }

        // A posted Redirect field, which the built-in form carries as a hidden input, takes
        // priority over the one taken from the query string.
        if (BaseDetail != null && !BaseDetail.IsNullOrEmpty("Redirect"))
        {
            Redirect = BaseDetail["Redirect"].ToString();
        }
        // Whatever its source, a target that fails IsLocalRedirect is dropped, so from here on
        // Redirect is either a local path or empty.
        if (!IsLocalRedirect(Redirect))
        {
            Redirect = string.Empty;
        }
        // The checked target is written back URL-encoded under "redirect", replacing any earlier
        // value. Verify later reads this entry, and it accepts the encoded form because
        // IsLocalRedirect decodes before testing.
        BaseDetail.AddReplace("redirect", System.Web.HttpUtility.UrlEncode(Redirect), FieldType.nvarchar);

        // The language is applied before any validation, so every error message built below
        // already uses the language chosen on the form.
        if (!string.IsNullOrEmpty(UserLanguage))
        {
            User.SetLanguage(RunOption, UserLanguage);
        }

        // An empty name or password re-renders the form with a warning; this returns before
        // ShowLogin is raised, so such posts do not count toward the captcha or block limits.
        if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(UserPass))
        {
            return LoginPage(User, RunOption, BaseDetail, Redirect, IsShowCaptcha, User.Message(Messages.WarningEmptyUserName));
        }

        // A single quote in either value is rejected with ErrorBadData before the values reach
        // User.Login or CheckUserName.
        if (UserName.Contains("'") || UserPass.Contains("'"))
        {
            return LoginPage(User, RunOption, BaseDetail, Redirect, IsShowCaptcha, User.Message(Messages.ErrorBadData));
        }

        // A login sent by GET is refused and logged as an error when SecurityProtocol is High; at
        // any other level it is only logged as a warning and the attempt continues.
        if (RunOption.Page.Context != null && string.Equals(RunOption.Page.Context.Request.Method, "get", StringComparison.OrdinalIgnoreCase))
        {
            if (Application.SecurityProtocol == SecurityProtocol.High)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Application.Title(Titles.Login), Application.Message(Messages.CheckHttpMethod), "Method is Get");
                string Message = User.Message(Messages.ErrorSecurity);
                return LoginPage(User, RunOption, BaseDetail, Redirect, IsShowCaptcha, Message);
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Login, Messages.CheckHttpMethod, Application.Message(Messages.ChangeHttpMethod));
            }
        }

        // The attempt is counted here, after the shape checks and before the captcha check, so a
        // wrong captcha also counts toward the captcha and block limits.
        User.ShowLogin++;
        string captcharesult = string.Empty;
        // The captcha is checked only when it is shown and the user has a business. On failure,
        // the form is returned with the captcha message, followed by the same message as an error
        // notice.
        if (IsShowCaptcha && User.Business(RunOption) != null && !User.CheckCaptcha(RunOption, BaseDetail, out captcharesult))
        {
            return LoginPage(User, RunOption, BaseDetail, Redirect, IsShowCaptcha, captcharesult)
                .Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), captcharesult, ""));
        }

        // User.Login checks the credentials and receives the already-checked Redirect, so the
        // success result carries the local target or nothing.
        ActionResult Result = User.Login(RunOption, UserName, UserPass, Redirect, BaseDetail);

        if (Result.ResultType == ResultType.Success)
        {
            // After a successful login, a program whose default security is not None requires a
            // second factor. A user without TwoFactorEnabled is logged out again and shown a
            // message page, while a user with it goes on to the Verify form.
            if (User.Program(RunOption) != null)
            {
                ProgramDefault pd = User.Program(RunOption).Default(User, RunOption);
                if (pd != null && pd.DefaultSecurity != SecurityType.None)
                {
                    if (!User.TwoFactorEnabled)
                    {
                        using (AdvObjectItem Item = new AdvObjectItem("Message", ComponentType.Division))
                        {
                            // The logout runs before the message page is built, so the sign-in
                            // that User.Login just made does not stay in effect while the page is
                            // shown.
                            UserHandler.Logout(User, RunOption, "");
                            Item.Items = new AdvObjectItems();
                            AdvObjectItem TitleItem = Item.Items.Add("Message", ComponentType.Label);
                            TitleItem.Title = new AdvObjectPart(User.Title(Titles.TwoFactorAuthenticationStatus));
                            TitleItem.Value = new ActionResult("جهت دسترسی و فعال سازی احرازهویت دومرحله ای  به مدیر مراجعه کنید");

                            return UltraPage.ShowPage(User, RunOption, "", User.Title(Titles.Insert), ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail)
                                , "user", "", "", null, BaseDetail);

                        }
                    }
                    else
                    {
                        return Verify(User, RunOption, BaseDetail);
                    }
                }
            }
            // With no program, or with DefaultSecurity None, the result of User.Login is returned
            // unchanged.
            return Result;
        }
        else
        {
            // This is checked again because ShowLogin was raised above. For example, with
            // UserCaptchaCount 3 and ShowLogin 2 on entry, this failure raises it to 3, so the
            // form shown again already includes the captcha.
            if (User.ShowLogin >= Application.UserCaptchaCount) //روش فعال سازی کد امنیتی در ورود نسبت به تعداد دفعات ورود ناموفق نام کاربری 
                IsShowCaptcha = true;

            // When CheckUserName finds the name (success and a ResultId other than -1), a Login
            // entry is written to the user log; unknown names produce only the application log
            // line below.
            SqlResult sr = UserHandler.CheckUserName(User, RunOption, UserName);
            if (sr.ResultType == ResultType.Success && sr.ResultId != -1)
            {
                using (DetailList Detail = new DetailList())
                {
                    Detail.Add("UserId", User.UserId.ToString());
                    Detail.Add("LogTypeId", ((int)UserLogType.Login).ToString());
                    new ClientLog().SaveUserLog(User, RunOption, Detail);
                }
            }
            // The password is logged as one asterisk per character, so "abc" is written as "***";
            // the log keeps the length but not the text.
            string s = "";
            for (int i = 0; i < UserPass.Length; i++)
            {
                s += "*";
            }

            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Login, Messages.ErrorInLogin, "User:" + UserName + "-Password:" + s);

            // The first failure for a WebLogId adds an entry to the shared block list. An existing
            // entry is left as it is, so a "block" or "confirm" value set earlier is not
            // overwritten.
            if (Application.UserBlock == null)
                Application.UserBlock = new DetailList();
            if (Application.UserBlock[User.WebLogId.ToString()] == null)
                Application.UserBlock.Add(User.WebLogId.ToString(), "Login", UserName);

            // Web service callers get only the result type and text; all other callers get the
            // form again, followed by an error notice.
            if (User.PlatformType == PlatformType.WebService)
            {
                return new ActionResult(Result.ResultType, Result.ToString());
            }
            return LoginPage(User, RunOption, BaseDetail, Redirect, IsShowCaptcha, Result.ToString()).Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), Result.ToString(), ""));
        }
    }

    /// <summary>
    /// Signs a user in from a security code in the path, of the form /direct/{code}/{target}, and
    /// then redirects to the target. Signed-in and CheckUser states are handled first, the same way
    /// Login handles them.
    /// </summary>
    public static ActionResult Direct(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (User.CheckLogin(RunOption))
        {
            BaseStart Start = User.GetStart(RunOption);
            if (Start != null && !string.IsNullOrEmpty(Start.StartProgramPage))
            {
                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Start.StartProgramPage, BaseDetail);
            }
            return UserHandler.DefaultPage(User, RunOption, BaseDetail);
        }

        if (User.CheckUser())
        {
            return Verify(User, RunOption, BaseDetail);
        }

        // The path is lowercased, so the prefix compare and Replace below match in any letter
        // case; the security code taken from it is lowercased too.
        string Url = RunOption.Page.Path(RunOption).ToLower();

        // A missing path, or the bare /direct/ prefix with no code after it, gives the
        // ErrorInLoginDirect message without any lookup.
        if (string.IsNullOrEmpty(Url) || string.Equals(Url, UltraUrl.Combine(Application.DefaultUserUrl, "/direct/"), StringComparison.OrdinalIgnoreCase))
        {
            return new ActionResult(User.Message(Messages.ErrorInLoginDirect));
        }

        string Redirect = "";
        // After the combined /direct/ prefix is removed, a remainder of "ab12/admin/report" gives
        // Code "ab12" and Redirect "/admin/report", while a remainder of "ab12" gives Code "ab12"
        // and an empty Redirect.
        Url = Url.ToLower().Replace(UltraUrl.Combine(Application.DefaultUserUrl, "/direct/"), "");
        string Code = "";
        if (Url.Contains("/"))
        {
            Code = Url.Substring(0, Url.IndexOf("/"));
            Redirect = "/" + Url.Substring(Url.IndexOf("/")).TrimStart('/', '\\');
        }
        else
        {
            Code = Url;
        }

        // The code lookup runs only when UserId is -1; any other user skips straight to the final
        // redirect message.
        if (User.UserId == -1)
        {
            // A single quote in the code is rejected before the stored procedure is called.
            if (Code.Contains("'"))
            {
                return new ActionResult(User.Message(Messages.ErrorSecurityCode));
            }
            using (DetailList Detail = new DetailList())
            {
                Detail.Add("SecurityCode", Code);
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
                {
                    // SpCheckUserSecurity receives the code as its SecurityCode parameter; any
                    // returned row is passed as the user record to UserHandler.Login.
                    using (AdvData Data = User.Business(RunOption).Query()
                        .ExecPro(User, RunOption, Option, "SpCheckUserSecurity", Detail))
                    {
                        if (!Data.Empty())
                        {
                            // The target always starts with "/" before the login, so an empty
                            // Redirect becomes "/".
                            if (!Redirect.StartsWith("/"))
                                Redirect = "/" + Redirect;
                            ActionResult Result = UserHandler.Login(User, RunOption, Data.ToDetailByRead(), Redirect, BaseDetail);
                            if (!BaseDetail.IsNullOrEmpty("OperatingSystem"))
                            {
                                // OperatingSystem is optional and is set after the login; a value
                                // that cannot be parsed falls back to Web.
                                User.OperatingSystem = Code.ToEnum<Smart.OperatingSystem>(BaseDetail["OperatingSystem"].ToString(), Smart.OperatingSystem.Web);
                            }
                            return Result;
                        }
                        // When no row matches, a warning with the rejected code is logged and an
                        // error prolog is returned instead of a redirect.
                        Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Application.Title(Titles.Login), Application.Message(Messages.ErrorInLoginDirect), "SecurityCode:" + Code);
                        return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "UserDirect", User.Message(Messages.ErrorInLogin), User.Message(Messages.ErrorSecurityCode));
                    }
                }
            }
        }

        // This result is the PleaseWait text followed by the redirect markup; the null-conditional
        // keeps the text alone if ShowRedirect returns null.
        return new ActionResult(User.Message(Messages.PleaseWait) + UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Redirect, BaseDetail)?.ToString());
    }

    /// <summary>
    /// Logs the user out first and then redirects, so the session has already ended whichever
    /// target is chosen.
    /// </summary>
    public static ActionResult LogOut(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        UserHandler.Logout(User, RunOption, "");

        string Redirect;
        // A posted redirect is used only if it passes IsLocalRedirect. A value without a leading
        // "/" is appended to DefaultPlatformUrl, so "reports/x" becomes DefaultPlatformUrl
        // followed by "reports/x". With no usable value, the target is AppVirtualHost.
        if (BaseDetail != null && BaseDetail["redirect"] != null && IsLocalRedirect(BaseDetail["redirect"].ToString()))
        {
            Redirect = BaseDetail["redirect"].ToString();
            if (!Redirect.StartsWith("/"))
            {
                Redirect = Application.DefaultPlatformUrl + Redirect;
            }
        }
        else
        {
            Redirect = Application.AppVirtualHost;
        }
        // The logout page is marked NoCache and its header URL points at /logout/ before the
        // redirect page is built.
        RunOption.Page.CacheType = CacheType.NoCache;
        RunOption.Page.Header.Url = UltraUrl.Combine(Application.DefaultUserUrl, "/logout/");
        return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Redirect, BaseDetail);
    }

    //Container
    //-----------------
    public static ActionResult LoginContainer(AdvUser User, RunOption RunOption, Titles Title, ActionResult Body, DetailList BaseDetail)
    {
        // Builds the shared frame for the login and verify pages: sp-login, then
        // sp-login-container, then a header and the body. Compile runs inside the using, so the
        // item tree is compiled before it is disposed.
        using (AdvObjectItem PageContainer = new AdvObjectItem("Login", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            PageContainer.Items = new AdvObjectItems();

            PageContainer.Class.Append("sp-login");

            AdvObjectItem Container = PageContainer.Items.Add("Container", ComponentType.Division, HtmlDivisionType.NoContainer);
            Container.Items = new AdvObjectItems();
            Container.Class.Append("sp-login-container");

            AdvObjectItem Head = Container.Items.Add("login-header", ComponentType.Division, HtmlDivisionType.NoContainer);
            Head.Items = new AdvObjectItems();
            Head.Class.Append("sp-login-header");

            // Without a business, the header holds only the page title; with one, the logo comes
            // first (only when IsValidImage accepts it), then the business title.
            if (User.Business(RunOption) != null)
            {
                if (Validation.IsValidImage(User, RunOption, User.Business(RunOption).BusinessLogo))
                {
                    AdvObjectItem Logo = Head.Items.AddByDivision("BusinessLogo", ComponentType.Picture, "sp-login-logo");
                    Logo.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                    Logo.Image = new AdvObjectImage(User.Business(RunOption).BusinessLogo);
                }

                AdvObjectItem BusinessTitle = Head.Items.AddByDivision("BusinessTitle", ComponentType.Label, "sp-login-row sp-center");
                BusinessTitle.Class.Append("sp-font-bold");
                BusinessTitle.Class.Append("sp-white");
                BusinessTitle.Value = new ActionResult(User.Business(RunOption).BusinessTitle);
            }
            AdvObjectItem LoginTitle = Head.Items.AddByDivision("LoginTitle", ComponentType.Label, "sp-login-row sp-center");
            LoginTitle.Class.Append("sp-font-bold");
            LoginTitle.Class.Append("sp-white");
            // The Title argument picks the heading, which is Login for LoginPage and Verify for
            // the code form.
            LoginTitle.Value = new ActionResult(User.Title(Title));


            AdvObjectItem MainBody = Container.Items.AddByDivision("Body", ComponentType.Division, "sp-login-body");
            MainBody.Items = new AdvObjectItems();
            // Body is markup that the caller has already compiled, so it is set as the division's
            // Value rather than as child items.
            MainBody.Value = Body;

            return ElementCompiler.Compile(User, RunOption, PageContainer, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Decides whether a redirect target stays on this site. It returns false for empty input, for
    /// anything that starts with two slashes or a backslash, and for a scheme-like colon. Login,
    /// LogOut, Verify and Check all use it.
    /// </summary>
    private static bool IsLocalRedirect(string Url)
    {
        if (string.IsNullOrEmpty(Url))
            return false;
        string Path = Url;
        // The value is decoded up to three times and the loop stops early once a pass changes
        // nothing. For example, "%252F%252Fhost" decodes to "%2F%2Fhost" and then to "//host",
        // which the next check rejects.
        for (int i = 0; i < 3; i++)
        {
            string Decoded = System.Web.HttpUtility.UrlDecode(Path);
            if (Decoded == Path)
                break;
            Path = Decoded;
        }
        Path = Path.Trim();
        // Leading "//", "/\" or "\" would point to another host, so these are rejected before the
        // colon test.
        if (Path.StartsWith("//") || Path.StartsWith("/\\") || Path.StartsWith("\\"))
            return false;
        int Colon = Path.IndexOf(':');
        if (Colon < 0)
            return true;
        int Separator = Path.IndexOfAny(new[] { '/', '?', '#' });
        return Separator >= 0 && Separator < Colon;
    }

    //page
    //----------------
    private static ActionResult LoginPage(AdvUser User, RunOption RunOption, DetailList BaseDetail, string Redirect, bool IsShowCaptcha, string Message)
    {
        // For full page requests, the title, NoCache and header URL are set only when the page has
        // no title yet, so a title set earlier is kept.
        if (RunOption.ActType == ActType.Page)
        {
            if (string.IsNullOrEmpty(RunOption.Page.Header.Title(User, RunOption)))
            {
                RunOption.Page.CacheType = CacheType.NoCache;
                RunOption.Page.Header.SetTitle(User.Title(Titles.Login));
                RunOption.Page.Header.Url = Application.DefaultAdminUrl;
            }
        }

        // The message is stored in BaseDetail so that a custom Login object, which receives only
        // BaseDetail, can show it too.
        if (BaseDetail != null)
            BaseDetail.AddReplace("Message", Message, FieldType.nvarchar);

        ActionResult Body;
        string Title = User.Title(Titles.Login);
        // When a Login platform object exists, it replaces the built-in form entirely; the
        // IsShowCaptcha flag is not passed to it.
        if (Application.CheckObject(User, RunOption, PlatformObject.Login))
        {
            Body = Application.OpenObject(User, RunOption, PlatformObject.Login, true, BaseDetail);
        }
        else
        {

            ActionResult Result = new ActionResult(ResultType.Success);
            using (AdvObjectItem UserBody = new AdvObjectItem("LoginForm", ComponentType.Form))
            {
                // Each field takes the current TabIndex for both its tab and data index, and then
                // the counter is raised. Without the language selector, UserName gets 0 and
                // Password gets 1; with the selector, the language list takes 0 and the rest shift
                // up by one.
                int TabIndex = 0;
                // One GUID per render is shared by the form's submit attribute, both login buttons
                // and the recovery link.
                string Security = Code.GetGuid(0);
                UserBody.Class.Append("sp-f-flat");
                UserBody.Items = new AdvObjectItems();
                UserBody.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/login/"));
                UserBody.AddAttribute(ItemAttribute.Ultra_Submit, "/?security=" + Security);



                // The hidden Redirect field is always present. It holds the encoded target only
                // when one exists, and it is posted back as the Redirect field that Login reads.
                AdvObjectItem iRedirectInput = UserBody.Items.Add("Redirect", ComponentType.Hidden);
                if (!string.IsNullOrEmpty(Redirect))
                {
                    iRedirectInput.Value = new ActionResult(System.Web.HttpUtility.UrlEncode(Redirect));
                }

                AdvObjectItem Mas = UserBody.Items.Add("divMessage", ComponentType.Division, HtmlDivisionType.NoContainer);

                // The message division is added only for a non-empty message; the empty divMessage
                // above it is always present.
                if (!string.IsNullOrEmpty(Message))
                {
                    AdvObjectItem iMassage = UserBody.Items.Add("Message", ComponentType.Division, HtmlDivisionType.NoContainer);
                    iMassage.Value = new ActionResult(Message);
                }

                if (Application.IsSelectLanguages) //انتخاب زبان سیستم نمایش داده شود
                {
                    AdvObjectItem iLanguageInput = UserBody.Items.Add("Language", ComponentType.ListBox);
                    // The action URL and icon path contain bracketed names that refer to columns
                    // of the language data set on this item, one entry per language.
                    iLanguageInput.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/login/?Language=[Language]"));
                    iLanguageInput.Image = new AdvObjectImage(UltraUrl.Combine(Application.DefaultThemesUrl, "/base/langs/[LanguageName].png"));
                    iLanguageInput.Data = Application.Languages.ToData(User, RunOption, LanguageChoise.All);
                    if (User.Language.IsRightToLeft)
                    {
                        iLanguageInput.Class.Append("sp-rtl");
                    }
                    iLanguageInput.ItemTabIndex = TabIndex;
                    iLanguageInput.ItemDataIndex = TabIndex++;
                    Result.Append(User.Title(Titles.Language) + ":" + User.Language.GetString(User.Language.ToString()));
                }

                Business business = User.Business(RunOption);

                AdvObjectItem iUserNameInput = UserBody.Items.Add("UserName", ComponentType.TextBox);
                iUserNameInput.Title = new AdvObjectPart(User.Title(Titles.UserName));
                iUserNameInput.ItemIsRequired = true;
                iUserNameInput.AddHint(ItemHint.IsRequired, User.Message(Messages.ErrorSetUser));

                // The placeholder lists what the user may type: the user name, plus Email and
                // Mobile titles when the business allows recovery by them, for example "UserName
                // Email Mobile" in the user's language.
                StringBuilder RecoveryTitles = new StringBuilder(User.Title(Titles.UserName));
                if (business != null)
                {
                    if (business.Option.UserRecoveryEmail)
                    {
                        RecoveryTitles.Append(" " + User.Title(Titles.Email));
                    }
                    if (business.Option.UserRecoveryMobile)
                    {
                        RecoveryTitles.Append(" " + User.Title(Titles.Mobile));
                    }
                }
                iUserNameInput.ItemPlaceHolder = RecoveryTitles.ToString();
                iUserNameInput.ItemTabIndex = TabIndex;
                iUserNameInput.ItemDataIndex = TabIndex++;

                // The field is named Password, not UserPass; Login falls back to this name when
                // UserPass is empty.
                AdvObjectItem iUserPassInput = UserBody.Items.Add("Password", ComponentType.TextBox);
                iUserPassInput.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
                iUserPassInput.Title = new AdvObjectPart(User.Title(Titles.Password));
                iUserPassInput.ItemIsRequired = true;
                iUserPassInput.AddHint(ItemHint.IsRequired, User.Message(Messages.ErrorPassword));
                iUserPassInput.ItemPlaceHolder = User.Title(Titles.Password);
                iUserPassInput.ItemTabIndex = TabIndex;
                iUserPassInput.ItemDataIndex = TabIndex++;

                // The program and group selectors appear only when a business exists and the
                // matching application flag is on; each starts with an empty option with an empty
                // title and value.
                if (business != null && Application.IsSelectProgram) //انتخاب برنامه نمایش داده شود
                {
                    AdvObjectItem iProgramIdInput = UserBody.Items.Add("ProgramId", ComponentType.Select);
                    iProgramIdInput.AddAttribute(ItemAttribute.EmptyOption, true);
                    iProgramIdInput.AddAttribute(ItemAttribute.EmptyTitle, "");
                    iProgramIdInput.AddAttribute(ItemAttribute.EmptyValue, "");
                    iProgramIdInput.AddAttribute(ItemAttribute.Value, "ProgramId");
                    iProgramIdInput.AddAttribute(ItemAttribute.Title, "ProgramTitle");
                    iProgramIdInput.Data = business.Programs.ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.Visible);
                    iProgramIdInput.ItemTabIndex = TabIndex;
                    iProgramIdInput.ItemDataIndex = TabIndex++;
                    if (User.Program(RunOption) != null) { Result.Append(" " + User.Title(Titles.Program) + ":" + User.Program(RunOption).ProgramName); }
                }

                if (business != null && Application.IsSelectUserGroup) //انتخاب گروه کاربران با دسترسی به قفل ایی از برنامه
                {
                    AdvObjectItem iGroupIdInput = UserBody.Items.Add("GroupId", ComponentType.Select);
                    iGroupIdInput.AddAttribute(ItemAttribute.EmptyOption, true);
                    iGroupIdInput.AddAttribute(ItemAttribute.EmptyTitle, "");
                    iGroupIdInput.AddAttribute(ItemAttribute.EmptyValue, "");
                    iGroupIdInput.AddAttribute(ItemAttribute.Value, "GroupId");
                    iGroupIdInput.AddAttribute(ItemAttribute.Title, "GroupTitle");
                    iGroupIdInput.ItemTabIndex = TabIndex;
                    iGroupIdInput.ItemDataIndex = TabIndex++;
                    iGroupIdInput.Data = business.Groups.ToData(User, RunOption, 0, true);

                }

                // The captcha field is added only when IsShowCaptcha is true. Its type comes from
                // the AppCaptchaPattern setting, and it is marked required.
                if (IsShowCaptcha)
                {
                    AdvObjectItem iCaptchaInput = UserBody.Items.Add("Captcha", ComponentType.Captcha);
                    iCaptchaInput.Title = new AdvObjectPart(User.Title(Titles.Captcha));
                    iCaptchaInput.ItemIsRequired = true;
                    iCaptchaInput.AddAttribute(ItemAttribute.Type, Application.GetSetting(PlatformSettingBase.AppCaptchaPattern));
                    iCaptchaInput.ItemTabIndex = TabIndex;
                    iCaptchaInput.ItemDataIndex = TabIndex++;
                }

                AdvObjectItem iRememberInput = UserBody.Items.Add("Remember", ComponentType.CheckBox);
                iRememberInput.Title = new AdvObjectPart(User.Message(Messages.RememberPassword));
                // A posted Remember value is written back, so the checkbox keeps its state when
                // the form is shown again after an error.
                if (BaseDetail != null && BaseDetail["Remember"] != null)
                {
                    iRememberInput.Value = new ActionResult(BaseDetail["Remember"].ToString());
                }

                /***Start login Button*/
                AdvObjectItem ioLoginButton = UserBody.Items.Add("login", ComponentType.Button, HtmlButtonType.Form);
                // The visible button runs the security URL and puts the response into
                // JavaScript.SectionMain; the hidden sp-none button below is a real submit button
                // with the same action.
                ioLoginButton.Title = new AdvObjectPart(User.Title(Titles.Login));
                ioLoginButton.Action = new ActionResult("/?security=" + Security);
                ioLoginButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                ioLoginButton.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);
                ioLoginButton.ItemTabIndex = TabIndex;
                ioLoginButton.ItemDataIndex = TabIndex++;
                /***End login Button*/

                /***Start submit Button*/
                AdvObjectItem ioSubmitButton = UserBody.Items.AddByDivision("submit", ComponentType.Button, "sp-none");
                ioSubmitButton.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
                ioSubmitButton.Action = new ActionResult("/?security=" + Security);
                ioSubmitButton.Title = new AdvObjectPart(User.Title(Titles.Login));
                /***End submit Button*/

                /***Start Lock Button*/
                AdvObjectItem CheckConfirm = UserBody.Items.Add("ForgotPassword", ComponentType.Label);
                CheckConfirm.Value = new ActionResult(User.Title(Titles.ForgotPassword));
                // The forgot-password link opens recovery in the same window and carries the same
                // security GUID.
                CheckConfirm.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/?security=" + Security));
                CheckConfirm.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
                /***End Lock Button*/

                if (business != null && Application.IsSelectAuthorization && business.Authorazations != null)
                {
                    // One icon is repeated per authorization row; "[Provider]", "[Icon]" and
                    // "[RequestURL]" name columns of the data set on the AutoSection.
                    AdvObjectItem DrawAuthDivition = UserBody.Items.Add("AuthDivition", ComponentType.Division);
                    DrawAuthDivition.Items = new AdvObjectItems();
                    AdvObjectItem DrawAuthAutoSection = DrawAuthDivition.Items.Add("AutoSection", ComponentType.Section, HtmlSectionType.NoTag);
                    DrawAuthAutoSection.Items = new AdvObjectItems();
                    DrawAuthAutoSection.Data = business.Authorazations.ToData(User, RunOption);
                    AdvObjectItem DrawAuthIcon = DrawAuthAutoSection.Items.Add("[Provider]", ComponentType.Icon);
                    DrawAuthIcon.Image = new AdvObjectImage("[Icon]");
                    DrawAuthIcon.Action = new ActionResult("[RequestURL]");

                }

                // The form is compiled first and then wrapped by LoginContainer under the Login
                // heading.
                Body = LoginContainer(User, RunOption, Titles.Login, ElementCompiler.Compile(User, RunOption, UserBody, RunOption.DrawOption, BaseDetail), BaseDetail);
            }
        }
        // Both the custom object and the built-in form are served as a full page under
        // DefaultAdminUrl with the Login title.
        return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl, Title, Body, "", "", "", null, BaseDetail);
    }

    //verify
    //-------------------
    public static ActionResult Verify(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Without CheckUser there is nothing to verify, so the user is redirected to the login
        // page.
        if (!(User.CheckUser()))
        {
            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseSelectLogin, UltraUrl.Combine(Application.DefaultUserUrl, "/login/"), BaseDetail);
        }

        // A posted UserCode is checked by UserHandler.CheckCode. On success, IsSecure is set and
        // the user goes to the redirect entry when it is local, and otherwise to "/admin/".
        if (BaseDetail != null && !(BaseDetail.IsNullOrEmpty("UserCode")))
        {
            if (UserHandler.CheckCode(User, RunOption, BaseDetail, BaseDetail["UserCode"].ToString()))
            {
                User.IsSecure = true;
                string Url = "/admin/";
                // The redirect is checked again here because Verify is also reached straight from
                // the "verify" route, not only from Login, which has already filtered it.
                if (!(BaseDetail.IsNullOrEmpty("redirect")) && IsLocalRedirect(BaseDetail["redirect"].ToString()))
                {
                    Url = BaseDetail["redirect"].ToString();
                }
                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Url, BaseDetail);
            }
        }
        // An administrator who is already IsSecure skips the form and is redirected by the same
        // rule as a correct code.
        if (User.IsAdministrator && User.IsSecure)
        {
            User.IsSecure = true;
            string Url = "/admin/";
            if (!(BaseDetail.IsNullOrEmpty("redirect")) && IsLocalRedirect(BaseDetail["redirect"].ToString()))
            {
                Url = BaseDetail["redirect"].ToString();
            }
            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Url, BaseDetail);
        }

        // A custom Verify platform object, when present, replaces the built-in code form.
        if (Application.CheckObject(User, RunOption, PlatformObject.Verify))
        {
            return Application.OpenObject(User, RunOption, PlatformObject.Verify, true, BaseDetail);
        }

        using (AdvObjectItem UserBody = new AdvObjectItem("Form", ComponentType.Form))
        {
            // The security GUID is also placed in a hidden Security field, as well as in the
            // submit URLs.
            string Security = Code.GetGuid(0);
            UserBody.Class.Append("sp-f-flat");
            UserBody.Items = new AdvObjectItems();
            UserBody.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/verify/"));
            UserBody.AddAttribute(ItemAttribute.Ultra_Submit, "/?security=" + Security);

            AdvObjectItem iSecurityInput = UserBody.Items.Add("Security", ComponentType.Hidden);
            iSecurityInput.Value = new ActionResult(Security);

            // The redirect entry is carried forward unchanged as a hidden field, so the code post
            // still knows where to go after a successful check.
            if (!(BaseDetail.IsNullOrEmpty("redirect")))
            {
                AdvObjectItem iRedirectInput = UserBody.Items.Add("Redirect", ComponentType.Hidden);
                iRedirectInput.Value = new ActionResult(BaseDetail["redirect"].ToString());
            }

            AdvObjectItem iUserNameInput = UserBody.Items.Add("UserName", ComponentType.Label);
            iUserNameInput.Title = new AdvObjectPart(User.Title(Titles.UserName));
            iUserNameInput.Value = new ActionResult(User.UserName);

            AdvObjectItem iCodeInput = UserBody.Items.Add("UserCode", ComponentType.TextBox);
            iCodeInput.Title = new AdvObjectPart(User.Title(Titles.Confirm));
            iCodeInput.ItemDataIndex = 0;
            iCodeInput.ItemTabIndex = 0;


            /***Start Login Button*/
            AdvObjectItem ioLoginButton = UserBody.Items.Add("login", ComponentType.Button, HtmlButtonType.Form);
            // The login button runs into divLoginResult, which is the last item of this form, so a
            // wrong code is reported in place.
            ioLoginButton.Title = new AdvObjectPart(User.Title(Titles.Login));
            ioLoginButton.Action = new ActionResult("/?security=" + Security);
            ioLoginButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            ioLoginButton.AddAttribute(ItemAttribute.Ultra_Target, "divLoginResult");
            ioLoginButton.ItemDataIndex = 1;
            ioLoginButton.ItemTabIndex = 1;
            /***End Login Button*/

            /***Start Submit Button*/
            AdvObjectItem ioSubmitButton = UserBody.Items.AddByDivision("confirm", ComponentType.Button, "sp-none");
            ioSubmitButton.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
            ioSubmitButton.Action = new ActionResult("/?security=" + Security);
            ioSubmitButton.Title = new AdvObjectPart(User.Title(Titles.Login));
            /***End Submit Button*/

            /***Start Lock Button*/
            AdvObjectItem CheckConfirm = UserBody.Items.Add("Logout", ComponentType.Label);
            // The logout link lets a user leave the half-signed-in state without entering a code.
            CheckConfirm.Value = new ActionResult(User.Title(Titles.Logout));
            CheckConfirm.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/logout/?security=" + Security));
            CheckConfirm.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
            /***End Lock Button*/

            AdvObjectItem iResultInput = UserBody.Items.Add("divLoginResult", ComponentType.Division, HtmlDivisionType.NoContainer);
            // The code form uses the same frame as the login page, under the Verify heading.
            return LoginContainer(User, RunOption, Titles.Verify, ElementCompiler.Compile(User, RunOption, UserBody, RunOption.DrawOption, BaseDetail), BaseDetail);
        }
    }

    //change pass
    //-------------------------
    public static ActionResult ChangePass(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Only a user with a positive UserId may change a password; anyone else gets the
        // ErrorInLogin message.
        if (User.UserId <= 0)
        {
            return new ActionResult(User.Message(Messages.ErrorInLogin));
        }

        // A missing field becomes an empty string, and an empty value in either field selects the
        // form branch below.
        string OldPass = BaseDetail["OldPass"] != null ? BaseDetail["OldPass"].ToString(FieldType.nvarchar, 32) : "";
        string NewPass = BaseDetail["NewPass"] != null ? BaseDetail["NewPass"].ToString(FieldType.nvarchar, 32) : "";

        if (string.IsNullOrEmpty(OldPass) || string.IsNullOrEmpty(NewPass))
        {
            ActionResult Result = new ActionResult(ResultType.Success);
            // A custom ChangePass object, when present, replaces the built-in form; either way,
            // the page below wraps the result.
            if (Application.CheckObject(User, RunOption, PlatformObject.ChangePass))
            {
                Result = Application.OpenObject(User, RunOption, PlatformObject.ChangePass, true, BaseDetail);
            }
            else
            {
                using (AdvObjectItem UserBody = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
                {
                    UserBody.Items = new AdvObjectItems();

                    string Security = Code.GetGuid(0);

                    AdvObjectItem Form = UserBody.Items.Add("Form", ComponentType.Form);
                    Form.Items = new AdvObjectItems();
                    // The form posts to /password/ with a fresh security GUID; the button runs the
                    // same path and writes its answer into divChange.
                    Form.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/password/?security=" + Security));
                    Form.Class.Append("sp-f-flat");

                    AdvObjectItem iLogo = Form.Items.Add("Logo", ComponentType.Picture);
                    iLogo.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/large/password.png"));

                    AdvObjectItem iOldPassInput = Form.Items.Add("OldPass", ComponentType.TextBox);
                    iOldPassInput.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
                    iOldPassInput.Title = new AdvObjectPart(User.Title(Titles.Password));
                    iOldPassInput.ItemIsRequired = true;
                    iOldPassInput.ItemDataIndex = 0;
                    iOldPassInput.ItemTabIndex = 0;


                    AdvObjectItem iNewPassInput = Form.Items.Add("NewPass", ComponentType.TextBox);
                    iNewPassInput.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
                    iNewPassInput.Title = new AdvObjectPart(User.Title(Titles.New));
                    iNewPassInput.ItemIsRequired = true;
                    iNewPassInput.ItemDataIndex = 1;
                    iNewPassInput.ItemTabIndex = 1;

                    AdvObjectItem iConfirmInput = Form.Items.Add("ConfirmPass", ComponentType.TextBox);
                    iConfirmInput.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
                    iConfirmInput.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                    iConfirmInput.ItemIsRequired = true;
                    iConfirmInput.ItemDataIndex = 2;
                    iConfirmInput.ItemTabIndex = 2;

                    /***Start Change Button*/
                    AdvObjectItem ioChangeButton = Form.Items.Add("ChangePass", ComponentType.Button, HtmlButtonType.Form);
                    ioChangeButton.Title = new AdvObjectPart(User.Title(Titles.ChangePass));
                    ioChangeButton.Action = new ActionResult("/password/?security=" + Security);
                    ioChangeButton.AddAttribute(ItemAttribute.Ultra_Target, "divChange");
                    ioChangeButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    /***End Change Button*/

                    AdvObjectItem iResult = Form.Items.Add("divChange", ComponentType.Division, HtmlDivisionType.NoContainer);
                    Result = ElementCompiler.Compile(User, RunOption, UserBody, RunOption.DrawOption, BaseDetail);
                }
            }
            // The admin theme is set before the page is built, so the form page looks the same as
            // the signed-in pages routed by User.
            RunOption.ThemesType = ThemesType.AdminThemes;
            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/password/"), User.Title(Titles.ChangePass), Result, "ChangePass", "", "", null, BaseDetail);
        }
        else if (!string.IsNullOrEmpty(OldPass) & !string.IsNullOrEmpty(NewPass))
        {
            // With both values present, UserHandler.ChangePassword does the check and update, and
            // its result is returned as is.
            return UserHandler.ChangePassword(User, RunOption, OldPass, NewPass);
        }
        return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
    }

    /// <summary>
    /// Confirms an email address from a link that carries Email and SecurityCode. It marks the
    /// matching user as confirmed and writes a ConfirmEmail user log entry.
    /// </summary>
    public static ActionResult Confirm(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Both parameters must be present; otherwise a warning prolog with ErrorNotEnoughParam is
        // returned.
        if (BaseDetail["Email"] != null && BaseDetail["SecurityCode"] != null)
        {
            // A code shorter than 16 characters is rejected before any database query.
            if (BaseDetail["SecurityCode"].ToString().Length < 16)
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, User.Title(Titles.Confirm), User.Message(Messages.ErrorFindItem) + "base Parameters", "Error In Confirm Email");
            }

            string Email = BaseDetail["Email"].ToString();
            string SecurityCode = BaseDetail["SecurityCode"].ToString();

            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // Each value is wrapped with Code.Quote using a single quote. Only a row that is
                // not deleted and matches both email and code gives a UserId, and an empty result
                // means no match.
                string UserId = User.Business(RunOption).Query()
                    .ExecSQLScaler(User, RunOption, Option, "Select UserId From UsersInfo " +
                        "where (UserEmail=" + Code.Quote(Email, "'") + ")and(SecurityCode=" + Code.Quote(SecurityCode, "'") + ")and(Deleted=0)", "UserId").Result.ToString();
                if (!(string.IsNullOrEmpty(UserId)))
                {
                    {
                        // At most one users row gets UserConfirmEmail set to 1, and then a
                        // ConfirmEmail entry is written to the user log for that id.
                        User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update top(1) users set UserConfirmEmail = 1 where userid=" + UserId);

                        using (DetailList Detail = new DetailList())
                        {
                            Detail.Add("UserId", UserId);
                            Detail.Add("LogTypeId", ((int)UserLogType.ConfirmEmail).ToString());
                            new ClientLog().SaveUserLog(User, RunOption, Detail);
                        }
                        // A custom ConfirmEmail object receives the found UserId added to
                        // BaseDetail.
                        if (Application.CheckObject(User, RunOption, PlatformObject.ConfirmEmail))
                        {
                            BaseDetail.Add("UserId", UserId);
                            return Application.OpenObject(User, RunOption, PlatformObject.ConfirmEmail, true, BaseDetail);
                        }
                        // Without a custom object, a fixed two-line thank-you division is compiled
                        // and returned.
                        using (AdvObjectItem UserBody = new AdvObjectItem("Page", ComponentType.Division))
                        {
                            UserBody.Items = new AdvObjectItems();
                            AdvObjectItem iLabelInput = UserBody.Items.Add("", ComponentType.Division);
                            iLabelInput.Value = new ActionResult("Thank you");
                            iLabelInput.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                            AdvObjectItem iLabelInput1 = UserBody.Items.Add("", ComponentType.Division);
                            iLabelInput1.Value = new ActionResult("your Email become Confirm");
                            iLabelInput1.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                            return ElementCompiler.Compile(User, RunOption, UserBody, RunOption.DrawOption, BaseDetail);
                        }
                    }
                }
                else
                {
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, User.Title(Titles.Confirm), "Can not Confirm Email", "Error In Confirm Email");
                }
            }
        }
        else
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, User.Title(Titles.Confirm), User.Message(Messages.ErrorNotEnoughParam), "Error In Confirm Email");
        }
    }

    /// <summary>
    /// For a signed-in user with a redirect parameter, this sends the user to the target in the raw
    /// query string. Any other case is handled as a login request.
    /// </summary>
    public static ActionResult Check(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (BaseDetail["redirect"] != null && User.CheckLogin(RunOption))
        {
            // The target is everything after "redirect=" in the raw query. For example,
            // "a=1&redirect=/x/y" gives "/x/y", since IndexOf is 4 and the 4 characters after
            // index 13 are taken.
            string QueryString = RunOption.Page.Context.Request.QueryString.ToString();
            QueryString = QueryString.Substring(QueryString.IndexOf("redirect=") + 9, QueryString.Length - QueryString.IndexOf("redirect=") - 9);

            // A target that does not start with "/", or that fails IsLocalRedirect, is moved under
            // /platform/ after its leading slashes are trimmed; for example, "//host/p" becomes
            // "/platform/host/p".
            if (!(QueryString.StartsWith("/")) || !IsLocalRedirect(QueryString))
                QueryString = "/platform/" + QueryString.TrimStart('/', '\\');

            // The result depends only on whether Application.Redirect reports success; its two
            // false flags are passed through as given.
            if (Application.Redirect(User, RunOption, QueryString, false, false))
            {
                return new ActionResult(ResultType.Success);
            }

            return new ActionResult(User.Message(Messages.ErrorInRedirect));
        }

        return Login(User, RunOption, BaseDetail);
    }

    /// <summary>
    /// The "save" sub-path stores a setting through SaveSetting; any other sub-path renders a page
    /// holding a single color picker.
    /// </summary>
    public static ActionResult UserSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(Application.DefaultUserUrl, "/setting/"));
        if (ActionType == "save")
        {
            return SaveSetting(User, RunOption, BaseDetail);
        }
        using (AdvObjectItem UserBody = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            UserBody.Items = new AdvObjectItems();
            AdvObjectItem Color = UserBody.Items.Add("Color", ComponentType.ColorPicker);

            return ElementCompiler.Compile(User, RunOption, UserBody, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Stores one user setting through SpSaveUserSetting. SettingName and SettingValue must be
    /// present in BaseDetail, and a current program is needed for its ProgramId.
    /// </summary>
    public static ActionResult SaveSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            // ObjectId defaults to "0", which the inline note marks as applying to all objects.
            string ObjectId = "0"; //0 all object 
            if (!(BaseDetail.IsNullOrEmpty("ObjectId")))
                ObjectId = BaseDetail["ObjectId"].ToString();

            Detail.Add("UserId", User.UserId.ToString(), FieldType.Integer);
            Detail.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Integer);
            Detail.Add("ObjectId", ObjectId.ToString(), FieldType.Integer);
            Detail.Add("SettingPlatform", "1", FieldType.Integer);
            Detail.Add("SettingName", BaseDetail["SettingName"].ToString());
            Detail.Add("SettingValue", BaseDetail["SettingValue"].ToString());

            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                SqlResult Result = User.Business(RunOption).Query().RunPro(User, RunOption, Option, "SpSaveUserSetting", Detail);
                if (Result.ResultType == ResultType.Success)
                {
                    // Only an ObjectId of exactly "0" also updates the in-memory settings of this
                    // AdvUser; settings for other objects are saved to the database only.
                    if (string.Equals(ObjectId, "0", StringComparison.OrdinalIgnoreCase))
                    {
                        User.AddReplaceSettings(0, BaseDetail["SettingName"].ToString(), BaseDetail["SettingValue"].ToString());
                    }
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
                }
                // On failure, the SqlResult is turned into an error notice and no in-memory
                // setting changes.
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, Result);
            }
        }
    }

    /// <summary>
    /// Renders the info widget as labels compiled with a new Page DrawOption, not
    /// RunOption.DrawOption; the UserName label gets no value here.
    /// </summary>
    private static ActionResult ShowUserInfo(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem UserBody = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            UserBody.Items = new AdvObjectItems();
            AdvObjectItem UserName = UserBody.Items.Add("UserName", ComponentType.Label);
            AdvObjectItem Email = UserBody.Items.Add("UserEmail", ComponentType.Label);
            Email.Value = new ActionResult(User.Email);

            AdvObjectItem LastLogin = UserBody.Items.Add("LastLogin", ComponentType.Label);
            LastLogin.Value = new ActionResult(User.Email);

            using (DrawOption Option = new DrawOption(DrawType.Page))
            {
                return ElementCompiler.Compile(User, RunOption, UserBody, Option, BaseDetail);
            }


        }
    }

    /// <summary>
    /// Toggles the UserSchema setting. "dark" in any case becomes empty, and any other value,
    /// including a missing one, becomes "dark".
    /// </summary>
    private static ActionResult UserNight(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            string UserSchema = "";
            if (User.HasSettings("UserSchema"))
            {
                UserSchema = User.GetSettings("UserSchema");
            }

            if (string.Equals(UserSchema, "dark", StringComparison.OrdinalIgnoreCase))
            {
                UserSchema = "";
            }
            else
            {
                UserSchema = "dark";
            }

            // The new Detail has no ObjectId, so SaveSetting uses "0" and also updates the
            // in-memory setting, and the redirect to /admin/ then renders with the new schema.
            Detail.Add("SettingName", "UserSchema");
            Detail.Add("SettingValue", UserSchema);

            // The save notice and the redirect markup are joined into one result, so the notice is
            // still sent when the redirect takes effect.
            return new ActionResult(SaveSetting(User, RunOption, Detail).ToString() + UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, "/admin/", BaseDetail).ToString());



        }
    }

    /// <summary>
    /// Sets User.Debug from a posted Debug value, or renders the form that posts it. Values are
    /// compared in lower case, and anything unrecognised, including an empty value, sets None.
    /// </summary>
    public static ActionResult UserDebug(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (BaseDetail["Debug"] != null)
        {
            switch (BaseDetail["Debug"].ToString().ToLower())
            {
                case "debug":
                    User.Debug = DebugMode.Debug; break;
                case "analyze":
                    User.Debug = DebugMode.Analyze; break;
                case "full":
                    User.Debug = DebugMode.Full; break;
                default:
                    User.Debug = DebugMode.None; break;
            }
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
        }
        else
        {
            using (AdvObjectItem UserBody = new AdvObjectItem("Panel", ComponentType.Division, HtmlDivisionType.NoContainer))
            {
                UserBody.Items = new AdvObjectItems();
                AdvObjectItem Form = UserBody.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                Form.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/debug/"));
                Form.Class.Append("sp-f-flat");

                AdvObjectItem iDebug = Form.Items.Add("Debug", ComponentType.Select);
                iDebug.Title = new AdvObjectPart(User.Title(Titles.Debug));
                iDebug.Value = new ActionResult(User.Debug.ToString());
                // The options come from the DebugMode enum, and the "title" column serves as both
                // the shown text and the posted value, which matches the names the switch above
                // accepts.
                iDebug.Data = UltraData.Create(User, RunOption, typeof(DebugMode));
                iDebug.AddAttribute(ItemAttribute.Title, "title");
                iDebug.AddAttribute(ItemAttribute.Value, "title");
                iDebug.ItemDataIndex = 0;
                iDebug.ItemTabIndex = 0;


                /***Start Save Button*/
                AdvObjectItem iSubmit = Form.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
                iSubmit.Title = new AdvObjectPart(User.Title(Titles.Submit));
                iSubmit.Action = new ActionResult("/");
                iSubmit.Class.Append("sp-btn-save");
                iSubmit.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");
                iSubmit.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                /***End Save Button*/
                iDebug.ItemDataIndex = 1;
                iDebug.ItemTabIndex = 1;
                AdvObjectItem iResult = Form.Items.Add("divMessage", ComponentType.Division, HtmlDivisionType.NoContainer);

                // The toolbar holds only a Back button to the profile page and is passed to
                // ShowPage beside the compiled form.
                using (AdvObjectItem PageButtons = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageButtons.Items = new AdvObjectItems();

                    #region Back
                    AdvObjectItem iBack = PageButtons.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
                    iBack.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/profile/"));
                    iBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    iBack.Image = new AdvObjectImage("Back.png");

                    #endregion

                    RunOption.ThemesType = ThemesType.AdminThemes;
                    return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/Debug/"), User.Title(Titles.Debug), ElementCompiler.Compile(User, RunOption, UserBody, RunOption.DrawOption, BaseDetail), "debug", "", "", PageButtons, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Runs a stored shortcut. The path after /run/ is a note code, the note's NoteText is a URL,
    /// and that URL runs once its program has been selected.
    /// </summary>
    public static ActionResult UserRun(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string Code = global::Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(Application.DefaultUserUrl, "/run/"));

        using (AdvData Data = UserHandler.Note(User, RunOption, UserNoteType.Unknown, Code))
        {
            if (Data.Read())
            {
                string Url = Data["NoteText"].ToString();
                // lstRequest is disposed in the finally block on every path, including when
                // ParserUrl or Application.Run throws.
                DetailList lstRequest = new DetailList(BaseDetail);
                try
                {
                    // ParserUrl may add request values to lstRequest, and doubled slashes are then
                    // collapsed, so "/a//b" becomes "/a/b".
                    Url = Platform.Code.ParserUrl(Url, ref lstRequest).Replace("//", "/");
                    // The program must be set from the path before running; when SetProgramByPath
                    // fails, its ActionMessage note is shown instead.
                    if (UserHandler.SetProgramByPath(User, RunOption, Url, out ActionMessage am))
                    {
                        return Application.Run(User, RunOption, Url, lstRequest);
                    }
                    return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, User.Title(Titles.Run), am.Note.ToString(), "", "", "");
                }
                finally
                {
                    lstRequest.Dispose();
                }
            }
            else
            {
                // When no note row is read, the SQL result message is shown as an error with
                // PleaseControlData.
                return UltraPage.ShowError(User, RunOption, Messages.Error, Data.SqlResult.ResultMessage, Suggestions.PleaseControlData);
            }
        }
    }

    /// <summary>
    /// Picks a language and applies it only when it differs from the current one. The answer is a
    /// redirect on success, an error notice if SetLanguage fails, and a warning notice when nothing
    /// changes.
    /// </summary>
    public static ActionResult UserLanguage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        Language rl = User.Language;
        Business tb = User.Business(RunOption);
        // With a business, the first non-empty choice wins, in the order sub-path, Language field,
        // numeric LanguageId; the business language list is used.
        if (tb != null)
        {
            string SubAction = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(Application.DefaultUserUrl, "/language/"));
            if (!String.IsNullOrEmpty(SubAction))
            {
                rl = tb.Languages[SubAction];
            }
            else
            {
                if (!BaseDetail.IsNullOrEmpty("Language"))
                {
                    rl = tb.Languages[BaseDetail["Language"].ToString()];
                }
                else
                {
                    if (!BaseDetail.IsNullOrEmpty("LanguageId") && int.TryParse(BaseDetail["LanguageId"].ToString(), out int LanguageId))
                    {
                        rl = tb.Languages.GetById(LanguageId);
                    }
                }
            }
        }
        else
        {
            // Without a business, the application list is used, and a Language field replaces a
            // language already chosen from the sub-path.
            string SubAction = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(Application.DefaultUserUrl, "/language/"));
            if (!String.IsNullOrEmpty(SubAction))
            {
                rl = Application.Languages[SubAction];
            }
            if (!BaseDetail.IsNullOrEmpty("Language"))
            {
                rl = Application.Languages[BaseDetail["Language"].ToString()];
            }
            else
            {
                if (!BaseDetail.IsNullOrEmpty("LanguageId") && int.TryParse(BaseDetail["LanguageId"].ToString(), out int LanguageId))
                {
                    rl = Application.Languages.GetById(LanguageId);
                }
            }
        }

        // rl still holds the current language when no input is given, so the request ends with the
        // warning notice.
        if (User.Language != rl)
        {
            if (User.SetLanguage(RunOption, rl))
            {
                return UltraPage.ShowRedirect(User, RunOption, Titles.Language, Messages.SuccessUpdate, Application.DefaultAdminUrl, BaseDetail);
            }

            return JavaScript.ShowNotice(User, LogType.Error, Titles.Language, Messages.CanNotChange, "", "");
        }
        return JavaScript.ShowNotice(User, LogType.Warning, Titles.Language, Messages.Warning, "", "");
    }

    //Error
    //-----------------
    public static ActionResult Error(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The error code comes from the path after /error/. All three values must be non-empty
        // before anything is logged; otherwise ErrorNotEnoughParam is returned.
        string Code = global::Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(Application.DefaultUserUrl, "/error/"));

        string LogTitle = "";
        if (BaseDetail["LogTitle"] != null)
        {
            LogTitle = BaseDetail["LogTitle"].ToString();
        }
        string LogText = "";
        if (BaseDetail["LogText"] != null)
        {
            LogText = BaseDetail["LogText"].ToString();
        }

        if (!string.IsNullOrEmpty(Code) && !string.IsNullOrEmpty(LogTitle) && !string.IsNullOrEmpty(LogText))
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Code, LogTitle, LogText);
            return new ActionResult(User.Message(Messages.SuccessSave));
        }
        return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
    }

    //Upload

    //-----------------
    public static ActionResult Upload(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // "check" goes to CheckUpload without any link code. Every other action needs linkCode,
        // and a request without it is logged with its request JSON and answered with an error
        // frame that shows the tracking number.
        string Action = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(Application.DefaultUserUrl, "/upload/"));
        if (string.Equals(Action, "check", StringComparison.OrdinalIgnoreCase))
        {
            return CheckUpload(User, RunOption, BaseDetail);
        }
        else
        {
            if (BaseDetail["linkCode"] is null)
            {
                long Tracking = Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Upload, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, BaseDetail));
                ActionResult arSuggestion = UltraPage.CreateSuggestion(User, Suggestions.CallWithSupport);
                return UltraPage.ShowErrorFrame(User, RunOption, "", "", Titles.Error, Messages.ErrorEnoughColumn, Tracking, arSuggestion, "", null, BaseDetail);
            }
        }
        // "link" renders the upload form; "confirm" hands the posted FileAddress and LinkCode to
        // BusinessFileHandler.Confirm; anything else returns ErrorNotEnoughParam.
        if (string.Equals(Action, "link", StringComparison.OrdinalIgnoreCase))
        {
            using (AdvObjectItem UserBody = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
            {
                UserBody.Items = new AdvObjectItems();

                AdvObjectItem Form = UserBody.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                Form.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/upload/"));
                Form.Class.Append("sp-f-flat");

                // The link code goes back as a hidden LinkCode field, so the confirm post that
                // follows carries it.
                AdvObjectItem iLinkCodeInput = Form.Items.Add("LinkCode", ComponentType.Hidden);
                iLinkCodeInput.Value = new ActionResult(BaseDetail["linkCode"].ToString());

                AdvObjectItem iNameInput = Form.Items.Add("Name", ComponentType.TextBox);
                iNameInput.Title = new AdvObjectPart(User.Title(Titles.Name));
                iNameInput.ItemDataIndex = 0;
                iNameInput.ItemTabIndex = 0;

                AdvObjectItem iFileAddress = Form.Items.Add("FileAddress", ComponentType.Image);
                iFileAddress.Title = new AdvObjectPart(User.Title(Titles.File));
                iFileAddress.AddAttribute(ItemAttribute.Type, HtmlImageType.Upload.ToString());
                iFileAddress.ItemDataIndex = 1;
                iFileAddress.ItemTabIndex = 1;

                /***Start Confirm Button*/
                AdvObjectItem ioConfirmButton = Form.Items.Add("Confirm", ComponentType.Button, HtmlButtonType.Form);
                ioConfirmButton.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                ioConfirmButton.Action = new ActionResult("/confirm/");
                ioConfirmButton.AddAttribute(ItemAttribute.Ultra_Target, "divConfirmMessage");
                ioConfirmButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                ioConfirmButton.ItemDataIndex = 2;
                ioConfirmButton.ItemTabIndex = 2;
                /***End Confirm Button*/

                AdvObjectItem iResult = Form.Items.Add("divConfirmMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
                // The upload form renders with the default theme, unlike the signed-in account
                // pages, which use admin themes.
                RunOption.ThemesType = ThemesType.DefaultThemes;
                return ElementCompiler.Compile(User, RunOption, UserBody, RunOption.DrawOption, BaseDetail);
            }
        }
        else if (string.Equals(Action, "confirm", StringComparison.OrdinalIgnoreCase))
        {
            // The confirm step needs FileAddress; without it, an error notice is returned and
            // nothing is confirmed.
            if (BaseDetail["FileAddress"] != null)
            {
                BusinessFileHandler.Confirm(User, RunOption, BaseDetail["FileAddress"].ToString(), BaseDetail["LinkCode"].ToString());
                return new ActionResult("Confirm");
            }
            return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.ErrorNotEnoughParam, "", "");
        }
        else
        {
            return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
        }
    }

    /// <summary>
    /// بررسی فایل ارسالی به سرور
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult CheckUpload(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Always answers with a JSON object whose status is "success" and whose message is empty,
        // echoing the file name as fileUrl. previewUrl is filled only when the extension is known.
        string FileName = "";
        if (BaseDetail["filename"] != null)
        {
            FileName = BaseDetail["filename"].ToString();
        }
        string Previewfile = "";
        // An empty or unknown file name gives no ExtensionItem, or one of type None, so previewUrl
        // stays empty.
        ExtensionItem ei = Extensions.GetByFile(FileName);
        if (ei != null && ei.ExtensionType != ExtensionType.None)
        {
            Previewfile = ei.Thumbnail(User, RunOption, FileName, BaseDetail).ToString();
        }

        using (DetailList lstRequest = new DetailList())
        {
            lstRequest.Add("status", "success");
            lstRequest.Add("message", "");
            lstRequest.Add("fileUrl", FileName);
            lstRequest.Add("previewUrl", Previewfile);
            // The list is written as a JSON object with '"' as the quote character and is disposed
            // after the string is built.
            return new ActionResult(DetailCompiler.SaveToJson(lstRequest, DetailType.Object, '"'));
        }
    }
    #endregion

    public static void InitialAccountSetting()
    {

    }

}
