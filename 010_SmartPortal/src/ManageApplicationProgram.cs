using System;
using SmartPlatform;
using SmartPlatform.Objects;

/// <summary>
/// Program section page: a back link plus an initially empty compiled page body.
/// </summary>
internal class ManageApplicationProgram
{
    private static string BaseUrl = "/admin/application/program/";
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The header result is not used further. The page returned below is built independently of
        // it.
        ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.HtmlPage))
            {
                Page.Items = new AdvObjectItems();
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLink))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    // Back points to the parent of BaseUrl, with no extra path segment.
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // Page has no child items, so the compiled body is empty. "Program" is passed
                    // as the page's section value.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Program), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }
}
