/*
 * Renders the admin page that lists application objects. Draw checks the Edit role, then either
 * returns the bare search result for the "show" action or wraps that same result in a full page
 * with a Back link. Search builds filter conditions from the posted Text, a search form and a
 * paged grid whose row buttons lead to access and edit pages, and compiles them into the response.
 * Both methods rely on BaseUrl for routing and as the form target.
 */
using SmartPlatform;
using System;
using System.Linq;
using System.Text;

/// <summary>
/// سند کلاس شی در قالب نرم افزار
/// </summary>
internal static class ManageApplicationObject
{
    /// <summary>
    /// Route prefix used to derive the action type from the request, as the target of the search
    /// form, and as the base from which the Back link's parent URL is taken.
    /// </summary>
    private static string BaseUrl = "/admin/application/object/";

    /// <summary>
    /// ترسیم کلاس شی در قالب نرم افزار       
    /// /admin/application/object/
    /// /admin/application/object/show/
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // دسترسی
        if (RunOption.CheckAccess(User, AccessRole.Edit) == false)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Warning, "SaveObject", User.Title(Titles.Select), User.Message(Messages.AccessRoleIsNoRead));

        // The action is the path segment after BaseUrl. For example, a request to
        // /admin/application/object/show/ yields "show", which returns only the compiled grid
        // without the page frame.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        // جستجو
        if (ActionType == "show")
            return Search(User, RunOption, BaseDetail);

        // فرم جستجو و درج
        using (AdvObjectItem PageLinks = new(nameof(PageLinks), ComponentType.UltraObject))
        {
            PageLinks.Items = new();

            // بازگشت به برگه قبل
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Reset);
            // The comparison ignores case, so _Source=Detail or detail sends Back to the parent
            // URL's /Detail/ page. Any other or missing value sends it to the parent URL itself.
            if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/");
            else
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Back.Title = new(User.Language.GetString("Back"));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            // Search runs here too, so the full page and the "show" action render the same grid
            // for the same BaseDetail.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Object), ManageApplicationObject.Search(User, RunOption, BaseDetail), "Object", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// نمایش جستجو
    /// </summary>
    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        AdvObjectConditions Conditions = new();
        // Base condition that keeps rows whose ProgramId is 0 or -1. It is added on every call,
        // with or without search text.
        Conditions.Add(Conditions.Add("(ProgramId in (0,-1))"));
        if (BaseDetail.IsNullOrEmpty("Text") == false)
        {
            // Single quotes are doubled so the text stays inside the N'...' literal. For example,
            // O'Neil becomes O''Neil.
            string SearchText = BaseDetail["Text"].ToString().Replace("'", "''");
            // Matches the text anywhere in either ObjectName or ObjectTitle, with the two tests
            // joined by OR.
            Conditions.Add(Conditions.Add("((ObjectName like N'%" + SearchText + "%')or(ObjectTitle like N'%" + SearchText + "%'))"));
        }

        using (AdvObjectItem Page = new(nameof(Page), ComponentType.Page))
        {
            #region Form

            Page.Items = new();
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.Form);
            // text
            AdvObjectItem Text = Form.Items.Add("Text", ComponentType.TextBox);
            Text.Title = new(User.Title(Titles.SearchToken));
            // Search
            AdvObjectItem Search = Form.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            Search.Title = new(User.Title(Titles.Search));
            Search.Action = new("/");
            Search.Class.Append(PlatformClass.Command);
            Search.Class.Append(PlatformClass.Pull);

            #endregion Form

            #region Grid

            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new();
            // Rows are loaded with the conditions built above and the page index read from the
            // request, so filtering and paging both go through the handler.
            Grid.Data = ObjectHandler.Loads(User, RunOption, Conditions, Code.GetPageIndex(BaseDetail.GetList()));
            Grid.AddAttribute(ItemAttribute.Pagination, true);

            // radif
            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
            Row.Title = new(User.Title(Titles.Ranking));
            // The value is a bracketed counter template rather than a data column, so each row
            // gets its own number.
            Row.Value = new("[inc(_Index)]");
            Row.ItemWidth = 35M;

            // ApplicationObjectName
            AdvObjectItem ObjectName = Grid.Items.Add(nameof(ObjectName), ComponentType.Label);
            ObjectName.Title = new(User.Title(Titles.Name));

            // ApplicationObjectTitle
            AdvObjectItem ObjectTitle = Grid.Items.Add(nameof(ObjectTitle), ComponentType.Label);
            ObjectTitle.Title = new(User.Title(Titles.Title));

            // Url
            AdvObjectItem Url = Grid.Items.Add("ObjectUrl", ComponentType.Label);
            Url.Title = new(User.Title(Titles.Url));

            // Platform
            AdvObjectItem Platform = Grid.Items.Add("ObjectPlatform", ComponentType.Label);
            Platform.Title = new(User.Title(Titles.Platform));

            // دستور تنظیم دسترسی گروهی
            AdvObjectItem ProgramAccess = Grid.Items.Add("Access", ComponentType.Button);
            ProgramAccess.Title = new(User.Title(Titles.Access));
            // The bracketed [ObjectId] token takes each row's ObjectId, so every row button
            // targets its own object.
            ProgramAccess.Action = new("/admin/program/access/quick/?ObjectId=[ObjectId]&StudioType=Application");

            // Access
            AdvObjectItem Access = Grid.Items.Add("Access", ComponentType.Button);
            Access.Title = new(User.Title(Titles.AccessViewer));
            Access.Action = new("/admin/access/quick/?ObjectId=[ObjectId]&StudioType=Application");

            // ویرایش
            AdvObjectItem Edit = Grid.Items.Add("Edit", ComponentType.Button);
            Edit.Title = new(User.Title(Titles.Edit));
            Edit.Action = new("/admin/object/Edit/?ObjectId=[ObjectId]&StudioType=Classic");

            #endregion Grid

            // Compile must run inside the using block, because Page is disposed when the block
            // ends.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
