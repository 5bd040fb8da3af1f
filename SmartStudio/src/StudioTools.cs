/// <summary>
/// Serves the studio tools area. Draw resolves the action from the request against BaseUrl:
/// "options" and "save" both return a font options form, and anything else returns the tools page
/// with a Database entry and a Back link. Both pages are built as AdvObjectItem trees and turned
/// into output by ElementCompiler.
/// </summary>
internal static class StudioTools
{
    /// <summary>
    /// BaseUrl is both the prefix for resolving actions and the base for the Database link and the
    /// page passed to ShowPage.
    /// </summary>
    static string BaseUrl = "/admin/studio/tools/";

    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "options":
                return Options(User, RunOption, BaseDetail);
            // Save is routed to Options as well, so it returns the same form.
            case "save":
                return Options(User, RunOption, BaseDetail);
            default:
                return Show(User, RunOption, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the tree Page (columns), then a Database column holding a title label and a structure
    /// with one Database item, whose link is BaseUrl followed by "/database/?Back=Studio".
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Columns))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem Column = Page.Items.Add("Database", LayoutElementType.Column);
            Column.Items = new AdvObjectItems();

            AdvObjectItem Label = Column.Items.Add("Title", ComponentType.Label);
            Label.Title = new AdvObjectPart(User.Title(Titles.SystemToolsTag));
            Label.Value = new ActionResult("Control Database");

            AdvObjectItem Structures = Column.Items.Add("Buttons", ComponentType.Structure);
            Structures.Items = new AdvObjectItems();

            AdvObjectItem Item = Structures.Items.Add("Database", SystemElementType.Structure);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/database/?Back=Studio");
            Item.Title = new AdvObjectPart(User.Language.GetString("DataBase"));
            Item.Image = User.CreateIcon(RunOption, "/object/Database.png");

            // The Back button leads to the studio settings page, and its icon is wrapped from
            // GetIcon into an AdvObjectImage.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.WebPageLinks))
            {
                PageLinks.Items = new AdvObjectItems();

                Item = PageLinks.Items.Add("Back", ComponentType.WebButton, HtmlButtonType.Button);
                Item.Action = User.CreateUrl(RunOption, "/admin/studio/setting/");
                Item.Title = new AdvObjectPart(User.Title(Titles.BackTag));
                Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));

                // Page is compiled before ShowPage is called inside both using blocks, so Page and
                // PageLinks are disposed only after the result is built.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageTag", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Tag.png", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Four text fields with fixed, untranslated titles are compiled and returned directly, without
    /// the ShowPage frame, so no page header or links are added.
    /// </summary>
    internal static ActionResult Options(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem FontSize = Page.Items.Add("FontSize", ComponentType.Text);
            FontSize.Title = new AdvObjectPart("FontSize");

            AdvObjectItem FontFamily = Page.Items.Add("FontFamily", ComponentType.Text);
            FontFamily.Title = new AdvObjectPart("FontFamily");

            AdvObjectItem FontHeight = Page.Items.Add("FontHeight", ComponentType.Text);
            FontHeight.Title = new AdvObjectPart("FontHeight");

            AdvObjectItem FontSpacing = Page.Items.Add("FontSpacing", ComponentType.Text);
            FontSpacing.Title = new AdvObjectPart("FontSpacing");

            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
