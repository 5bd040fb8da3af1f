/*
 * Handles the web-app login entry point. AppLogin sends a logged-in user to a start page and a
 * user who still needs verification to AppAccountVerify. Otherwise it decides whether a captcha is
 * needed and whether this web log is blocked after too many attempts, reads any redirect target
 * from the query, and dispatches to the OTP flow or to password login. Showlogin draws the form,
 * Login checks the captcha, counts the attempt and calls User.Login, and Redirect builds the final
 * URL. The attempt count in User.ShowLogin drives both the captcha and the block.
 */
using System.Text;

public static class AppAccountLogin
{
    /// <summary>
    /// Base path that Code.GetActionType uses to pick the sub-action, such as otp.
    /// </summary>
    private static string BaseUrl = "/app/user/login/";

    /// <summary>
    /// The session checks come before the attempt-count checks, so a user who is already signed in
    /// or awaiting verification never reaches the captcha or block logic.
    /// </summary>
    public static ActionResult AppLogin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // 1.1 User Login 
        if( User.CheckLogin(RunOption) )
        {
            // Redirect to StartAppProgramPage
            BaseStart oStart = User.GetStart(RunOption);
            // A start page from GetStart is preferred; without one, UserHandler supplies the
            // default app page.
            if (oStart != null && !string.IsNullOrEmpty(oStart.StartAppProgramPage))
                return UltraPage.ShowRedirect(User, RunOption, Titles.GENERAL_LOGIN, Messages.ACTIVATED, oStart.StartAppProgramPage, BaseDetail);

            return UserHandler.DefaultAppPage(User, RunOption, BaseDetail);
        }
        else if (User.CheckUser())
        {
            return AppAccountVerify.Draw(User, RunOption, BaseDetail);
        }

        // User not Authenticated, 2. In This Platform
        // Caption check
        Boolean IsCaptcha = Application.IsShowCaptcha;
        // The captcha is on when the platform setting asks for it, or once attempts reach
        // UserCaptchaCount.
        if (User.ShowLogin >= Application.UserCaptchaCount)
        {
            IsCaptcha = true;
        }

        // Once attempts reach UserBlockCount, the web log gets an entry in Application.UserBlock,
        // a map shared across requests, keyed by WebLogId and created on first use. A new entry
        // starts as block.
        if (User.ShowLogin >= Application.UserBlockCount)
        {
            if (Application.UserBlock == null)
                Application.UserBlock = new JsonObject();

            if (Application.UserBlock[User.WebLogId.ToString()] == null)
                Application.UserBlock.Add(User.WebLogId.ToString(), "block");

            // Only the value confirm, in any letter case, lifts the block. Any other value,
            // including block or a phone number stored by the OTP flow, refuses the login.
            if (Application.UserBlock[User.WebLogId.ToString()].ToString().ToLower() != "confirm")
            {
                User.Blocked = true;
                return new ActionResult(User.Message(Messages.USER_LOGIN_DISABLED));
            }
            else
            {
                User.Blocked = false;
            }
        }

        // Provide Redirect url
        string RedirectUrl = string.Empty;
        // Takes the text after redirect= from the query. For ?redirect=/shop/cart, adding 9 to the
        // index skips the eight letters and the equals sign, which leaves /shop/cart.
        if (RunOption.Page.Context != null && RunOption.Page.Context.Request.Query.ToString().Contains("redirect"))
        {
            RedirectUrl = RunOption.Page.Context.Request.Query.ToString();
            if (RedirectUrl.Contains("redirect"))
                RedirectUrl = RedirectUrl.Substring(RedirectUrl.IndexOf("redirect") + 9);
        }

        // A log-in here (password or one-time code) opens a session of the web app, as GetSession
        // reads it under DefaultWebAppUrl.
        User.PlatformType = PlatformType.WebApp;
        using (ActionMessage Message = new ActionMessage(ResultType.NOTIFY_DEFAULT))
        {
            // The action segment after BaseUrl chooses the flow: otp goes to the one-time code
            // pages, and anything else is password login.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl).ToLower())
            {
                case "otp":
                    return AppAccountLoginOtp.Draw(User, RunOption, BaseDetail, RedirectUrl, IsCaptcha, Message);
                default:
                    // ParametersCheck
                    if (BaseDetail == null || BaseDetail.Count == 0 || BaseDetail.IsNullOrEmpty("UserName"))
                        return Showlogin(User, RunOption, BaseDetail, RedirectUrl, IsCaptcha, Message);

                    return Login(User, RunOption, BaseDetail, RedirectUrl, IsCaptcha);
            }
        }
    }

    /// <summary>
    /// When the APP_ACCOUNT_LOGIN object is available, it is opened with the posted fields plus
    /// Message, IsCaptcha and Redirect. Otherwise a built-in form is compiled.
    /// </summary>
    public static ActionResult Showlogin(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, Boolean IsShowCaptcha, ActionMessage Message)
    {
        if (Application.CheckObject(User, RunOption, PlatformAppObject.APP_ACCOUNT_LOGIN))
        {
            // A NOTIFY_DEFAULT message means there is nothing to report, so Message is passed as
            // an empty string.
            using (JsonList Prop = new JsonArray(BaseDetail.GetList()))
            {
                // Show Message
                if (Message.ResultType != ResultType.NOTIFY_DEFAULT)
                    Prop.Add("Message", User.Message(Message.Message));
                else
                    Prop.Add("Message", "");

                Prop.AddReplace("IsCaptcha", IsShowCaptcha);
                Prop.AddReplace("Redirect", RedirectUrl);

                return Application.OpenObject(User, RunOption, PlatformAppObject.APP_ACCOUNT_LOGIN, true, Prop);
            }
        }

        // Draw Object
        // Create Login Workflow
        using (AdvObjectItem oPage = new AdvObjectItem("Page", ComponentType.FORM))
        {
            // The form posts back to the login path under DefaultWebAppUrl.
            oPage.Action = new ActionResult(UltraUrl.Combine(Application.DefaultWebAppUrl, "/user/login/"));
            oPage.Items = new AdvObjectItems();

            // General
            oPage.Class.Append("sp-wp-12 sp-m-auto");

            // Show Message
            if (Message.ResultType != ResultType.NOTIFY_DEFAULT)
            {
                AdvObjectItem oMessage = oPage.Items.Add("Message", ComponentType.LABEL);
                oMessage.Value = new ActionResult(User.Message(Message.Message));
            }

            // Tab Index
            int TabIndex = 0;

            // UserName
            AdvObjectItem oUserName = oPage.Items.Add("UserName", ComponentType.TEXT);
            oUserName.Title = new AdvObjectPart(User.Title(Titles.GENERAL_USERNAME));
            oUserName.ItemIsRequired = true;
            oUserName.AddHint(ItemHint.DEFAULT, User.Message(Messages.USER_LOGIN_PROMPT));
            // The placeholder lists the accepted identifiers: the username, plus email and mobile
            // when the business enables those recovery options.
            StringBuilder name = new StringBuilder(User.Title(Titles.GENERAL_USERNAME));
            if (User.Business(RunOption) != null)
            {
                if (User.Business(RunOption).Option.UserRecoveryEmail)
                    name.Append(" " + User.Title(Titles.GENERAL_EMAIL));
                if (User.Business(RunOption).Option.UserRecoveryMobile)
                    name.Append(" " + User.Title(Titles.GENERAL_MOBILE));
            }

            oUserName.ItemPlaceHolder = name.ToString();
            oUserName.ItemTabIndex = TabIndex;
            // Each index is assigned before TabIndex is increased, so username gets 0, password 1
            // and captcha 2, and tab order stays aligned with data order.
            oUserName.ItemDataIndex = TabIndex++;

            // Password
            AdvObjectItem oPassword = oPage.Items.Add("Password", ComponentType.TEXT);
            oPassword.AddAttribute(ItemAttribute.Type, HtmlTextType.PASSWORD.ToString());
            oPassword.Title = new AdvObjectPart(User.Title(Titles.GENERAL_PASSWORD));
            oPassword.ItemIsRequired = true;
            oPassword.AddHint(ItemHint.DEFAULT, User.Message(Messages.USER_LOGIN_PASSWORD_PROMPT));
            oPassword.ItemPlaceHolder = User.Title(Titles.GENERAL_PASSWORD);
            oPassword.ItemTabIndex = TabIndex;
            oPassword.ItemDataIndex = TabIndex++;

            // Captcha
            if (IsShowCaptcha)
            {
                AdvObjectItem oCaptcha = oPage.Items.Add("Captcha", ComponentType.CAPTCHA);
                oCaptcha.Title = new AdvObjectPart(User.Title(Titles.SECURITY_CODE));
                oCaptcha.ItemIsRequired = true;
                oCaptcha.AddAttribute(ItemAttribute.VALUE, Application.GetSetting(PlatformSettingBase.AppCaptchaPattern));
                oCaptcha.ItemTabIndex = TabIndex;
                oCaptcha.ItemDataIndex = TabIndex++;
            }

            // One generated token is shared by the login button, the submit button and the
            // forgot-password link.
            string security = Code.GetGuid(0, "");

            // Login Button
            AdvObjectItem oLogin = oPage.Items.Add("login", ComponentType.BUTTON, HtmlButtonType.SIMPLE);
            oLogin.Title = new AdvObjectPart(User.Title(Titles.MODULE_USER_LOGIN));
            oLogin.Action = new ActionResult("/?security=" + security);
            oLogin.AddAttribute(ItemAttribute.METHOD_TYPE, Ultra_Type.POST);
            oLogin.AddAttribute(ItemAttribute.REPLACE_CONTENT, "divMobile");

            // A submit-type button with the same action sits in a division with the sp-none class.
            AdvObjectItem oSubmit = oPage.Items.AddByDivision("submit", ComponentType.BUTTON, "sp-none");
            oSubmit.AddAttribute(ItemAttribute.TYPE, HtmlButtonType.SUBMIT.ToString());
            oSubmit.Action = new ActionResult("/?security=" + security);
            oSubmit.Title = new AdvObjectPart(User.Title(Titles.MODULE_USER_LOGIN));

            // Forgot Password
            AdvObjectItem oForgot = oPage.Items.Add("ForgotPassword", ComponentType.LABEL);
            oForgot.Value = new ActionResult(User.Title(Titles.FORGOT_PASSWORD));
            oForgot.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/recovery/?security=" + security);
            oForgot.AddAttribute(ItemAttribute.HTMLTYPE, Ultra_Type.USER.ToString());
            return ElementCompiler.Compile(User, RunOption, oPage, RunOption.DrawOption,null, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// On a captcha failure it redraws the form with an alert notice; otherwise it reads the
    /// credentials, counts the attempt and calls User.Login.
    /// </summary>
    public static ActionResult Login(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, Boolean IsShowCaptcha)
    {
        // Caption check
        if (IsShowCaptcha && User.Business(RunOption) != null)
        {
            // Captcha Check
            ActionMessage aMsg;
            // The captcha is checked only when it is required and a business is loaded.
            if (!User.CheckCaptcha(RunOption, BaseDetail, out aMsg))
                return Showlogin(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, aMsg).Append(JavaScript.ShowNotice(LogType.ALERT, User.Title(Titles.RESULT_LOG_ERROR), aMsg.ToString(), ""));
        }

        using (new Parameters(BaseDetail))
        {
            string username = string.Empty;
            if (!BaseDetail.IsNullOrEmpty("UserName"))
                username = BaseDetail["UserName"].ToString();

            string password = string.Empty;
            if (!BaseDetail.IsNullOrEmpty("UserPass"))
                password = BaseDetail["UserPass"].ToString();

            // UserPass takes priority, and Password is read only when UserPass is missing, so
            // either field name works.
            if (string.IsNullOrEmpty(password) && !BaseDetail.IsNullOrEmpty("Password"))
                password = BaseDetail["Password"].ToString();

            // ShowCount
            User.ShowLogin++;

            // ShowLogin was raised just before this call, so every attempt counts toward the
            // captcha and block thresholds, whether it fails or succeeds.
            ActionResult oResult = User.Login(RunOption, username, password, "", BaseDetail.GetList());

            // If the login succeeds but CheckLogin is still false, a further verification step is
            // needed and the verify app runs; otherwise the user is redirected.
            if (oResult.ResultType == ResultType.ERROR_SUCCESSFUL)
            {
                // if verification required
                if (!User.CheckLogin(RunOption))
                    return Application.RunApp(User, RunOption, UltraUrl.Combine(Application.DefaultWebAppUrl, "/user/verify/"), RunOption.DeepLevel++, BaseDetail);

                // Redirect
                return Redirect(User, RunOption, RedirectUrl);
            }

            // Any other result redraws the form with the generic login error.
            using (ActionMessage msg = new ActionMessage(ResultType.ERROR_CAP_ERROR, Messages.USER_LOGIN_ERROR, string.Empty))
            {
                return Showlogin(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, msg);
            }
        }
    }

    #region [ - Private - ]

    /// <summary>
    /// Builds the target on the current host. An explicit redirect wins; next comes the user's
    /// start page unless it is defaultpage; last comes DefaultWebAppUrl.
    /// </summary>
    internal static ActionResult Redirect(AdvUser User, RunOption RunOption, string RedirectUrl)
    {
        // Check StartProgram
        BaseStart oStart = User.GetStart(RunOption);
        StringBuilder sbPage = new StringBuilder(User.CurrentHost(RunOption));

        // Check For action
        RedirectUrl = System.Web.HttpUtility.UrlDecode(RedirectUrl);
        // After URL-decoding, only the text after &path= is kept; for example, a=1&path=/app/x
        // becomes /app/x.
        if (RedirectUrl.Contains("&path="))
            RedirectUrl = RedirectUrl.Substring(RedirectUrl.IndexOf("&path=") + 6);

        // Check Url is empty
        if (!string.IsNullOrEmpty(RedirectUrl))
        {
            // If the remainder has parameters but no question mark, the first & becomes ?; for
            // example, /app/x&id=5 becomes /app/x?id=5.
            if (RedirectUrl.Contains('&') && !RedirectUrl.Contains('?'))
                RedirectUrl = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape("&")).Replace(RedirectUrl, "?", 1);

            // Check Excluded
            if (RedirectUrl.StartsWith('/'))
            {
                // A path that starts with / is appended as it is; any other value gets
                // DefaultPlatformUrl in front.
                sbPage.Append(RedirectUrl);
            }
            else if (!string.IsNullOrEmpty(RedirectUrl))
            {
                sbPage.Append(Application.DefaultPlatformUrl + RedirectUrl);
            }
        }
        else if (oStart != null && !string.IsNullOrEmpty(oStart.StartAppProgramPage) && oStart.StartAppProgramPage.ToLower() != "defaultpage")
        {
            sbPage.Append(oStart.StartAppProgramPage);
        }
        else
        {
            sbPage.Append(Application.DefaultWebAppUrl);
        }
        // Return Application PAge            
        return UltraPage.ShowRedirect(User, RunOption, Titles.MODULE_USER_LOGIN, Messages.ACTIVATED, sbPage.ToString(), new Parameters());
    }
    #endregion
}
