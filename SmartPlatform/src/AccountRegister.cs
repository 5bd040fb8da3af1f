/*
 * Runs mobile-number self-registration in three rounds over the same register URL. Draw inspects
 * the posted fields and picks the round: with no phone number it shows the start form, with a
 * phone number and captcha it sends a code and shows the verify form, and with a user code it
 * checks that code and logs the user in. VerifyPage turns the sent message into a stored request
 * whose RequestValue travels back as the hidden SecurityCode and as the security query, and Verify
 * needs that value together with the phone number and the code. Each page is drawn from a platform
 * object when one is defined, and from a built-in form otherwise.
 */
using System;
using System.Linq;
using System.Text;

internal static class AccountRegister
{
    /// <summary>
    /// Every form built here posts to this URL, so each round comes back through Draw.
    /// </summary>
    private static string BaseUrl = UltraUrl.Combine(Application.DefaultUserUrl, "/register/");
    /// <summary>
    /// Picks the registration round from the posted fields. The checks run in this order, so a
    /// logged-in user never sees the forms and a phone number is validated before any captcha or
    /// code is looked at.
    /// </summary>
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Logged-in users leave at once: to their start program page if one is set, and to the
        // default user page otherwise.
        if (User.CheckLogin(RunOption))
        {
            var Starts = User.GetStart(RunOption);
            if (Starts != null && !string.IsNullOrEmpty(Starts.StartProgramPage))
            {
                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Starts.StartProgramPage, BaseDetail);
            }
            return UserHandler.DefaultPage(User, RunOption, BaseDetail);
        }

        // When User.CheckUser() is true the code check runs directly and skips the phone and
        // captcha steps below.
        if (User.CheckUser())
        {
            return Verify(User, RunOption, BaseDetail);
        }
        // First visit: no phone number has been posted, so the start form is shown with an Ok
        // message.
        if (BaseDetail.IsNullOrEmpty("PhoneNumber"))
        {
            return Start(User, RunOption, BaseDetail, new ActionMessage(ResultType.Ok));
        }
        ActionMessage Mess;
        // The number is validated before any captcha or code work, and the validator's message is
        // shown inside the start form.
        if (!UserHandler.ValidateMobile(User, RunOption, BaseDetail["PhoneNumber"].ToString(), out Mess))
        {
            return Start(User, RunOption, BaseDetail, new ActionMessage(ResultType.Error, Messages.ErrorInLogin, Mess.ToString()));
        }
        // With no code posted this is the phone-and-captcha round. A missing or wrong captcha
        // returns to the start form, and only a passing captcha leads to a code being sent.
        if (BaseDetail.IsNullOrEmpty("UserCode"))
        {
            if (BaseDetail.IsNullOrEmpty("Captcha"))
            {
                return Start(User, RunOption, BaseDetail, new ActionMessage(ResultType.Error, Messages.ErrorInLogin, User.Message(Messages.ErrorCaptcha)));
            }
            ActionMessage mess;
            if (!User.CheckCaptcha(RunOption, BaseDetail, out mess))
            {
                return Start(User, RunOption, BaseDetail, mess);
            }
            return VerifyPage(User, RunOption, BaseDetail);
        }
        // A posted UserCode means the verify form was submitted.
        return Verify(User,RunOption, BaseDetail);
    }

    
    /// <summary>
    /// Draws the first form, with phone number and captcha. Message goes either to the Register
    /// platform object as its "Message" parameter or into a message division of the built-in form.
    /// </summary>
    internal static ActionResult Start(AdvUser User, RunOption RunOption, Parameters BaseDetail, ActionMessage Message)
    {
        ActionResult ActionResult;
        if (Application.CheckObject(User, RunOption, PlatformObject.Register))
        {
            using (JsonList ParamList = new JsonArray())
            {
                ParamList.Add("Message", Message.ToString());
                ActionResult = Application.OpenObject(User, RunOption, PlatformObject.Register, true, ParamList);
            }

        }
        else
        {
            using (var Form = new AdvObjectItem("RegisterForm", ComponentType.Form))
            {
                var TabIndex = 0;
                // A new value is made on each draw and appended as the security query to the form
                // submit, both buttons and the login link.
                var Security = Code.GetGuid(0, "");
                Form.Class.Append("sp-f-flat");
                Form.Items = new AdvObjectItems();
                Form.Action = User.CreateUrl(RunOption, BaseUrl);
                Form.AddAttribute(ItemAttribute.Ultra_Submit, "/?security=" + Security);
                
                Form.Items.Add("divMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
                if (!string.IsNullOrEmpty(Message.ToString()))
                {
                    Form.Items.Add("Message", ComponentType.Division, HtmlDivisionType.NoContainer).Value = new ActionResult(Message.ToString());
                }

                // The language list is added only when language selection is enabled. Its action
                // and image URLs keep the [Language] and [LanguageName] placeholders, which are
                // filled for each row of its data.
                if (Application.IsSelectLanguages)
                {
                    var Languages = Form.Items.Add("Language", ComponentType.ListBox);
                    Languages.Action = User.CreateUrl(RunOption, BaseUrl, "/?Language=[Language]");
                    Languages.Image = new AdvObjectImage(UltraUrl.Combine(Application.DefaultThemesUrl,"/base/langs/[LanguageName].png"));
                    Languages.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
                    if (User.Language.IsRightToLeft)
                    {
                        Languages.Class.Append("sp-rtl");
                    }
                    // Each control takes the current counter as both its tab index and its data
                    // index, and then the counter advances. With languages on, the order is
                    // Language 0, PhoneNumber 1, Captcha 2, Register 3; without them PhoneNumber
                    // starts at 0.
                    Languages.ItemTabIndex = TabIndex;
                    Languages.ItemDataIndex = TabIndex++;
                }

                var Business = User.Business(RunOption);

                var Number = Form.Items.Add("PhoneNumber", ComponentType.TextBox);
                
                Number.Title = new AdvObjectPart(User.Title(Titles.PhoneNumber));
                Number.ItemIsRequired = true;
                Number.AddHint(ItemHint.IsRequired,User.Message(Messages.ErrorSetUser));
                // The placeholder starts with the phone number title. The email and mobile titles
                // are appended, each after a space, when the business enables those recovery
                // options; with only email recovery on, it is the phone title followed by the
                // email title.
                StringBuilder R = new StringBuilder(User.Title(Titles.PhoneNumber));
                if (Business != null)
                {
                    if (Business.Option.UserRecoveryEmail)
                    {
                        R.Append(" " + User.Title(Titles.Email));
                    }
                    if (Business.Option.UserRecoveryMobile)
                    {
                        R.Append(" " + User.Title(Titles.Mobile));
                    }
                }
                Number.ItemPlaceHolder = R.ToString();
                Number.ItemTabIndex = TabIndex;
                Number.ItemDataIndex = TabIndex++;
                

                var Captcha = Form.Items.Add("Captcha", ComponentType.Captcha);
                Captcha.Title = new AdvObjectPart(User.Title(Titles.Captcha));
                Captcha.ItemIsRequired = true;
                // The captcha type comes from the AppCaptchaPattern application setting.
                Captcha.AddAttribute(ItemAttribute.Type, Application.GetSetting(PlatformSettingBase.AppCaptchaPattern));
                Captcha.ItemTabIndex = TabIndex;
                Captcha.ItemDataIndex = TabIndex++;

                var OK = Form.Items.Add("Register", ComponentType.Button, HtmlButtonType.Form);
                OK.Title = new AdvObjectPart(User.Title(Titles.Register));
                OK.Action = new ActionResult("/?security=" + Security);
                OK.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                OK.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);
                OK.ItemTabIndex = TabIndex;
                OK.ItemDataIndex = TabIndex++;

                // A hidden ("sp-none") native submit button that posts to the same security query
                // as Register.
                var Submit = Form.Items.AddByDivision("submit", ComponentType.Button, "sp-none");
                Submit.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
                Submit.Action = new ActionResult("/?security=" + Security);
                Submit.Title = new AdvObjectPart(User.Title(Titles.Login));


                var LogLink = Form.Items.Add("Login", ComponentType.Label);
                LogLink.Value = new ActionResult(User.Title(Titles.Login));
                LogLink.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security=" + Security));
                LogLink.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
                // Provider icons are drawn only when authorization selection is on and the
                // business has authorizations. The single Icon item is a template whose
                // [Provider], [Icon] and [RequestURL] placeholders are filled from each row of
                // AuthSection.Data.
                if (Business != null && Application.IsSelectAuthorization && Business.Authorazations != null)
                {
                    var AuthDivition = Form.Items.Add("AuthDivition", ComponentType.Division);
                    AuthDivition.Items = new AdvObjectItems();
                    var AuthSection = AuthDivition.Items.Add("AutoSection", ComponentType.Section, HtmlSectionType.NoTag);
                    AuthSection.Items = new AdvObjectItems();
                    AuthSection.Data = Business.Authorazations.ToData(User, RunOption);
                    var Template = AuthSection.Items.Add("[Provider]", ComponentType.Icon);
                    Template.Image = new AdvObjectImage("[Icon]");
                    Template.Action = new ActionResult("[RequestURL]");
                    Template.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

                }

                // The compiled form is wrapped in the account login container with the register
                // title and the register note.
                ActionResult = PlatformAccount.LoginContainer(User, RunOption, Titles.Register, User.Message(Messages.RegisterNote), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()),BaseDetail.GetList());
            }
        }
        return ActionResult;
    }

    /// <summary>
    /// Sends a code to the posted phone number and records a request for it. A failed send returns
    /// to the start form; a failed request does too, after writing an Attack log entry.
    /// </summary>
    internal static ActionResult VerifyPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var Result = UserHandler.SendCode(User, RunOption, BaseDetail["PhoneNumber"].ToString());
        if (Result.ResultType!=ResultType.Ok)
        {
            return Start(User, RunOption, BaseDetail, new ActionMessage(ResultType.Error, Messages.ErrorInLogin,"Error Send Message"));
        }
        var Number = BaseDetail["PhoneNumber"].ToString();
        ActionMessage Mess;
        // The request is tied to the number and to the send ResultId. Its RequestValue becomes the
        // SecurityCode that the verify form carries back.
        var Request = UserRequestHandler.Genarate(User, RunOption, Number, Result.ResultId, out Mess);
        if (Request == null)
        {
            Application.Savelog(User, RunOption, LogType.Attack, ResultType.Error, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
            return Start(User, RunOption, BaseDetail, Mess);
        }
        return VerifyPage(User, RunOption, Number, Request.RequestValue,"",BaseDetail.GetList());
    }
    /// <summary>
    /// Draws the code-entry form. PhoneNumber and SecurityCode are kept in hidden fields so that
    /// Verify receives them with UserCode on the next post, and Message is shown only when it is
    /// not empty.
    /// </summary>
    internal static ActionResult VerifyPage(AdvUser User, RunOption RunOption, string PhoneNumber,string SecurityCode, string Message, JsonList BaseDetail)
    {
        ActionResult ActionResult;
        if (Application.CheckObject(User, RunOption, PlatformObject.RegisterVerify))
        {
            using (JsonList ParamList = new JsonArray())
            {
                ParamList.Add("Message", Message);
                ParamList.Add("PhoneNumber", PhoneNumber);
                ParamList.Add("SecurityCode", SecurityCode);
                ActionResult = Application.OpenObject(User, RunOption, PlatformObject.RegisterVerify, true, ParamList);
            }
        }
        else
        {

            using (var Form = new AdvObjectItem("RegisterForm", ComponentType.Form))
            {
                var TabIndex = 0;

                Form.Class.Append("sp-f-flat");
                Form.Items = new AdvObjectItems();
                Form.Action = User.CreateUrl(RunOption, BaseUrl);
                // SecurityCode also serves as the security query on the form submit, the buttons
                // and the login link.
                Form.AddAttribute(ItemAttribute.Ultra_Submit, "/?security=" + SecurityCode);

                var Business = User.Business(RunOption);

                Form.Items.Add("PhoneNumber", ComponentType.Hidden).Value = new ActionResult(PhoneNumber);
                Form.Items.Add("SecurityCode", ComponentType.Hidden).Value = new ActionResult(SecurityCode);
                if (!string.IsNullOrEmpty(Message))
                {
                    Form.Items.Add("Message", ComponentType.Division, HtmlDivisionType.NoContainer).Value = new ActionResult(Message);
                }

                var Number = Form.Items.Add("UserCode", ComponentType.TextBox);
                Number.Title = new AdvObjectPart(User.Title(Titles.Code));
                Number.ItemIsRequired = true;
                Number.AddHint(ItemHint.IsRequired, User.Message(Messages.ErrorSetUser));
                // Uses the same placeholder rule as the start form, starting with the code title.
                StringBuilder R = new StringBuilder(User.Title(Titles.Code));
                if (Business != null)
                {
                    if (Business.Option.UserRecoveryEmail)
                    {
                        R.Append(" " + User.Title(Titles.Email));
                    }
                    if (Business.Option.UserRecoveryMobile)
                    {
                        R.Append(" " + User.Title(Titles.Mobile));
                    }
                }
                Number.ItemPlaceHolder = R.ToString();
                Number.ItemTabIndex = TabIndex;
                Number.ItemDataIndex = TabIndex++;

                var OK = Form.Items.Add("Verify", ComponentType.Button, HtmlButtonType.Form);
                OK.Title = new AdvObjectPart(User.Title(Titles.Verify));
                OK.Action = new ActionResult("/?security=" + SecurityCode);
                OK.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                OK.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);
                OK.ItemTabIndex = TabIndex;
                OK.ItemDataIndex = TabIndex++;

                var Submit = Form.Items.AddByDivision("submit", ComponentType.Button, "sp-none");
                Submit.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
                Submit.Action = new ActionResult("/?security=" + SecurityCode);
                Submit.Title = new AdvObjectPart(User.Title(Titles.Verify));


                var LogLink = Form.Items.Add("Login", ComponentType.Label);
                LogLink.Value = new ActionResult(User.Title(Titles.Login));
                LogLink.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security=" + SecurityCode));
                LogLink.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

                Form.Items.Add("divMessage", ComponentType.Division, HtmlDivisionType.NoContainer);


                // The verify note replaces the register note, while the container title stays
                // Register.
                ActionResult = PlatformAccount.LoginContainer(User, RunOption, Titles.Register, User.Message(Messages.RegisterVerifyNote), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail), BaseDetail);
            }

        }
        return ActionResult;
    }

    /// <summary>
    /// Checks a submitted code and signs the user in, creating the account on first use. Every
    /// failure writes an Attack log entry; a rejected code redisplays the verify form, and all
    /// other failures end on an error page.
    /// </summary>
    internal static ActionResult Verify(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The default group setting must exist and parse as an integer, because it becomes the
        // ParentId of any new account; otherwise nothing else is checked.
        var DefaultGroup = Application.Settings.Get(SettingBase.AppRegisterDefaultGroup);
        if (DefaultGroup==null || !int.TryParse(DefaultGroup.SettingValue, out int DefaultId))
        {
            var LogId = Application.Savelog(User, RunOption, LogType.Attack, ResultType.Error, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
            return UltraPage.ShowError(User, RunOption, LogId, Titles.Authorization, Messages.ErrorNotFindData, Suggestions.PleaseControlData);
        }

        var Code = BaseDetail.Get("UserCode");
        var Mobile= BaseDetail.Get("PhoneNumber");
        var SecurityCode= BaseDetail.Get("SecurityCode");
        // All three fields must be present, and a value made only of whitespace counts as missing.
        if (string.IsNullOrWhiteSpace(Code) || string.IsNullOrWhiteSpace(Mobile)|| string.IsNullOrWhiteSpace(SecurityCode))
        {
            var LogId = Application.Savelog(User, RunOption, LogType.Attack, ResultType.Error, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
            return UltraPage.ShowError(User, RunOption, LogId, Titles.Authorization, Messages.ErrorNotFindData, Suggestions.PleaseControlData);
        }

        ActionMessage Mess;
        // A null request means the phone number, SecurityCode and code did not match a stored
        // request, and Mess then carries the reason shown on the redisplayed verify form.
        var Request = UserRequestHandler.Check(User, RunOption, Mobile, SecurityCode,Code,out Mess);
        if (Request!=null)
        {
            // Codes are accepted for three minutes, measured with DateTime.Now against
            // RequestDate. A request made 2.5 minutes ago passes, and one made 3.1 minutes ago is
            // refused.
            TimeSpan Span = DateTime.Now - Request.RequestDate;
            if (Span.TotalMinutes > 3)
            {
                var LogId = Application.Savelog(User, RunOption, LogType.Attack, ResultType.Error, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
                return UltraPage.ShowError(User, RunOption, LogId, Titles.Authorization, Messages.ErrorNotFindData, Suggestions.PleaseControlData);
            }
            // An existing account with this mobile number is logged in directly; a new one is
            // registered only when none is found.
            var data = UserHandler.LoginByMobile(User, RunOption, Mobile, out Mess);
            if (data == null)
            {



                using (UserInfo UData = new UserInfo())
                {
                    // The new account uses the mobile number as both its mobile and its user name,
                    // under the default group.
                    UData.UserMobile = Mobile;
                    UData.UserName = Mobile;
                    UData.ParentId = DefaultId;
                    // RegisterUser must return a positive value; zero or a negative value ends on
                    // the error page.
                    if (UserHandler.RegisterUser(User, RunOption, UData, "", out Mess) <= 0)
                    {
                        var LogId = Application.Savelog(User, RunOption, LogType.Attack, ResultType.Error, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
                        return UltraPage.ShowError(User, RunOption, LogId, Titles.Authorization, Messages.ErrorNotFindData, Suggestions.PleaseControlData);
                    }
                    // Logs in again to fetch the record of the account just created.
                    data = UserHandler.LoginByMobile(User, RunOption, UData.UserMobile, out Mess);
                }
            }
            if (data != null)
            {
                return UserHandler.Login(User, RunOption, data ,"",BaseDetail.GetList());
            }
            else
            {
                var LogId = Application.Savelog(User, RunOption, LogType.Attack, ResultType.Error, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
                return UltraPage.ShowError(User, RunOption, LogId, Titles.Authorization, Messages.ErrorNotFindData, Suggestions.PleaseControlData);
            }

        }
        else
        {
            // A rejected code redisplays the verify form with the same phone number and
            // SecurityCode, so the user can try again.
            Application.Savelog(User, RunOption, LogType.Attack, ResultType.Error, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
            return VerifyPage(User, RunOption, Mobile, SecurityCode, Mess.ToString(), BaseDetail.GetList());
        }
    }
}
