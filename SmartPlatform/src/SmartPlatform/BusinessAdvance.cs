/*
 * Builds the read-only admin screens under the advance settings route: a menu page of link
 * buttons, and grid pages that each list the non-deleted rows of one business table. Draw asks
 * Code.GetActionType for the action under BaseUrl and passes the same user, run option and request
 * detail to one builder. Each list builder follows the same order. It runs a fixed query into a
 * grid's Data, adds one label per column with a title, and builds a toolbar holding a Back button.
 * It then compiles the grid and hands the result, with the toolbar, to UltraPage.ShowPage. The
 * class holds no state besides the shared BaseUrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace SmartPlatform
{
    class BusinessAdvance
    {
        /// <summary>
        /// Root route for these screens. Draw reads the action relative to it, the menu buttons
        /// append a sub-path to it, each list page's URL is built from it, and each list page's
        /// Back button points to it directly.
        /// </summary>
        static string BaseUrl = "/admin/business/setting/advance/";
        /// <summary>
        /// Returns the page built for this request: a grid page, the menu page, or a message result
        /// when the action is not recognised. The same three arguments are forwarded unchanged to
        /// whichever builder is chosen.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // The action string decides the branch. An empty string selects the menu page built in
            // the last case. A string that matches no case label falls to default.
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
            switch (ActionType)
            {
                case "business":
                    return BusinessList(User, RunOption, BaseDetail);
                case "default":
                    return DefaultList(User, RunOption, BaseDetail);
                case "manifest":
                    return ManifestList(User, RunOption, BaseDetail);
                case "program":
                    return ProgramList(User, RunOption, BaseDetail);
                case "rule":
                    return RuleList(User, RunOption, BaseDetail);
                case "backup":
                    return BackUpList(User, RunOption, BaseDetail);
                // In C# the position of default among the case labels does not matter; it is taken
                // only when no label matches, so the empty-string case written after it is still
                // reached for "".
                default:
                    // Unknown actions get a looked-up not-found message wrapped in an ActionResult
                    // instead of a page.
                    return new ActionResult(User.Message(Messages.ErrorNotFindAction));
                case "":
                    // The menu is a Division holding two NoteLayout sections. The panel and
                    // everything under it stay undisposed until Compile and ShowPage have run,
                    // because a return inside a using block evaluates its expression before
                    // Dispose is called on leaving the block. Anything that reads from panel must
                    // therefore happen before that return.
                    using (AdvObjectItem panel = new AdvObjectItem("Page", ComponentType.Division))
                    {
                        panel.Items = new AdvObjectItems();
                        // First section: a title label followed by a Buttons panel of link icons,
                        // one for each list page reachable from here.
                        AdvObjectItem section = panel.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
                        section.Items = new AdvObjectItems();
                        AdvObjectItem obj = section.Items.Add("Title", ComponentType.Label);
                        obj.Title = new AdvObjectPart(User.Title(Titles.List));
                        // The label's shown value is a fixed English string, while its title is
                        // looked up through User.Title from a Titles key.
                        obj.Value = new ActionResult("Business List");
                        AdvObjectItem buttonPanel = section.Items.Add("Buttons", ComponentType.Buttons);
                        buttonPanel.Items = new AdvObjectItems();
                        // The same button variable is reused for each link: Add returns the new
                        // child, and the three assignments after it configure that child before
                        // the variable moves on to the next Add. Each Action is built by
                        // User.CreateUrl from the run option, BaseUrl and a sub-path. Each image
                        // is given as a file name.
                        AdvObjectItem button = buttonPanel.Items.Add("default", SystemElementType.LinkIcon);
                        button.Action = User.CreateUrl(RunOption, BaseUrl, "/Business/");
                        button.Title = new AdvObjectPart(User.Title(Titles.Business));
                        button.Image = new AdvObjectImage("Business.png");
                        button = buttonPanel.Items.Add("default", SystemElementType.LinkIcon);
                        button.Action = User.CreateUrl(RunOption, BaseUrl, "/default/");
                        button.Title = new AdvObjectPart(User.Title(Titles.Default));
                        button.Image = new AdvObjectImage("default.png");
                        button = buttonPanel.Items.Add("manifest", SystemElementType.LinkIcon);
                        button.Action = User.CreateUrl(RunOption, BaseUrl, "/manifest/");
                        button.Title = new AdvObjectPart(User.Title(Titles.Manifest));
                        button.Image = new AdvObjectImage("manifest.png");
                        button = buttonPanel.Items.Add("rule", SystemElementType.LinkIcon);
                        button.Action = User.CreateUrl(RunOption, BaseUrl, "/rule/");
                        button.Title = new AdvObjectPart(User.Title(Titles.Rule));
                        button.Image = new AdvObjectImage("rule.png");
                        button = buttonPanel.Items.Add("program", SystemElementType.LinkIcon);
                        button.Action = User.CreateUrl(RunOption, BaseUrl, "/program/");
                        button.Title = new AdvObjectPart(User.Title(Titles.Program));
                        button.Image = new AdvObjectImage("program.png");
                        // Second section repeats the first section's layout for reports, with its
                        // own title label and its own Buttons panel under it.
                        AdvObjectItem section2 = panel.Items.Add("ReportLayout", LayoutElementType.NoteLayout);
                        section2.Items = new AdvObjectItems();
                        obj = section2.Items.Add("Title", ComponentType.Label);
                        obj.Title = new AdvObjectPart(User.Title(Titles.Report));
                        obj.Value = new ActionResult("Business Report");
                        buttonPanel = section2.Items.Add("Buttons", ComponentType.Buttons);
                        buttonPanel.Items = new AdvObjectItems();
                        // The toolbar is built apart from panel and handed to ShowPage as a
                        // separate argument, not added to panel's items, so it is disposed on its
                        // own when this inner block ends.
                        using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            pageLinks.Items = new AdvObjectItems();
                            button = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            // Back from the menu leaves this route for the parent settings route;
                            // it is built through CreateUrl, whereas the list pages set their Back
                            // action from BaseUrl directly.
                            button.Action = User.CreateUrl(RunOption, "/admin/business/setting/");
                            button.Title = new AdvObjectPart(User.Title(Titles.Back));
                            button.Image = new AdvObjectImage("Back.png");
                            // Compile turns the whole panel tree into an ActionResult first, using
                            // the run option's DrawOption and the request detail. ShowPage then
                            // wraps that result with the page URL, the title text and the toolbar,
                            // and the page is returned before pageLinks and panel are disposed.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, panel, RunOption.DrawOption, BaseDetail), "default", "", "", pageLinks, BaseDetail);
                        }
                    }
            }
        }
        /// <summary>
        /// Lists every non-deleted row of Businesses in a grid. The SqlOption and the grid exist
        /// only for this call. The query result is attached to the grid as Data, and the labels
        /// added afterwards are the columns Compile renders for it.
        /// </summary>
        public static ActionResult BusinessList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption option = new SqlOption())
            {
                using (AdvObjectItem contents = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    contents.Items = new AdvObjectItems();
                    // The query text is fixed and takes no parameters; the Deleted=0 filter leaves
                    // out rows whose Deleted column is not 0.
                    contents.Data = Application.Query.ExecSQL(User, RunOption, option, "Select * From Businesses where (Deleted=0)");
                    // The Row column is not read from the table: its Value is an expression string
                    // left for the compiler to evaluate. The data columns below are added with
                    // only a name and a title and no Value.
                    AdvObjectItem item = contents.Items.Add("Row", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Row));
                    item.Value = new ActionResult("[inc(_Index)]");
                    // Each data label is added under a name matching a field of the business
                    // record. The order of the Add calls is the order in which the labels are held
                    // in contents.Items.
                    item = contents.Items.Add("BusinessId", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Business));
                    item = contents.Items.Add("LanguageId", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Language));
                    item = contents.Items.Add("BusinessCode", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Code));
                    item = contents.Items.Add("BusinessName", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Name));
                    item = contents.Items.Add("BusinessTitle", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Title));
                    item = contents.Items.Add("BusinessLogo", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Logo));
                    item = contents.Items.Add("BusinessWebsite", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("BusinessEmail", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Email));
                    item = contents.Items.Add("BusinessTaxId", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.TaxCode));
                    item = contents.Items.Add("BusinessTel", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Telephone));
                    item = contents.Items.Add("BusinessPost", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.PostCode));
                    item = contents.Items.Add("BusinessAddress", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Address));
                    item = contents.Items.Add("BusinessOrder", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Order));
                    item = contents.Items.Add("BusinessDomain", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Domain));
                    item = contents.Items.Add("BusinessDirectory", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Directory));
                    // The Back toolbar is built after the grid, but only inside this block, so
                    // both objects are still alive when Compile and ShowPage run in the return
                    // below.
                    using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        pageLinks.Items = new AdvObjectItems();
                        item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // Back points at BaseUrl itself as a plain ActionResult rather than a URL
                        // built through CreateUrl.
                        item.Action = new ActionResult(BaseUrl);
                        item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        item.Image = new AdvObjectImage("Back.png");
                        // Compile receives the grid with its data and labels. The page URL is
                        // BaseUrl joined with this list's sub-path, and the toolbar goes to
                        // ShowPage as its own argument.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Business/", "default", ElementCompiler.Compile(User, RunOption, contents, RunOption.DrawOption, BaseDetail), "default", "", "", pageLinks, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Same build order as BusinessList, over BusinessDefaults. The columns run from the
        /// language and default page fields through the group of Is...Tag flag columns.
        /// </summary>
        public static ActionResult DefaultList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption option = new SqlOption())
            {
                using (AdvObjectItem contents = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    contents.Items = new AdvObjectItems();
                    // Again a fixed query that keeps only rows with Deleted=0.
                    contents.Data = Application.Query.ExecSQL(User, RunOption, option, "Select * From BusinessDefaults where (Deleted=0)");
                    AdvObjectItem item = contents.Items.Add("Row", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Row));
                    item.Value = new ActionResult("[inc(_Index)]");
                    item = contents.Items.Add("BusinessId", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.BusinessId));
                    item = contents.Items.Add("LanguageId", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("LanguageActive", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultName", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultTitle", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultProgram", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultPage", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    // Only DefaultPage turns off ItemIsCompiled. The flag is set right after this
                    // label is added, so it applies to this label alone, and every other column
                    // keeps the item's default setting.
                    item.ItemIsCompiled = false;
                    item = contents.Items.Add("DefaultDescription", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultKeywords", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultRobots", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultGenerator", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultStatistics", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultThemes", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultEditor", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("DefaultAccess", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsViewPortTag", ComponentType.Label);
                    item = contents.Items.Add("IsCompatibleEdge", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsBaseTag", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsCanonicalTag", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsShortLinkTag", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsKeywordTag", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsLanguageTag", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsRssTag", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsCompatibleHTML5", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsSearchTag", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsOpenGraphTag", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsTwitterTag", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    item = contents.Items.Add("IsGooglePlusTag", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.WebSite));
                    // The toolbar and the page call match BusinessList, and the return again sits
                    // inside every using block so nothing is disposed before the page is built.
                    using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        pageLinks.Items = new AdvObjectItems();
                        item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        item.Action = new ActionResult(BaseUrl);
                        item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        item.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, contents, RunOption.DrawOption, BaseDetail), "default", "", "", pageLinks, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Lists BusinessManifests with the same grid pattern. Most column titles here are fixed
        /// English strings passed straight to AdvObjectPart rather than keys looked up through
        /// User.Title.
        /// </summary>
        public static ActionResult ManifestList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption option = new SqlOption())
            {
                using (AdvObjectItem contents = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    contents.Items = new AdvObjectItems();
                    // Rows with Deleted other than 0 are filtered out, as in the other lists.
                    contents.Data = Application.Query.ExecSQL(User, RunOption, option, "Select * From BusinessManifests where (Deleted=0)");
                    AdvObjectItem item = contents.Items.Add("Row", ComponentType.Label);
                    item.Value = new ActionResult("[inc(_index)]");
                    item = contents.Items.Add("BusinessId", ComponentType.Label);
                    item.Title = new AdvObjectPart("BusinessId");
                    item = contents.Items.Add("ManifestName", ComponentType.Label);
                    item.Title = new AdvObjectPart("Name");
                    item = contents.Items.Add("ManifestShort", ComponentType.Label);
                    item.Title = new AdvObjectPart("Short");
                    item = contents.Items.Add("ManifestDescription", ComponentType.Label);
                    item.Title = new AdvObjectPart("Description");
                    item = contents.Items.Add("ManifestDisplay", ComponentType.Label);
                    item.Title = new AdvObjectPart("Display");
                    item = contents.Items.Add("ManifestUrl", ComponentType.Label);
                    item.Title = new AdvObjectPart("Url");
                    item = contents.Items.Add("ManifestTheme", ComponentType.Label);
                    item.Title = new AdvObjectPart("Theme");
                    item = contents.Items.Add("ManifestBackground", ComponentType.Label);
                    item.Title = new AdvObjectPart("Background");
                    item = contents.Items.Add("ManifestDirectory", ComponentType.Label);
                    item.Title = new AdvObjectPart("Directory");
                    item = contents.Items.Add("ManifestIdentity", ComponentType.Label);
                    item.Title = new AdvObjectPart("Identity");
                    item = contents.Items.Add("ManifestLanguage", ComponentType.Label);
                    item.Title = new AdvObjectPart("Language");
                    item = contents.Items.Add("ManifestOrientation", ComponentType.Label);
                    item.Title = new AdvObjectPart("Orientation");
                    item = contents.Items.Add("ManifestPrefer", ComponentType.Label);
                    item.Title = new AdvObjectPart("Prefer");
                    item = contents.Items.Add("ManifestRelated", ComponentType.Label);
                    item.Title = new AdvObjectPart("Related");
                    item = contents.Items.Add("ManifestScope", ComponentType.Label);
                    item.Title = new AdvObjectPart("Scope");
                    item = contents.Items.Add("ManifestShortcuts", ComponentType.Label);
                    item.Title = new AdvObjectPart("Shortcuts");
                    // SaveDate is the last column, and its title is the raw column name.
                    item = contents.Items.Add("SaveDate", ComponentType.Label);
                    item.Title = new AdvObjectPart("SaveDate");
                    using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        pageLinks.Items = new AdvObjectItems();
                        item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        item.Action = new ActionResult(BaseUrl);
                        item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        item.Image = new AdvObjectImage("Back.png");
                        // The page title passed here is the literal "Manifest", unlike the
                        // "default" used by the first two lists.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Manifest/", "Manifest", ElementCompiler.Compile(User, RunOption, contents, RunOption.DrawOption, BaseDetail), "default", "", "", pageLinks, BaseDetail);
                    }
                }
            }
        }
        /// <summary>
        /// Lists BusinessPrograms: the program id, the active and visible flags, the connection,
        /// the data type and version, and the order for each business-program link.
        /// </summary>
        public static ActionResult ProgramList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption option = new SqlOption())
            {
                using (AdvObjectItem contents = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    contents.Items = new AdvObjectItems();
                    // Fixed query, non-deleted rows only; the same table is read by the copy
                    // screen to find a business's programs.
                    contents.Data = Application.Query.ExecSQL(User, RunOption, option, "Select * From BusinessPrograms where (Deleted=0)");
                    AdvObjectItem item = contents.Items.Add("Row", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Row));
                    item.Value = new ActionResult("[inc(_Index)]");
                    item = contents.Items.Add("BusinessId", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Business));
                    item = contents.Items.Add("ProgramId", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Program));
                    item = contents.Items.Add("ProgramActive", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Active));
                    item = contents.Items.Add("ProgramVisible", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Visible));
                    item = contents.Items.Add("ProgramConnection", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Connection));
                    item = contents.Items.Add("ProgramDataType", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.DataType));
                    item = contents.Items.Add("ProgramDataVersion", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.DataVersion));
                    item = contents.Items.Add("ProgramOrder", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Order));
                    using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        pageLinks.Items = new AdvObjectItems();
                        item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        item.Action = new ActionResult(BaseUrl);
                        item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        item.Image = new AdvObjectImage("Back.png");
                        // The page URL ends in the Program sub-path, and the title text is
                        // "Programs".
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Program/", "Programs", ElementCompiler.Compile(User, RunOption, contents, RunOption.DrawOption, BaseDetail), "default", "", "", pageLinks, BaseDetail);
                    }
                }
            }
        }
        /// <summary>
        /// Lists BusinessRules with the same grid and Back toolbar pattern. Each row shows a
        /// business id, a rule id and the CanUse column under the Active title.
        /// </summary>
        public static ActionResult RuleList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption option = new SqlOption())
            {
                using (AdvObjectItem contents = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    contents.Items = new AdvObjectItems();
                    // Only rows with Deleted=0 are listed.
                    contents.Data = Application.Query.ExecSQL(User, RunOption, option, "Select * From BusinessRules where (Deleted=0)");
                    AdvObjectItem item = contents.Items.Add("Row", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Row));
                    item.Value = new ActionResult("[inc(_Index)]");
                    item = contents.Items.Add("BusinessId", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.BusinessId));
                    item = contents.Items.Add("ObjectRuleId", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Rule));
                    item = contents.Items.Add("CanUse", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Active));
                    using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        pageLinks.Items = new AdvObjectItems();
                        item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        item.Action = new ActionResult(BaseUrl);
                        item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        item.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Rules/", "Rules", ElementCompiler.Compile(User, RunOption, contents, RunOption.DrawOption, BaseDetail), "default", "", "", pageLinks, BaseDetail);
                    }
                }
            }
        }
        /// <summary>
        /// Lists BusinessBackups: type, name, address, date and status for each backup row, built
        /// and returned like the other lists.
        /// </summary>
        public static ActionResult BackUpList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption option = new SqlOption())
            {
                using (AdvObjectItem contents = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    contents.Items = new AdvObjectItems();
                    // Fixed query filtered on Deleted=0, like the other list builders.
                    contents.Data = Application.Query.ExecSQL(User, RunOption, option, "Select * From BusinessBackups where (Deleted=0)");
                    AdvObjectItem item = contents.Items.Add("Row", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Row));
                    item.Value = new ActionResult("[inc(_Index)]");
                    item = contents.Items.Add("BusinessId", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.BusinessId));
                    item = contents.Items.Add("BackupType", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Type));
                    item = contents.Items.Add("BackupName", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Name));
                    item = contents.Items.Add("BackupAddress", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Address));
                    item = contents.Items.Add("BackupDate", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Date));
                    item = contents.Items.Add("BackupStatus", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Status));
                    using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        pageLinks.Items = new AdvObjectItems();
                        item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        item.Action = new ActionResult(BaseUrl);
                        item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        item.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Rules/", "Rules", ElementCompiler.Compile(User, RunOption, contents, RunOption.DrawOption, BaseDetail), "default", "", "", pageLinks, BaseDetail);
                    }
                }
            }
        }
    }
}
