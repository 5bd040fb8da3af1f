/*
 * Registers the studio's permission page and serves its requests. ManagePermission is the
 * registered handler: it sends each request to the application or program permission editor, or,
 * when no sub-action is given, to Show, which draws an index page. Show builds a tree of
 * AdvObjectItem nodes: two split sections holding buttons, one of them bound to the registered
 * programs. It compiles that tree against the request's draw option and parameters and hands it,
 * with a Back link, to UltraPage.ShowPage. BaseUrl is the shared root for the registration and for
 * the links.
 */
using System.Linq;

using SmartSql.Framework;


internal static class StudioPermission
{
    /// <summary>
    /// This must run before any request can reach ManagePermission. Application.Add is what ties
    /// the handler, the five action-type flags, the admin theme, BaseUrl and the icon to the
    /// "studio.StudioPermission" key.
    /// </summary>
    public static void Initial()
    {
        Application.Add("studio.StudioPermission", "StudioPermission", ManagePermission, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Permission.png");
    }
    #region Internal

    public static ActionResult ManagePermission(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A switch on a string compares exactly and case-sensitively, so only the lowercase values
        // below select an editor. An empty action type shows the index page, and any other value
        // returns an error result instead of a page.
        switch(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "application":
                return ManageApplicationPermission.Draw(User, RunOption, BaseDetail);
            case "program":
                return ManageProgramPermission.Draw(User, RunOption, BaseDetail);
            case "":
                return Show(User, RunOption, BaseDetail);
            default:
                return new ActionResult(ResultType.Error, "Invalid action type specified.");
        }
    }


    #endregion
    #region Private

    /// <summary>
    /// Initial, ManagePermission and Show all read this field. As a static field initializer it is
    /// assigned before the class's static methods first touch it, so its place below them does not
    /// matter.
    /// </summary>
    private static string BaseUrl = "/admin/studio/permission/";

    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using(AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem Split1 = Page.Items.Add("Split", LayoutElementType.Split);
            Split1.Items = new AdvObjectItems();

            AdvObjectItem Title = Split1.Items.Add("Title", ComponentType.Label);
            Title.Title = new AdvObjectPart(User.Title(Titles.Type));
            Title.Value = new ActionResult("Permission Type");

            AdvObjectItem Buttons = Split1.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();

            AdvObjectItem Button = Buttons.Items.Add("Application", SystemElementType.MenuLink);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Application/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Application));
            Button.Image = User.CreateIcon(RunOption, "/object/Application.png");
            Button.AddAttribute(ItemAttribute.MenuAccess, Ultra_Type.Manage.ToString());

            Button = Buttons.Items.Add("Program", SystemElementType.MenuLink);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Program/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Program));
            Button.Image = User.CreateIcon(RunOption, "/object/Program.png");
            Button.AddAttribute(ItemAttribute.MenuAccess, Ultra_Type.Manage.ToString());

            AdvObjectItem Split2 = Page.Items.Add("Split", LayoutElementType.Split);
            Split2.Items = new AdvObjectItems();

            Title = Split2.Items.Add("Title", ComponentType.Label);
            Title.Title = new AdvObjectPart(User.Title(Titles.Program));
            Title.Value = new ActionResult("Program Set");

            AdvObjectItem DataAos = Split2.Items.Add("Buttons", ComponentType.ButtonList, HtmlDivisionType.Div);
            DataAos.Items = new AdvObjectItems();
            // The list's rows come from Application.Programs through ProgramHandler.ToData. The
            // button added next is the list's single item, and its URL and title carry the literal
            // placeholders [ProgramId] and [ProgramTitle], which this method never replaces.
            DataAos.Data = ProgramHandler.ToData(User, RunOption, Application.Programs);
            DataAos.Class.Append("sp-r");

            Button = DataAos.Items.Add("Program", SystemElementType.MenuLink);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Program/?ProgramId=[ProgramId]");
            Button.Title = new AdvObjectPart("[ProgramTitle]");
            Button.Image = User.CreateIcon(RunOption, "/object/Program.png");
            Button.AddAttribute(ItemAttribute.MenuAccess, Ultra_Type.Manage.ToString());

            using(AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Back.Action = User.CreateUrl(RunOption, "/admin/studio/Permission/");
                Back.Title = new AdvObjectPart(User.Title(Titles.BackToPrev));
                Back.Image = User.CreateIcon(RunOption, "/object/Back.png");
                // The page is compiled and shown inside both using blocks, so Page and PageLinks
                // are not yet disposed when ShowPage reads them. The return value is computed
                // before either Dispose runs, so moving this call outside the blocks would hand
                // over disposed items.
                return UltraPage.ShowPage(User, RunOption, "/admin/studio/Permission/", User.Title(Titles.ManagePermission), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Permission", "", "", PageLinks, BaseDetail);
            }
        }
    }

    #endregion
}
