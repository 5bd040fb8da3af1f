/*
 * Runs SMS code verification for the selected user's mobile number. Draw turns away users with no
 * mobile and otherwise routes to Confirm or Show. Show reuses a pending request for that mobile,
 * or sends a code and records a new request, then draws a form that carries the request value in a
 * hidden Security field. Confirm needs that field and the entered code to find the request,
 * refuses it once it is over three minutes old, and otherwise marks the user verified and
 * redirects.
 */
using System;
using System.Linq;

internal static class AccountVerifySms
{
    private static string BaseUrl = "/user/verify/smsKey/";

    /// <summary>
    /// This is the same check as in the authenticator step: only "/a" or "~/a" style paths pass. A
    /// slash or backslash right after the prefix, a control character or an empty string is
    /// rejected.
    /// </summary>
    private static bool IsLocalUrl(string Url)
    {
        if (string.IsNullOrEmpty(Url) || Url.Any(char.IsControl))
        {
            return false;
        }
        if (Url[0] == '/')
        {
            return Url.Length == 1 || (Url[1] != '/' && Url[1] != '\\');
        }
        if (Url.Length > 1 && Url[0] == '~' && Url[1] == '/')
        {
            return Url.Length == 2 || (Url[2] != '/' && Url[2] != '\\');
        }
        return false;
    }

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
    {
        // This runs before the action type is read, so a user with no mobile gets the
        // mobile-not-found error page for every action, including confirm.
        if (string.IsNullOrEmpty(SelectUser.UserMobile))
        {
            using (ActionMessage Message = new ActionMessage(ResultType.Error, Messages.ErrorNotSetCode))
            {
                Message.Note = User.Message(Messages.MobileNotFound);
                return UltraPage.ShowError(User, RunOption, Message);
            }
        }
        else if (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl) == "confirm")
        {
            return Confirm(User, RunOption, BaseDetail, SelectUser);
        }
        else
        {
            return Show(User, RunOption, BaseDetail, SelectUser);
        }
    }
    public static ActionResult Confirm(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
    {
        // Both the entered code and the Security value from Show's hidden field are required; an
        // empty value in either gives the not-enough-parameters message.
        if (BaseDetail != null && BaseDetail.IsNullOrEmpty("UserCode") == false && BaseDetail.IsNullOrEmpty("Security") == false)
        {
            ActionMessage Message;
            // A null request means nothing matched this mobile, security value and code, and leads
            // to the invalid-code message.
            UserRequest Request = UserRequestHandler.Check(User, RunOption, SelectUser.UserMobile, BaseDetail["Security"].ToString(), BaseDetail["UserCode"].ToString(), out Message);
            if (Request != null)
            {
                // Age is measured against the local clock. A request made 4 minutes ago gives 4 >
                // 3 and is refused with a logged error, while one exactly 3 minutes old still
                // passes.
                if ((System.DateTime.Now - Request.RequestDate).TotalMinutes > 3)
                {
                    // The log entry stores the serialized run options, and the error page shows
                    // its id.
                    long LogId = Application.Savelog(User, RunOption, LogType.Action, ResultType.Error, "Register", "RegisterByMobile", RunOption.SaveToJson(User));
                    return UltraPage.ShowError(User, RunOption, LogId, Titles.Authorization, Messages.ErrorNotFindData, Suggestions.PleaseControlData);
                }
                else
                {
                    // This success path matches the authenticator step: Verification status, the
                    // secure flag, then a redirect to "/admin/" unless a local redirect was
                    // posted.
                    User.Status = UserStatus.Verification;
                    User.IsSecure = true;
                    string RedirectUrl = "/admin/";

                    if (BaseDetail.IsNullOrEmpty("redirect") == false && IsLocalUrl(BaseDetail["redirect"].ToString()))
                    {
                        RedirectUrl = BaseDetail["redirect"].ToString();
                    }
                    return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, RedirectUrl, BaseDetail);
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.ErrorInvalidCode));
            }
        }
        else
        {
            return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
        }
    }
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
    {
        // A pending request for this mobile is reused, so drawing the page again sends no further
        // SMS.
        UserRequest Request = UserRequestHandler.Check(User, RunOption, SelectUser.UserMobile);
        if (Request == null)
        {
            // A code is sent only when no request exists. A failed send ends with an error page,
            // and a successful send's ResultId is passed to Genarate for the new request.
            SqlResult Result = UserHandler.SendCode(User, RunOption, SelectUser.UserMobile);
            if (Result.ResultType != ResultType.Successful)
            {
                using (ActionMessage Message = new ActionMessage(ResultType.Error, Messages.ErrorSendMessage))
                {
                    Message.Note = User.Message(Messages.ErrorSendMessage);
                    return UltraPage.ShowError(User, RunOption, Message);
                }
            }
            else
            {
                ActionMessage Message;
                Request = UserRequestHandler.Genarate(User, RunOption, SelectUser.UserMobile, Result.ResultId, out Message);
            }
        }
        // Request can still be null here if generating it failed, which ends in the in-process
        // error page.
        if (Request != null)
        {
            // The custom-object check comes after the code is sent, so a registered VerifySms
            // object still has a request in place.
            if (Application.CheckObject(User, RunOption, PlatformObject.VerifySms))
            {
                return Application.OpenObject(User, RunOption, PlatformObject.VerifySms, true, BaseDetail.GetList());
            }
            using (AdvObjectItem MainPage = new AdvObjectItem("Page", ComponentType.Division))
            {
                MainPage.Items = new AdvObjectItems();

                AdvObjectItem MainDiv = MainPage.Items.Add("AppDiv", ComponentType.Division, HtmlDivisionType.NoContainer);
                MainDiv.Items = new AdvObjectItems();
                MainDiv.Class.Append("sp-c-12");
                MainDiv.Class.Append("sp-center");

                AdvObjectItem App = MainDiv.Items.Add("App", ComponentType.Picture, HtmlPictureType.Image);
                App.Title = new AdvObjectPart(User.Title(Titles.Application));
                App.Image = User.CreateIcon(RunOption, "/images/verifySms.png");
                App.Class.Append("sp-logo");

                AdvObjectItem Container = MainPage.Items.Add("Form", ComponentType.Form);
                Container.Class.Append("sp-f-flat");
                Container.Items = new AdvObjectItems();
                Container.Action = User.CreateUrl(RunOption, BaseUrl);

                if (User.Language.IsRightToLeft)
                {
                    Container.Class.Append("sp-f-rtl");
                }

                // Carries the request value back to Confirm, which reads it as "Security".
                var Security = Container.Items.Add("Security", ComponentType.Hidden);
                Security.Value = new ActionResult(Request.RequestValue);

                // A redirect passed to this page is kept in a hidden field so the confirm post
                // carries it.
                if (BaseDetail.IsNullOrEmpty("redirect") == false)
                {
                    var RedirectUrl = Container.Items.Add("Redirect", ComponentType.Hidden);
                    RedirectUrl.Value = new ActionResult(BaseDetail["redirect"].ToString());
                }

                AdvObjectItem UserName = Container.Items.Add("UserName", ComponentType.Label);
                UserName.Title = new AdvObjectPart(User.Title(Titles.UserName));
                UserName.Value = new ActionResult(User.UserName);

                AdvObjectItem UserCode = Container.Items.Add("UserCode", ComponentType.TextBox);
                UserCode.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                UserCode.ItemDataIndex = 0;
                UserCode.ItemTabIndex = 0;
                UserCode.ItemIsRequired = true;

                AdvObjectItem Login = Container.Items.Add("login", ComponentType.Button, HtmlButtonType.Form);
                Login.Title = new AdvObjectPart(User.Title(Titles.Login));
                // The visible button runs "/confirm/" and draws the answer into divLoginResult.
                Login.Action = new ActionResult("/confirm/");
                Login.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                Login.AddAttribute(ItemAttribute.Ultra_Target, "divLoginResult");
                Login.ItemDataIndex = 1;
                Login.ItemTabIndex = 1;

                // AddByDivision adds this with the "sp-none" class; it is a plain submit-type
                // button that also posts to "/confirm/".
                AdvObjectItem LoginDiv = Container.Items.AddByDivision("confirm", ComponentType.Button, "sp-none");
                LoginDiv.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
                LoginDiv.Action = new ActionResult("/confirm/");
                LoginDiv.Title = new AdvObjectPart(User.Title(Titles.Login));


                AdvObjectItem Selection = Container.Items.Add("selection", ComponentType.Label, HtmlLabelType.Span);
                Selection.Value = new ActionResult(User.Title(Titles.TryAnotherWay));
                // The try-another-way link goes to "/selection/" under the parent route of BaseUrl
                // and passes the request value as security.
                Selection.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/selection/?security=" + Request.RequestValue);
                Selection.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

                AdvObjectItem LogoutAction = Container.Items.Add("Logout", ComponentType.Label, HtmlLabelType.Span);
                LogoutAction.Value = new ActionResult(User.Title(Titles.Logout));
                // The logout link is built from Application.DefaultUserUrl and also carries the
                // request value.
                LogoutAction.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl,"/logout/?security="+Request.RequestValue));
                LogoutAction.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

                AdvObjectItem Panel1 = Container.Items.Add("divLoginResult", ComponentType.Division, HtmlDivisionType.NoContainer);

                return PlatformAccount.LoginContainer(User, RunOption, Titles.Verify
                   , User.Message(Messages.SmsVerificationNote), ElementCompiler.Compile(User, RunOption, MainPage, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
            }
        }
        else
        {
            using (ActionMessage Message = new ActionMessage(ResultType.Error, Messages.ErrorInProcess))
            {
                Message.Note = User.Message(Messages.ErrorSendMessage);
                return UltraPage.ShowError(User, RunOption, Message);
            }
        }
    }
}
