/*
 * Renders the plugin repository admin page. Draw reads a sub-action below BaseUrl and sends check,
 * summary and update to their own methods; any other value builds the card listing. The listing
 * binds the business's plugins from RepositoryPlugin.GetPlugin to one section. It describes a
 * single card template whose bracketed fields, such as [Title], [Icon] and [platformId], refer to
 * the bound rows. The compiled page is wrapped by UltraPage.ShowPage with a Back link to the
 * repository root.
 */
using SmartPlatform;
using System;
using System.Linq;

public static class ManageRepositoryPlugin
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // There is no default case, so unknown actions fall through to the listing.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "check": return Check(User, RunOption, BaseDetail);
            case "summary": return Summary(User, RunOption, BaseDetail);
            case "update": return Update(User, RunOption, BaseDetail);
        }
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Container))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Section = Page.Items.Add("Section", ComponentType.Section);
            Section.Items = new AdvObjectItems();
            // The section uses the LeftAndRignt style type, passed as its enum name string.
            Section.AddAttribute(ItemAttribute.StyleType, HtmlSectionType.LeftAndRignt.ToString());
            Section.Data = RepositoryPlugin.GetPlugin(User, RunOption, User.Business(RunOption));
            AdvObjectItem Card = Section.Items.Add("Card", ComponentType.Card);
            Card.Image = new AdvObjectImage("[Icon]");
            Card.Title = new AdvObjectPart("[Title]");
            // Clicking a card opens the summary action under BaseUrl for that row's platformId, in
            // Direct mode.
            Card.AddAttribute(ItemAttribute.Action, UltraUrl.Combine(BaseUrl, "/summary/?platformId=[platformId]"));
            Card.AddAttribute(ItemAttribute.ActionMode, Ultra_Type.Direct);
            Card.AddAttribute(ItemAttribute.Class, "sp-c-3");
            Card.Footer.Items = new AdvObjectItems();
            // The footer menu holds two icon-only picture links, detail and analyze, each carrying
            // the row's platformId in its URL. Only the first also passes HtmlPictureType.IconOnly
            // to AddItem.
            ObjectItem Buttons = Card.Footer.Items.Add("Buttons", ComponentType.Menu, HtmlMenuType.Values);
            ObjectItem ob = Buttons.AddItem("detail", ComponentType.Picture, HtmlPictureType.IconOnly);
            ob.AddAttribute(ItemAttribute.StyleType, HtmlPictureType.IconOnly);
            ob.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?platformId=[platformId]");
            ob.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/detail.png"));
            ob.Title = new AdvObjectPart(User.Title(Titles.Detail));
            ob.Class.Append("sp-icon");
            ob.AddAttribute(ItemAttribute.CustomLinkClass, "sp-link-icon");
            ob.AddAttribute(ItemAttribute.ActionMode, Ultra_Type.Direct.ToString());
            ob = Buttons.AddItem("analyze", ComponentType.Picture);
            ob.AddAttribute(ItemAttribute.StyleType, HtmlPictureType.IconOnly);
            ob.Action = User.CreateUrl(RunOption, BaseUrl, "/analyze/?platformId=[platformId]");
            ob.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/analyze.png"));
            ob.Title = new AdvObjectPart(User.Title(Titles.Analyze));
            ob.Class.Append("sp-icon");
            ob.AddAttribute(ItemAttribute.CustomLinkClass, "sp-link-icon");
            ob.AddAttribute(ItemAttribute.ActionMode, Ultra_Type.Direct.ToString());
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                // Back leaves the plugin area for the fixed /admin/repository/ path rather than a
                // value derived from BaseUrl.
                Back.Action = User.CreateUrl(RunOption, "/admin/repository/");
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "", "Repository", "", Links, BaseDetail);
            }
        }
    }

    public static ActionResult Check(AdvUser User, RunOption RunOption, Parameters BaseDetail) => new ActionResult(ResultType.Success);

    public static ActionResult Summary(AdvUser User, RunOption RunOption, Parameters BaseDetail) => new ActionResult(ResultType.Success);

    public static ActionResult Update(AdvUser User, RunOption RunOption, Parameters BaseDetail) => new ActionResult(ResultType.Success);

    /// <summary>
    /// Root path for action parsing, card and footer links, and the page address in this class.
    /// </summary>
    private static string BaseUrl = "/admin/repository/plugin/";
}
