/*
 * Routes a signed-in user to a second-step account verification page. Draw sends requests without
 * a checked user, or without a stored user record, to the login page. It then switches to the
 * "login" theme when one exists and sends administrators who are already secure straight on to a
 * redirect target. Other users get either the method list built by Selection or the page for one
 * verify method. That method comes from the URL action or the business option's UserVerifyType,
 * and the page is drawn by AccountVerifyAuth, AccountVerifySms or AccountVerifyApp with the loaded
 * UserInfo.
 */
using System;
using System.Web;

/// <summary>
/// Account Verify Process
/// </summary>
internal static class AccountVerify
{
    /// <summary>
    /// The base URL.
    /// </summary>
    private static string BaseUrl = "/user/verify/";

    /// <summary>
    /// Determines whether the redirect address points to a path on this site.
    /// </summary>
    /// <param name="Url">The redirect address.</param>
    /// <returns><c>true</c> if the address is a local path.</returns>
    private static bool IsLocalRedirect(string Url)
    {
        // Decodes once and trims so encoded or padded input is judged by its plain form; for
        // example "%2F%2Fhost" becomes "//host" and is rejected below. A null Url becomes empty
        // and returns false.
        string Value = HttpUtility.UrlDecode(Url ?? string.Empty).Trim();
        // An application-relative "~/path" is reduced to "/path" so it passes the leading slash
        // test.
        if (Value.StartsWith("~/"))
        {
            Value = Value.Substring(1);
        }
        foreach (char Item in Value)
        {
            // Any control character, such as a tab or newline inside the value, makes the address
            // non-local whatever the rest holds.
            if (char.IsControl(Item))
            {
                return false;
            }
        }
        // Accepts only a single leading slash: "/" and "/admin/x" pass, while "//host", "/\host",
        // "admin/" and "" fail. The Length == 1 test keeps Value[1] from being read past the end.
        return Value.Length > 0 && Value[0] == '/' && (Value.Length == 1 || (Value[1] != '/' && Value[1] != '\\'));
    }

    /// <summary>
    /// Draws the result.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>ActionResult.</returns>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // check
        if (!User.CheckUser())
        {
            // Without a checked user there is nothing to verify, so the request is sent to
            // "/login/" under the default user URL.
            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseSelectLogin, UltraUrl.Combine(Application.DefaultUserUrl, "/login/"), BaseDetail);
        }

        // Loads the stored record for the session's user id; this same UserInfo is handed to the
        // selection page and to every method page below.
        UserInfo GetUser = UserHandler.Get(User, RunOption, (int)User.UserId);
        if (GetUser == null)
        {
            // A session whose user id has no stored record is treated the same as a missing login.
            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseSelectLogin, UltraUrl.Combine(Application.DefaultUserUrl, "/login/"), BaseDetail);
        }

        // change theme
        if (ThemesCompiler.Exist(User, RunOption, "login"))
        {
            // A theme named "login" is used when present so the verify pages share the login look;
            // otherwise the page is drawn with no theme.
            RunOption.ThemesType = ThemesType.CustomThemes;
            RunOption.Themes = "login";
        }
        else
        {
            RunOption.ThemesType = ThemesType.EmptyThemes;
        }

        // administrator
        if (User.IsAdministrator && User.IsSecure)
        {
            // change session
            User.IsSecure = true;
            // An administrator who is already secure skips the code step: the session is marked as
            // verified and sent on without entering a code.
            User.Status = UserStatus.Verification;

            // redirect administrator panel home page
            string Redirect = "/admin/";
            // The caller's redirect is used only when IsLocalRedirect accepts it, so an off-site
            // value such as "//host" falls back to "/admin/".
            if (!BaseDetail.IsNullOrEmpty("redirect") && IsLocalRedirect(BaseDetail["redirect"].ToString()))
            {
                Redirect = BaseDetail["redirect"].ToString();
            }

            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Redirect, BaseDetail);
        }

        // standard user
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // The selection test ignores case, so "Selection" and "SELECTION" also show the method
        // list.
        if (string.Equals(ActionType, "selection", StringComparison.OrdinalIgnoreCase))
        { // page for select one of recovery method
            return Selection(User, RunOption, BaseDetail, GetUser);
        }

        // The site-wide UserVerifyType is the method used when the URL names no action.
        UserVerifyType UserVerifyType = User.Business(RunOption).Option.UserVerifyType;
        if (!string.IsNullOrEmpty(ActionType))
        {
            // A named action replaces that default; it is converted with Code.ToEnum, which is
            // given appkey as its second argument.
            UserVerifyType = Code.ToEnum(ActionType, UserVerifyType.appkey);
        }

        // redirect by type
        switch (UserVerifyType)
        {
            // Each method page receives the same parameters and user record and reads its own
            // sub-action under its own base URL.
            case UserVerifyType.authkey:
                {
                    // auth
                    return AccountVerifyAuth.Draw(User, RunOption, BaseDetail, GetUser);
                }
            case UserVerifyType.smskey:
                {
                    // sms
                    return AccountVerifySms.Draw(User, RunOption, BaseDetail, GetUser);
                }
            case UserVerifyType.appkey:
                {
                    // app
                    return AccountVerifyApp.Draw(User, RunOption, BaseDetail, GetUser);
                }
            // Any value without its own case is drawn by the app page, exactly as appkey is.
            default:
                {
                    return AccountVerifyApp.Draw(User, RunOption, BaseDetail, GetUser);
                }
        }
    }

    /// <summary>
    /// Selection of verify
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <param name="SelectUser"></param>
    /// <returns></returns>
    private static ActionResult Selection(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
    {
        // check object
        if (Application.CheckObject(User, RunOption, PlatformObject.VerifySelection))
        {
            // A configured VerifySelection object replaces the built-in page entirely and receives
            // the request parameters.
            return Application.OpenObject(User, RunOption, PlatformObject.VerifySelection, true, BaseDetail.GetList());
        }
        else
        {
            // start
            using (AdvObjectItem DefaultObject = new AdvObjectItem("Page", ComponentType.Division))
            {
                // generate request hash
                string security = Code.GetGuid(0, "");

                // style
                DefaultObject.Class.Append("sp-p");
                DefaultObject.Items = new AdvObjectItems();
                // Right-to-left languages get the extra sp-p-rtl class on the outer page division.
                if (User.Language.IsRightToLeft)
                {
                    DefaultObject.Class.Append("sp-p-rtl");
                }

                // division Auth
                AdvObjectItem AuthDiv = DefaultObject.Items.Add("AuthDiv", ComponentType.Division);
                // Each method block follows one pattern: a child item list, a clickable span whose
                // Action is BaseUrl plus the method name, and a note division styled sp-p-note.
                AuthDiv.Items = new AdvObjectItems();
                AdvObjectItem AuthKey = AuthDiv.Items.Add("AuthKey", ComponentType.Label, HtmlLabelType.Span);
                AuthKey.Title = new AdvObjectPart(User.Title(Titles.Authenticator));
                AuthKey.Value = new ActionResult(User.Title(Titles.Authenticator));
                // All three links share the one security value generated for this render, so every
                // choice on the page carries the same query parameter.
                AuthKey.Action = User.CreateUrl(RunOption, UltraUrl.Combine(BaseUrl, "/authkey/?security=" + security));
                AuthKey.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);
                AdvObjectItem AuthNote = AuthDiv.Items.Add("AuthNote", ComponentType.Division);
                AuthNote.Value = new ActionResult(User.Message(Messages.AuthenticatorNote));
                AuthNote.Class.Append("sp-p-note");

                // division sms
                AdvObjectItem SmsDiv = DefaultObject.Items.Add("SmsDiv", ComponentType.Division);
                SmsDiv.Items = new AdvObjectItems();
                AdvObjectItem SmsKey = SmsDiv.Items.Add("SmsKey", ComponentType.Label, HtmlLabelType.Span);
                SmsKey.Title = new AdvObjectPart(User.Title(Titles.SmsVerification));
                SmsKey.Value = new ActionResult(User.Title(Titles.SmsVerification));
                SmsKey.Action = User.CreateUrl(RunOption, UltraUrl.Combine(BaseUrl, "/smskey/?security=" + security));
                SmsKey.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);
                AdvObjectItem SmsNote = SmsDiv.Items.Add("SmsNote", ComponentType.Division);
                SmsNote.Value = new ActionResult(User.Message(Messages.SmsVerificationNote));
                SmsNote.Class.Append("sp-p-note");

                // division app
                AdvObjectItem AppDiv = DefaultObject.Items.Add("AppDiv", ComponentType.Division);
                AppDiv.Items = new AdvObjectItems();
                AdvObjectItem AppKey = AppDiv.Items.Add("AppKey", ComponentType.Label, HtmlLabelType.Span);
                AppKey.Title = new AdvObjectPart(User.Title(Titles.AppVerification));
                AppKey.Value = new ActionResult(User.Title(Titles.AppVerification));
                AppKey.Action = User.CreateUrl(RunOption, UltraUrl.Combine(BaseUrl, "/appkey/?security=" + security));
                AppKey.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);
                AdvObjectItem AppNote = AppDiv.Items.Add("AppNote", ComponentType.Division);
                AppNote.Value = new ActionResult(User.Message(Messages.AppVerificationNote));
                AppNote.Class.Append("sp-p-note");

                // division hardware
                AdvObjectItem HardDiv = DefaultObject.Items.Add("HardDiv", ComponentType.Division);
                HardDiv.Items = new AdvObjectItems();
                AdvObjectItem HardKey = HardDiv.Items.Add("HardKey", ComponentType.Label, HtmlLabelType.Span);
                HardKey.Title = new AdvObjectPart(User.Title(Titles.HardwareVerification));
                HardKey.Value = new ActionResult(User.Title(Titles.HardwareVerification));
                // Hardware and biometric entries are read-only and are given no Action, so they
                // are listed without a link target.
                HardKey.ItemIsReadOnly = true;
                HardKey.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);
                AdvObjectItem HardNote = HardDiv.Items.Add("HardNote", ComponentType.Division);
                HardNote.Value = new ActionResult(User.Message(Messages.HardwareVerificationNote));
                HardNote.Class.Append("sp-p-note");

                // division bio
                AdvObjectItem BioDiv = DefaultObject.Items.Add("BioDiv", ComponentType.Division);
                BioDiv.Items = new AdvObjectItems();
                AdvObjectItem BioKey = BioDiv.Items.Add("BioKey", ComponentType.Label, HtmlLabelType.Span);
                BioKey.Title = new AdvObjectPart(User.Title(Titles.BiometricVerification));
                BioKey.Value = new ActionResult(User.Title(Titles.BiometricVerification));
                BioKey.ItemIsReadOnly = true;
                BioKey.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);
                AdvObjectItem BioNote = BioDiv.Items.Add("BioNote", ComponentType.Division);
                BioNote.Value = new ActionResult(User.Message(Messages.BiometricVerificationNote));
                BioNote.Class.Append("sp-p-note");

                // The built tree is compiled with the request parameters and placed in the shared
                // login container under the Verify title with an empty message.
                return PlatformAccount.LoginContainer(User, RunOption, Titles.Verify, "", ElementCompiler.Compile(User, RunOption, DefaultObject, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
            }
        }
    }
}
