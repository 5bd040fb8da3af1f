/*
 * Renders the admin pages under the program advance path. Draw reads an action string through
 * Code.GetActionType and then either hands off to one of the list builders or builds a menu page
 * itself. Every builder follows the same pattern: create a root AdvObjectItem, attach child items
 * to its Items collection, optionally fill Data from a handler, run the tree through
 * ElementCompiler.Compile, and pass that output, together with a separate links item, to
 * UltraPage.ShowPage. The only state the methods share is the static BaseUrl, which is the prefix
 * for every URL produced here. The root and links items sit in using blocks that close only after
 * ShowPage has returned its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartPortal;

public class ManageProgramAdvance
{
    /// <summary>
    /// Root path for this page group. Draw passes it to GetActionType, and every CreateUrl call
    /// either joins a sub path to it or, for back links, uses it or its parent directly. Because it
    /// already ends in a slash, plain concatenation such as BaseUrl + "/default/" yields
    /// "/admin/program/advance//default/". ContentList joins its path through UltraUrl.Combine
    /// instead.
    /// </summary>
    private static string BaseUrl = "/admin/program/advance/";

    /// <summary>
    /// Entry point that picks the page to draw from the action string. The labels are matched by an
    /// exact, case-sensitive string switch. An action of "Default", or a null value, does not match
    /// "default" and falls to the menu branch, so only the exact strings listed reach a list
    /// builder.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The full parameter list from BaseDetail goes in along with the user, the run option and
        // BaseUrl, and the returned string alone decides the branch below.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            // The quoted "default" is an ordinary string label that leads to DefaultList; it is
            // unrelated to the default keyword further down, which builds the menu.
            case "default": return DefaultList(User, RunOption, BaseDetail);
            case "content": return ContentList(User, RunOption, BaseDetail);
            case "initial": return InitialList(User, RunOption, BaseDetail);
            case "board": return BoardList(User, RunOption, BaseDetail);
            case "setting": return SettingList(User, RunOption, BaseDetail);
            // The label is matched exactly as written, so a request must produce the string
            // "sttingpage" to reach SettingPageList.
            case "sttingpage": return SettingPageList(User, RunOption, BaseDetail);
            case "permission": return PermissionList(User, RunOption, BaseDetail);
            case "task": return TaskList(User, RunOption, BaseDetail);
            default:
                // Menu branch. It builds a page with two action layouts of buttons, one for
                // program settings and one for the online report, plus a back link one level above
                // BaseUrl. A return inside using evaluates its expression before the block
                // disposes the item, so compiling and showing the page still work on a live tree.
                using (AdvObjectItem ObjectItem = new AdvObjectItem("Page", ComponentType.Page))
                {
                    ObjectItem.Items = new AdvObjectItems();
                    // Items gets a new collection before Add is called on it. The same step
                    // repeats for every container before its children are added, and children are
                    // reachable from the root only through these collections.
                    AdvObjectItem PageActiveLayout = ObjectItem.Items.Add("ActionLayout", LayoutElementType.Actionlayout);
                    PageActiveLayout.Items = new AdvObjectItems();
                    AdvObjectItem PageActiveLayoutTitle = PageActiveLayout.Items.Add("Title", ComponentType.Title);
                    // The caption comes from User.Title with a Titles key, so it can differ by
                    // user, while Value carries a fixed English string.
                    PageActiveLayoutTitle.Title = new AdvObjectPart(User.Title(Titles.ProgramSetting));
                    PageActiveLayoutTitle.Value = new ActionResult("program Setting List");
                    AdvObjectItem PageActiveLayoutIcons = PageActiveLayout.Items.Add("Buttons", ComponentType.Buttons);
                    PageActiveLayoutIcons.Items = new AdvObjectItems();
                    // One local is reused for all three buttons. Each Add call appends a new child
                    // to the Buttons collection and returns it, so reassigning the variable only
                    // moves the reference to the newest button while the earlier ones stay in the
                    // collection. Each Action is BaseUrl joined with a sub path by CreateUrl, and
                    // each Image is an icon path resolved through CreateIcon.
                    AdvObjectItem PageActiveLayoutIcon01 = PageActiveLayoutIcons.Items.Add("Default", SystemElementType.Buttonedit);
                    PageActiveLayoutIcon01.Action = User.CreateUrl(RunOption, BaseUrl, "/Default/");
                    PageActiveLayoutIcon01.Title = new AdvObjectPart(User.Title(Titles.ProgramDefault));
                    PageActiveLayoutIcon01.Image = User.CreateIcon(RunOption, "/object/Default.png");
                    PageActiveLayoutIcon01 = PageActiveLayoutIcons.Items.Add("Content", SystemElementType.Buttonedit);
                    PageActiveLayoutIcon01.Action = User.CreateUrl(RunOption, BaseUrl, "/Content/");
                    PageActiveLayoutIcon01.Title = new AdvObjectPart(User.Title(Titles.ProgramContent));
                    PageActiveLayoutIcon01.Image = User.CreateIcon(RunOption, "/object/Content.png");
                    PageActiveLayoutIcon01 = PageActiveLayoutIcons.Items.Add("Initial", SystemElementType.Buttonedit);
                    PageActiveLayoutIcon01.Action = User.CreateUrl(RunOption, BaseUrl, "/Initial/");
                    PageActiveLayoutIcon01.Title = new AdvObjectPart(User.Title(Titles.ProgramContent));
                    PageActiveLayoutIcon01.Image = User.CreateIcon(RunOption, "/object/Content.png");
                    // The second layout is added to the same root, so it follows the settings
                    // layout in the root's Items order.
                    AdvObjectItem PageOnlineLayout = ObjectItem.Items.Add("OnlineLayout", LayoutElementType.Actionlayout);
                    PageOnlineLayout.Items = new AdvObjectItems();
                    AdvObjectItem PageOnlineLayoutTitle = PageOnlineLayout.Items.Add("Title", ComponentType.Title);
                    PageOnlineLayoutTitle.Title = new AdvObjectPart(User.Title(Titles.OnlineReport));
                    PageOnlineLayoutTitle.Value = new ActionResult("program Report");
                    AdvObjectItem PageOnlineLayoutIcons = PageOnlineLayout.Items.Add("Buttons", ComponentType.Buttons);
                    PageOnlineLayoutIcons.Items = new AdvObjectItems();
                    // The Register and refresh buttons build their actions the same way, using the
                    // lower-case sub paths "/register/" and "/refresh/".
                    AdvObjectItem PageOnlineLayoutIcon01 = PageOnlineLayoutIcons.Items.Add("Register", SystemElementType.Buttonedit);
                    PageOnlineLayoutIcon01.Action = User.CreateUrl(RunOption, BaseUrl, "/register/");
                    PageOnlineLayoutIcon01.Title = new AdvObjectPart(User.Title(Titles.OnlineRegisterProgram));
                    PageOnlineLayoutIcon01.Image = User.CreateIcon(RunOption, "/object/Register.png");
                    PageOnlineLayoutIcon01 = PageOnlineLayoutIcons.Items.Add("refresh", SystemElementType.Buttonedit);
                    PageOnlineLayoutIcon01.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/");
                    PageOnlineLayoutIcon01.Title = new AdvObjectPart(User.Title(Titles.OnlineRefreshProgram));
                    PageOnlineLayoutIcon01.Image = User.CreateIcon(RunOption, "/object/refresh.png");
                    // The links are built as a separate item and never added to the root. They go
                    // straight to ShowPage and bypass ElementCompiler.Compile.
                    using (AdvObjectItem ObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                    {
                        ObjectLinks.Items = new AdvObjectItems();
                        AdvObjectItem PageLinkIcon = ObjectLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
                        // ParentUrl of BaseUrl leaves this page group one level up. The back links
                        // on the list pages point at BaseUrl itself, so they return to this menu.
                        PageLinkIcon.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        PageLinkIcon.Title = new AdvObjectPart(User.Title(Titles.PublicUp));
                        PageLinkIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // Compile turns the root tree into page content using the run option's
                        // DrawOption and the parameter list. ShowPage then combines that content
                        // with the path, the two "default" names, two empty strings, the links and
                        // BaseDetail. The whole call finishes before either using block disposes
                        // its item.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", ObjectLinks, BaseDetail);
                    }
                }
        }
    }
    ///static Task List
    private static ActionResult TaskList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Builds a row-divided page with one Grid child and a back link to BaseUrl, then compiles
        // and shows it under the default path. PermissionList, SettingPageList and SettingList
        // build the same structure element for element.
        using (AdvObjectItem ObjectItem = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Row))
        {
            ObjectItem.Items = new AdvObjectItems();
            // Here the Grid is a child of the page root. DefaultList, ContentList, InitialList and
            // BoardList instead use a Grid as the root itself.
            AdvObjectItem Grid = ObjectItem.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();
            using (AdvObjectItem ObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ObjectLinks.Items = new AdvObjectItems();
                AdvObjectItem PageLinkIcon = ObjectLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
                // The back link targets BaseUrl, which is the menu drawn by the fallback branch in
                // Draw.
                PageLinkIcon.Action = User.CreateUrl(RunOption, BaseUrl);
                PageLinkIcon.Title = new AdvObjectPart(User.Title(Titles.PublicUp));
                PageLinkIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", ObjectLinks, BaseDetail);
            }
        }
    }
    ///static Permission List
    private static ActionResult PermissionList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Draw reaches this only through the exact label "permission". The tree matches
        // TaskList's: a row page, one Grid child and a back link to BaseUrl.
        using (AdvObjectItem ObjectItem = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Row))
        {
            ObjectItem.Items = new AdvObjectItems();
            AdvObjectItem Grid = ObjectItem.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();
            using (AdvObjectItem ObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ObjectLinks.Items = new AdvObjectItems();
                AdvObjectItem PageLinkIcon = ObjectLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
                PageLinkIcon.Action = User.CreateUrl(RunOption, BaseUrl);
                PageLinkIcon.Title = new AdvObjectPart(User.Title(Titles.PublicUp));
                PageLinkIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", ObjectLinks, BaseDetail);
            }
        }
    }
    ///static SettingPage List
    private static ActionResult SettingPageList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Draw reaches this only through the label "sttingpage". It builds the same row page, Grid
        // child and back link as TaskList.
        using (AdvObjectItem ObjectItem = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Row))
        {
            ObjectItem.Items = new AdvObjectItems();
            AdvObjectItem Grid = ObjectItem.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();

            using (AdvObjectItem ObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ObjectLinks.Items = new AdvObjectItems();
                AdvObjectItem PageLinkIcon = ObjectLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
                PageLinkIcon.Action = User.CreateUrl(RunOption, BaseUrl);
                PageLinkIcon.Title = new AdvObjectPart(User.Title(Titles.PublicUp));
                PageLinkIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", ObjectLinks, BaseDetail);
            }
        }
    }
    ///static Setting List
    private static ActionResult SettingList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Draw reaches this only through the label "setting". The page and link items match those
        // built by TaskList.
        using (AdvObjectItem ObjectItem = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Row))
        {
            ObjectItem.Items = new AdvObjectItems();
            AdvObjectItem Grid = ObjectItem.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();

            using (AdvObjectItem ObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ObjectLinks.Items = new AdvObjectItems();
                AdvObjectItem PageLinkIcon = ObjectLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
                PageLinkIcon.Action = User.CreateUrl(RunOption, BaseUrl);
                PageLinkIcon.Title = new AdvObjectPart(User.Title(Titles.PublicUp));
                PageLinkIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", ObjectLinks, BaseDetail);
            }
        }
    }
    ///static Default List
    public static ActionResult DefaultList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Here the Grid is the root. Its Data comes from ProgramDefaultHandler, and each Add
        // defines one column in display order, with a Titles key as its header. The method is
        // public, so other code can call it directly as well as through Draw's "default" label.
        using (AdvObjectItem ObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            ObjectItem.Items = new AdvObjectItems();
            // Data is loaded once, with the user and the run option, before the columns are
            // defined. It is compiled together with the column list below.
            ObjectItem.Data = ProgramDefaultHandler.Loads(User, RunOption);
            // The first column is a row counter. Unlike the other columns, it gets a fixed Value
            // string and the "sp-center" class, and at width 35 it is the narrowest.
            AdvObjectItem IconRows = ObjectItem.Items.Add("Row", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.Number));
            IconRows.Value = new ActionResult("[inc(_index)]");
            IconRows.Class.Append("sp-center");
            IconRows.ItemWidth = 35;
            // The three identifier columns each use ItemMinWidth 75 and ItemWidth 70. The Default*
            // columns that follow use 100 for both, except DefaultThemes, which uses 70.
            IconRows = ObjectItem.Items.Add("BusinessId", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.BusinessId));
            IconRows.ItemMinWidth = 75;
            IconRows.ItemWidth = 70;
            IconRows = ObjectItem.Items.Add("ProgramId", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
            IconRows.ItemMinWidth = 75;
            IconRows.ItemWidth = 70;
            IconRows = ObjectItem.Items.Add("UserId", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.UserId));
            IconRows.ItemMinWidth = 75;
            IconRows.ItemWidth = 70;    
            IconRows = ObjectItem.Items.Add("DefaultObject", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.DefaultObject));
            IconRows.ItemMinWidth = 100;
            IconRows.ItemWidth = 100;
            IconRows = ObjectItem.Items.Add("DefaultPage", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
            IconRows.ItemMinWidth = 100;
            IconRows.ItemWidth = 100;
            IconRows = ObjectItem.Items.Add("DefaultService", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.DefaultService));
            IconRows.ItemMinWidth = 100;
            IconRows.ItemWidth = 100;
            IconRows = ObjectItem.Items.Add("DefaultDirectory", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.DefaultDirectory));
            IconRows.ItemMinWidth = 100;
            IconRows.ItemWidth = 100;
            // The column name DefaultThemes is paired with the Titles.DefaultTheme caption; the
            // item name and the caption key are set independently.
            IconRows = ObjectItem.Items.Add("DefaultThemes", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.DefaultTheme));
            IconRows.ItemMinWidth = 70;
            IconRows.ItemWidth = 70;
            IconRows = ObjectItem.Items.Add("DefaultBrowse", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.DefaultBrowse));
            IconRows.ItemMinWidth = 100;
            IconRows.ItemWidth = 100;
            IconRows = ObjectItem.Items.Add("DefaultComplete", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.DefaultComplete));
            IconRows.ItemMinWidth = 100;
            IconRows.ItemWidth = 100;
            IconRows = ObjectItem.Items.Add("DefaultLogin", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.DefaultLogin));
            IconRows.ItemMinWidth = 100;
            IconRows.ItemWidth = 100;
            // The last two columns keep the Default prefix in their names but take their captions
            // from KeyActive and KeyTime.
            IconRows = ObjectItem.Items.Add("DefaultKeyActive", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.KeyActive));
            IconRows.ItemMinWidth = 100;
            IconRows.ItemWidth = 100;
            IconRows = ObjectItem.Items.Add("DefaultKeyTime", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.KeyTime));
            IconRows.ItemMinWidth = 100;
            IconRows.ItemWidth = 100;

            using (AdvObjectItem ObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ObjectLinks.Items = new AdvObjectItems();
                // IconRows is reused for the back link, so from this point it refers to a child of
                // ObjectLinks rather than a grid column.
                IconRows = ObjectLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
                IconRows.Action = User.CreateUrl(RunOption, BaseUrl);
                IconRows.Title = new AdvObjectPart(User.Title(Titles.PublicUp));
                IconRows.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The page is shown under the default path with the same "default" names the menu
                // branch passes.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", ObjectLinks, BaseDetail);
            }
        }
    }

    ///Content List
    public static ActionResult ContentList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Draw reaches this through "content". It follows the same grid pattern, with data from
        // ProgramContentHandler and five columns. No widths are set except on the counter column.
        using (AdvObjectItem ObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            ObjectItem.Items = new AdvObjectItems();
            ObjectItem.Data = ProgramContentHandler.Loads(User, RunOption);
            AdvObjectItem IconRows = ObjectItem.Items.Add("Row", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.Number));
            // The counter column again takes a fixed Value string and is centred at width 35, like
            // the counters in the other grids.
            IconRows.Value = new ActionResult("[inc(_index)]");
            IconRows.Class.Append("sp-center");
            IconRows.ItemWidth = 35;
            IconRows = ObjectItem.Items.Add("ProgramId", ComponentType.Icon);
            // ProgramId is captioned with Titles.Program here, while InitialList and BoardList
            // caption the same column name with Titles.Description.
            IconRows.Title = new AdvObjectPart(User.Title(Titles.Program));
            IconRows = ObjectItem.Items.Add("ContentType", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.ContentType));
            IconRows = ObjectItem.Items.Add("ContentName", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.Description));
            // Text is added as a Link component rather than an Icon. It is the only column of that
            // type among the grids built here.
            IconRows = ObjectItem.Items.Add("Text", ComponentType.Link);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.Content));

            using (AdvObjectItem ObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ObjectLinks.Items = new AdvObjectItems();
                IconRows = ObjectLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
                IconRows.Action = User.CreateUrl(RunOption, BaseUrl);
                IconRows.Title = new AdvObjectPart(User.Title(Titles.PublicUp));
                IconRows.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The path is joined by UltraUrl.Combine, and "Content" fills both name slots.
                // Every other page here passes "default" in those slots.
                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/Content/"), "Content", ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "Content", "", "", ObjectLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Draw reaches this through "initial". The grid takes its Data from ProgramInitialHandler and
    /// shows a counter followed by ProgramId, InitialTitle, InitialAction and InitialOrder, with no
    /// widths set after the counter.
    /// </summary>
    public static ActionResult InitialList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem ObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            ObjectItem.Items = new AdvObjectItems();
            // The data is loaded with the user and the run option before the columns are defined,
            // as in the other grid lists.
            ObjectItem.Data = ProgramInitialHandler.Loads(User, RunOption);
            AdvObjectItem IconRows = ObjectItem.Items.Add("Row", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.Number));
            IconRows.Value = new ActionResult("[inc(_index)]");
            IconRows.Class.Append("sp-center");
            IconRows.ItemWidth = 35;
            IconRows = ObjectItem.Items.Add("ProgramId", ComponentType.Icon);
            // The ProgramId column is shown under the Description caption.
            IconRows.Title = new AdvObjectPart(User.Title(Titles.Description));
            IconRows = ObjectItem.Items.Add("InitialTitle", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.InitialTitle));
            IconRows = ObjectItem.Items.Add("InitialAction", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.InitialAction));
            IconRows = ObjectItem.Items.Add("InitialOrder", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.InitialOrder));

            using (AdvObjectItem ObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ObjectLinks.Items = new AdvObjectItems();
                IconRows = ObjectLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
                IconRows.Action = User.CreateUrl(RunOption, BaseUrl);
                IconRows.Title = new AdvObjectPart(User.Title(Titles.PublicUp));
                IconRows.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The page is shown under BaseUrl + "/Initial/" with "default" in both name slots.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Initial/", "default", ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", ObjectLinks, BaseDetail);
            }
        }
    }
    public static ActionResult BoardList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Draw reaches this through "board". The root is a Grid whose Data comes from
        // ProgramDashboardHandler.
        using (AdvObjectItem ObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            ObjectItem.Items = new AdvObjectItems();
            // The data is loaded with the user and the run option, as in the other grids, before
            // any column is added.
            ObjectItem.Data = ProgramDashboardHandler.Loads(User, RunOption);
            AdvObjectItem IconRows = ObjectItem.Items.Add("Row", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.Number));
            IconRows.Value = new ActionResult("[inc(_index)]");
            IconRows.Class.Append("sp-center");
            IconRows.ItemWidth = 35;
            // After the counter it adds ProgramId under the Description caption, then
            // InitialTitle, InitialAction and InitialOrder, with no widths set.
            IconRows = ObjectItem.Items.Add("ProgramId", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.Description));
            IconRows = ObjectItem.Items.Add("InitialTitle", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.InitialTitle));
            IconRows = ObjectItem.Items.Add("InitialAction", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.InitialAction));
            IconRows = ObjectItem.Items.Add("InitialOrder", ComponentType.Icon);
            IconRows.Title = new AdvObjectPart(User.Title(Titles.InitialOrder));

            using (AdvObjectItem ObjectLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ObjectLinks.Items = new AdvObjectItems();
                IconRows = ObjectLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
                // The back link returns to BaseUrl, the menu page.
                IconRows.Action = User.CreateUrl(RunOption, BaseUrl);
                IconRows.Title = new AdvObjectPart(User.Title(Titles.PublicUp));
                IconRows.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The page is shown under BaseUrl + "/Initial/" with "default" in both name slots,
                // and the links item goes in uncompiled.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Initial/", "default", ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", ObjectLinks, BaseDetail);
            }
        }
    }
}
