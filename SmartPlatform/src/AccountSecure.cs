/*
 * Guards a session with a second confirmation code. Until User.IsSecure is set, the page offers a
 * password box with Send and Confirm buttons that post back to /user/secure/ as the verify and
 * confirm actions. Verify sends a code; confirm checks the typed code, marks the user secure and
 * redirects. Once the user is secure, any later visit redirects or shows a note. A posted redirect
 * value is carried in a hidden field and is followed only when it is a local path.
 */
using System;
using System.Linq;
public static class AccountSecure
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        // Users who are already secure skip the form: a redirect parameter sends them on, and
        // otherwise a note says they are secure.
        if (User.IsSecure)
        {
            if (!BaseDetail.IsNullOrEmpty("redirect"))
            {
                return Redirect( User,  RunOption,  BaseDetail);
            }
            return UltraPage.ShowNote(User, RunOption, ResultType.Ok, Titles.Security, Messages.UserIsSecure, Suggestions.None, "", "");
        }

        // The action type is read relative to "/user/secure/", so the buttons' "/verify/" and
        // "/confirm/" actions select the branches below.
        var Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/user/secure/");
        switch (Action)
        {
            case "verify":
                return LoginVerify(User, RunOption, BaseDetail);
            case "confirm":
                return LoginConfirm(User, RunOption, BaseDetail);
            default:
                // The default branch draws the form with admin themes.
                RunOption.ThemesType = ThemesType.AdminThemes;
                ActionResult ActionResult;
                using (var Page = new AdvObjectItem("Form", ComponentType.Form))
                {
                    Page.Action = new ActionResult("/user/secure/");
                    Page.Items = new AdvObjectItems();
                    Page.Class.Append(PlatformClass.sp_f_flat);
                    // The redirect target is copied into a hidden field so it survives the verify
                    // and confirm posts.
                    var HiddenRedirect= Page.Items.Add("redirect", ComponentType.Hidden);
                    if(BaseDetail["redirect"] != null)
                    {
                        HiddenRedirect.Value = new ActionResult(BaseDetail["redirect"].ToString());
                    }
                    var Image = Page.Items.Add("Image", ComponentType.Picture);
                    Image.Title = new AdvObjectPart(User.Title(Titles.Access));
                    Image.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/large/Access.png"));
                    Image.Class.Append("sp-center");

                    var Number = Page.Items.Add("UserCode", ComponentType.TextBox);
                    Number.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                    Number.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
                    Number.ItemIsRequired = true;

                    var Buttons= Page.Items.Add("Buttons", ComponentType.Buttons);
                    Buttons.Items = new AdvObjectItems();

                    var OK = Buttons.Items.Add("Send", ComponentType.Button, HtmlButtonType.Form);
                    OK.Title = new AdvObjectPart(User.Title(Titles.Send));
                    OK.Action = new ActionResult("/verify/");
                    OK.Class.Append(PlatformClass.sp_btn);
                    OK.Class.Append("sp-btn-send");
                    // Both buttons write their response into the divChange division added beneath
                    // them.
                    OK.AddAttribute(ItemAttribute.Ultra_Target, "divChange");
                    OK.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

                    var OK2 = Buttons.Items.Add("Send", ComponentType.Button, HtmlButtonType.Form);
                    OK2.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                    OK2.Action = new ActionResult("/confirm/");
                    OK2.Class.Append(PlatformClass.sp_btn);
                    OK2.Class.Append("sp-btn-confirm");
                    OK2.AddAttribute(ItemAttribute.Ultra_Target, "divChange");
                    OK2.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

                    Buttons.Items.Add("divChange", ComponentType.Division, HtmlDivisionType.NoContainer);

                    // Logged-in users get the form inside an admin page with a Back link to
                    // /admin/application/; others get it inside the account login container.
                    if (User.CheckLogin(RunOption))
                    {
                        using (var Tool = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {

                            Tool.Items = new AdvObjectItems();
                            var B1 = Tool.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            B1.Action = User.CreateUrl(RunOption, "/admin/application/");
                            B1.Title = new AdvObjectPart(User.Title(Titles.Back));
                            B1.Image = User.CreateIcon(RunOption, "/object/back.png");
                            ActionResult = UltraPage.ShowPage(User, RunOption, "/user/secure/",User.Title( Titles.Property), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "property","","",Tool, BaseDetail);
                        }
                    }
                    else
                    {
                        ActionResult = PlatformAccount.LoginContainer(User, RunOption, Titles.Verify, User.Message(Messages.SecureNote), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail.GetList());
                    }
                }
                return ActionResult;
        }

    }

    /// <summary>
    /// Accepts only a path rooted at a single slash that contains no quote, angle bracket,
    /// backslash or control character. For example, "/admin/" passes, while "//host", "/\host",
    /// "admin/" and "/a&lt;b" fail.
    /// </summary>
    private static bool IsLocalUrl(string Url)
    {
        if (string.IsNullOrEmpty(Url) || Url[0] != '/' || Url.StartsWith("//") || Url.StartsWith("/\\"))
        {
            return false;
        }
        return !Url.Any(c => c == '"' || c == '\'' || c == '<' || c == '>' || c == '\\' || char.IsControl(c));
    }

    private static ActionResult Redirect(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A missing or non-local redirect falls back to the site root. A local one opens as a
        // dialog in Box mode and as a page otherwise.
        if (!BaseDetail.IsNullOrEmpty("redirect") && IsLocalUrl(BaseDetail["redirect"].ToString()))
        {
            if (RunOption.ActType == ActType.Box)
            {
                return JavaScript.ShowDialog(BaseDetail["redirect"].ToString(), "", "0.8", "0.7");
            }
            else
            {
                return JavaScript.ShowPage(BaseDetail["redirect"].ToString(), "");
            }
        }
        else
        {
            return JavaScript.ShowPage("/", "");
        }
    }

    public static ActionResult LoginVerify(AdvUser  User, RunOption  RunOption, Parameters BaseDetail)
    {

        // Returns the SendCode result wrapped in an ActionResult, which the Send button places in
        // divChange.
        return new ActionResult(UserHandler.SendCode(User, RunOption, BaseDetail));
    }

    public static ActionResult LoginConfirm(AdvUser  User, RunOption  RunOption, Parameters BaseDetail)
    {

        // UserCode must be posted; if it is missing, the missing-parameter message is followed by
        // the note from CheckParam.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "UserCode" }, out var mess))
        {
            return new ActionResult(User.Message(Messages.ErrorNotEnoughParam) + mess.Note.ToString());
        }
        if (UserHandler.CheckCode(User, RunOption, BaseDetail.GetList(), BaseDetail["UserCode"].ToString()))
        {
            // Setting IsSecure here is what makes later Draw calls take the secure branch.
            User.IsSecure = true;
            if (RunOption.DebugMode != DebugMode.None)
            {
                // In debug mode the redirect result is prefixed with "OK".
                return new ActionResult("OK" + Redirect(User, RunOption, BaseDetail));
            }
            return Redirect(User, RunOption, BaseDetail);
        }
        else
        {
            // A wrong code leaves IsSecure unchanged.
            return new ActionResult(ResultType.Error, User.Message(Messages.CheckCaptcha));
        }
    }
}
