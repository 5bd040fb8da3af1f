/*
 * Runs the app-code verification step under "/user/verify/appkey/". Draw sends the "confirm"
 * action to Confirm and anything else to Show. Show renders a form unless a configured VerifyApp
 * object replaces it. The form holds a required UserCode box, a hidden security value, the
 * incoming redirect, a link back to the method list and a logout link. Confirm checks the posted
 * UserCode with UserHandler.CheckCode and, on success, marks the session verified and secure
 * before redirecting to a local address or "/admin/".
 */
using System;
using System.Web;

internal static class AccountVerifyApp
{
    /// <summary>
    /// The base URL.
    /// </summary>
    private static string BaseUrl = "/user/verify/appkey/";

    /// <summary>
    /// Determines whether the redirect address points to a path on this site.
    /// </summary>
    /// <param name="Url">The redirect address.</param>
    /// <returns><c>true</c> if the address is a local path.</returns>
    private static bool IsLocalRedirect(string Url)
    {
        // Same steps as the redirect test in AccountVerify: decode once, trim, turn a leading "~/"
        // into "/", then reject any control character.
        string Value = HttpUtility.UrlDecode(Url ?? string.Empty).Trim();
        if (Value.StartsWith("~/"))
        {
            Value = Value.Substring(1);
        }
        foreach (char Item in Value)
        {
            if (char.IsControl(Item))
            {
                return false;
            }
        }
        // Only a path with one leading slash passes; "/x" is local, "//x" and "/\x" are not, and
        // an empty value fails.
        return Value.Length > 0 && Value[0] == '/' && (Value.Length == 1 || (Value[1] != '/' && Value[1] != '\\'));
    }

    /// <summary>
    /// Draws the result.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>ActionResult.</returns>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // Unlike the selection test in AccountVerify, this comparison is case-sensitive, so
        // "Confirm" falls through to Show.
        if (ActionType == "confirm")
        {
            return Confirm(User, RunOption, BaseDetail, SelectUser);
        }
        else
        {
            return Show(User, RunOption, BaseDetail, SelectUser);
        }
    }

    /// <summary>
    /// Confirmation
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <param name="SelectUser"></param>
    /// <returns></returns>
    public static ActionResult Confirm(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
    {
        // UserCode is the name of the text box Show adds, so a posted form supplies it; a null
        // parameter set or a missing code gives ErrorNotEnoughParam.
        if (BaseDetail != null && !BaseDetail.IsNull("UserCode"))
        {
            // check code
            if (UserHandler.CheckCode(User, RunOption, BaseDetail.GetList(), BaseDetail["UserCode"].ToString()))
            {
                // change session
                User.Status = UserStatus.Verification;
                // Status and the secure flag are set only after CheckCode succeeds;
                // AccountVerify.Draw reads IsSecure to let administrators skip this step.
                User.IsSecure = true;

                // redirect administrator panel home page
                string Redirect = "/admin/";
                // The posted redirect value is followed only when it is a local path; otherwise
                // the user lands on "/admin/".
                if (!BaseDetail.IsNullOrEmpty("redirect") && IsLocalRedirect(BaseDetail["redirect"].ToString()))
                {
                    Redirect = BaseDetail["redirect"].ToString();
                }

                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Redirect, BaseDetail);
            }
            else
            {
                // A wrong code returns a bare message result rather than a redirect page, and the
                // session flags stay unchanged.
                return new ActionResult(User.Message(Messages.ErrorInvalidCode));
            }
        }

        return new ActionResult(User.Message(Messages.ErrorNotEnoughParam));
    }

    /// <summary>
    /// Shows the specified user.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <param name="SelectUser">The select user.</param>
    /// <returns>The ActionResult.</returns>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserInfo SelectUser)
    {
        // check object
        if (Application.CheckObject(User, RunOption, PlatformObject.VerifyApp))
        {
            // A configured VerifyApp object replaces the built-in form and receives the request
            // parameters.
            return Application.OpenObject(User, RunOption, PlatformObject.VerifyApp, true, BaseDetail.GetList());
        }
        else
        {
            // start
            using (AdvObjectItem DefaultObject = new AdvObjectItem("Page", ComponentType.Division))
            {
                DefaultObject.Items = new AdvObjectItems();

                AdvObjectItem DivLogo = DefaultObject.Items.Add("AppDiv", ComponentType.Division, HtmlDivisionType.NoContainer);
                DivLogo.Items = new AdvObjectItems();
                DivLogo.Class.Append("sp-c-12");
                DivLogo.Class.Append("sp-center");
                AdvObjectItem ImageLogo = DivLogo.Items.Add("App", ComponentType.Picture, HtmlPictureType.Image);
                ImageLogo.Title = new AdvObjectPart(User.Title(Titles.Application));
                ImageLogo.Image = User.CreateIcon(RunOption, "/images/verifyApp.png");
                ImageLogo.Class.Append("sp-logo");

                // generate request
                string security = Code.GetGuid(0, "");

                AdvObjectItem ItemForm = DefaultObject.Items.Add("Form", ComponentType.Form);
                ItemForm.Class.Append("sp-f-flat");
                ItemForm.Items = new AdvObjectItems();
                // The form posts to BaseUrl with the "/confirm/" suffix from Ultra_Submit, so the
                // request comes back through Draw as the confirm action with this render's
                // security value.
                ItemForm.Action = User.CreateUrl(RunOption, BaseUrl);
                ItemForm.AddAttribute(ItemAttribute.Ultra_Submit, "/confirm/?security=" + security);
                if (User.Language.IsRightToLeft)
                {
                    ItemForm.Class.Append("sp-f-rtl");
                }

                // generate request
                ItemForm.Items.Add("Security", ComponentType.Hidden).Value = new ActionResult(security);
                // The incoming redirect is carried as a hidden field only when present, so it
                // reaches Confirm after the post; it is checked only there.
                if (!BaseDetail.IsNullOrEmpty("redirect"))
                {
                    ItemForm.Items.Add("Redirect", ComponentType.Hidden).Value = new ActionResult(BaseDetail["redirect"].ToString());
                }

                // use information
                AdvObjectItem ItemUserName = ItemForm.Items.Add("UserName", ComponentType.Label, HtmlLabelType.Span);
                ItemUserName.Title = new AdvObjectPart(User.Title(Titles.UserName));
                ItemUserName.Value = new ActionResult(User.UserName);

                // user code
                AdvObjectItem ItemCode = ItemForm.Items.Add("UserCode", ComponentType.TextBox);
                ItemCode.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                // The code box is first in data and tab order (0) and the Login button second (1).
                ItemCode.ItemDataIndex = 0;
                ItemCode.ItemTabIndex = 0;
                ItemCode.ItemIsRequired = true;

                // item login
                AdvObjectItem ItemLogin = ItemForm.Items.Add("login", ComponentType.Button, HtmlButtonType.Form);
                ItemLogin.Title = new AdvObjectPart(User.Title(Titles.Login));
                // Login runs "/confirm/" and targets divLoginResult, the division added last to
                // this form.
                ItemLogin.Action = new ActionResult("/confirm/?security=" + security);
                ItemLogin.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                ItemLogin.AddAttribute(ItemAttribute.Ultra_Target, "divLoginResult");
                ItemLogin.ItemDataIndex = 1;
                ItemLogin.ItemTabIndex = 1;

                // item submit
                AdvObjectItem ItemSubmit = ItemForm.Items.AddByDivision("confirm", ComponentType.Button, "sp-none");
                // This button has HTML type submit and the same Login title, giving the form a
                // native submit besides the Login action.
                ItemSubmit.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit.ToString());
                ItemSubmit.Action = new ActionResult("/?security=" + security);
                ItemSubmit.Title = new AdvObjectPart(User.Title(Titles.Login));

                // selection
                AdvObjectItem ItemSelection = ItemForm.Items.Add("selection", ComponentType.Label, HtmlLabelType.Span);
                ItemSelection.Value = new ActionResult(User.Title(Titles.TryAnotherWay));
                // Built from the parent of BaseUrl plus "/selection/", the action
                // AccountVerify.Draw matches to show the method list.
                ItemSelection.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/selection/?security=" + security);
                ItemSelection.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

                // item logout
                AdvObjectItem ItemLogout = ItemForm.Items.Add("Logout", ComponentType.Label, HtmlLabelType.Span);
                ItemLogout.Value = new ActionResult(User.Title(Titles.Logout));
                // Logout is built under the default user URL and carries the same security value
                // as the other links.
                ItemLogout.Action = User.CreateUrl(RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/logout/?security=" + security));
                ItemLogout.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

                // division login result
                AdvObjectItem DivResult = ItemForm.Items.Add("divLoginResult", ComponentType.Division, HtmlDivisionType.NoContainer);

                // The compiled form is wrapped in the login container with the app verification
                // title and AppVerificationNote as its message.
                return PlatformAccount.LoginContainer(User, RunOption, Titles.AppVerification, User.Message(Messages.AppVerificationNote), ElementCompiler.Compile(User, RunOption, DefaultObject, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
            }
        }
    }
}
