/*
 * Renders admin repository pages for the current user's business and a history menu. Each page is
 * a tree of AdvObjectItem elements, compiled by ElementCompiler.Compile and handed with a
 * back-link bar to UltraPage.ShowPage. Both classes route first: Code.GetActionType reads the
 * request parameters against the class's own BaseUrl to pick an action word, and Draw dispatches
 * on it. The business pages load the record through RepositoryBusiness.Get with the code of the
 * user's current business. The history menu's buttons link back into its own Draw, where each word
 * selects a sub-page.
 */
using Microsoft.Extensions.Primitives;
using System;
using System.Net.Http.Headers;
using System.Runtime.Intrinsics.X86;
using System.Security.Cryptography;

/// <summary>
/// Shows the current business's record, either as a plain group from Draw or as a card from Check.
/// </summary>
internal static class ManageRepositoryBusiness
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action word is resolved relative to BaseUrl "/admin/repository/business/", so a
        // request for ".../business/check/" is expected to yield "check".
        string Job = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // Only "check" is special; any other word, including an unmatched one, falls through to
        // the plain record view below.
        if (Job == "check")
            return Check(User, RunOption, BaseDetail);
        // Unlike Check, this path does not test the business code for emptiness first and leaves
        // that case to RepositoryBusiness.Get. A null result is still legal in a using statement,
        // because C# skips Dispose on a null reference.
        using (var CheckBusiness = RepositoryBusiness.Get(User, RunOption, User.Business(RunOption).BusinessCode, out ActionMessage CheckMessage))
        {
            // A failed lookup ends here with a warning note carrying the lookup's message. No back
            // link is shown, in contrast to Check, which keeps the page frame.
            if (CheckBusiness == null) return UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.Businesses), CheckMessage.Note.ToString());

            // Each field below is an Items entry with a localized Title and the record's value.
            // Logo goes in an Image component so it renders as a picture rather than text.
            using (AdvObjectItem Organization = new AdvObjectItem("Page", ComponentType.Group))
            {
                Organization.Items = new AdvObjectItems();
                var Item = Organization.Items.Add("Name");
                Item.Title = new(User.Title(Titles.Name));
                Item.Value = new(CheckBusiness.BusinessName);
                Item = Organization.Items.Add("Email");
                Item.Title = new(User.Title(Titles.Email));
                Item.Value = new(CheckBusiness.BusinessEmail);
                Item = Organization.Items.Add("Icon", ComponentType.Image);
                Item.Title = new(User.Title(Titles.Icon));
                Item.Value = new(CheckBusiness.BusinessLogo);
                Item = Organization.Items.Add("Address");
                Item.Title = new(User.Title(Titles.Address));
                Item.Value = new(CheckBusiness.BusinessAddress);
                Item = Organization.Items.Add("Phone");
                Item.Title = new(User.Title(Titles.Phone));
                Item.Value = new(CheckBusiness.BusinessTel);
                // The back link targets the repository root, not BaseUrl, so it leaves the
                // business section entirely.
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Actions))
                {
                    PageLinks.Items = new AdvObjectItems();
                    Item = PageLinks.Items.Add("Back", ComponentType.Link);
                    Item.Action = User.CreateUrl(RunOption, "/admin/repository/");
                    Item.Title = new(User.Title(Titles.Previous));
                    Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // The page is compiled and shown inside the using blocks, so Organization and
                    // PageLinks are disposed only after ShowPage has returned its result. The page
                    // path passed here is "/admin/repository/check/", not BaseUrl.
                    return UltraPage.ShowPage(User, RunOption, "/admin/repository/check/", User.Title(Titles.Check_business), ElementCompiler.Compile(User, RunOption, Organization, RunOption.DrawOption, null, BaseDetail.GetList()), string.Empty, "Repository", "", PageLinks, BaseDetail);
                }
            }
        }
    }
    /// <summary>
    /// Called from Draw only for the "check" action. It reports a missing business or failed lookup
    /// inside the normal page layout rather than as a bare note.
    /// </summary>
    static ActionResult Check(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // An empty or null business code means the user has no current business. The lookup is
        // skipped and a NoBusiness warning is shown.
        if (string.IsNullOrEmpty(User.Business(RunOption).BusinessCode))
            return UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.Check_business), User.Message(Messages.NoBusiness));

        // CheckMessage is read only when CheckBusiness is null, in the else branch below.
        using (var CheckBusiness = RepositoryBusiness.Get(User, RunOption, User.Business(RunOption).BusinessCode, out ActionMessage CheckMessage))
        {
            // The outer element is a Card, while the found record's fields sit in a nested Group.
            using (AdvObjectItem Organization = new AdvObjectItem("Page", ComponentType.Card))
            {
                Organization.Items = new AdvObjectItems();
                // Same five fields as Draw, plus Active and Create entries.
                if(CheckBusiness != null) { 
                    var Group=Organization.Items.Add("Page", ComponentType.Group);
                    Group.Items = new AdvObjectItems();
                    var Item = Group.Items.Add("Name");
                    Item.Title = new(User.Title(Titles.Name));
                    Item.Value = new(CheckBusiness.BusinessName);
                    Item = Group.Items.Add("Email");
                    Item.Title = new(User.Title(Titles.Email));
                    Item.Value = new(CheckBusiness.BusinessEmail);
                    Item = Group.Items.Add("Icon", ComponentType.Image);
                    Item.Title = new(User.Title(Titles.Icon));
                    Item.Value = new(CheckBusiness.BusinessLogo);
                    Item = Group.Items.Add("Address");
                    Item.Title = new(User.Title(Titles.Address));
                    Item.Value = new(CheckBusiness.BusinessAddress);
                    Item = Group.Items.Add("Phone");
                    Item.Title = new(User.Title(Titles.Phone));
                    Item.Value = new(CheckBusiness.BusinessTel);
                    Item = Group.Items.Add("Active");
                    Item.Title = new(User.Title(Titles.Active));
                    Item=Group.Items.Add("Create");
                    Item.Title = new(User.Title(Titles.CreatedDate));
                }
                else {
                    // A failed lookup becomes an ErrorPage element inside the card, so the page
                    // still compiles and keeps its back link.
                    var Item = Organization.Items.Add("ErrorPage", SystemElementType.ErrorPage);
                    Item.Value = new(CheckMessage.Note.ToString());
                }
                // The back bar is built after the card body in both branches, so found and
                // not-found results share one exit path.
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Actions))
                {
                    PageLinks.Items = new AdvObjectItems();
                    var Item = PageLinks.Items.Add("Back", ComponentType.Link);
                    Item.Action = User.CreateUrl(RunOption, "/admin/repository/");
                    Item.Title = new(User.Title(Titles.Previous));
                    Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // Returning inside the nested usings means Compile and ShowPage run while all
                    // element trees are still alive.
                    return UltraPage.ShowPage(User, RunOption, "/admin/repository/check/", User.Title(Titles.Check_business), ElementCompiler.Compile(User, RunOption, Organization, RunOption.DrawOption, null, BaseDetail.GetList()), string.Empty, "Repository", "", PageLinks, BaseDetail);
                }
            }
        }
    }
    /// <summary>
    /// Prefix against which Code.GetActionType resolves the action word for this class.
    /// </summary>
    static string BaseUrl = "/admin/repository/business/";
}

/// <summary>
/// Routes history requests to four sub-pages and otherwise shows a menu of buttons leading to them.
/// </summary>
internal static class ManageRepositoryHistory
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Resolved against "/admin/repository/history/", so ".../history/plugin/" is expected to
        // give "plugin".
        string Job = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // The case words must match the suffixes used in the menu's button URLs below, or a button
        // would land back on the menu.
        switch (Job)
        {
            case "business":
                return Business(User, RunOption, BaseDetail);
            case "platform":
                return Platform(User, RunOption, BaseDetail);
            case "plugin":
                return Plugin(User, RunOption, BaseDetail);
            case "program":
                return Program(User, RunOption, BaseDetail);
            default:
                // The menu is the fallback for any word not matched above, including none.
                using (AdvObjectItem Organization = new AdvObjectItem("Page"))
                {
                    Organization.Items = new AdvObjectItems();
                    // TitleEmptyButtons lays out a title and message above a button row.
                    var NoteLayout = Organization.Items.Add("NoteLayout", LayoutElementType.TitleEmptyButtons);
                    NoteLayout.Items = new AdvObjectItems();
                    var Item = NoteLayout.Items.Add("Title");
                    Item.Title = new(User.Title(Titles.History));
                    Item.Value = new(User.Title(Titles.Message_history));
                    var Bottons = NoteLayout.Items.Add("Buttons", ComponentType.Buttons);
                    Bottons.Items = new AdvObjectItems();
                    // Button names mirror the switch words, and every button uses the
                    // RepositoryHistory element type.
                    Item = Bottons.Items.Add("business", SystemElementType.RepositoryHistory);
                    // The button URL is BaseUrl joined with "/business/", giving the route that
                    // Draw maps to Business. The other three buttons follow the same pattern.
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/business/");
                    Item.Title = new(User.Title(Titles.Business));
                    // Images here are bare file names, whereas back links build theirs through
                    // User.CreateIcon.
                    Item.Image = new("business.png");
                    Item = Bottons.Items.Add("platform", SystemElementType.RepositoryHistory);
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/platform/");
                    Item.Title = new(User.Title(Titles.Platform));
                    Item.Image = new("platform.png");
                    Item = Bottons.Items.Add("plugin", SystemElementType.RepositoryHistory);
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/plugin/");
                    Item.Title = new(User.Title(Titles.Plugin));
                    Item.Image = new("plugin.png");
                    Item = Bottons.Items.Add("program", SystemElementType.RepositoryHistory);
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/program/");
                    Item.Title = new(User.Title(Titles.Program));
                    Item.Image = new("program.png");
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Actions))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        Item = PageLinks.Items.Add("Back", ComponentType.Link);
                        // The back link goes to the parent of BaseUrl, one level above the history
                        // section.
                        Item.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        Item.Title = new(User.Title(Titles.Previous));
                        Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // Compiled and shown inside both using blocks so the trees outlive the
                        // call.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Check_business), ElementCompiler.Compile(User, RunOption, Organization, RunOption.DrawOption, null, BaseDetail.GetList()), string.Empty, "Repository", "", PageLinks, BaseDetail);
                    }
                }
        }
    }

    /// <summary>
    /// Builds a page whose Organization has no items, so only the back bar adds content. Its back
    /// link returns to the history menu at BaseUrl.
    /// </summary>
    public static ActionResult Business(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Organization = new AdvObjectItem("Page"))
        {
            Organization.Items = new AdvObjectItems();
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Actions))
            {
                PageLinks.Items = new AdvObjectItems();
                var Item = PageLinks.Items.Add("Back", ComponentType.Link);
                // BaseUrl here is the history menu, so Previous leads to the default branch of
                // Draw.
                Item.Action = User.CreateUrl(RunOption, BaseUrl);
                Item.Title = new(User.Title(Titles.Previous));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Check_business), ElementCompiler.Compile(User, RunOption, Organization, RunOption.DrawOption, null, BaseDetail.GetList()), string.Empty, "Repository", "", PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Same shape as Business: an empty Organization with a back link to the history menu.
    /// </summary>
    public static ActionResult Platform(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Organization = new AdvObjectItem("Page"))
        {
            Organization.Items = new AdvObjectItems();
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Actions))
            {
                PageLinks.Items = new AdvObjectItems();
                var Item = PageLinks.Items.Add("Back", ComponentType.Link);
                Item.Action = User.CreateUrl(RunOption, BaseUrl);
                Item.Title = new(User.Title(Titles.Previous));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Check_business), ElementCompiler.Compile(User, RunOption, Organization, RunOption.DrawOption, null, BaseDetail.GetList()), string.Empty, "Repository", "", PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Same shape as Business: an empty Organization with a back link to the history menu.
    /// </summary>
    public static ActionResult Plugin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Organization = new AdvObjectItem("Page"))
        {
            Organization.Items = new AdvObjectItems();
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Actions))
            {
                PageLinks.Items = new AdvObjectItems();
                var Item = PageLinks.Items.Add("Back", ComponentType.Link);
                Item.Action = User.CreateUrl(RunOption, BaseUrl);
                Item.Title = new(User.Title(Titles.Previous));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Check_business), ElementCompiler.Compile(User, RunOption, Organization, RunOption.DrawOption, null, BaseDetail.GetList()), string.Empty, "Repository", "", PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Same shape as Business: an empty Organization with a back link to the history menu.
    /// </summary>
    public static ActionResult Program(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Organization = new AdvObjectItem("Page"))
        {
            Organization.Items = new AdvObjectItems();
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Actions))
            {
                PageLinks.Items = new AdvObjectItems();
                var Item = PageLinks.Items.Add("Back", ComponentType.Link);
                Item.Action = User.CreateUrl(RunOption, BaseUrl);
                Item.Title = new(User.Title(Titles.Previous));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Check_business), ElementCompiler.Compile(User, RunOption, Organization, RunOption.DrawOption, null, BaseDetail.GetList()), string.Empty, "Repository", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Prefix used for action routing, the menu buttons' URLs and every sub-page's back link in
    /// this class.
    /// </summary>
    static string BaseUrl = "/admin/repository/history/";
}
