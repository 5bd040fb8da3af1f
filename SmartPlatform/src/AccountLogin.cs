/*
 * Drives the login screen. Draw sends users who are already signed in or only partly verified
 * elsewhere, applies the captcha and block thresholds from the ShowLogin attempt counter, cleans
 * the redirect target, and then hands off to the OTP flow or to Show. Show reads the posted
 * fields, checks the HTTP method, captcha and credentials, and on success may divert to
 * second-factor verification; on failure it logs the attempt and redraws the form. LoginPage
 * renders either a platform login object or a built-in form. Application.UserBlock is shared state
 * keyed by the visit's WebLogId, and both Draw and Show read and write it.
 */
using System;
using System.Text;
using System.Web;

/// <summary>
/// Provides functionality for user account login, authentication, and related account operations.
/// </summary>
internal static class AccountLogin
{
    /// <summary>
    /// Entry point for the login route. The checks run in a fixed order: signed-in users leave
    /// first, then partly authenticated users, then anonymous visits with a configured default
    /// page. Only after these do the captcha and block rules apply.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A logged-in user never sees the form. If the start record names a start program page,
        // the user is redirected there; otherwise the default user page is shown.
        if (User.CheckLogin(RunOption)) { BaseStart Start = User.GetStart(RunOption); if (Start != null && !string.IsNullOrEmpty(Start.StartProgramPage)) { return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Start.StartProgramPage, BaseDetail); } return UserHandler.DefaultPage(User, RunOption, BaseDetail); }
        // CheckUser passing while CheckLogin failed means the account is known but not fully
        // signed in, so verification runs instead of a new password prompt.
        if (User.CheckUser()) { return AccountVerify.Draw(User, RunOption, BaseDetail); }
        // An anonymous visitor (UserId 0) whose DefaultPage setting is anything but "login"
        // (compared case-insensitively) gets that page run in place of the form.
        if (User.UserId == 0 && User.HasSettings("DefaultPage")) { string DefaultPage = User.GetSettings("DefaultPage"); if (!string.Equals(DefaultPage, "login", StringComparison.OrdinalIgnoreCase)) { return Application.Run(User, RunOption, DefaultPage, BaseDetail); } }
        bool IsShowCaptcha = Application.IsShowCaptcha;
        // The threshold is inclusive. With UserCaptchaCount 3, the captcha appears once ShowLogin
        // reaches 3, even if the global setting has it off.
        if (User.ShowLogin >= Application.UserCaptchaCount) { IsShowCaptcha = true; }
        // Past the block threshold, the first check records "block" for this WebLogId. The visit
        // stays blocked until that entry reads "confirm" in any letter case, and only then is
        // User.Blocked cleared.
        if (User.ShowLogin >= Application.UserBlockCount) { if (Application.UserBlock == null) { Application.UserBlock = new JsonObject(); } if (Application.UserBlock[User.WebLogId.ToString()] == null) { Application.UserBlock.Add(User.WebLogId.ToString(), "block"); } string Blocked = Application.UserBlock[User.WebLogId.ToString()].ToString().ToLower(); if (Blocked != "confirm") { User.Blocked = true; return new ActionResult(User.Message(Messages.ErrorBlockUser)); } else { User.Blocked = false; } }
        // Everything after the first "redirect" plus one character is taken, so the 9 characters
        // of "redirect=" are skipped. For example, "?redirect=/app/home" gives "/app/home". Any
        // query pairs after it are kept in the value.
        string RedirectUrl = string.Empty; if (RunOption.Page.Context != null && RunOption.Page.Context.Request.Query.ToString().Contains("redirect")) { RedirectUrl = RunOption.Page.Context.Request.Query.ToString(); if (RedirectUrl.Contains("redirect")) { RedirectUrl = RedirectUrl.Substring(RedirectUrl.IndexOf("redirect") + 9); } }
        // The query-derived target is filtered before it reaches either flow, so neither one
        // receives an unchecked value.
        RedirectUrl = LocalRedirect(RunOption, RedirectUrl);
        // Message is disposed when this block ends, after the OTP or Show call has returned.
        using (ActionMessage Message = new ActionMessage(ResultType.None))
        {
            // An action type of "otp", in any case, switches to the one-time-password flow. Every
            // other value falls through to the password form.
            string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            if (Action.ToLower() == "otp") { return AccountLoginOtp.Draw(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, Message); }
            return Show(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, Message);
        }
    }

    /// <summary>
    /// Handles both the first display and a posted login attempt. Every failure path returns
    /// through LoginPage, so the form is redrawn with a message.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, bool IsShowCaptcha, ActionMessage Message)
    {
        // No posted fields means a first display, so the form is shown with a Success message and
        // no error.
        if (BaseDetail == null || BaseDetail.Count == 0) { return LoginPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, new ActionMessage(ResultType.Success)); }

        // A GET carrying fields is refused under the High security protocol. Under any other
        // protocol it is only logged as a warning, and processing continues.
        if (RunOption.Page.Context != null && string.Equals(RunOption.Page.Context.Request.Method, "get", StringComparison.OrdinalIgnoreCase)) { if (Application.SecurityProtocol == SecurityProtocol.High) { Application.Savelog(User, RunOption, LogType.Log, ResultType.Forbidden, Application.Title(Titles.Login), Application.Message(Messages.CheckHttpMethod), "Method is Get"); return LoginPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, new ActionMessage(ResultType.Unauthorized, Messages.ErrorSecurity, User.Message(Messages.ErrorSecurity))); } else { Application.Savelog(User, RunOption, LogType.Warning, ResultType.Forbidden, Titles.Login, Messages.CheckHttpMethod, Application.Message(Messages.ChangeHttpMethod)); } }

        string UserName = string.Empty; if (!BaseDetail.IsNullOrEmpty("UserName")) { UserName = BaseDetail["UserName"].ToString(); }
        string UserPass = string.Empty; if (!BaseDetail.IsNullOrEmpty("UserPass")) { UserPass = BaseDetail["UserPass"].ToString(); }
        // The built-in form posts its password as "Password", so that field is read when
        // "UserPass" is absent or empty.
        if (string.IsNullOrEmpty(UserPass) && !BaseDetail.IsNullOrEmpty("Password")) { UserPass = BaseDetail["Password"].ToString(); }
        string ULanguage = string.Empty; if (!BaseDetail.IsNullOrEmpty("Language")) { ULanguage = BaseDetail["Language"].ToString(); }
        if (!BaseDetail.IsNullOrEmpty("Remember")) { bool Remember = Code.CheckBoolean(BaseDetail["Remember"].ToString()); }
        // A posted Redirect field overrides the one taken from the query string. It is filtered
        // again on the next line, because it comes from the request body.
        if (BaseDetail != null && !BaseDetail.IsNullOrEmpty("Redirect")) { RedirectUrl = BaseDetail["Redirect"].ToString(); }
        RedirectUrl = LocalRedirect(RunOption, RedirectUrl);
        // The filtered target is stored URL-encoded under "redirect", so a redrawn form carries it
        // forward.
        BaseDetail.AddReplace("redirect", HttpUtility.UrlEncode(RedirectUrl), FieldType.Text);
        // The language is set before any message is built, so errors below appear in the newly
        // chosen language.
        if (!string.IsNullOrEmpty(ULanguage)) { User.SetLanguage(RunOption, ULanguage); }
        // An empty user name or password, or either one containing an apostrophe, is rejected
        // before the captcha is checked or the attempt counter moves.
        if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(UserPass) || UserName.Contains("'") || UserPass.Contains("'")) { return LoginPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, new ActionMessage(ResultType.Unauthorized, Messages.WarningEmptyUserName, User.Message(Messages.WarningEmptyUserName))); }

        // The captcha is enforced only when a business is resolved. On failure the form is redrawn
        // and a notice with the captcha message is appended.
        if (IsShowCaptcha && User.Business(RunOption) != null) { ActionMessage CapMessage; if (!User.CheckCaptcha(RunOption, BaseDetail, out CapMessage)) { return LoginPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, CapMessage).Append(JavaScript.ShowNotice(LogType.Log, User.Title(Titles.Error), CapMessage.ToString(), "")); } }
        // The counter is incremented before Login is called, so the attempt just made already
        // counts toward the captcha and block thresholds.
        User.ShowLogin += 1; ActionResult Login = User.Login(RunOption, UserName, UserPass, RedirectUrl, BaseDetail.GetList());
        if (Login.ResultType == ResultType.Success)
        {
            // Without a resolved program there is no default security to check, and a successful
            // Login result is returned as is.
            if (User.Program(RunOption) != null)
            {
                ProgramDefault Default = User.Program(RunOption).Default(User, RunOption);
                // When the program's default security is anything other than None, a second
                // factor is required even though the password was correct.
                if (Default != null && Default.DefaultSecurity != UserSecurity.None)
                {
                    // A program that requires a second factor, with an account that has not
                    // enabled it, ends the session just created. The two-factor status title is
                    // shown instead of continuing.
                    if (User.TwoFactorEnabled == false)
                    {
                        using (AdvObjectItem Item = new AdvObjectItem("Message", ComponentType.Division))
                        {
                            UserHandler.Logout(User, RunOption, "");
                            Item.Items = new AdvObjectItems();
                            AdvObjectItem Label = Item.Items.Add("Message", ComponentType.Label);
                            Label.Title = new AdvObjectPart(User.Title(Titles.TwoFactorAuthenticationStatus));
                            Label.Value = new ActionResult(User.Title(Titles.TwoFactorAuthenticationStatus));
                            return UltraPage.ShowPage(User, RunOption, "", User.Title(Titles.Insert), ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList()), "user", "", "", (AdvObjectItem)null, BaseDetail);
                        }
                    }
                    // Two-factor is enabled, so the user is sent to verification rather than
                    // receiving the Login result.
                    return AccountVerify.Draw(User, RunOption, BaseDetail);
                }
            }
            return Login;
        }
        else
        {
            // The threshold is rechecked with the incremented counter, so the redrawn form can
            // show the captcha from this failure onward.
            if (User.ShowLogin >= Application.UserCaptchaCount) { IsShowCaptcha = true; }
            SqlResult UserResult = UserHandler.CheckUserName(User, RunOption, UserName);
            // A wrong-login user log is written only when the name matches an existing account,
            // that is, when ResultId is not -1.
            if (UserResult.ResultType == ResultType.Success && UserResult.ResultId != -1)
            {
                using (JsonList Log = new JsonArray()) { Log.Add("UserId", UserResult.ResultId.ToString()); Log.Add("LogTypeId", ((int)UserLogType.WrongLogin).ToString()); UserLogHandler.SaveUserLog(User, RunOption, Log); }
            }
            string Password = "";
            // Only the length of the password is logged. For example, "abc1" is written as "****".
            for (int i = 0; i < UserPass.Length; i++) { Password += "*"; }
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Forbidden, Titles.Login, Messages.ErrorInLogin, "User:" + UserName + "-Password:" + Password);
            if (Application.UserBlock == null) { Application.UserBlock = new JsonObject(); }
            // The failed name is recorded only if this WebLogId has no entry yet, so a "block"
            // entry set by Draw is never overwritten here.
            if (Application.UserBlock[User.WebLogId.ToString()] == null) { Application.UserBlock.Add(User.WebLogId.ToString(), "Login", UserName); }
            // Web-service callers get a plain result carrying the login message, with no page
            // markup.
            if (User.PlatformType == PlatformType.WebService) { return new ActionResult(Login.ResultType, Login.ToString()); }
            return LoginPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, new ActionMessage(ResultType.Unauthorized, Messages.ErrorInLogin, Login.ToString())).Append(JavaScript.ShowNotice(LogType.Log, User.Title(Titles.Error), Login.ToString(), ""));
        }
    }

    /// <summary>
    /// Builds the response page around the login box. A configured platform login object takes
    /// precedence over the built-in form, and both receive the message, captcha flag and redirect.
    /// </summary>
    private static ActionResult LoginPage(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Redirect, bool IsShowCaptcha, ActionMessage Message)
    {
        // The custom "login" theme is used when it exists; otherwise the page falls back to empty
        // themes.
        if (ThemesCompiler.Exist(User, RunOption, "login")) { RunOption.ThemesType = ThemesType.CustomThemes; RunOption.Themes = "login"; }
        else { RunOption.ThemesType = ThemesType.EmptyThemes; }
        // Header settings and always-cache are applied only for an action request whose page has
        // no title yet, so an existing title is kept.
        if (RunOption.ActType == ActType.Action && string.IsNullOrEmpty(PageHeaderCompiler.GetTitle(User, RunOption)))
        {
            RunOption.Page.CacheType = CacheType.Always;
            RunOption.Page.Header.SetTitle(User.Title(Titles.Login));
            RunOption.Page.Header.Url = Application.DefaultAdminUrl;
        }
        if (BaseDetail != null) { BaseDetail.AddReplace("Message", Message.ToString(), FieldType.Text); }
        string Title = User.Title(Titles.Login);
        ActionResult Box;
        if (Application.CheckObject(User, RunOption, PlatformObject.Login))
        {
            // The platform object gets a copy of the detail, so the IsCaptcha and Redirect fields
            // added here do not leak into BaseDetail.
            using (Parameters Base = new Parameters(BaseDetail))
            {
                Base.AddReplace("Message", Message.ToString(), FieldType.Text);
                Base.AddReplace("IsCaptcha", IsShowCaptcha, FieldType.Text);
                Base.AddReplace("Redirect", Redirect, FieldType.Text);
                Box = Application.OpenObject(User, RunOption, PlatformObject.Login, true, Base.GetList());
            }
        }
        else
        {
            ActionResult Content = new ActionResult(ResultType.Success);
            using (AdvObjectItem Form = new AdvObjectItem("LoginForm", ComponentType.Form))
            {
                // Each control takes the current counter as both its tab and data index and then
                // increments it. With the language list shown, it gets 0, the user name 1 and the
                // password 2.
                int ItemTabIndex = 0;
                // One generated security value is shared by the form's submit attribute, both
                // buttons and the recovery link.
                string Security = Code.GetGuid(0, "");
                Form.Class.Append("sp-f-flat");
                Form.Items = new AdvObjectItems();
                Form.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/login/"));
                Form.AddAttribute(ItemAttribute.Ultra_Submit, "/?security=" + Security);
                AdvObjectItem Item1 = Form.Items.Add("Redirect", ComponentType.Hidden);
                // The hidden field holds the redirect URL-encoded, matching how Show stores it.
                if (!string.IsNullOrEmpty(Redirect)) { Item1.Value = new ActionResult(HttpUtility.UrlEncode(Redirect)); }
                Form.Items.Add("divMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
                if (!string.IsNullOrEmpty(Message.ToString())) { Form.Items.Add("Message", ComponentType.Division, HtmlDivisionType.NoContainer).Value = new ActionResult(Message.ToString()); }
                if (Application.IsSelectLanguages)
                {
                    AdvObjectItem ItemLanguage = Form.Items.Add("Language", ComponentType.ListBox);
                    ItemLanguage.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/login/?Language=[Language]"));
                    ItemLanguage.Image = new AdvObjectImage(UltraUrl.Combine(Application.DefaultThemesUrl, "/base/langs/[LanguageName].png"));
                    ItemLanguage.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
                    if (User.Language.IsRightToLeft) { ItemLanguage.Class.Append("sp-rtl"); }
                    ItemLanguage.ItemTabIndex = ItemTabIndex; ItemLanguage.ItemDataIndex = ItemTabIndex++;
                    Content.Append(User.Title(Titles.Language) + ":" + User.Language.GetString(User.Language.ToString()));
                }
                AdvObjectItem ItemUserName = Form.Items.Add("UserName", ComponentType.TextBox);
                ItemUserName.Title = new AdvObjectPart(User.Title(Titles.UserName));
                ItemUserName.ItemIsRequired = true;
                ItemUserName.AddHint(ItemHint.IsRequired, User.Message(Messages.ErrorSetUser));
                // The placeholder names each accepted identifier. With email and mobile recovery
                // both on, it reads the user-name title, then the email title, then the mobile
                // title.
                StringBuilder ItemUserNamePlaceHolder = new StringBuilder(User.Title(Titles.UserName));
                Business Business = User.Business(RunOption);
                if (Business != null)
                {
                    if (Business.Option.UserRecoveryEmail == true) { ItemUserNamePlaceHolder.Append(" " + User.Title(Titles.Email)); }
                    if (Business.Option.UserRecoveryMobile== true) { ItemUserNamePlaceHolder.Append(" " + User.Title(Titles.Mobile)); }
                }
                ItemUserName.ItemPlaceHolder = ItemUserNamePlaceHolder.ToString();
                ItemUserName.ItemTabIndex = ItemTabIndex; ItemUserName.ItemDataIndex = ItemTabIndex++;
                AdvObjectItem ItemPassword = Form.Items.Add("Password", ComponentType.TextBox, HtmlTextType.Password);
                ItemPassword.Title = new AdvObjectPart(User.Title(Titles.Password));
                ItemPassword.ItemIsRequired = true;
                ItemPassword.AddHint(ItemHint.IsRequired, User.Message(Messages.ErrorPassword));
                ItemPassword.ItemPlaceHolder= User.Title(Titles.Password);
                ItemPassword.ItemTabIndex = ItemTabIndex; ItemPassword.ItemDataIndex = ItemTabIndex++;
                // The program picker needs a business for its list, and it starts with an empty
                // option, so no program is preselected.
                if (Business != null && Application.IsSelectProgram)
                {
                    AdvObjectItem ItemProgram = Form.Items.Add("ProgramId", ComponentType.Select);
                    ItemProgram.AddAttribute(ItemAttribute.EmptyOption, true);
                    ItemProgram.AddAttribute(ItemAttribute.EmptyTitle, "");
                    ItemProgram.AddAttribute(ItemAttribute.EmptyValue, "");
                    ItemProgram.AddAttribute(ItemAttribute.Value, "ProgramId");
                    ItemProgram.AddAttribute(ItemAttribute.Title, "ProgramTitle");
                    ItemProgram.Data = Business.Programs.ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.Visible);
                    ItemProgram.ItemTabIndex = ItemTabIndex; ItemProgram.ItemDataIndex = ItemTabIndex++;
                    if (User.Program(RunOption) != null) { Content.Append(" " + User.Title(Titles.Program) + ":" + User.Program(RunOption).ProgramName); }
                }
                // The group picker is built the same way as the program picker, from the
                // business's groups.
                if (Business != null && Application.IsSelectUserGroup)
                {
                    AdvObjectItem ItemGroup = Form.Items.Add("GroupId", ComponentType.Select);
                    ItemGroup.AddAttribute(ItemAttribute.EmptyOption, true);
                    ItemGroup.AddAttribute(ItemAttribute.EmptyTitle, "");
                    ItemGroup.AddAttribute(ItemAttribute.EmptyValue, "");
                    ItemGroup.AddAttribute(ItemAttribute.Value, "GroupId");
                    ItemGroup.AddAttribute(ItemAttribute.Title, "GroupTitle");
                    ItemGroup.ItemTabIndex = ItemTabIndex; ItemGroup.ItemDataIndex = ItemTabIndex++;
                    ItemGroup.Data = Business.Groups.ToData(User, RunOption, 0, true);
                }
                if (IsShowCaptcha)
                {
                    AdvObjectItem ItemCaptcha = Form.Items.Add("Captcha", ComponentType.Captcha);
                    ItemCaptcha.Title = new AdvObjectPart(User.Title(Titles.Captcha));
                    ItemCaptcha.ItemIsRequired = true;
                    // The captcha style comes from the AppCaptchaPattern platform setting.
                    ItemCaptcha.AddAttribute(ItemAttribute.Type, Application.GetSetting(PlatformSettingBase.AppCaptchaPattern));
                    ItemCaptcha.ItemTabIndex = ItemTabIndex; ItemCaptcha.ItemDataIndex = ItemTabIndex++;
                }
                AdvObjectItem ItemRemember = Form.Items.Add("Remember", ComponentType.CheckBox);
                ItemRemember.Title = new AdvObjectPart(User.Message(Messages.RememberPassword));
                // The posted Remember value is kept, so a failed attempt redraws the box as it was
                // submitted.
                if (BaseDetail != null && BaseDetail["Remember"] != null) { ItemRemember.Value = new ActionResult(BaseDetail["Remember"].ToString()); }
                // The visible login button runs the post into the main section, not as a full page
                // submit.
                AdvObjectItem Login = Form.Items.Add("login", ComponentType.Button, HtmlButtonType.Form);
                Login.Title = new AdvObjectPart(User.Title(Titles.Login));
                Login.Action = new ActionResult("/?security=" + Security);
                Login.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                Login.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);
                Login.ItemTabIndex = ItemTabIndex; Login.ItemDataIndex = ItemTabIndex++;
                // A second, plain submit button sits in a division with class sp-none and posts to
                // the same security URL.
                AdvObjectItem Submit = Form.Items.AddByDivision("submit", ComponentType.Button, "sp-none");
                Submit.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
                Submit.Action = new ActionResult("/?security=" + Security);
                Submit.Title = new AdvObjectPart(User.Title(Titles.Login));
                AdvObjectItem ForgotPassword = Form.Items.Add("ForgotPassword", ComponentType.Label);
                ForgotPassword.Value = new ActionResult(User.Title(Titles.ForgotPassword));
                // The recovery link carries the same security value and opens in the current
                // window.
                ForgotPassword.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/?security=" + Security));
                ForgotPassword.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
                // Sign-in providers are listed only when a business exists, selection is enabled
                // and the business has authorization entries.
                if (Business != null && Application.IsSelectAuthorization && Business.Authorazations != null)
                {
                    AdvObjectItem Authorazations = Form.Items.Add("AuthDivition", ComponentType.Division);
                    Authorazations.Items = new AdvObjectItems();
                    AdvObjectItem Visibility = Authorazations.Items.Add("AutoSection", ComponentType.Section, HtmlSectionType.NoTag);
                    Visibility.Items = new AdvObjectItems();
                    Visibility.Data = Business.Authorazations.ToData(User, RunOption);
                    // The bracketed names are placeholders filled from each row of the section's
                    // data, producing one icon per provider.
                    AdvObjectItem Icon = Visibility.Items.Add("[Provider]", ComponentType.Icon);
                    Icon.Image = new AdvObjectImage("[Icon]");
                    // Titled by the provider's name, which the link shows (the theme's icon art is blank).
                    Icon.Title = new AdvObjectPart("[Provider]");
                    Icon.Action = new ActionResult("[RequestURL]");
                    Icon.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
                }
                
                // The compiled form is wrapped in the account login container, using the same
                // detail list.
                Box = PlatformAccount.LoginContainer(User, RunOption, Titles.Login, "", ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
            }
        }
        // Both branches end here. The header points at the user login URL and carries the business
        // title as its description when a business exists.
        using (AdvPageHeader Header = new AdvPageHeader()) { Header.Url = UltraUrl.Combine(Application.DefaultUserUrl, "/login/"); Header.SetTitle(Title); if (User.Business(RunOption) != null) { Header.Description = User.Business(RunOption).BusinessTitle; } return UltraPage.ShowPage(User, RunOption, Header, Box, BaseDetail); }
    }
    /// <summary>
    /// Passed to GetActionType in Draw when deciding between the OTP flow and the password form.
    /// </summary>
    private static string BaseUrl = "/user/login/";

    /// <summary>
    /// Returns the input unchanged when it passes, or an empty string when it is rejected. The
    /// checks run on a decoded copy.
    /// </summary>
    private static string LocalRedirect(RunOption RunOption, string Url)
    {
        // Null or empty input is returned as it came.
        if (string.IsNullOrEmpty(Url)) { return Url; }
        string Decoded = Url;
        // The value is decoded up to five times, stopping as soon as it no longer changes. For
        // example, "%252F%252Fhost" becomes "%2F%2Fhost", then "//host".
        for (int i = 0; i < 5; i++) { string Next = HttpUtility.UrlDecode(Decoded); if (Next == Decoded) { break; } Decoded = Next; }
        Decoded = Decoded.Trim();
        // Any control character left after decoding, such as a newline, rejects the whole value.
        foreach (char C in Decoded) { if (char.IsControl(C)) { return string.Empty; } }
        // Values starting with "//", a backslash, or "/\" are rejected, because a browser may read
        // them as a path to another host.
        if (Decoded.StartsWith("//") || Decoded.StartsWith("\\") || Decoded.StartsWith("/\\")) { return string.Empty; }
        // Any other value starting with "/" stays on this site, so the original, still encoded
        // value is returned.
        if (Decoded.StartsWith("/")) { return Url; }
        Uri Target;
        // A value that does not parse as absolute, such as "home/index", is returned unchanged as
        // a relative path.
        if (!Uri.TryCreate(Decoded, UriKind.Absolute, out Target)) { return Url; }
        // Absolute URLs pass only with an http or https scheme and a host equal to the request
        // host, compared case-insensitively. This requires a request context.
        if ((Target.Scheme == Uri.UriSchemeHttp || Target.Scheme == Uri.UriSchemeHttps) && RunOption.Page.Context != null && string.Equals(Target.Host, RunOption.Page.Context.Request.Host.Host, StringComparison.OrdinalIgnoreCase)) { return Url; }
        // Absolute URLs for other hosts or schemes, or any absolute URL when there is no request
        // context, are dropped.
        return string.Empty;
    }
}
