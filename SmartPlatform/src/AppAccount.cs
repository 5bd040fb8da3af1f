/*
 * Serves the user area of the web app: Initial registers AppUser as the handler under
 * DefaultWebAppUrl plus /user/, and AppUser reads an action word from the request and dispatches
 * to login, direct sign-in by security code, verification, recovery or logout. Actions in its
 * first switch run for anyone; program, business and password run only once CheckLogin holds, and
 * anything else ends in AppLogin. Most handlers either open a configured platform object or build
 * an AdvObjectItem form tree and pass it to ElementCompiler.Compile. The built forms post back
 * into these same routes: the login form reaches Login through AppLogin, the verify form loops
 * through AppLogin back to AppVerify, and the recovery forms feed AppRecovery's sub-actions. Each
 * built form puts one fresh Code.GetGuid value into the security query of its buttons and links.
 */
using System;
using System.Linq;
using System.Text;

/// <summary>
/// Holds no fields; every handler receives the user, run options and request detail as arguments
/// and returns an ActionResult.
/// </summary>
internal static class AppAccount
{
    /// <summary>
    /// Registers AppUser under the name platform.AppUser at DefaultWebAppUrl plus /user/, flagged
    /// Systemic, Base and Hidden.
    /// </summary>
    public static void Initial()
    {
        // Login Web and App
        ActionItem Platform_User = Application.AddApp("platform.AppUser", "AppUser", AppUser,
                new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Hidden },
                Application.DefaultWebAppUrl + "/user/");
    }

    /// <summary>
    /// Entry point for every /user/ request, dispatching on the value Code.GetActionType returns
    /// for the /user/ base path.
    /// </summary>
    public static ActionResult AppUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        // These eight actions are matched before any login check, so they run for anonymous and
        // signed-in users alike.
        switch(Code.GetActionType(User, RunOption, BaseDetail, Application.DefaultWebAppUrl+"/user/"))
        {
            case "login":
                return AppLogin(User, RunOption, BaseDetail);

            case "direct":
                return AppDirect(User, RunOption, BaseDetail);

            case "verify":
                return AppVerify(User, RunOption, BaseDetail);

            case "upload":
                return AppUpload(User, RunOption, BaseDetail);

            case "captcha":
                return AppCaptcha(User, RunOption, BaseDetail);

            case "confirm":
                return AppConfirm(User, RunOption, BaseDetail);

            case "logout":
                return AppLogout(User, RunOption, BaseDetail);

            case "recovery":
                return AppRecovery(User, RunOption, BaseDetail);

        }

        // The action is read again and matched against the three actions that need a full login;
        // an unmatched action, or any of these from a user who is not logged in, drops through to
        // the final return.
        if (User.CheckLogin())
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail, Application.DefaultWebAppUrl + "/user/"))
            {
                case "program":
                    return AppProgram.Draw(User, RunOption, BaseDetail);

                case "business":
                    return AppBusiness.Draw(User, RunOption, BaseDetail);

                case "password":
                    return AppPassword(User, RunOption, BaseDetail);

            }
        }

        // Fallback for unknown actions and for protected actions without a login, so such requests
        // end in the login flow.
        return AppLogin(User, RunOption, BaseDetail);
    }
    /// <summary>
    /// Chooses among four outcomes in this order: a logged-in user goes to a start page, a user for
    /// whom CheckUser holds but CheckLogin does not goes to code verification, a request with no
    /// detail gets the empty login form, and a request carrying detail is treated as a submitted
    /// form and passed to Login.
    /// </summary>
    public static ActionResult AppLogin(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // 1- If Cookie had userId
        if (User.CheckLogin())
        {
            // The group's DefaultAppProgramPage is used when set, and it is reached through a
            // redirect page; Login makes the same choice but runs the page in place with
            // Application.RunApp.
            AdvGroup group = User.GetGroup(RunOption);

            if (group != null && group.Default != null && !string.IsNullOrEmpty(group.Default.DefaultAppProgramPage))
                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, group.Default.DefaultAppProgramPage, BaseDetail);
            else
                return UserControl.DefaultAppPage(User, RunOption, BaseDetail);
        }
        else
        {
            // This test comes before the empty-detail test, so a user who passes CheckUser gets
            // the verify step even when no detail was posted.
            if (User.CheckUser())
                return AppVerify(User, RunOption, BaseDetail);

            // 2- if Base Detail was null or count=0 then Page must be draw
            if (BaseDetail == null || BaseDetail.Count==0)
                return PreviewLogin(User, RunOption, BaseDetail, new ActionMessage(ResultType.None));

        }

        // 3- If User Name and user password is *
        return Login(User, RunOption, BaseDetail);
    }
    /// <summary>
    /// Signs a user in from a link whose path continues past the direct prefix: the remainder is
    /// split at its first slash into a security code and a redirect path. Example: a remainder of
    /// abc/orders/list gives SecurityCode abc and RedirectUrl /orders/list, while a remainder of
    /// abc gives SecurityCode abc and an empty RedirectUrl. The path is lowercased first, so the
    /// code is matched in lowercase.
    /// </summary>
    public static ActionResult AppDirect(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // RunOption/DrawOption
        string Url = RunOption.Page.Path(RunOption).ToLower();
        // A path that is empty or stops exactly at the direct prefix carries no code, so an error
        // message is returned at once.
        if (string.IsNullOrEmpty(Url) ||
            Url == UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/direct/"))
            return new ActionResult(User.Message(Messages.ErrorInLoginDirect));

        string SecurityCode;
        string RedirectUrl="";
        // The prefix is removed by string replacement on the lowercased path, so both the code and
        // the redirect path keep the lowercase form.
        Url = Url.ToLower().Replace(UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/direct/"), "");
        if (Url.Contains("/"))
        {
                SecurityCode = Url.Substring(0, Url.IndexOf("/"));
                // Slashes and backslashes right after the split point are collapsed into one
                // leading slash: a remainder of abc//x yields SecurityCode abc and RedirectUrl /x.
                RedirectUrl = "/" + Url.Substring(Url.IndexOf("/")).TrimStart('/', '\\');
        }
        else
            SecurityCode = Url;

        // The code is looked up only when UserId is -1; for any other user the else branch skips
        // the database and just redirects to RedirectUrl, which may still be empty there.
        if (User.UserId == -1)
        {
            // A code containing a single quote is refused before it is passed on to
            // SpCheckUserSecurity.
            if (SecurityCode.Contains("'"))
                return new ActionResult(User.Message(Messages.ErrorSecurityCode));
            using (DetailList Parameters = new DetailList())
            {
                Parameters.Add("SecurityCode", SecurityCode);

                using (SqlOption Option = new SqlOption())
                {
                    // SpCheckUserSecurity receives the code as its SecurityCode parameter, and a
                    // non-empty result is used as the user row for sign-in.
                    using (AdvData UserData = User.Business(RunOption).Query().ExecPro(User, RunOption, Option, "SpCheckUserSecurity", Parameters))
                    {
                        if (!UserData.Empty())
                        {
                            // An empty RedirectUrl becomes /, so a link with nothing after the
                            // code lands on DefaultWebAppUrl combined with /.
                            if(!RedirectUrl.StartsWith("/"))
                                RedirectUrl = "/"+ RedirectUrl;

                            // RecoveryMobile reads this same ObjectPlatform property to choose
                            // between its two login link forms.
                            User.ObjectPlatform = ObjectPlatform.WebApp;
                            return UserControl.Login(User, RunOption, UserData.ToRowDetail(),
                                UltraUrl.Combine(Application.DefaultWebAppUrl, RedirectUrl),
                                BaseDetail);
                        }
                        else
                        {
                            // A failed lookup is logged as a warning together with the submitted
                            // code, then an error page built by ShowProlog is returned.
                            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Application.Title(Titles.Login), Application.Message(Messages.ErrorInLoginDirect), "SecurityCode:" + SecurityCode);

                            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "UserDirect",
                                User.Message(Messages.ErrorInLogin),
                                User.Message(Messages.ErrorSecurityCode));
                        }
                    }
                }
            }
        }
        else
            return new ActionResult(User.Message(Messages.PleaseWait)+ UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, RedirectUrl, BaseDetail)?.ToString());
    }
    /// <summary>
    /// Shows the login form, with an optional message. A configured AppLogin platform object takes
    /// precedence: it receives a copy of BaseDetail with a Message entry holding the localized
    /// message text, or an empty string when the ResultType is None.
    /// </summary>
    public static ActionResult PreviewLogin(AdvUser User, RunOption RunOption, DetailList BaseDetail, ActionMessage Message)
    {
        if (Application.CheckObject(User, RunOption, PlatformObject.AppLogin))
            using (DetailList mBaseDetail = new DetailList(BaseDetail))
            {
                if (Message.ResultType != ResultType.None)
                    mBaseDetail.Add("Message", User.Message(Message.Message));
                else
                    mBaseDetail.Add("Message", "");

                return Application.OpenObject(User, RunOption, PlatformObject.AppLogin, true, mBaseDetail);
            }

        // Without that object the form is built in code and posts to /user/login/, where AppLogin
        // finds posted detail and calls Login.
        using (AdvObjectItem AppLogin = new AdvObjectItem("Page", ComponentType.Form))
        {
            AppLogin.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/login/");
            AppLogin.Items = new AdvObjectItems();
            AppLogin.Class.Append("sp-wp-12 sp-m-auto");

            // The message label is added only for a real result, so a first visit with
            // ResultType.None shows no message row.
            if (Message.ResultType != ResultType.None)
            {
                AdvObjectItem LoginMessage = AppLogin.Items.Add("Message", ComponentType.Label);
                LoginMessage.Title = new AdvObjectPart(User.Message(Message.Message));

            }

            AdvObjectItem UserName = AppLogin.Items.Add("UserName", ComponentType.TextBox);
            UserName.Title = new AdvObjectPart(User.Title(Titles.UserName));
            UserName.IsRequired = true;
            UserName.AddHint(ItemHint.IsRequired, User.Message(Messages.ErrorSetUser));
            // The placeholder lists every identifier the user may type. Example: with both email
            // and mobile recovery enabled it is the UserName title, a space, the Email title, a
            // space and the Mobile title; with no business it is the UserName title alone.
            StringBuilder PlaceHolder = new StringBuilder(User.Title(Titles.UserName));

            if (User.Business(RunOption) != null)
            {
                if (User.Business(RunOption).Setting.UserRecoveryEmail)
                    PlaceHolder.Append(" "+ User.Title(Titles.Email));

                if (User.Business(RunOption).Setting.UserRecoveryMobile)
                    PlaceHolder.Append(" " + User.Title(Titles.Mobile));
            }
            UserName.PlaceHolder = PlaceHolder.ToString();

            // This field is named Password, while Login reads UserPass first and falls back to
            // Password, so the value from this form arrives through the fallback.
            AdvObjectItem UserPass = AppLogin.Items.Add("Password", ComponentType.TextBox);
            UserPass.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
            UserPass.Title = new AdvObjectPart(User.Title(Titles.Password));
            UserPass.IsRequired = true;
            UserPass.AddHint(ItemHint.IsRequired, User.Message(Messages.ErrorPassword));
            UserPass.PlaceHolder = User.Title(Titles.Password);

            // One GUID is shared by the visible button, the hidden submit button and the
            // forgot-password link.
            string GuidLogin = Code.GetGuid();
            AdvObjectItem login = AppLogin.Items.Add("login", ComponentType.Button, HtmlButtonType.Form);
            login.Title = new AdvObjectPart(User.Title(Titles.Login));
            login.Action = new ActionResult("/?security=" + GuidLogin);
            login.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            // The visible button runs the form and writes its result into divMobile.
            login.AddAttribute(ItemAttribute.Ultra_Target, "divMobile");

            // A hidden submit-type button (class sp-none) with the same action gives the form a
            // native submit control next to the scripted one.
            AdvObjectItem Submit = AppLogin.Items.AddByDivision("submit", ComponentType.Button, "sp-none");
            Submit.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
            Submit.Action = new ActionResult("/?security=" + GuidLogin);
            Submit.Title = new AdvObjectPart(User.Title(Titles.Login));

            AdvObjectItem ForgotPassword = AppLogin.Items.Add("ForgotPassword", ComponentType.Label);
            ForgotPassword.Value = new ActionResult( User.Title( Titles.ForgotPassword));
            ForgotPassword.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/recovery/?security=" + GuidLogin);
            ForgotPassword.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

            // The form is compiled without a data row, only with BaseDetail.
            return ElementCompiler.Compile(User, RunOption, AppLogin, RunOption.DrawOption, (AdvDataRow)null, BaseDetail);


        }
    }
    /// <summary>
    /// Reads the user name with ToString(FieldType.nvarchar, 50) and the password with
    /// ToString(FieldType.nvarchar, 32), then calls User.Login with an empty fourth argument and
    /// the full BaseDetail.
    /// </summary>
    public static ActionResult Login(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (new DetailList(BaseDetail))
        {
            // GetParameter
            string UserName = string.Empty;
            if (!BaseDetail.IsNullOrEmpty("UserName"))
                UserName = BaseDetail["UserName"].ToString(FieldType.nvarchar, 50);

            string UserPass = string.Empty;
            if (!BaseDetail.IsNullOrEmpty("UserPass"))
                UserPass = BaseDetail["UserPass"].ToString(FieldType.nvarchar, 32);

            // UserPass is preferred; Password is read only when UserPass is absent or empty, which
            // is the case for the built login form.
            if(string.IsNullOrEmpty(UserPass) && !BaseDetail.IsNullOrEmpty("Password"))
                UserPass = BaseDetail["Password"].ToString(FieldType.nvarchar, 32);

            ActionResult Result = User.Login(RunOption, UserName, UserPass, "",
                BaseDetail);

            // After a successful login the group's DefaultAppProgramPage, when set, is run in this
            // request through RunApp; otherwise UserControl.DefaultAppPage is returned.
            if (Result.ResultType == ResultType.Success)
            {
                // Verify UserCode if it was need
                if (!User.CheckLogin())
                    return Application.RunApp(User, RunOption, Application.DefaultWebAppUrl + "/user/verify/", BaseDetail);

                AdvGroup group = User.GetGroup(RunOption);

                if (group.Default != null && !string.IsNullOrEmpty(group.Default.DefaultAppProgramPage))
                    return Application.RunApp(User, RunOption, group.Default.DefaultAppProgramPage, BaseDetail);
                else
                    return UserControl.DefaultAppPage(User, RunOption, BaseDetail);
            }

            // Any non-success result, whatever its cause, redraws the form with the same
            // ErrorUserNamePassword message.
            return PreviewLogin(User, RunOption, BaseDetail, new ActionMessage(ResultType.NotLogin, Messages.ErrorUserNamePassword, string.Empty));
        }
    }
    /// <summary>
    /// Completes two-step sign-in. A posted UserCode that UserControl.CheckCode accepts sets
    /// IsSecure and opens the default page; otherwise the verify form is shown, taken from a
    /// configured AppVerify object when one exists.
    /// </summary>
    public static ActionResult AppVerify(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
      if (!BaseDetail.IsNullOrEmpty("UserCode") && UserControl.CheckCode(User, RunOption, BaseDetail, BaseDetail["UserCode"].ToString()))
        {
            User.IsSecure = true;
            return UserControl.DefaultAppPage(User, RunOption, BaseDetail);
        }
        if (Application.CheckObject(User, RunOption, PlatformObject.AppVerify))
            return Application.OpenObject(User, RunOption, PlatformObject.AppVerify, true, BaseDetail);

        // The built form posts to /user/login/, not /user/verify/; AppLogin then finds CheckUser
        // true and routes back here with the posted UserCode.
        using (AdvObjectItem AppAppVerify = new AdvObjectItem("Page", ComponentType.Form))
        {
            AppAppVerify.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/login/");
            AppAppVerify.Items = new AdvObjectItems();
            AppAppVerify.Class.Append("sp-wp-12 sp-m-auto");

            // The current user name is shown as a label so the account being verified is visible
            // next to the code field.
            AdvObjectItem UserName = AppAppVerify.Items.Add("UserName", ComponentType.Label);
            UserName.Title = new AdvObjectPart(User.Title(Titles.UserName));
            UserName.Value = new ActionResult(User.UserName);

            AdvObjectItem UserCode = AppAppVerify.Items.Add("UserCode", ComponentType.TextBox);
            UserCode.Title = new AdvObjectPart(User.Title(Titles.Confirm));
            string GuidVerify = Code.GetGuid();
            AdvObjectItem login = AppAppVerify.Items.Add("login", ComponentType.Button, HtmlButtonType.Form);
            login.Title = new AdvObjectPart(User.Title(Titles.Login));
            login.Action = new ActionResult("/?security=" + GuidVerify);
            login.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            login.AddAttribute(ItemAttribute.Ultra_Target, "divLoginResult");

            AdvObjectItem Submit = AppAppVerify.Items.AddByDivision("confirm", ComponentType.Button, "sp-none");
            Submit.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
            Submit.Action = new ActionResult("/?security="+ GuidVerify);
            Submit.Title = new AdvObjectPart(User.Title(Titles.Login));

            // The logout link goes to /user/logout/ with this form's GUID, ending the
            // half-finished sign-in through AppLogout.
            AdvObjectItem Logout = AppAppVerify.Items.Add("Logout", ComponentType.Label);
            Logout.Value = new ActionResult( User.Title(Titles.Logout));
            Logout.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/logout/?security=" + GuidVerify);
            Logout.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

            return ElementCompiler.Compile(User, RunOption, AppAppVerify, RunOption.DrawOption, (AdvDataRow)null, BaseDetail);
        }
    }
    /// <summary>
    /// Handles the recovery sub-routes. The base path given to GetActionType is DefaultUserUrl plus
    /// /recovery/ without DefaultWebAppUrl, unlike the one AppUser uses.
    /// </summary>
    public static ActionResult AppRecovery(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        switch (Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/")))
        {
            // email, mobile, check and password draw forms in this class, while verify, confirm
            // and change are handed to AccountControl.
            case "email":
                return RecoveryEmail(User, RunOption, BaseDetail);

            case "mobile":
                return RecoveryMobile(User, RunOption, BaseDetail);

            case "verify":
                return AccountControl.RecoveryVerify(User, RunOption, BaseDetail);

            case "check":
                return CheckMobile(User, RunOption, BaseDetail);

            case "confirm":
                return AccountControl.ConfirmMobile(User, RunOption, BaseDetail);

            case "password":
                return RecoveryPassword(User, RunOption, BaseDetail);

            case "change":
                return AccountControl.ChangePassword(User, RunOption, BaseDetail);
        }

        // With no sub-action, the email and mobile forms are stacked into one result, each only
        // when the business setting enables it.
        ActionResult Result = new ActionResult(ResultType.Success);
        if (User.Business(RunOption) != null)
        {
            if (User.Business(RunOption).Setting.UserRecoveryEmail)
                Result.Append(RecoveryEmail(User, RunOption, BaseDetail));

            if (User.Business(RunOption).Setting.UserRecoveryMobile)
                Result.Append(RecoveryMobile(User, RunOption, BaseDetail));
        }

        // With no business, or with both recovery methods disabled, nothing has been appended, and
        // a note suggesting to contact support is shown instead.
        if (Result.IsNullOrEmpty())
            Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Recovery),
                User.Suggestion(Suggestions.CallWithSupport), "", "", ""));

        return Result;
    }
    /// <summary>
    /// Draws the email recovery form; the page is marked NoCache, titled with the RecoveryEmail
    /// message and given a header URL under DefaultAdminUrl.
    /// </summary>
    private static ActionResult RecoveryEmail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        RunOption.Page.CacheType = CacheType.NoCache;
        RunOption.Page.Header.SetTitle(User.Message(Messages.RecoveryEmail));
        RunOption.Page.Header.Url = "/" + Application.DefaultAdminUrl;

        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
            Form.Class.Append("sp-f-flat");
            // A hidden Confirm field carrying the text True is posted along with the email and
            // captcha.
            AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.Hidden);

            Confirm.Value = new ActionResult(true.ToString());
            AdvObjectItem UserEmail = Form.Items.Add("UserEmail", ComponentType.TextBox);

            UserEmail.Title = new AdvObjectPart( User.Title(Titles.Email));

            UserEmail.Confirm = ConfirmType.Email;
            UserEmail.PlaceHolder = User.Title(Titles.Email);

            UserEmail.IsRequired =  true  ;

            // Email, captcha and button get DataIndex and TabIndex 0, 1 and 2 in that order.
            UserEmail.DataIndex = 0;
            UserEmail.TabIndex = 0;

            AdvObjectItem Captcha =  Form.Items.Add("Captcha", ComponentType.Captcha);

            Captcha.Title = new AdvObjectPart( User.Title(Titles.Captcha) );
            Captcha.IsRequired = true;
            Captcha.DataIndex = 1;
            Captcha.TabIndex = 1;

            string GuidRecovery = Code.GetGuid();
            AdvObjectItem SendEmail = Form.Items.Add("SendEmail", ComponentType.Button, HtmlButtonType.Form);
            SendEmail.Title = new AdvObjectPart( User.Title(Titles.SendEmail));
            // The /verify/ action names the verify sub-action that AppRecovery hands to
            // AccountControl.RecoveryVerify, and its reply is written into divRecoveryMessage.
            SendEmail.Action = new ActionResult("/verify/?security="+ GuidRecovery);
            SendEmail.AddAttribute(ItemAttribute.Ultra_Target, "divRecoveryMessage");
            SendEmail.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            SendEmail.DataIndex = 2;
            SendEmail.TabIndex = 2;

            // divRecoveryMessage is the empty NoContainer division that receives that reply.
            AdvObjectItem divRecoveryMessage =  Form.Items.Add("divRecoveryMessage", ComponentType.Division, HtmlDivisionType.NoContainer);

            AdvObjectItem LoginLink = Form.Items.Add("LoginLink", ComponentType.Label);

            LoginLink.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/login/?security=" + GuidRecovery));
            LoginLink.Value = new ActionResult( User.Title(Titles.Login));
            LoginLink.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());
            LoginLink.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Same shape as RecoveryEmail but asks for a mobile number; its form action and
    /// forgot-password link include DefaultWebAppUrl, and one GUID made before the form is shared
    /// by the button and both links.
    /// </summary>
    private static ActionResult RecoveryMobile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        RunOption.Page.CacheType = CacheType.NoCache;
        RunOption.Page.Header.SetTitle(User.Message(Messages.RecoveryMobile));
        RunOption.Page.Header.Url = "/" + Application.DefaultAdminUrl;

        string GuidRecovery = Code.GetGuid();

        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {


            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl, "/recovery/"));
            Form.Class.Append("sp-f-flat");

            AdvObjectItem UserMobile = Form.Items.Add("UserMobile", ComponentType.TextBox);
            UserMobile.Title = new AdvObjectPart( User.Title( Titles.Mobile));
            UserMobile.Confirm = ConfirmType.Mobile;
            UserMobile.PlaceHolder = User.Title(Titles.Mobile);
            UserMobile.IsRequired = true;
            UserMobile.DataIndex = 0;
            UserMobile.TabIndex = 0;

            AdvObjectItem Captcha = Form.Items.Add("Captcha", ComponentType.Captcha );
            Captcha.Title = new AdvObjectPart(User.Title(Titles.Captcha));
            Captcha.IsRequired = true;
            Captcha.DataIndex = 1;
            Captcha.TabIndex = 1;

            AdvObjectItem SendMessage = Form.Items.Add("SendMessage",ComponentType.Button, HtmlButtonType.Form);
            SendMessage.Title = new AdvObjectPart(User.Title(Titles.SendMessage));
            SendMessage.Action = new ActionResult("/verify/?security=" + GuidRecovery);
            SendMessage.AddAttribute(ItemAttribute.Ultra_Target, "divRecoveryMessage");
            SendMessage.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            SendMessage.DataIndex = 2;
            SendMessage.TabIndex = 2;

            AdvObjectItem divRecoveryMessage = Form.Items.Add("divRecoveryMessage", ComponentType.Division);
            // Here the NoContainer type is set as a Type attribute instead of being passed to
            // Items.Add as RecoveryEmail does.
            divRecoveryMessage.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

            AdvObjectItem Recovery = Form.Items.Add("Recovery", ComponentType.Label);
            Recovery.Value = new ActionResult(User.Title(Titles.ForgotPassword));
            Recovery.Action = new ActionResult(UltraUrl.Combine(Application.DefaultWebAppUrl,Application.DefaultUserUrl, "/recovery/?security=" + GuidRecovery));
            Recovery.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

            AdvObjectItem Login = Form.Items.Add("Login", ComponentType.Label );
            Login.Value = new ActionResult(User.Title(Titles.Login));

            // Users marked WebApp, as AppDirect sets, get a login link under DefaultWebAppUrl and
            // DefaultUserUrl; all others get one under DefaultUserUrl alone.
            if(User.ObjectPlatform == ObjectPlatform.WebApp)
                Login.Action = new ActionResult(UltraUrl.Combine(Application.DefaultWebAppUrl, Application.DefaultUserUrl,"/Login/?security=" + GuidRecovery));
            else
                Login.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security=" + GuidRecovery));

            Login.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Draws the confirm-code step of mobile recovery. The form's Ultra_Submit attribute and the
    /// Confirm button both name the confirm sub-action, which AppRecovery hands to
    /// AccountControl.ConfirmMobile.
    /// </summary>
    public static ActionResult CheckMobile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem FormLogin = new AdvObjectItem("LoginForm", ComponentType.Form))
        {
            FormLogin.Items = new AdvObjectItems();
            FormLogin.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
             FormLogin.AddAttribute(ItemAttribute.Ultra_Submit, "/confirm/");
            FormLogin.Class.Append("sp-f-flat");

            AdvObjectItem Mobile = FormLogin.Items.Add("Mobile", ComponentType.Hidden);
            Mobile.Title = new AdvObjectPart( User.Title( Titles.Mobile));
            Mobile.IsRequired = true;

            // The confirm code is typed into a password-type input, so it is masked on screen.
            AdvObjectItem ConfirmCode = FormLogin.Items.Add("ConfirmCode", ComponentType.TextBox);
            ConfirmCode.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
            ConfirmCode.Title = new AdvObjectPart( User.Title(Titles.ConfirmCode));
            ConfirmCode.IsRequired = true;
            ConfirmCode.DataIndex = 0;
            ConfirmCode.TabIndex = 0;

            AdvObjectItem Captcha = FormLogin.Items.Add("Captcha", ComponentType.Captcha);

            Captcha.Title = new AdvObjectPart(User.Title(Titles.Captcha));
            Captcha.IsRequired = true;
            Captcha.DataIndex = 1;
            Captcha.TabIndex = 1;
            string GuidConfirm = Code.GetGuid();

            AdvObjectItem Confirm = FormLogin.Items.Add("Confirm", ComponentType.Button, HtmlButtonType.Form);
            Confirm.Title = new AdvObjectPart( User.Title(Titles.Confirm));
            Confirm.Action = new ActionResult("/confirm/?security=" + GuidConfirm);
            Confirm.AddAttribute(ItemAttribute.Ultra_Target, "divLoginResult");
            Confirm.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Confirm.DataIndex = 2;
            Confirm.TabIndex = 2;

            AdvObjectItem ConfirmSubmit = FormLogin.Items.AddByDivision("Confirm", ComponentType.Button,"sp-none");
            ConfirmSubmit.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
            ConfirmSubmit.Title = new AdvObjectPart(User.Title(Titles.Confirm));

            AdvObjectItem Login = FormLogin.Items.Add("Login", ComponentType.Label);
            Login.Value = new ActionResult( User.Title(Titles.Login));
            Login.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security="+ GuidConfirm));
            Login.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

            // divLoginResult is the NoContainer division named as the Confirm button's target for
            // the reply.
            AdvObjectItem divLoginResult = FormLogin.Items.Add("divLoginResult", ComponentType.Division);
            divLoginResult.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

            return ElementCompiler.Compile(User, RunOption, FormLogin, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Draws the new-password form. Without a SecurityCode in BaseDetail it returns an
    /// ErrorNotEnoughParam note; with one, the code travels in a hidden field, in the Change
    /// action's query under Security, and in the forgot-password and login links.
    /// </summary>
    public static ActionResult RecoveryPassword(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string SecurityCode = "";
        if (BaseDetail.IsNullOrEmpty("SecurityCode"))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Recovery,
                Messages.ErrorNotEnoughParam, Suggestions.TryAgain, "", "");
        SecurityCode = BaseDetail["SecurityCode"].ToString();
        using (AdvObjectItem FormLogin = new AdvObjectItem("LoginForm", ComponentType.Form))
        {
            FormLogin.Items = new AdvObjectItems();
            FormLogin.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/"));
            FormLogin.Class.Append("sp-f-flat");

            AdvObjectItem Hidden = FormLogin.Items.Add("SecurityCode", ComponentType.Hidden);
            Hidden.Value = new ActionResult(SecurityCode);

            AdvObjectItem Password = FormLogin.Items.Add("Password", ComponentType.TextBox);
            Password.Title = new AdvObjectPart( User.Title( Titles.Password) );
            Password.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
            Password.IsRequired = true;
            Password.DataIndex = 0;
            Password.TabIndex = 0;
            AdvObjectItem PasswordConfirm = FormLogin.Items.Add("PasswordConfirm", ComponentType.TextBox);
            PasswordConfirm.Title = new AdvObjectPart(User.Title(Titles.Confirm));
            PasswordConfirm.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
            PasswordConfirm.IsRequired = true;
            PasswordConfirm.DataIndex = 1;
            PasswordConfirm.TabIndex = 1;

            AdvObjectItem Change = FormLogin.Items.Add("Change", ComponentType.Button, HtmlButtonType.Form );
            Change.Title = new AdvObjectPart( User.Title( Titles.Change));
            // Change posts to the change sub-action, which AppRecovery hands to
            // AccountControl.ChangePassword, and its reply appears in divRecovery.
            Change.Action = new ActionResult("/change/?Security=" + SecurityCode);
            Change.AddAttribute(ItemAttribute.Ultra_Target, "divRecovery");
            Change.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Change.DataIndex = 2;
            Change.TabIndex = 2;

            AdvObjectItem PasswordSubmit = FormLogin.Items.AddByDivision("Password", ComponentType.Button ,"sp-none");
            PasswordSubmit.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
            Change.Title = new AdvObjectPart(User.Title(Titles.Change));

            AdvObjectItem divRecovery = FormLogin.Items.Add("divRecovery", ComponentType.Division);
            divRecovery.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

            AdvObjectItem Recovery = FormLogin.Items.Add("Recovery", ComponentType.Label);
            Recovery.Value = new ActionResult(User.Title(Titles.ForgotPassword));
            Recovery.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/recovery/?security=" + SecurityCode));
            Recovery.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

            AdvObjectItem Login = FormLogin.Items.Add("Login", ComponentType.Label);
            Login.Value = new ActionResult( User.Title(Titles.Login));
            Login.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/Login/?security="+ SecurityCode));
            Login.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

            return ElementCompiler.Compile(User, RunOption, FormLogin, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Returns a plain Success result without reading any argument; AppValidate, AppCaptcha,
    /// AppUpload and AppPassword below do the same.
    /// </summary>
    public static ActionResult AppConfirm(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
    public static ActionResult AppValidate(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
    public static ActionResult AppCaptcha(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);

    }
    public static ActionResult AppUpload(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
  
    public static ActionResult AppPassword(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);

    }

    /// <summary>
    /// Ends the session through UserControl.Logout first, then picks where to send the user: the
    /// redirect entry when present, otherwise DefaultWebAppUrl.
    /// </summary>
    public static ActionResult AppLogout(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        UserControl.Logout(User, RunOption, "");
        string RedirectUrl;
        if (BaseDetail != null && BaseDetail["redirect"] != null)
        {
            RedirectUrl = BaseDetail["redirect"].ToString();
            // A redirect starting with // or /\ is collapsed to one leading slash, and one not
            // starting with / is placed under DefaultWebAppUrl plus DefaultPlatformUrl. Example:
            // //x/y becomes /x/y, and home becomes DefaultWebAppUrl + DefaultPlatformUrl + home.
            if (RedirectUrl.StartsWith("//") || RedirectUrl.StartsWith("/\\"))
                RedirectUrl = "/" + RedirectUrl.TrimStart('/', '\\');
            if (!RedirectUrl.StartsWith("/"))
                RedirectUrl = Application.DefaultWebAppUrl + Application.DefaultPlatformUrl + RedirectUrl;

        }
        else
            RedirectUrl = Application.DefaultWebAppUrl;

        // The redirect page is not cached and reports /user/logout/ as its header URL.
        RunOption.Page.CacheType = CacheType.NoCache;
        RunOption.Page.Header.Url = Application.DefaultWebAppUrl + "/user/logout/";

        return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, RedirectUrl, BaseDetail);
    }


}
