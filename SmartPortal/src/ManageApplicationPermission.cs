/*
 * Shows the application's permissions as a read-only grid. Draw returns the bare grid from Search
 * for the "search" action, and otherwise wraps the same grid in a page with a Back link. Search
 * loads every permission through the handler and lays out its columns. BaseUrl supplies the
 * routing and the parent of the Back link.
 */
using System;
using SmartPlatform;

/// <summary>
/// سند مجوزهای نرم افزار
/// </summary>
public static class ManageApplicationPermission
{
    /// <summary>
    /// Prefix used to read the action type and to build the form and Back link URLs.
    /// </summary>
    private static string BaseUrl = "/admin/application/permission/";    

    /// <summary>
    /// ترسیم
    /// </summary>
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // For example, a request to /admin/application/permission/search/ returns only the
        // compiled grid, without the page frame.
        if (ActionType == "search")
            return ManageApplicationPermission.Search(User, RunOption, BaseDetail);


        // فرم جستجو و درج
        using (AdvObjectItem Page = new(nameof(Page), ComponentType.Page, HtmlDivisionType.Division))
        {
            #region Form

            Page.Items = new();
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.Form);
            // text
            AdvObjectItem Text = Form.Items.Add("Text", ComponentType.TextBox);

            #endregion Form

            // PageLinks
            using (AdvObjectItem PageLinks = new(nameof(PageLinks), ComponentType.UltraObject))
            {
                PageLinks.Items = new();
                // بازگشت
                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Reset);
                // Back goes to the parent's /detail/ page when _Source is detail in any letter
                // case. Otherwise it goes to the parent's /advance/ page, unlike the object and
                // parameter pages, which fall back to the parent URL itself.
                if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/detail/");
                else
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/advance/");
                Back.Title = new(User.Title(Titles.Return));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                // ترسیم
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Permissions), ManageApplicationPermission.Search(User, RunOption, BaseDetail), "User", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// جستجو
    /// /admin/application/permission/search/
    /// </summary>
    internal static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new(nameof(Page), ComponentType.Page))
        {
            #region Tbl

            Page.Items = new();
            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new();
            // All permissions are loaded at once, and this grid sets no filter or pagination
            // attribute.
            Grid.Data = ApplicationPermissionHandler.Loads(User, RunOption);
            // radif
            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
            Row.Title = new(User.Title(Titles.Ranking));
            // A bracketed counter template rather than a data column.
            Row.Value = new("[inc(_index)]");
            Row.Class.Append("sp-center");
            Row.ItemWidth = 35M;
            //SetName
            AdvObjectItem SetName = Grid.Items.Add("SetName", ComponentType.Label);
            SetName.Title = new(User.Title(Titles.Name));
            // SetTitle
            AdvObjectItem SetTitle = Grid.Items.Add("SetTitle", ComponentType.Label);
            SetTitle.Title = new(User.Title(Titles.Title));
            // PermissionCode
            AdvObjectItem PermissionCode = Grid.Items.Add("PermissionCode", ComponentType.Label);
            PermissionCode.Title = new(User.Title(Titles.Code));
            // PermissionActive
            AdvObjectItem PermissionActive = Grid.Items.Add("PermissionActive", ComponentType.Boolean);
            PermissionActive.Title = new(User.Title(Titles.Active));
            // PermissionName
            AdvObjectItem PermissionName = Grid.Items.Add("PermissionName", ComponentType.Label);
            PermissionName.Title = new(User.Title(Titles.Name));
            // PermissionTitle
            AdvObjectItem PermissionTitle = Grid.Items.Add("PermissionTitle", ComponentType.Label);
            PermissionTitle.Title = new(User.Title(Titles.Title));
            // PermissionOrder
            AdvObjectItem PermissionOrder = Grid.Items.Add("PermissionOrder", ComponentType.Label);
            PermissionOrder.Title = new(User.Title(Titles.Order));

            #endregion Tbl

            // ترسیم بیدنگ و نمایش
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
