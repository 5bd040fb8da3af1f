/*
 * Draws the program list page in one pass. Draw searches all programs with an empty filter and
 * binds the result to a grid, which shows a running row number, name, title and a detail link for
 * each program. The page is compiled into markup before ShowPage wraps it with the Back and Insert
 * links. Because the return sits inside the using blocks, the page item and the program data are
 * disposed only after ShowPage has returned.
 */
using System;
using SmartPlatform;
using SmartPlatform.Objects;

/// <summary>
/// Program section page: a back link and the application's programs, each opening its page under
/// /admin/program/.
/// </summary>
internal class ManageApplicationProgram
{
    /// <summary>
    /// ShowPage receives this base path, and the Back link is derived from its parent.
    /// </summary>
    private static string BaseUrl = "/admin/application/program/";
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The header result is not used further. The page returned below is built independently of
        // it.
        ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.HtmlPage))
            using (AdvData Programs = ProgramHandler.Search(User, RunOption, ""))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
                Grid.Items = new AdvObjectItems();
                // The grid draws one row per program record, and bracketed names in column
                // actions, such as [ProgramId], are filled from that record.
                Grid.Data = Programs;
                AdvObjectItem Column = Grid.Items.Add("Row", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Row));
                // The template expression gives each grid row its running number, for example 1, 2
                // and 3 for three programs.
                Column.Value = new ActionResult("[inc(_index)]");
                Column.ItemWidth = 35;
                Column = Grid.Items.Add("ProgramName", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Name));
                Column = Grid.Items.Add("ProgramTitle", ComponentType.Label);
                Column.Title = new AdvObjectPart(User.Title(Titles.Title));
                Column = Grid.Items.Add("Detail", ComponentType.Button, HtmlButtonType.LinkButton);
                // The link is absolute rather than built from BaseUrl, so moving this page does
                // not move the detail target.
                Column.Action = User.CreateUrl(RunOption, "/admin/program/detail/?ProgramId=[ProgramId]");
                Column.Title = new AdvObjectPart(User.Title(Titles.Detail));
                Column.Image = User.CreateIcon(RunOption, "/object/detail.png");
                Column.ItemWidth = 35;
                // Page links are passed to ShowPage separately from the compiled grid body.
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLink))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    // Back points to the parent of BaseUrl, with no extra path segment.
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    AdvObjectItem Insert = PageLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
                    // Insert is a page-level link, so it carries no ProgramId.
                    Insert.Action = User.CreateUrl(RunOption, "/admin/program/insert/");
                    Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                    // "Program" is passed as the page's section value.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Program), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }
}
