/*
 * Runs a two-step sign-in by one-time code. First a phone form posts to the send action, which
 * finds the user by phone, has a code sent and creates a request. Then a confirm form posts the
 * phone, the code and the request value back, and LoginOtp checks them. Draw picks Send, Confirm
 * or the plain phone page from the action segment under BaseUrl. Send ends either on LoginOtpPage
 * again or on LoginOtpConfirm, and Confirm answers with a bare result for the confirm page's
 * result division. The hidden "Security" and "UserPhone" fields that LoginOtpConfirm writes are
 * the ones Confirm reads, so those names must stay in step.
 */
using System;
using System.Text;
using System.Web;

/// <summary>
/// Account Otp Login
/// </summary>
internal static class AccountLoginOtp
{
    /// <summary>
    /// The base URL.
    /// </summary>
    private static string BaseUrl = "/user/login/otp/";

    /// <summary>
    /// Draws the result.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <param name="RedirectUrl">The redirect URL.</param>
    /// <returns>The ActionResult.</returns>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, bool IsShowCaptcha, ActionMessage Message)
    {
        // Chooses the step from the action segment after the base URL; "send" and "confirm" match
        // in any case, and anything else, including an empty segment, draws the empty phone form
        // with no message.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl).ToLower())
        {
            case "send":
                {
                    // The caller's Message is handed on unchanged; Send shows it only when no user
                    // matches the phone or no request can be created.
                    return Send(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, Message);
                }
            case "confirm":
                {
                    // Confirm reads the phone, code and request value from BaseDetail itself, so
                    // the fields must be posted by the confirm form.
                    return Confirm(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, Message);
                }
            default:
                {
                    // A fresh empty message is passed here so that a message handed in by the
                    // caller is not shown on a plain page visit.
                    return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, new ActionMessage(ResultType.None));
                }
        }
    }

    /// <summary>
    /// Sends the OTP.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <param name="RedirectUrl">The redirect URL.</param>
    /// <param name="IsShowCaptcha">if set to <c>true</c> [is show captcha].</param>
    /// <param name="Message">The message.</param>
    public static ActionResult Send(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, bool IsShowCaptcha, ActionMessage Message)
    {
        // With no posted fields there is nothing to check, so the phone form is drawn again with a
        // success message rather than an error.
        if (BaseDetail == null || BaseDetail.Count == 0)
        {
            // An empty post, such as a plain visit to the send address, ends here and never
            // reaches the user lookup or the code sending below.
            return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, new ActionMessage(ResultType.Success));
        }
        else
        {
            // These locals are declared up front and assigned only on the paths that need them;
            // ResultMessage is reused as the out value of both CheckCaptcha and Genarate.
            UserInfo UserInfo;
            ActionResult DrawResult;
            ActionMessage ResultMessage;
            SqlResult SqlResult;
            UserRequest Request;
            string UserPhone = string.Empty;

            // A missing or empty field leaves UserPhone empty, which the input check below then
            // rejects.
            if (!BaseDetail.IsNullOrEmpty("UserPhone"))
            {
                // The posted value is used as it stands, with no trimming, so the same text goes
                // to the check, GetByPhone and SendCode.
                UserPhone = BaseDetail["UserPhone"].ToString();
            }

            // input check
            if (string.IsNullOrEmpty(UserPhone) || UserPhone.Contains("'"))
            {
                // A phone containing a single quote is turned away with the same empty-name
                // warning as a missing phone, so both cases look the same to the user.
                return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, new ActionMessage(ResultType.Error, Messages.WarningEmptyUserName, User.Message(Messages.WarningEmptyUserName), null));
            }

            // check captch
            if (IsShowCaptcha && User.Business(RunOption) != null)
            {
                // The captcha is checked only when it is shown and a business is resolved; with no
                // business the check is skipped even if IsShowCaptcha is true.
                if (!User.CheckCaptcha(RunOption, BaseDetail, out ResultMessage))
                {
                    // BaseDetail is passed back so the redrawn form gets the posted values along
                    // with the captcha message.
                    DrawResult = LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, ResultMessage);
                    // The form is drawn first and the error notice is appended after it, so the
                    // user sees the refilled form together with the captcha message.
                    DrawResult = DrawResult.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), ResultMessage.ToString(), ""));
                    return DrawResult;
                }
            }

            // init
            UserInfo = UserHandler.GetByPhone(User, RunOption, UserPhone);
            // check user
            if (UserInfo != null)
            {
                // send sms
                SqlResult = UserHandler.SendCode(User, RunOption, UserPhone);

                // generate request
                Request = UserRequestHandler.Genarate(User, RunOption, UserPhone, SqlResult.ResultId, out ResultMessage);
                // A null request means no request could be created after the code was sent; the
                // failure is logged and the phone form is drawn again with the caller's message.
                if (Request == null)
                { // unexpected error
                    // The log is written under the "Register" / "RegisterByMobile" labels even
                    // though this is the login flow.
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
                    // Genarate's own ResultMessage is not shown on this path; the page gets the
                    // caller's Message instead.
                    return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, Message);
                }
                else
                { // user ok and request is ok
                    // Only when both the user and the request exist does the flow move on to the
                    // code entry page, which carries the request value forward as the "Security"
                    // field.
                    return LoginOtpConfirm(User, RunOption, UserInfo, Request, RedirectUrl, IsShowCaptcha);
                }
            }

            // not found user or request
            return LoginOtpPage(User, RunOption, BaseDetail, RedirectUrl, IsShowCaptcha, Message);
        }
    }

    /// <summary>
    /// Confirms the otp.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <param name="RedirectUrl">The redirect URL.</param>
    /// <param name="IsShowCaptcha">if set to <c>true</c> [is show captcha].</param>
    /// <param name="Message">The message.</param>
    /// <returns>ActionResult.</returns>
    public static ActionResult Confirm(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, bool IsShowCaptcha, ActionMessage Message)
    {
        // Confirm answers with a bare result plus a notice rather than a full page, because it
        // fills the result area of the confirm form.
        if (BaseDetail == null || BaseDetail.Count == 0)
        {
            // Both the empty post and a failed field check give the empty-user-name warning, once
            // as the result text and once as an error notice.
            return new ActionResult(User.Message(Messages.WarningEmptyUserName)).Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.WarningEmptyUserName), ""));
        }
        else
        {
            string UserRequest = string.Empty;
            // A missing or empty field leaves its string empty, and that empty value is what
            // Code.Check receives below; the same holds for the phone and the code.
            if (!BaseDetail.IsNullOrEmpty("Security"))
            {
                UserRequest = BaseDetail["Security"].ToString();
            }
            string UserPhone = string.Empty;
            if (!BaseDetail.IsNullOrEmpty("UserPhone"))
            {
                UserPhone = BaseDetail["UserPhone"].ToString();
            }
            string UserCode = string.Empty;
            if (!BaseDetail.IsNullOrEmpty("UserCode"))
            {
                UserCode = BaseDetail["UserCode"].ToString();
            }

            // All three values, phone, code and the "Security" request value, must pass Code.Check
            // before any attempt is counted or a login is tried.
            if (!Code.Check(UserPhone) || !Code.Check(UserCode) || !Code.Check(UserRequest))
            {
                return new ActionResult(User.Message(Messages.WarningEmptyUserName)).Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.WarningEmptyUserName), ""));
            }

            // The attempt counter goes up before the captcha check, so a failed captcha still
            // counts as an attempt.
            User.ShowLogin++;

            // use captche
            ActionMessage CaptchaMessage;
            // This is the same captcha gate as in Send: no business means no captcha check,
            // whatever IsShowCaptcha says.
            if (IsShowCaptcha && User.Business(RunOption) != null)
            {
                if (!User.CheckCaptcha(RunOption, BaseDetail, out CaptchaMessage))
                {
                    // The captcha message is used both as the result text and as the notice, so it
                    // appears in the result division and as a popup.
                    return new ActionResult(CaptchaMessage.ToString()).Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), CaptchaMessage.ToString(), ""));
                }
            }

            // The phone, the request value and the code are passed together to LoginOtp, which
            // decides success; only a success result is returned unchanged.
            ActionResult LoginResult = User.LoginOtp(RunOption, UserPhone, UserRequest, UserCode, RedirectUrl, BaseDetail.GetList());
            // Any result type other than Success, not only Error, takes the failure path below.
            if (LoginResult.ResultType == ResultType.Success)
            {
                // Whatever LoginOtp built is passed through untouched, with no notice added.
                return LoginResult;
            }
            else
            {
                // On failure the phone is looked up again so that the failed attempt can be
                // written to that user's log when the phone belongs to a known user.
                SqlResult SelectUserPhone = UserHandler.CheckUserPhone(User, RunOption, UserPhone);
                // A ResultId of -1 stands for no matching user; in that case only the application
                // log below is written.
                if (SelectUserPhone.ResultType == ResultType.Success && SelectUserPhone.ResultId != -1)
                {
                    // LogParameter is disposed when the using block ends, after SaveUserLog has
                    // been given its list.
                    JsonList LogParameter;
                    using (LogParameter = new JsonArray())
                    {
                        // The user id is stored as text, so a ResultId of 42 is saved as "42".
                        LogParameter.Add("UserId", SelectUserPhone.ResultId.ToString());
                        // The log entry is saved with LogTypeId "13".
                        LogParameter.Add("LogTypeId", "13");
                        // The user log is written only for a known phone; an unknown phone gets
                        // only the application log below.
                        UserLogHandler.SaveUserLog(User, RunOption, LogParameter);
                    }
                }

                // Every failed confirm is logged as a blocked login retry with the phone number,
                // whether or not the phone matched a user.
                Application.Savelog(User, RunOption, LogType.Block, ResultType.BlockOfLoginRetry, Titles.Login, Messages.ErrorInLogin, "User:" + UserPhone);

                // call to panel audit
                if (Application.UserBlock == null)
                {
                    // The shared block list is created on first use.
                    Application.UserBlock = new JsonObject();
                }

                // There is at most one entry per web log id; a later failure in the same session
                // does not replace the phone recorded first.
                if (Application.UserBlock[User.WebLogId.ToString()] == null)
                {
                    // The key is the web log id as text and the value is the phone typed in this
                    // attempt. For web log id 7, a failure with one phone and then another still
                    // leaves "7" mapped to the first phone.
                    Application.UserBlock.Add(User.WebLogId.ToString(), UserPhone);
                }

                // Web service callers get only the result type and text, with no notice script
                // added.
                if (User.PlatformType == PlatformType.WebService)
                {
                    // Here the result type set by LoginOtp is kept, so a web service caller sees
                    // whatever failure type it returned.
                    return new ActionResult(LoginResult.ResultType, LoginResult.ToString());
                }
                else
                {
                    // Browser callers always get Error as the result type, with the login message
                    // shown as a notice.
                    return new ActionResult(ResultType.Error, LoginResult.ToString()).Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), LoginResult.ToString(), ""));
                }
            }
        }
    }

    /// <summary>
    /// Logins the page.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <param name="RedirectUrl">The redirect URL.</param>
    /// <returns>The ActionResult.</returns>
    public static ActionResult LoginOtpPage(AdvUser User, RunOption RunOption, Parameters BaseDetail, string RedirectUrl, bool IsShowCaptcha, ActionMessage Message)
    {
        // Either branch below assigns ResultOut, and the header step at the end then wraps it.
        ActionResult ResultOut;
        // The login title is fetched once and later used only for the page header.
        string Title = User.Title(Titles.Login);

        // check object
        if (Application.CheckObject(User, RunOption, PlatformObject.OtpLogin))
        {
            // When a custom OtpLogin object is defined, it replaces the built-in form and receives
            // the posted fields plus the message, captcha flag and redirect address.
            using (Parameters Detail = new Parameters(BaseDetail))
            {
                // AddReplace overwrites any posted field with the same name. A posted "Message"
                // field, for example, gives way to the message text.
                Detail.AddReplace("Message", Message.ToString(), FieldType.String);
                // The captcha flag is a bool but is stored with FieldType.String.
                Detail.AddReplace("IsCaptcha", IsShowCaptcha, FieldType.String);
                Detail.AddReplace("Redirect", RedirectUrl, FieldType.String);
                // Detail is disposed when the using block ends, after OpenObject has received its
                // list.
                ResultOut = Application.OpenObject(User, RunOption, PlatformObject.OtpLogin, true, Detail.GetList());
            }
        }
        else
        {
            // DefaultObject lives only until this using block ends, so it is compiled inside the
            // block before being released.
            using (AdvObjectItem DefaultObject = new AdvObjectItem("Page", ComponentType.Division))
            {
                // Each Items collection must be created before Add is called on it. The same holds
                // for the logo division and the form below.
                DefaultObject.Items = new AdvObjectItems();

                AdvObjectItem DivLogo = DefaultObject.Items.Add("AppDiv", ComponentType.Division, HtmlDivisionType.NoContainer);
                DivLogo.Items = new AdvObjectItems();
                // Two classes are added to the logo division, one after the other, to centre the
                // image.
                DivLogo.Class.Append("sp-c-12");
                DivLogo.Class.Append("sp-center");
                AdvObjectItem ImageLogo = DivLogo.Items.Add("App", ComponentType.Picture, HtmlPictureType.Image);
                ImageLogo.Title = new AdvObjectPart(User.Title(Titles.Application));
                // The icon path is passed to CreateIcon rather than used directly, so the address
                // comes from the user's settings for RunOption.
                ImageLogo.Image = User.CreateIcon(RunOption, "/images/verifySms.png");
                ImageLogo.Class.Append("sp-logo");

                // Tab and data indexes start at 0 and go up by one for each field shown: phone 0,
                // captcha 1 when shown, then the button; without a captcha the button takes 1.
                int ItemTabIndex = 0;

                // generate request
                string security = Code.GetGuid(0, "");

                // body page
                AdvObjectItem ItemForm = DefaultObject.Items.Add("LoginForm", ComponentType.Form);
                ItemForm.Class.Append("sp-f-flat");
                ItemForm.Items = new AdvObjectItems();
                // The form posts to BaseUrl, and the relative "/send/" action in the submit
                // attribute is what Draw later reads as the action segment.
                ItemForm.Action = User.CreateUrl(RunOption, BaseUrl);
                // One security value is used for the form submit, the button and the hidden
                // submit, so every path posts to the same "/send/" action.
                ItemForm.AddAttribute(ItemAttribute.Ultra_Submit, "/send/?security=" + security);

                // redirect item
                AdvObjectItem RedirectItem = ItemForm.Items.Add("Redirect", ComponentType.Hidden);
                // With no redirect address the hidden Redirect field is still added, only with no
                // value.
                if (!string.IsNullOrEmpty(RedirectUrl))
                {
                    // The redirect address is URL-encoded before it is stored in the hidden field.
                    RedirectItem.Value = new ActionResult(HttpUtility.UrlEncode(RedirectUrl));
                }

                // message
                AdvObjectItem LabelMessage = ItemForm.Items.Add("divMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
                // A second "Message" division is added only when there is text; the empty
                // "divMessage" above is always present.
                if (!string.IsNullOrEmpty(Message.ToString()))
                {
                    // LabelMessage is reassigned here, so the "divMessage" division added above
                    // keeps no value.
                    LabelMessage = ItemForm.Items.Add("Message", ComponentType.Division, HtmlDivisionType.NoContainer);
                    LabelMessage.Value = new ActionResult(Message.ToString());
                }

                // user
                AdvObjectItem ItemUserName = ItemForm.Items.Add("UserPhone", ComponentType.TextBox);
                ItemUserName.Title = new AdvObjectPart(User.Title(Titles.PhoneNumber));
                // Required marking and the hint both come from this item, and the hint text is the
                // set-user error message.
                ItemUserName.ItemIsRequired = true;
                ItemUserName.AddHint(ItemHint.IsRequired, User.Message(Messages.ErrorSetUser));
                // The placeholder lists the user-name title, followed by email and mobile when the
                // business allows recovery by them.
                StringBuilder LoginPlaceTitles = new StringBuilder(User.Title(Titles.UserName));
                // The business is looked up once here and reused for both recovery flags.
                Business GetBusiness = User.Business(RunOption);
                if (GetBusiness != null)
                {
                    if (GetBusiness.Option.UserRecoveryEmail)
                    {
                        LoginPlaceTitles.Append(" " + User.Title(Titles.Email));
                    }
                    if (GetBusiness.Option.UserRecoveryMobile)
                    {
                        LoginPlaceTitles.Append(" " + User.Title(Titles.Mobile));
                    }
                }
                // With both recovery flags on, the placeholder reads the user-name title, a space,
                // the email title, a space and the mobile title; with no business only the
                // user-name title remains.
                ItemUserName.ItemPlaceHolder = LoginPlaceTitles.ToString();
                // Tab index and data index start out equal for this field.
                ItemUserName.ItemTabIndex = ItemTabIndex;
                // The post-increment gives this field the current index for both tab and data,
                // then moves the counter on to the next field.
                ItemUserName.ItemDataIndex = ItemTabIndex++;

                // captcha
                if (IsShowCaptcha)
                {
                    AdvObjectItem ItemCaptcha = ItemForm.Items.Add("Captcha", ComponentType.Captcha);
                    ItemCaptcha.Title = new AdvObjectPart(User.Title(Titles.Captcha));
                    ItemCaptcha.ItemIsRequired = true;
                    // The captcha type comes from the AppCaptchaPattern setting, so the kind of
                    // captcha is chosen by configuration, not here.
                    ItemCaptcha.AddAttribute(ItemAttribute.Type, Application.GetSetting(PlatformSettingBase.AppCaptchaPattern));
                    ItemCaptcha.ItemTabIndex = ItemTabIndex;
                    // The post-increment gives the captcha index 1, since the phone field took 0,
                    // and leaves 2 for the button.
                    ItemCaptcha.ItemDataIndex = ItemTabIndex++;
                }

                // button login
                AdvObjectItem ItemLogin = ItemForm.Items.Add("login", ComponentType.Button, HtmlButtonType.Form);
                ItemLogin.Title = new AdvObjectPart(User.Title(Titles.Send));
                // The button uses the same security value as the form's submit attribute, so both
                // paths post the same request text.
                ItemLogin.Action = new ActionResult("/send/?security=" + security);
                ItemLogin.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                // SectionMain is the target, so the page Send returns, either the confirm page or
                // this form again, replaces the main section.
                ItemLogin.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);
                ItemLogin.ItemTabIndex = ItemTabIndex;
                // The last post-increment is not read afterwards; the hidden submit button gets no
                // index.
                ItemLogin.ItemDataIndex = ItemTabIndex++;

                // item submit
                AdvObjectItem ItemSubmit = ItemForm.Items.AddByDivision("submit", ComponentType.Button, "sp-none");
                // This hidden submit button lets the form post to the same send action when it is
                // submitted without the visible button.
                ItemSubmit.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
                // The hidden submit uses the same "/send/" action and security value as the
                // visible button.
                ItemSubmit.Action = new ActionResult("/send/?security=" + security);
                ItemSubmit.Title = new AdvObjectPart(User.Title(Titles.Login));

                // The built-in form is compiled with the posted fields and wrapped in the login
                // container under the login title with no note text.
                ResultOut = PlatformAccount.LoginContainer(User, RunOption, Titles.Login, "", ElementCompiler.Compile(User, RunOption, DefaultObject, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
            }
        }

        // The page header is added to both the custom object output and the built-in form.
        using (AdvPageHeader Header = new AdvPageHeader())
        {
            // The header always points at BaseUrl, whether the custom object or the built-in form
            // was drawn.
            Header.Url = BaseUrl;
            Header.SetTitle(Title);
            if (User.Business(RunOption) != null)
            {
                // Business is looked up a second time here for its title, after the null check
                // just above.
                Header.Description = User.Business(RunOption).BusinessTitle;
            }
            // ShowPage is returned from inside the using block, so the header is disposed only
            // after the page has been built.
            return UltraPage.ShowPage(User, RunOption, Header, ResultOut, BaseDetail);
        }
    }

    /// <summary>
    /// Logins the complete.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="SelectUser">The select user.</param>
    /// <param name="Request">The request.</param>
    /// <param name="RedirectUrl">The redirect URL.</param>
    /// <param name="IsShowCaptcha">if set to <c>true</c> [is show captcha].</param>
    /// <returns>The ActionResult.</returns>
    public static ActionResult LoginOtpConfirm(AdvUser User, RunOption RunOption, UserInfo SelectUser, UserRequest Request, string RedirectUrl, bool IsShowCaptcha)
    {
        ActionResult ResultOut;

        // check object
        if (Application.CheckObject(User, RunOption, PlatformObject.OtpConfirm))
        {
            // The custom confirm object receives only the phone, the request value, the captcha
            // flag and the redirect address, not the posted fields.
            using (Parameters Detail = new Parameters())
            {
                // The phone sent on is the mobile stored for the user found by GetByPhone, not the
                // posted text, and Confirm later reads it back as "UserPhone".
                Detail.AddReplace("UserPhone", SelectUser.UserMobile, FieldType.String);
                // RequestValue is the text that Confirm later receives as "Security" and passes to
                // LoginOtp as the request.
                Detail.AddReplace("Security", Request.RequestValue, FieldType.String);
                Detail.AddReplace("IsCaptcha", IsShowCaptcha, FieldType.String);
                Detail.AddReplace("Redirect", RedirectUrl, FieldType.String);
                ResultOut = Application.OpenObject(User, RunOption, PlatformObject.OtpConfirm, true, Detail.GetList());
            }
        }
        else
        {
            // This page mirrors the phone form's logo and form layout, but it is filled with
            // hidden request fields and a code box.
            using (AdvObjectItem DefaultObject = new AdvObjectItem("Page", ComponentType.Division))
            {
                DefaultObject.Items = new AdvObjectItems();

                AdvObjectItem DivLogo = DefaultObject.Items.Add("AppDiv", ComponentType.Division, HtmlDivisionType.NoContainer);
                DivLogo.Items = new AdvObjectItems();
                DivLogo.Class.Append("sp-c-12");
                DivLogo.Class.Append("sp-center");
                AdvObjectItem ImageLogo = DivLogo.Items.Add("App", ComponentType.Picture, HtmlPictureType.Image);
                ImageLogo.Title = new AdvObjectPart(User.Title(Titles.Application));
                ImageLogo.Image = User.CreateIcon(RunOption, "/images/verifySms.png");
                ImageLogo.Class.Append("sp-logo");

                AdvObjectItem ItemForm = DefaultObject.Items.Add("Form", ComponentType.Form);
                ItemForm.Class.Append("sp-f-flat");
                ItemForm.Items = new AdvObjectItems();
                // The form posts to the same BaseUrl as the phone form, and the "/confirm/"
                // actions below make Draw call Confirm.
                ItemForm.Action = User.CreateUrl(RunOption, BaseUrl);
                // Right-to-left languages get an extra form class.
                if (User.Language.IsRightToLeft)
                {
                    // Only this confirm form checks IsRightToLeft; the phone form does not add
                    // this class.
                    ItemForm.Class.Append("sp-f-rtl");
                }

                // redirect
                if (!string.IsNullOrEmpty(RedirectUrl))
                {
                    // Unlike the phone form, this redirect address is stored as given, without URL
                    // encoding.
                    ItemForm.Items.Add("Redirect", ComponentType.Hidden).Value = new ActionResult(RedirectUrl);
                }

                // request
                ItemForm.Items.Add("Security", ComponentType.Hidden).Value = new ActionResult(Request.RequestValue);

                // phone
                ItemForm.Items.Add("UserPhone", ComponentType.Hidden).Value = new ActionResult(SelectUser.UserMobile);

                // use information
                AdvObjectItem ItemUserName = ItemForm.Items.Add("UserName", ComponentType.Label);
                ItemUserName.Title = new AdvObjectPart(User.Title(Titles.UserName));
                // The shown name is the first name, a space and the last name, so an empty last
                // name leaves a trailing space.
                ItemUserName.Value = new ActionResult(SelectUser.FirstName + " " + SelectUser.LastName);

                // The counter here starts again at 0 and is separate from the phone form's
                // counter.
                int ItemTabIndex = 0;

                // user code
                AdvObjectItem ItemCode = ItemForm.Items.Add("UserCode", ComponentType.TextBox);
                ItemCode.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                // The code field and the captcha both take index 0, because the counter is not
                // advanced after the code field.
                ItemCode.ItemDataIndex = ItemTabIndex;
                ItemCode.ItemTabIndex = ItemTabIndex;
                // The code box is marked required but, unlike the phone field, gets no hint text.
                ItemCode.ItemIsRequired = true;

                // captcha
                if (IsShowCaptcha)
                {
                    AdvObjectItem ItemCaptcha = ItemForm.Items.Add("Captcha", ComponentType.Captcha);
                    ItemCaptcha.Title = new AdvObjectPart(User.Title(Titles.Captcha));
                    ItemCaptcha.ItemIsRequired = true;
                    ItemCaptcha.AddAttribute(ItemAttribute.Type, Application.GetSetting(PlatformSettingBase.AppCaptchaPattern));
                    ItemCaptcha.ItemTabIndex = ItemTabIndex;
                    // The post-increment leaves 1 for the button when a captcha is shown.
                    ItemCaptcha.ItemDataIndex = ItemTabIndex++;
                }

                // item login
                AdvObjectItem ItemLogin = ItemForm.Items.Add("login", ComponentType.Button, HtmlButtonType.Form);
                ItemLogin.Title = new AdvObjectPart(User.Title(Titles.Login));
                // The button posts to "/confirm/" and its result is drawn into the
                // "divLoginResult" division below.
                ItemLogin.Action = new ActionResult("/confirm/");
                ItemLogin.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                ItemLogin.AddAttribute(ItemAttribute.Ultra_Target, "divLoginResult");
                ItemLogin.ItemDataIndex = ItemTabIndex;
                // Traced: without a captcha the code box and the button both take 0. With a
                // captcha the code box and the captcha take 0 and the button takes 1.
                ItemLogin.ItemTabIndex = ItemTabIndex++;

                // item submit
                AdvObjectItem ItemSubmit = ItemForm.Items.AddByDivision("confirm", ComponentType.Button, "sp-none");
                ItemSubmit.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
                // The hidden submit posts to the same "/confirm/" action, so pressing Enter also
                // reaches Confirm.
                ItemSubmit.Action = new ActionResult("/confirm/");
                ItemSubmit.Title = new AdvObjectPart(User.Title(Titles.Login));

                // item logout
                AdvObjectItem ItemLogout = ItemForm.Items.Add("Logout", ComponentType.Label, HtmlLabelType.Span);
                ItemLogout.Value = new ActionResult(User.Title(Titles.Logout));
                // The logout address sits under DefaultUserUrl and carries the request value as
                // its security parameter.
                ItemLogout.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/logout/?security=" + Request.RequestValue));
                // _Self is the Ultra type, so the logout link is marked to open in the same window
                // rather than run into a target section.
                ItemLogout.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

                // division login result
                AdvObjectItem DivResult = ItemForm.Items.Add("divLoginResult", ComponentType.Division, HtmlDivisionType.NoContainer);

                // The compiled page gets an empty object as its parameter list, so posted fields
                // are not passed on to it.
                ResultOut = PlatformAccount.LoginContainer(User, RunOption, Titles.Verify, User.Message(Messages.SmsVerificationNote), ElementCompiler.Compile(User, RunOption, DefaultObject, RunOption.DrawOption, new JsonObject()), new JsonObject());
            }
        }
        // Unlike LoginOtpPage, no page header is added here; Send hands this result straight back,
        // and the button target puts it in the main section.
        return ResultOut;
    }
}
