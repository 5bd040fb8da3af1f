/*
 * Drives the authenticator-code check. Draw takes the action name under BaseUrl and hands off to
 * Show, Confirm or Resend. Show draws a code-entry form, or a registered custom object, whose
 * button posts to the confirm action. Confirm checks the code and, on success, marks the user
 * verified and redirects. IsLocalUrl decides whether a posted redirect target may be used.
 */
using System;
using System.Linq;

internal static class AccountVerifyAuth
{
    /// <summary>
    /// Route root that Draw passes to Code.GetActionType to split off the action name, and that
    /// Show uses as the form's action URL.
    /// </summary>
    private static string BaseUrl = "/user/verify/authkey/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail,UserInfo SelectUser)
    {
        // Any action other than "confirm" or "resend", including none, falls through to Show, so a
        // plain visit to the route draws the form.
        switch (Code.GetActionType(User, RunOption,BaseDetail.GetList(), BaseUrl))
        {
            case "confirm":
                return Confirm(User, RunOption, BaseDetail, SelectUser);
            case "resend":
                return Resend(User, RunOption, BaseDetail, SelectUser);
            default:
                return Show(User, RunOption, BaseDetail, SelectUser);
        }
    }
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail,UserInfo SelectUser)
    {
        // A custom object registered for VerifyAuth replaces the built-in form entirely.
        if (Application.CheckObject(User, RunOption, PlatformObject.VerifyAuth))
        {
            return Application.OpenObject(User, RunOption, PlatformObject.VerifyAuth, true, BaseDetail.GetList());
        }
        else
        {
            using (AdvObjectItem Container = new AdvObjectItem("Form", ComponentType.Form))
            {
                // A new GUID is made for each drawing and appended as the security query value to
                // both the form's submit URL and the button's URL.
                string Security = Code.GetGuid();
                Container.Class.Append("sp-f-flat");

                Container.Items = new AdvObjectItems();
                Container.Action = User.CreateUrl(RunOption, BaseUrl);
                Container.AddAttribute(ItemAttribute.Ultra_Submit, "/confirm/?security=" + Security);
                if (User.Language.IsRightToLeft)
                {
                    Container.Class.Append("sp-f-rtl");
                }

                // The authenticator's code, posted to "/confirm/" with the button below, whose answer
                // is drawn into divLoginResult.
                AdvObjectItem UserCode = Container.Items.Add("UserCode", ComponentType.TextBox);
                UserCode.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                UserCode.ItemDataIndex = 0;
                UserCode.ItemTabIndex = 0;
                UserCode.ItemIsRequired = true;

                AdvObjectItem Login = Container.Items.Add("login", ComponentType.Button, HtmlButtonType.Form);
                Login.Title = new AdvObjectPart(User.Title(Titles.Login));
                Login.Action = new ActionResult("/confirm/?security=" + Security);
                Login.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                Login.AddAttribute(ItemAttribute.Ultra_Target, "divLoginResult");
                Login.ItemDataIndex = 1;
                Login.ItemTabIndex = 1;

                Container.Items.Add("divLoginResult", ComponentType.Division, HtmlDivisionType.NoContainer);

                return PlatformAccount.LoginContainer(User, RunOption, Titles.Verify
                    , User.Message(Messages.AuthenticatorNote), ElementCompiler.Compile(User, RunOption,Container , RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
            }
        }
    }

    public static ActionResult Confirm(AdvUser User, RunOption RunOption, Parameters BaseDetail,UserInfo SelectUser)
    {
        // A missing UserCode gives the not-enough-parameters message, not the invalid-code one.
        if (BaseDetail != null && BaseDetail.IsNull("UserCode") == false)
        {
            if (UserHandler.CheckCode(User, RunOption, BaseDetail.GetList(), BaseDetail["UserCode"].ToString()))
            {
                // The user is moved to Verification status and flagged secure only after the code
                // checks out; a failed check changes neither.
                User.Status = UserStatus.Verification;
                User.IsSecure = true;
                string RedirectUrl = "/admin/";

                if (BaseDetail.IsNullOrEmpty("redirect") == false && IsLocalUrl(BaseDetail["redirect"].ToString()))
                {
                    RedirectUrl = BaseDetail["redirect"].ToString();
                }

                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, RedirectUrl, BaseDetail);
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
    public static ActionResult Resend(AdvUser User, RunOption RunOption, Parameters BaseDetail,UserInfo SelectUser)
    {
        return new ActionResult(ResultType.Successful);
    }
    private static bool IsLocalUrl(string Url)
    {
        // Empty strings and any string holding a control character, such as a newline or tab, are
        // rejected first.
        if (string.IsNullOrEmpty(Url) || Url.Any(char.IsControl))
        {
            return false;
        }
        // Root-relative paths pass unless the second character is '/' or '\\': "/" and "/a" pass,
        // while "//a" and "/\\a" fail.
        if (Url[0] == '/')
        {
            return Url.Length == 1 || (Url[1] != '/' && Url[1] != '\\');
        }
        // The same rule applies to "~/" paths at the third character, so "~/" and "~/a" pass and
        // "~//a" fails. Anything else, including absolute URLs, returns false.
        if (Url.Length > 1 && Url[0] == '~' && Url[1] == '/')
        {
            return Url.Length == 2 || (Url[2] != '/' && Url[2] != '\\');
        }
        return false;
    }
}
