/*
 * Runs the one-time-code login. Draw picks send, confirm or the phone form from the action after
 * BaseUrl. Send validates the phone and captcha, finds the user by phone, asks UserHandler to send
 * a code, and records a UserRequest whose RequestValue becomes the Security token; it then shows
 * the confirm form with phone and token in hidden fields. Confirm reads the phone, token and typed
 * code, counts the attempt, checks the captcha and calls User.LoginOtp. Success redirects through
 * AppAccountLogin.Redirect, while failure logs the attempt and records the web log in
 * Application.UserBlock.
 */
using System.Text;

public class AppAccountLoginOtp
{
    /// <summary>
    /// Base path for action matching and for the form actions; the send and confirm buttons post to
    /// sub-paths of it.
    /// </summary>
    private static string BaseUrl = "/app/user/login/otp/";

    /// <summary>
    /// Any action other than send or confirm, including none, shows the phone form with a fresh
    /// NOTIFY_DEFAULT message.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, Boolean IsShowCaptcha, ActionMessage Message)
    {
        string action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (action.ToLower())
        {
            case "send":
                return Send(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, Message);
            case "confirm":
                return Confirm(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, Message);
            default:
                // Show Otp Login PageObject
                return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, new ActionMessage(ResultType.NOTIFY_DEFAULT));
        }
    }

    /// <summary>
    /// Every failure returns to the phone form with a message, and an empty post redraws it with
    /// REPLACE_CONTEXT. Only a user found by phone, with a saved request, reaches the confirm form.
    /// </summary>
    public static ActionResult Send(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, Boolean IsShowCaptcha, ActionMessage Message)
    {
        // ParametersCheck
        if (BaseDetail == null || BaseDetail.Count == 0)
            return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, new ActionMessage(ResultType.REPLACE_CONTEXT));

        // Read Mobile
        string mobile = string.Empty;
        // The phone comes from UserPhone and is rejected when it is empty or contains a single
        // quote, before the captcha check or any lookup.
        if (!BaseDetail.IsNullOrEmpty("UserPhone"))
            mobile = BaseDetail["UserPhone"].ToString();

        // Validate incoming parameters {Security Issue}
        if (string.IsNullOrEmpty(mobile) || mobile.Contains("'"))
            return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, new ActionMessage(ResultType.ERROR_PROVIDED, Messages.PARAMETER_INVALID, User.Message(Messages.PARAMETER_INVALID)));

        // The captcha is checked after the phone format but before the user lookup and before any
        // code is sent.
        if (IsShowCaptcha && User.Business(RunOption) != null)
        {
            // Captcha Check
            ActionMessage aMsg;
            if (!User.CheckCaptcha(RunOption, BaseDetail, out aMsg))
                return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, aMsg).Append(JavaScript.ShowNotice(LogType.ALERT, User.Title(Titles.RESULT_LOG_ERROR), aMsg.ToString(), ""));
        }
        // Validate User Exists by Provided Mobile
        UserInfo oUser = UserHandler.GetByPhone(User, RunOption, mobile);
        // Only a user registered with this phone gets a code; an unknown phone returns the
        // USER_EMAIL_NOT_EXIST message.
        if (oUser != null)
        {
            // SmsSend
            SqlResult res = UserHandler.SendCode(User, RunOption, mobile);

            // AddUserRequest
            ActionMessage oMsg;
            // The ResultId returned by SendCode becomes the stored RequestCode, which is the value
            // the user must later type.
            UserRequest oRequest = UserRequestHandler.Genarate(User, RunOption, mobile, res.ResultId, out oMsg);

            // If the request cannot be saved, an alert is logged with the run options serialized,
            // and the phone form shows the save error.
            if (oRequest == null)
            {
                // Log into Log Table
                long lRequest = Application.Savelog(User, RunOption, LogType.ALERT, ResultType.ERROR_PROVIDED, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
                // Return to register page
                return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, oMsg);
            }

            // Redirect to Activation
            return LoginOtpConfirm(User, RunOption, oUser, oRequest, RedirectUrl, IsShowCaptcha);
        }
        else
        {
            using (ActionMessage oMessage = new ActionMessage(ResultType.ERROR_PROVIDED))
            {
                oMessage.Message = Messages.USER_EMAIL_NOT_EXIST;
                oMessage.Note = User.Message(Messages.USER_EMAIL_NOT_EXIST);
                // Return to register page
                return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, oMessage);
            }
        }
    }

    /// <summary>
    /// Bad input returns a bare message with an alert notice rather than a redrawn form.
    /// </summary>
    public static ActionResult Confirm(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, Boolean IsShowCaptcha, ActionMessage Message)
    {
        // Validate incoming parameters
        if (BaseDetail == null || BaseDetail.Count == 0)
            return new ActionResult(User.Message(Messages.PARAMETER_INVALID)).Append(JavaScript.ShowNotice(LogType.ALERT, User.Title(Titles.RESULT_LOG_ERROR), User.Message(Messages.PARAMETER_INVALID), ""));

        // Security, UserPhone and UserCode come from the confirm form's hidden and typed fields.
        // All three must pass Code.Check, or the request stops with PARAMETER_INVALID.
        string security = string.Empty;
        if (!BaseDetail.IsNullOrEmpty("Security"))
            security = BaseDetail["Security"].ToString();

        string mobile = string.Empty;
        if (!BaseDetail.IsNullOrEmpty("UserPhone"))
            mobile = BaseDetail["UserPhone"].ToString();

        string code = string.Empty;
        if (!BaseDetail.IsNullOrEmpty("UserCode"))
            code = BaseDetail["UserCode"].ToString();

        // Validate incoming parameters {Security Issue}
        if (!Code.Check(mobile) || !Code.Check(code) || !Code.Check(security))
            return new ActionResult(User.Message(Messages.PARAMETER_INVALID)).Append(JavaScript.ShowNotice(LogType.ALERT, User.Title(Titles.RESULT_LOG_ERROR), User.Message(Messages.PARAMETER_INVALID), ""));

        // ShowCount
        User.ShowLogin++;

        // ShowLogin is raised before this point, so a failed captcha still counts as an attempt
        // toward the block threshold.
        if (IsShowCaptcha && User.Business(RunOption) != null)
        {
            // Captcha Check
            ActionMessage aMsg;
            if (!User.CheckCaptcha(RunOption, BaseDetail, out aMsg))
                return new ActionResult(aMsg.ToString()).Append(JavaScript.ShowNotice(LogType.ALERT, User.Title(Titles.RESULT_LOG_ERROR), aMsg.ToString(), ""));
        }

        // SecurityCheck IsAccount|IsPassWord
        ActionResult result = User.LoginOtp(RunOption, mobile, security, code, RedirectUrl, BaseDetail.GetList());
        // Succesful
        if (result.ResultType == ResultType.ERROR_SUCCESSFUL)
        {
            // Redirect
            return AppAccountLogin.Redirect(User, RunOption, RedirectUrl);
        }
        else
        {
            // On failure the phone is looked up again. When it maps to a user (ResultId other than
            // -1), a user log row with LogTypeId 13 is saved for that user.
            SqlResult oSql = UserHandler.CheckUserPhone(User, RunOption, mobile);
            // Save UserLog
            if (oSql.ResultType == ResultType.ERROR_SUCCESSFUL && oSql.ResultId != -1)
            {
                using (JsonList Prop = new JsonArray())
                {
                    Prop.Add("UserId", oSql.ResultId.ToString());
                    Prop.Add("LogTypeId", 13.ToString());
                    UserLogHandler.SaveUserLog(User, RunOption, Prop);
                }
            }

            // A platform warning naming the phone is logged for every failed confirm.
            Application.Savelog(User, RunOption, LogType.WARNING, ResultType.ERROR_WRONG, Titles.MODULE_USER_LOGIN, Messages.USER_LOGIN_ERROR, "User:" + mobile);

            if (Application.UserBlock == null)
                Application.UserBlock = new JsonObject();

            // The web log is entered in the shared UserBlock map with the phone as its value, and
            // an existing entry is left unchanged. Once attempts reach UserBlockCount, AppLogin
            // treats any value other than confirm as blocked.
            if (Application.UserBlock[User.WebLogId.ToString()] == null)
                Application.UserBlock.Add(User.WebLogId.ToString(), mobile);

            // Plain web clients get the raw result; all others get ERROR_PROVIDED plus an alert
            // notice.
            if (User.PlatformType == PlatformType.WEB)
                return new ActionResult(result.ResultType, result.ToString());
            return new ActionResult(ResultType.ERROR_PROVIDED, result.ToString()).Append(JavaScript.ShowNotice(LogType.ALERT, User.Title(Titles.RESULT_LOG_ERROR), result.ToString(), ""));
        }
    }

    #region [ - Private - ]

    /// <summary>
    /// If the APP_ACCOUNT_LOGIN_OTP object is configured, it is opened with Message, IsCaptcha and
    /// Redirect laid over the posted fields and wrapped in a page header. Otherwise a built-in
    /// phone form is compiled.
    /// </summary>
    public static ActionResult LoginOtpPage(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, Boolean IsShowCaptcha, ActionMessage Message)
    {
        ActionResult output;
        string title = User.Title(Titles.MODULE_USER_LOGIN);
        if (Application.CheckObject(User, RunOption, PlatformAppObject.APP_ACCOUNT_LOGIN_OTP))
        {
            using (Parameters SendProps = new Parameters(BaseDetail))
            {
                SendProps.AddReplace("Message", Message.ToString());
                SendProps.AddReplace("IsCaptcha", IsShowCaptcha);
                SendProps.AddReplace("Redirect", RedirectUrl);

                output = Application.OpenObject(User, RunOption, PlatformAppObject.APP_ACCOUNT_LOGIN_OTP, true, SendProps.GetList());

                using (AdvPageHeader header = new AdvPageHeader())
                {
                    header.Url = BaseUrl;
                    header.SetTitle(User.Title(Titles.MODULE_USER_FORGOT_PASSWORD));
                    if (User.Business(RunOption) != null)
                        header.Description = User.Business(RunOption).BusinessTitle;

                    return UltraPage.ShowPage(User, RunOption, header, output, BaseDetail);
                }
            }
        }

        using (AdvObjectItem oDiv = new AdvObjectItem("Page", ComponentType.DIVISION))
        {
            oDiv.Items = new AdvObjectItems();

            // App Image Division
            AdvObjectItem oImgDiv = oDiv.Items.Add("AppDiv", ComponentType.DIVISION, HtmlDivisionType.ROW);
            oImgDiv.Items = new AdvObjectItems();
            oImgDiv.Class.Append("sp-c-12");
            oImgDiv.Class.Append("sp-center");
            AdvObjectItem oImg = oImgDiv.Items.Add("App", ComponentType.IMAGE, HtmlPictureType.ICON);
            oImg.Title = new AdvObjectPart(User.Title(Titles.GENERAL_LOGO));
            oImg.Image = User.CreateIcon(RunOption, "/images/verifySms.png");
            oImg.Class.Append("sp-logo");

            // TabIndex Controller
            int TabIndex = 0;

            // Provide Message
            string security = Code.GetGuid(0, "");

            // Main Form
            AdvObjectItem oForm = oDiv.Items.Add("LoginForm", ComponentType.FORM);
            oForm.Class.Append("sp-f-flat");
            oForm.Items = new AdvObjectItems();
            // The form posts to BaseUrl, and SMARTACTION and both buttons point to /send/ with a
            // fresh security token; Draw maps that segment to Send.
            oForm.Action = User.CreateUrl(RunOption, BaseUrl);
            oForm.AddAttribute(ItemAttribute.SMARTACTION, "/send/?security=" + security);

            // redirect
            AdvObjectItem redirect = oForm.Items.Add("Redirect", ComponentType.HIDDEN);
            // The redirect target is kept URL-encoded in a hidden field, and
            // AppAccountLogin.Redirect decodes it at the end.
            if (!string.IsNullOrEmpty(RedirectUrl))
                redirect.Value = new ActionResult(System.Web.HttpUtility.UrlEncode(RedirectUrl));

            // Provide LockIstruction
            AdvObjectItem divMsg = oForm.Items.Add("divMessage", ComponentType.DIVISION, HtmlDivisionType.ROW);
            // divMessage is always added; a Message row is added only when the message text is not
            // empty.
            if (!string.IsNullOrEmpty(Message.ToString()))
            {
                AdvObjectItem divMsg2 = oForm.Items.Add("Message", ComponentType.DIVISION, HtmlDivisionType.ROW);
                divMsg2.Value = new ActionResult(Message.ToString());
            }

            // UserName
            AdvObjectItem UserPhone = oForm.Items.Add("UserPhone", ComponentType.TEXT);
            UserPhone.Title = new AdvObjectPart(User.Title(Titles.GENERAL_MOBILE));
            UserPhone.ItemIsRequired = true;
            UserPhone.AddHint(ItemHint.DEFAULT, User.Message(Messages.USER_LOGIN_PROMPT));
            // The placeholder starts with the username title and adds email and mobile when the
            // business enables those recovery options.
            StringBuilder name = new StringBuilder(User.Title(Titles.GENERAL_USERNAME));
            Business Business = User.Business(RunOption);
            if (Business != null)
            {
                if (Business.Option.UserRecoveryEmail)
                    name.Append(" " + User.Title(Titles.GENERAL_EMAIL));
                if (Business.Option.UserRecoveryMobile)
                    name.Append(" " + User.Title(Titles.GENERAL_MOBILE));
            }
            UserPhone.ItemPlaceHolder = name.ToString();
            UserPhone.ItemTabIndex = TabIndex;
            // Indices are assigned before TabIndex is increased, giving phone 0, captcha 1 when
            // shown, and then the confirm button.
            UserPhone.ItemDataIndex = TabIndex++;

            // Captcha
            if (IsShowCaptcha)
            {
                AdvObjectItem oCaptcha = oForm.Items.Add("Captcha", ComponentType.CAPTCHA);
                oCaptcha.Title = new AdvObjectPart(User.Title(Titles.SECURITY_CODE));
                oCaptcha.ItemIsRequired = true;
                oCaptcha.AddAttribute(ItemAttribute.VALUE, Application.GetSetting(PlatformSettingBase.AppCaptchaPattern));
                oCaptcha.ItemTabIndex = TabIndex;
                oCaptcha.ItemDataIndex = TabIndex++;
            }

            // Login Submit
            AdvObjectItem login = oForm.Items.Add("login", ComponentType.BUTTON, HtmlButtonType.SIMPLE);
            login.Title = new AdvObjectPart(User.Title(Titles.GENERAL_CONFIRM));
            login.Action = new ActionResult("/send/?security=" + security);
            login.AddAttribute(ItemAttribute.METHOD_TYPE, Ultra_Type.POST);
            // The button posts and replaces the main section with the response.
            login.AddAttribute(ItemAttribute.REPLACE_CONTENT, JavaScript.SectionMain);
            login.ItemTabIndex = TabIndex;
            login.ItemDataIndex = TabIndex++;

            // A submit-type button with the same /send/ action sits in a division with the sp-none
            // class. The whole division is then compiled and wrapped by AppAccount.LoginContainer
            // with the code-sent message.
            AdvObjectItem oLogin = oForm.Items.AddByDivision("submit", ComponentType.BUTTON, "sp-none");
            oLogin.AddAttribute(ItemAttribute.TYPE, HtmlButtonType.SUBMIT.ToString());
            oLogin.Action = new ActionResult("/send/?security=" + security);
            oLogin.Title = new AdvObjectPart(User.Title(Titles.MODULE_USER_LOGIN));

            // Back to login page
            return AppAccount.LoginContainer(User, RunOption, Titles.MODULE_USER_FORGOT_PASSWORD,
                User.Message(Messages.USER_CONFIRMATION_CODE_SENT),
                ElementCompiler.Compile(User, RunOption, oDiv, RunOption.DrawOption, BaseDetail.GetList()), new JsonObject());

        }
    }

    /// <summary>
    /// Shows the code-entry step for SelectUser. It carries the phone and the request's
    /// RequestValue as the Security token, which Confirm passes to LoginOtp along with the typed
    /// code.
    /// </summary>
    public static ActionResult LoginOtpConfirm(AdvUser User, RunOption RunOption, UserInfo SelectUser, UserRequest Request, string RedirectUrl, Boolean IsShowCaptcha)
    {
        // The configured object receives the phone, token, captcha flag and redirect as properties
        // instead of hidden fields.
        if (Application.CheckObject(User, RunOption, PlatformAppObject.APP_ACCOUNT_LOGIN_OTP_CONFIRM))
        {
            using (Parameters SendProps = new Parameters())
            {
                SendProps.AddReplace("UserPhone", SelectUser.UserMobile);
                SendProps.AddReplace("Security", Request.RequestValue);
                SendProps.AddReplace("IsCaptcha", IsShowCaptcha);
                SendProps.AddReplace("Redirect", RedirectUrl);

                return Application.OpenObject(User, RunOption, PlatformAppObject.APP_ACCOUNT_LOGIN_OTP_CONFIRM, true, SendProps.GetList());
            }
        }
        // Return to register page
        using (AdvObjectItem oDiv = new AdvObjectItem("Page", ComponentType.DIVISION))
        {
            oDiv.Items = new AdvObjectItems();

            // App Image Division
            AdvObjectItem oImgDiv = oDiv.Items.Add("AppDiv", ComponentType.DIVISION, HtmlDivisionType.ROW);
            oImgDiv.Items = new AdvObjectItems();
            oImgDiv.Class.Append("sp-c-12");
            oImgDiv.Class.Append("sp-center");
            AdvObjectItem oImg = oImgDiv.Items.Add("App", ComponentType.IMAGE, HtmlPictureType.ICON);
            oImg.Title = new AdvObjectPart(User.Title(Titles.GENERAL_LOGO));
            oImg.Image = User.CreateIcon(RunOption, "/images/verifySms.png");
            oImg.Class.Append("sp-logo");

            AdvObjectItem oForm = oDiv.Items.Add("Form", ComponentType.FORM);
            oForm.Class.Append("sp-f-flat");
            oForm.Items = new AdvObjectItems();
            oForm.Action = User.CreateUrl(RunOption, BaseUrl);

            // Right-to-left languages get the sp-f-rtl class.
            if (User.Language.IsRightToLeft)
                oForm.Class.Append("sp-f-rtl");

            // A hidden Redirect field is added only when a target exists.
            if (!string.IsNullOrEmpty(RedirectUrl))
            {
                // redirect
                AdvObjectItem redirect = oForm.Items.Add("Redirect", ComponentType.HIDDEN);
                redirect.Value = new ActionResult(RedirectUrl);
            }
            // Security
            AdvObjectItem Security = oForm.Items.Add("Security", ComponentType.HIDDEN);
            // The token from the saved request; Confirm stops the post if it fails Code.Check.
            Security.Value = new ActionResult(Request.RequestValue);

            // SelectUserMobile
            AdvObjectItem UserPhone = oForm.Items.Add("UserPhone", ComponentType.HIDDEN);
            UserPhone.Value = new ActionResult(SelectUser.UserMobile);

            // SelectUserText
            AdvObjectItem UserName = oForm.Items.Add("UserName", ComponentType.LABEL);
            UserName.Title = new AdvObjectPart(User.Title(Titles.GENERAL_USERNAME));
            // Shows the matched user's first and last name, so the person can see which account
            // the code is for.
            UserName.Value = new ActionResult(SelectUser.FirstName + " " + SelectUser.LastName);

            // TabIndex Controller
            int TabIndex = 0;

            AdvObjectItem vCode = oForm.Items.Add("UserCode", ComponentType.TEXT);
            vCode.Title = new AdvObjectPart(User.Title(Titles.GENERAL_VERIFICATION_CODE));
            vCode.ItemDataIndex = TabIndex;
            vCode.ItemTabIndex = TabIndex;
            vCode.ItemIsRequired = true;

            // Captcha
            if (IsShowCaptcha)
            {
                AdvObjectItem oCaptcha = oForm.Items.Add("Captcha", ComponentType.CAPTCHA);
                oCaptcha.Title = new AdvObjectPart(User.Title(Titles.SECURITY_CODE));
                oCaptcha.ItemIsRequired = true;
                oCaptcha.AddAttribute(ItemAttribute.VALUE, Application.GetSetting(PlatformSettingBase.AppCaptchaPattern));
                oCaptcha.ItemTabIndex = TabIndex;
                oCaptcha.ItemDataIndex = TabIndex++;
            }

            AdvObjectItem login = oForm.Items.Add("login", ComponentType.BUTTON, HtmlButtonType.SIMPLE);
            login.Title = new AdvObjectPart(User.Title(Titles.MODULE_USER_LOGIN));
            // Both buttons post to /confirm/, which Draw maps to Confirm, and the result is placed
            // in divLoginResult.
            login.Action = new ActionResult("/confirm/");
            login.AddAttribute(ItemAttribute.METHOD_TYPE, Ultra_Type.POST);
            login.AddAttribute(ItemAttribute.REPLACE_CONTENT, "divLoginResult");
            login.ItemDataIndex = TabIndex;
            login.ItemTabIndex = TabIndex++;

            AdvObjectItem oConfirm = oForm.Items.AddByDivision("confirm", ComponentType.BUTTON, "sp-none");
            oConfirm.AddAttribute(ItemAttribute.TYPE, HtmlButtonType.SUBMIT.ToString());
            oConfirm.Action = new ActionResult("/confirm/");
            oConfirm.Title = new AdvObjectPart(User.Title(Titles.MODULE_USER_LOGIN));

            // Login Link
            AdvObjectItem logout = oForm.Items.Add("Logout", ComponentType.LABEL, HtmlLabelType.BUTTON);
            logout.Value = new ActionResult(User.Title(Titles.MODULE_USER_RESTART));
            // The restart link logs out through DefaultUserUrl and passes the request token as its
            // security value.
            logout.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/logout/?security=" + Request.RequestValue));
            logout.AddAttribute(ItemAttribute.HTMLTYPE, Ultra_Type.USER.ToString());
            AdvObjectItem divResult = oForm.Items.Add("divLoginResult", ComponentType.DIVISION, HtmlDivisionType.ROW);

            using (AdvPageHeader header = new AdvPageHeader())
            {
                header.Url = BaseUrl;
                header.SetTitle(User.Title(Titles.MODULE_USER_LOGIN));
                if (User.Business(RunOption) != null)
                    header.Description = User.Business(RunOption).BusinessTitle;

                // The compiled division is returned inside AppAccount.LoginContainer with the
                // code-sent message.
                return AppAccount.LoginContainer(User, RunOption, Titles.MODULE_USER_FORGOT_PASSWORD,
                    User.Message(Messages.USER_CONFIRMATION_CODE_SENT),
                    ElementCompiler.Compile(User, RunOption, oDiv, RunOption.DrawOption, new JsonObject()), new JsonObject());
            }
        }
    }
    #endregion
}
