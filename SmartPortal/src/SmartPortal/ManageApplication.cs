/*
 * Drives the admin area for applications under /admin/application/. Initial first lets
 * ShowApplication register its pages, then registers Draw for BaseUrl. Draw reads the sub-path and
 * answers it here (search, action, restart), hands it to one of the ManageApplication page
 * classes, or, for the bare URL, picks a start page by the current program. The refresh page pairs
 * a form, whose button posts to /run/, with RunRefresh; RunRefresh refreshes the chosen areas and
 * returns a script that marks finished cards. QuickRefresh runs the same with every area selected,
 * and ShowSearch passes a keyword to every action that supports searching.
 */
using System;
using SmartPlatform;
using System.Text.Json;

namespace SmartPortal;

public static class ManageApplication
{
    /// <summary>
    /// Root path for the registration and for Draw's sub-path lookup; the bare-URL dashboard also
    /// passes it to ShowPage.
    /// </summary>
    private static string BaseUrl = "/admin/application/";
    /// <summary>
    /// Registers ManageApplication under its URL; its Draw routes the sub-pages. ShowApplication's
    /// search, restart and refresh pages come first; its own /admin/application/ entry is replaced here.
    /// </summary>
    public static void Initial()
    {
        ShowApplication.Initial();
        // Registered with SecurityType.Login, the admin theme and the View, Edit and Save action
        // types; Draw handles every path under BaseUrl.
        ActionItem itm = Application.Add("platform.ManageApplication", "ManageApplication", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/application.png");
        itm.ActTitle = new AdvObjectPart("language.ManageApplication");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Application;
    }
    private static BaseOnPage onRunRole;
    private static BaseOnPage onRunDashBoard;
    private static BaseOnPage onRunSystemDashBoard;

    /// <summary>
    /// Every branch returns a result. Each named sub-page is passed on to that class's Draw with
    /// the same User, RunOption and parameters.
    /// </summary>
    private static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The switch compares exact strings and every label is lowercase, so GetActionType's
        // result must match in case. Any other value reaches default and gets the NotFound
        // message.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "search":
                return SearchObject(User, RunOption, BaseDetail);
            case "action":
                return ShowAction(User, RunOption, BaseDetail);
            case "restart":
                return ShowRestart(User, RunOption, BaseDetail);
            case "status":
                return ManageApplicationStatus.Draw(User, RunOption, BaseDetail);
            case "tools":
                return ManageApplicationTools.Draw(User, RunOption, BaseDetail);
            case "detail":
                return ManageApplicationDetail.Draw(User, RunOption, BaseDetail);
            case "program":
                return ManageApplicationProgram.Draw(User, RunOption, BaseDetail);
            case "parameter":
                return ManageApplicationParameter.Draw(User, RunOption, BaseDetail);
            case "begin":
                return ManageApplicationBegin.Draw(User, RunOption, BaseDetail);
            case "start":
                return ManageApplicationStart.Draw(User, RunOption, BaseDetail);
            case "class":
                return ManageApplicationClass.Draw(User, RunOption, BaseDetail);
            case "role":
                return ManageApplicationRole.Draw(User, RunOption, BaseDetail);
            case "icon":
                return ManageApplicationIcon.Draw(User, RunOption, BaseDetail);
            case "manifest":
                return ManageApplicationManifest.Draw(User, RunOption, BaseDetail);
            case "initial":
                return ManageApplicationInitial.Draw(User, RunOption, BaseDetail);
            case "setting":
                return ManageApplicationSetting.Draw(User, RunOption, BaseDetail);
            case "logs":
                return ManageApplicationLogs.Draw(User, RunOption, BaseDetail);
            case "object":
                return ManageApplicationObject.Draw(User, RunOption, BaseDetail);
            case "export":
                return ManageApplicationExport.Draw(User, RunOption, BaseDetail);
            case "permission":
                return ManageApplicationPermission.Draw(User, RunOption, BaseDetail);
            case "policy":
                return ManageApplicationPolicy.Draw(User, RunOption, BaseDetail);
            case "":
                // The bare URL chooses by the current program. The platform program goes on to
                // /admin/platform/, any other nonzero program goes to AccountApplication, and only
                // ProgramId 0 gets the dashboard built below.
                if (User.Program(RunOption).ProgramId == global::Platform.PlatformId)
                {
                    // The request is passed on to /admin/platform/ with the same parameters, in
                    // place of a page drawn here.
                    return Application.Run(User, RunOption, "/admin/platform/", BaseDetail);
                }
                else if (User.Program(RunOption).ProgramId != 0)
                {
                    return AccountApplication.Draw(User, RunOption, BaseDetail);
                }
                else
                {
                    // The dashboard is one row division holding a centered wrapper. The wrapper
                    // contains the logo block, the board produced by ProgramInitialCompiler, and a
                    // column set of link cards.
                    using (AdvObjectItem page = new AdvObjectItem("page", ComponentType.Division, HtmlDivisionType.Row))
                    {
                        page.Items = new AdvObjectItems();
                        #region Wrapper
                        AdvObjectItem Wrapper = page.Items.Add("Wrapper", ComponentType.Division);
                        Wrapper.Class.Append("sp-w-10");
                        Wrapper.Class.Append("sp-m-auto");
                        Wrapper.Class.Append("sp-pt-5");
                        Wrapper.Class.Append("sp-pb-5");
                        Wrapper.Items = new AdvObjectItems();
                        Wrapper.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Row.ToString());
                        #region Logo
                        AdvObjectItem Logo = Wrapper.Items.AddByDivision("Logo", ComponentType.Division, "sp-center sp-mb-4");
                        Logo.Items = new AdvObjectItems();
                        Logo.Class.Append("sp-logotype");
                        Logo.Class.Append("sp-mt-12");
                        Logo.Class.Append(PlatformClass.NoBackground);
                        {
                            // The logo text is a URL action to /admin/platform/advance/, titled
                            // with the platform version, with the application title as a header
                            // label inside it.
                            AdvObjectItem text = Logo.Items.Add("text", ComponentType.UrlAction);
                            text.Class.Append("text");
                            text.Items = new AdvObjectItems();
                            text.AddAttribute(ItemAttribute.Action, "/admin/platform/advance/");
                            text.Title = new AdvObjectPart(global::Platform.PlatformVersion);
                            {
                                AdvObjectItem ApplicationTitle = text.Items.Add("ApplicationTitle", ComponentType.Label);
                                ApplicationTitle.AddAttribute(ItemAttribute.Type, HtmlLabelType.Header.ToString());
                                ApplicationTitle.Class.Append("sp-font-bold");
                                ApplicationTitle.Class.Append("sp-font-exxlarge");
                                // An application without its own title shows the AdvPageAdmin
                                // caption instead; the slogan below has no such fallback and stays
                                // without a value when unset.
                                if (!string.IsNullOrEmpty(Application.ApplicationTitle))
                                {
                                    ApplicationTitle.Value = new ActionResult(Application.ApplicationTitle);
                                }
                                else
                                {
                                    ApplicationTitle.Value = new ActionResult(User.Title(Titles.AdvPageAdmin));
                                }
                            }
                        }
                        {
                            AdvObjectItem slogon = Logo.Items.Add("slogon", ComponentType.Division);
                            slogon.Class.Append("sp-slogon");
                            if (!string.IsNullOrEmpty(Application.ApplicationSlogon))
                            {
                                slogon.Value = new ActionResult(Application.ApplicationSlogon);
                            }
                        }
                        #endregion
                        #region board
                        AdvObjectItem Adminboard = Wrapper.Items.Add("board", ComponentType.ColumnSet);
                        // InitialPlatform supplies this board's whole content as a finished
                        // result, unlike the card set that follows, which is built item by item.
                        Adminboard.Value = ProgramInitialCompiler.InitialPlatform(User, RunOption, BaseDetail);
                        #endregion
                        #region Admin
                        AdvObjectItem Admin = Wrapper.Items.Add("board", ComponentType.ColumnSet);
                        Admin.Items = new AdvObjectItems();
                        // One background class shared by all eight cards, so changing it restyles
                        // the whole set.
                        string widthClass = "sp-bg-context70";
                        #region Application
                        {
                            // This local named Application hides the Application class for the
                            // rest of the block, which is why the footer reads
                            // global::Application.ApplicationTitle.
                            AdvObjectItem Application = Admin.Items.AddByDivision("Application", ComponentType.Card, "sp-c-3");
                            Application.ItemName = "Application";
                            Application.Footer = new AdvObjectPart(global::Application.ApplicationTitle);
                            Application.Class.Append(widthClass);
                            Application.Value = new ActionResult(User.Title(Titles.AdvPageAdmin));
                            Application.Items = new AdvObjectItems();
                            {
                                // Every card follows the same pattern: an icon division and a
                                // title label that carry the same Action URL. A new target for a
                                // card must be set in both of its parts.
                                AdvObjectItem status = Application.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                                status.AddAttribute(ItemAttribute.Type, HtmlIconType.Div.ToString());
                                status.Class.Append("fa-suitcase fa-3x");
                                status.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/Application/detail/?_source=platform"));
                            }
                            {
                                AdvObjectItem title = Application.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                                title.AddAttribute(ItemAttribute.Type, HtmlLabelType.Div.ToString());
                                title.Value = new ActionResult(User.Title(Titles.AdvPageAdmin));
                                title.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/Application/detail/?_source=platform"));
                            }
                        }
                        #endregion
                        #region Tools
                        {
                            AdvObjectItem Tools = Admin.Items.AddByDivision("Tools", ComponentType.Card, "sp-c-3");
                            Tools.ItemName = "Tools";
                            Tools.Footer = new AdvObjectPart(User.Title(Titles.AdvTools));
                            Tools.Class.Append(widthClass);
                            Tools.Value = new ActionResult(User.Title(Titles.AdvTools));
                            Tools.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Square = Tools.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                                Square.AddAttribute(ItemAttribute.Type, HtmlIconType.Div.ToString());
                                Square.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/application/Tools/?_source=application"));
                                Square.Class.Append("fa-wrench fa-3x");
                            }
                            {
                                AdvObjectItem Title = Tools.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                                Title.AddAttribute(ItemAttribute.Type, HtmlLabelType.Div.ToString());
                                Title.Value = new ActionResult(User.Title(Titles.AdvTools));
                                Title.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/application/Tools/?_source=application"));
                            }
                        }
                        #endregion
                        #region Repository
                        {
                            // Repository and Monitor pass their targets as plain strings, while
                            // the other cards build theirs with User.CreateUrl.
                            AdvObjectItem Repository = Admin.Items.AddByDivision("Repository", ComponentType.Card, "sp-c-3");
                            Repository.ItemName = "Repository";
                            Repository.Footer = new AdvObjectPart(User.Title(Titles.AdmRepository));
                            Repository.Class.Append(widthClass);
                            Repository.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Square = Repository.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                                Square.AddAttribute(ItemAttribute.Type, HtmlIconType.Div.ToString());
                                Square.Class.Append("fa-store fa-3x");
                                Square.AddAttribute(ItemAttribute.Action, "/admin/repository/?_source=platform");
                            }
                            {
                                AdvObjectItem Title = Repository.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                                Title.AddAttribute(ItemAttribute.Type, HtmlLabelType.Div.ToString());
                                Title.Value = new ActionResult(User.Title(Titles.AdmRepository));
                                Title.AddAttribute(ItemAttribute.Action, "/admin/repository/?_source=platform");
                            }
                        }
                        #endregion
                        #region Setting
                        {
                            AdvObjectItem Setting = Admin.Items.AddByDivision("Setting", ComponentType.Card, "sp-c-3");
                            Setting.ItemName = "Setting";
                            Setting.Footer = new AdvObjectPart(User.Title(Titles.AvdSetting));
                            Setting.Class.Append(widthClass);
                            Setting.Value = new ActionResult(User.Title(Titles.AvdSetting));
                            Setting.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Square = Setting.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                                Square.AddAttribute(ItemAttribute.Type, HtmlIconType.Div.ToString());
                                Square.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/Setting/?_source=application"));
                                Square.Class.Append("fa-cogs fa-3x");
                            }
                            {
                                AdvObjectItem Title = Setting.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                                Title.AddAttribute(ItemAttribute.Type, HtmlLabelType.Div.ToString());
                                Title.Value = new ActionResult(User.Title(Titles.AvdSetting));
                                Title.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/Setting/?_source=application"));
                            }
                        }
                        #endregion
                        #region User
                        {
                            // Named User1 because User is already the AdvUser parameter, which
                            // this card still uses for its titles and URLs.
                            AdvObjectItem User1 = Admin.Items.AddByDivision("User", ComponentType.Card, "sp-c-3");
                            User1.ItemName = "User";
                            User1.Footer = new AdvObjectPart(User.Title(Titles.AdvUser));
                            User1.Class.Append(widthClass);
                            User1.Value = new ActionResult(User.Title(Titles.AdvUser));
                            User1.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Square = User1.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                                Square.AddAttribute(ItemAttribute.Type, HtmlIconType.Div.ToString());
                                Square.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/User/?_source=application"));
                                Square.Class.Append("fa-users fa-3x");
                            }
                            {
                                AdvObjectItem Title = User1.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                                Title.AddAttribute(ItemAttribute.Type, HtmlLabelType.Div.ToString());
                                Title.Value = new ActionResult(User.Title(Titles.AdvUser));
                                Title.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/User/?_source=application"));
                            }
                        }
                        #endregion
                        #region Log
                        {
                            AdvObjectItem Log = Admin.Items.AddByDivision("Log", ComponentType.Card, "sp-c-3");
                            Log.ItemName = "Log";
                            Log.Footer = new AdvObjectPart(User.Title(Titles.AdvProLog));
                            Log.Class.Append(widthClass);
                            Log.Value = new ActionResult(User.Title(Titles.AdvProLog));
                            Log.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Square = Log.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                                Square.AddAttribute(ItemAttribute.Type, HtmlIconType.Div.ToString());
                                Square.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/ProLog/?_source=application"));
                                Square.Class.Append("fa-tags fa-3x");
                            }
                            {
                                AdvObjectItem Title = Log.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                                Title.AddAttribute(ItemAttribute.Type, HtmlLabelType.Div.ToString());
                                Title.Value = new ActionResult(User.Title(Titles.AdvProLog));
                                Title.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/ProLog/?_source=application"));
                            }
                        }
                        #endregion
                        #region Advance
                        {
                            AdvObjectItem Advance = Admin.Items.AddByDivision("Advance", ComponentType.Card, "sp-c-3");
                            Advance.ItemName = "Advance";
                            Advance.Footer = new AdvObjectPart(User.Title(Titles.AvdAdvance));
                            Advance.Class.Append(widthClass);
                            Advance.Value = new ActionResult(User.Title(Titles.AvdAdvance));
                            Advance.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Square = Advance.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                                Square.AddAttribute(ItemAttribute.Type, HtmlIconType.Div.ToString());
                                Square.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/Advance/?_source=platform"));
                                Square.Class.Append("fa-list fa-3x");
                            }
                            {
                                AdvObjectItem Title = Advance.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                                Title.AddAttribute(ItemAttribute.Type, HtmlLabelType.Div.ToString());
                                Title.Value = new ActionResult(User.Title(Titles.AvdAdvance));
                                Title.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/Advance/?_source=platform"));
                            }
                        }
                        #endregion
                        #region monitor
                        {
                            AdvObjectItem monitor = Admin.Items.AddByDivision("monitor", ComponentType.Card, "sp-c-3");
                            monitor.ItemName = "Monitor";
                            monitor.Footer = new AdvObjectPart(User.Title(Titles.AdvMonitor));
                            monitor.Class.Append(widthClass);
                            monitor.Items = new AdvObjectItems();
                            {
                                AdvObjectItem Square = monitor.Items.AddByDivision("div", ComponentType.Image, "sp-card-status sp-center");
                                Square.AddAttribute(ItemAttribute.Type, HtmlIconType.Div.ToString());
                                Square.Class.Append("fa-users fa-3x");
                                Square.AddAttribute(ItemAttribute.Action, "/admin/monitor/?_source=platform");
                            }
                            {
                                AdvObjectItem Title = monitor.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                                Title.AddAttribute(ItemAttribute.Type, HtmlLabelType.Div.ToString());
                                Title.Value = new ActionResult(User.Title(Titles.AdvMonitor));
                                Title.AddAttribute(ItemAttribute.Action, "/admin/monitor/?_source=platform");
                            }
                        }
                        #endregion
                        #endregion
                        #endregion
                        // The page is compiled and shown through Platform.ShowPage under BaseUrl;
                        // the using disposes the item tree once the result exists.
                        return global::Platform.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.AdvPageAdmin), ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail);
                    }
                }
            default:
                return new ActionResult(User.Message(Messages.NotFound));
        }
    }
    /// <summary>
    /// Returns a popup list of the application program's objects, optionally filtered by a Text
    /// parameter, rendered through the theme's PopupMenu.htm template.
    /// </summary>
    private static ActionResult SearchObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The template path is the user's theme folder for RunOption.ThemesType plus
        // Pages/PopupMenu.htm, opened with ActionCache.File.
        using (ActionResult BasePage = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "Pages/PopupMenu.htm", ActionCache.File, out ActionMessage Message))
        {
            ActionResult WhereCondition = new ActionResult(ResultType.Success);
            if (!BaseDetail.IsNullOrEmpty("Text"))
            {
                // Spaces become plus signs before the split, so both separate words. "blue  car"
                // becomes "blue", "" and "car", and the empty middle token produces a LIKE on
                // '%%'.
                string[] Tokenizer = BaseDetail["Text"].ToString().Replace(" ", "+").Split('+');
                for (int Item = 0; Item < Tokenizer.Length; Item++)
                {
                    // Single quotes are doubled so each token stays inside its N'...' literal, and
                    // the % on both sides matches the token anywhere in the value.
                    string Keyword = "N'%" + Tokenizer[Item].Replace("'", "''") + "%'";
                    // Each token adds its own and(...) clause, so every word must match at least
                    // one of name, title or URL. With no Text parameter, nothing is appended.
                    WhereCondition.Append("and((ObjectName like " + Keyword + ")or(ObjectTitle like " + Keyword + ")or(ObjectUrl like " + Keyword + "))");
                }
            }
            // The popup is drawn without the theme around it.
            RunOption.Page.ShowThemes = false;
            int PageIndex = Code.GetPageIndex(BaseDetail.GetList());
            // Rows come in pages of Application.MaxRowCount, at the page index read from the
            // request, for the program in Application.ApplicationProgram.
            using (AdvData ApplicationList = ObjectHandler.Loads(User, RunOption, Application.ApplicationProgram.ProgramId, Application.MaxRowCount, PageIndex, WhereCondition.ToString()))
            {
                using (SmartPlatform.Ultra HtmlObject = new SmartPlatform.Ultra(BasePage.ToString()))
                {
                    // The template is compiled against the loaded rows to produce the popup.
                    return HtmlObject.Compile(User, RunOption, ApplicationList, null, BaseDetail.GetList());
                }
            }
        }
    }
    /// <summary>
    /// Builds a panel of URL-path items, one per object row. Each row's ObjectName serves as both
    /// item key and action, ObjectTitle as label and ObjectImg as image.
    /// </summary>
    private static ActionResult ShowAction(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // LoadsWithCondition gets no filter arguments here, so its own rules decide which rows
        // come back.
        using (AdvData List = ObjectHandler.LoadsWithCondition(User, RunOption))
        {
            using (AdvObjectItem page = new AdvObjectItem("Division", ComponentType.Panel))
            {
                // Right-to-left languages get the sp-rtl class on the panel.
                if (User.Language.IsRightToLeft)
                {
                    page.Class.Append("sp-rtl");
                }
                page.Items = new AdvObjectItems();
                // Each Read moves to the next row; an empty result still compiles an empty panel.
                while (List.Read())
                {
                    #region SubMenu
                    AdvObjectItem item = page.Items.Add(List["ObjectName"].ToString(), SystemElementType.UrlPath);
                    item.Title = new AdvObjectPart(List["ObjectTitle"].ToString());
                    item.Action = new ActionResult(List["ObjectName"].ToString());
                    item.Image = new AdvObjectImage(List["ObjectImg"].ToString());
                    #endregion
                }
                return ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// Runs the restart hook, if one is set, then redirects to the site root with the Refresh
    /// message.
    /// </summary>
    private static ActionResult ShowRestart(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // With no handler attached, the null-conditional call is skipped and the redirect still
        // happens.
        Application.OnRestart?.Invoke(User, RunOption, BaseDetail);
        return UltraPage.ShowRedirect(User, RunOption, Titles.AdvRestart, Messages.Refresh, "/", BaseDetail);
    }
    /// <summary>
    /// Serves /admin/refresh/: "quick" and "run" go to their methods, and any other value gets a
    /// form of refresh cards.
    /// </summary>
    private static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Unlike Draw, the sub-path here is read relative to /admin/refresh/.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/refresh/");
        switch (ActionType)
        {
            case "quick":
                return QuickRefresh(User, RunOption, BaseDetail);
            case "run":
                return RunRefresh(User, RunOption, BaseDetail);
            default:
                #region form
                using (AdvObjectItem page = new AdvObjectItem("Form", ComponentType.Form))
                {
                    page.Items = new AdvObjectItems();
                    // The form posts to /admin/refresh/, the same path whose quick and run
                    // sub-paths are routed above.
                    page.Action = User.CreateUrl(RunOption, "/admin/refresh/");
                    page.Class.Append(PlatformClass.Search);
                    {
                        AdvObjectItem headers = page.Items.Add("Header", ComponentType.Division);
                        headers.Items = new AdvObjectItems();
                        // The Refresh button's action is /run/, sent through the PostApi target,
                        // and its System attribute names divResult, the empty division added next.
                        AdvObjectItem actions = headers.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Setting);
                        actions.Title = new AdvObjectPart(User.Title(Titles.AdvRefresh));
                        actions.Action = new ActionResult("/run/");
                        actions.Class.Append(PlatformClass.IconContext);
                        actions.Class.Append(PlatformClass.TextGrey);
                        actions.AddAttribute(ItemAttribute.Target, Ultra_Type.PostApi);
                        actions.AddAttribute(ItemAttribute.System, "divResult");
                        AdvObjectItem divResult = headers.Items.Add("divResult", ComponentType.Division);
                        AdvObjectItem Board = page.Items.Add("Board", ComponentType.ColumnSet);
                        Board.Items = new AdvObjectItems();
                        {
                            // Each card shows a current count and carries, in its title, a Data
                            // item set to "true" whose name matches one of the flags RunRefresh
                            // reads.
                            AdvObjectItem Program = Board.Items.AddByDivision("CardProgram", ComponentType.Card, "sp-c-2");
                            Program.Footer = new AdvObjectPart(User.Title(Titles.AdvProgram));
                            // The program count comes from the user's business, not from the
                            // Application object.
                            Program.Value = new ActionResult(User.Business(RunOption).Programs.Count.ToString());
                            Program.Image = User.CreateIcon(RunOption, "/object/program.png");
                            Program.Title.Items = new AdvObjectItems();
                            ObjectItem IsProgram = Program.Title.Items.Add("IsProgram", ComponentType.Data);
                            IsProgram.Value = new ActionResult("true");
                        }
                        {
                            AdvObjectItem Setting = Board.Items.AddByDivision("CardSetting", ComponentType.Card, "sp-c-2");
                            Setting.Footer = new AdvObjectPart(User.Title(Titles.AvdSetting));
                            Setting.Value = new ActionResult(Application.Settings.Count.ToString());
                            Setting.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/setting.png"));
                            Setting.Title.Items = new AdvObjectItems();
                            ObjectItem IsSetting = Setting.Title.Items.Add("IsSetting", ComponentType.Data);
                            IsSetting.Value = new ActionResult("true");
                        }
                        {
                            AdvObjectItem Default = Board.Items.AddByDivision("CardDefault", ComponentType.Card, "sp-c-2");
                            Default.Footer = new AdvObjectPart(User.Title(Titles.AdvDefault));
                            // The Default card shows the same number as the Setting card,
                            // Application.Settings.Count.
                            Default.Value = new ActionResult(Application.Settings.Count.ToString());
                            Default.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/default.png"));
                            Default.Title.Items = new AdvObjectItems();
                            ObjectItem IsDefault = Default.Title.Items.Add("IsDefault", ComponentType.Data);
                            IsDefault.Value = new ActionResult("true");
                        }
                        {
                            AdvObjectItem Cache = Board.Items.AddByDivision("CardCache", ComponentType.Card, "sp-c-2");
                            Cache.Footer = new AdvObjectPart(User.Title(Titles.AdvCache));
                            Cache.Value = new ActionResult(Application.CachingCount.ToString());
                            Cache.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/cache.png"));
                            Cache.Title.Items = new AdvObjectItems();
                            ObjectItem IsCache = Cache.Title.Items.Add("IsCache", ComponentType.Data);
                            IsCache.Value = new ActionResult("true");
                        }
                        {
                            AdvObjectItem Object = Board.Items.AddByDivision("CardObject", ComponentType.Card, "sp-c-2");
                            Object.Footer = new AdvObjectPart(User.Title(Titles.AdvObjects));
                            Object.Value = new ActionResult(Application.Actions.Count.ToString());
                            Object.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/object.png"));
                            Object.Title.Items = new AdvObjectItems();
                            ObjectItem IsObject = Object.Title.Items.Add("IsObject", ComponentType.Data);
                            IsObject.Value = new ActionResult("true");
                        }
                        {
                            AdvObjectItem Service = Board.Items.AddByDivision("CardService", ComponentType.Card, "sp-c-2");
                            Service.Footer = new AdvObjectPart(User.Title(Titles.AdvServices));
                            Service.Value = new ActionResult(Application.WebServices.Count.ToString());
                            Service.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/service.png"));
                            Service.Title.Items = new AdvObjectItems();
                            ObjectItem IsService = Service.Title.Items.Add("IsService", ComponentType.Data);
                            IsService.Value = new ActionResult("true");
                        }
                        {
                            AdvObjectItem DashBoard = Board.Items.AddByDivision("CardDashboard", ComponentType.Card, "sp-c-2");
                            DashBoard.Footer = new AdvObjectPart(User.Title(Titles.AdvDashboard));
                            // The dashboard count is that of the current program only.
                            DashBoard.Value = new ActionResult(User.Program(RunOption).Dashboards.Count.ToString());
                            DashBoard.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/dashboard.png"));
                            DashBoard.Title.Items = new AdvObjectItems();
                            ObjectItem IsDashboard = DashBoard.Title.Items.Add("IsDashboard", ComponentType.Data);
                            IsDashboard.Value = new ActionResult("true");
                        }
                        // The block-chain card is added only when Application.UserBlock exists;
                        // otherwise the form has seven cards and no IsBlock item.
                        if (Application.UserBlock != null)
                        {
                            AdvObjectItem Block = Board.Items.AddByDivision("CardBlock", ComponentType.Card, "sp-c-2");
                            Block.Footer = new AdvObjectPart(User.Title(Titles.AdvBlockChain));
                            Block.Value = new ActionResult(Application.UserBlock.Count.ToString());
                            Block.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/block.png"));
                            Block.Title.Items = new AdvObjectItems();
                            ObjectItem IsBlock = Block.Title.Items.Add("IsBlock", ComponentType.Data);
                            IsBlock.Value = new ActionResult("true");
                        }
                    }
                    #region Links
                    using (AdvObjectItem links = new AdvObjectItem("PageLinks", ComponentType.Links))
                    {
                        links.Items = new AdvObjectItems();
                        // The Back target depends on the program: ProgramId above 0 returns to
                        // /admin/application/, otherwise to /admin/platform/setting/.
                        string Url = "/admin/platform/setting/";
                        if (User.Program(RunOption).ProgramId > 0)
                        {
                            Url = "/admin/application/";
                        }
                        AdvObjectItem object1 = links.Items.Add("object", ComponentType.Button, HtmlButtonType.Clear);
                        object1.Action = new ActionResult(Url);
                        object1.Title = new AdvObjectPart(User.Title(Titles.AdvBack));
                        object1.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // Shown under /admin/refresh/ with the refresh title and the Back link as
                        // page links.
                        return UltraPage.ShowPage(User, RunOption, "/admin/refresh/", User.Title(Titles.AdvRefresh), ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", links, BaseDetail);
                    }
                    #endregion
                }
                #endregion
        }
    }
    /// <summary>
    /// Runs RunRefresh with all eight flags set and turns its script into an information or error
    /// notice.
    /// </summary>
    private static ActionResult QuickRefresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (Parameters Detail = new Parameters())
        {
            // The flags are sent as "True" text, and RunRefresh accepts each one only if
            // Code.CheckBoolean reads it as true.
            Detail.Add("IsProgram", "True");
            Detail.Add("IsSetting", "True");
            Detail.Add("IsDefault", "True");
            Detail.Add("IsCache", "True");
            Detail.Add("IsObject", "True");
            Detail.Add("IsService", "True");
            Detail.Add("IsDashboard", "True");
            Detail.Add("IsBlock", "True");
            // Success is judged by text. Each flag still set after the refresh adds a statement
            // containing sp-card-finished, so one finished area is enough for the Information
            // notice. The error notice appears only when the script holds no such statement.
            if (RunRefresh(User, RunOption, Detail).Contains("finished"))
            {
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.AdvApplication), "Refresh", "");
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.AdvApplication), User.Message(Messages.Error), "");
            }
        }
    }
    /// <summary>
    /// Reads eight flags from the request, lets Application.Refresh act on the chosen areas, and
    /// answers with a script that marks each area still flagged.
    /// </summary>
    private static ActionResult RunRefresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A missing key, or a value CheckBoolean rejects, gives false, so an area whose flag is
        // not sent is left out.
        bool IsProgram = BaseDetail["IsProgram"] != null && Code.CheckBoolean(BaseDetail["IsProgram"].ToString());
        bool IsSetting = BaseDetail["IsSetting"] != null && Code.CheckBoolean(BaseDetail["IsSetting"].ToString());
        bool IsDefault = BaseDetail["IsDefault"] != null && Code.CheckBoolean(BaseDetail["IsDefault"].ToString());
        bool IsCache = BaseDetail["IsCache"] != null && Code.CheckBoolean(BaseDetail["IsCache"].ToString());
        bool IsObject = BaseDetail["IsObject"] != null && Code.CheckBoolean(BaseDetail["IsObject"].ToString());
        bool IsService = BaseDetail["IsService"] != null && Code.CheckBoolean(BaseDetail["IsService"].ToString());
        bool IsDashboard = BaseDetail["IsDashboard"] != null && Code.CheckBoolean(BaseDetail["IsDashboard"].ToString());
        bool IsBlock = BaseDetail["IsBlock"] != null && Code.CheckBoolean(BaseDetail["IsBlock"].ToString());
        // The flags go by ref, so Refresh can change any of them; only the values it leaves true
        // are reported below.
        Application.Refresh(User, RunOption, ref IsProgram, ref IsSetting, ref IsDefault, ref IsCache, ref IsObject, ref IsService, ref IsDashboard, ref IsBlock);
        // Check Result
        ActionResult Result = new ActionResult(ResultType.Success);
        // For example, with IsProgram and IsCache true after the call, the script holds two
        // statements, setting the classes of divIsProgram and divIsCache.
        if (IsProgram)
        {
            Result.Append("_('divIsProgram').className='sp-card sp-card-finished';");
        }
        if (IsSetting)
        {
            Result.Append("_('divIsSetting').className='sp-card sp-card-finished';");
        }
        if (IsDefault)
        {
            Result.Append("_('divIsDefault').className='sp-card sp-card-finished';");
        }
        if (IsCache)
        {
            Result.Append("_('divIsCache').className='sp-card sp-card-finished';");
        }
        if (IsObject)
        {
            Result.Append("_('divIsObject').className='sp-card sp-card-finished';");
        }
        if (IsService)
        {
            Result.Append("_('divIsService').className='sp-card sp-card-finished';");
        }
        if (IsDashboard)
        {
            Result.Append("_('divIsDashboard').className='sp-card sp-card-finished';");
        }
        if (IsBlock)
        {
            Result.Append("_('divIsBlock').className='sp-card sp-card-finished';");
        }
        // The statements go back as one script, which QuickRefresh also scans for the word
        // finished.
        return JavaScript.ShowScript(Result.ToString());
    }
    /// <summary>
    /// Passes a keyword to every search-capable action and shows their combined output under a
    /// search form.
    /// </summary>
    private static ActionResult ShowSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string Keyword = "";
        // The keyword is read from "keyword" first and from "text" only when that is missing or
        // empty, so "keyword" wins when both are sent.
        if (BaseDetail["keyword"] != null)
        {
            Keyword = BaseDetail["keyword"].ToString();
        }
        if (String.IsNullOrEmpty(Keyword))
        {
            if (BaseDetail["text"] != null)
            {
                Keyword = BaseDetail["text"].ToString();
            }
        }
        ActionResult Result = new ActionResult(ResultType.Success);

        // With no keyword no action runs, and the form shows an empty result division.
        if (!String.IsNullOrEmpty(Keyword))
        {
            using (Parameters Arg = new Parameters())
            {
                foreach (ActionItem Act in Application.Actions)
                {
                    // Only actions whose ActType array contains ActionType.Search take part; a
                    // null array counts as not searchable.
                    if (Act.ActType != null && Array.IndexOf(Act.ActType, ActionType.Search) > -1)
                    {
                        try
                        {
                            // One Arg set is reused, so it is cleared for every action; without
                            // this, one action's values would carry over to the next.
                            Arg.Clear();
                            // ActionType is forwarded only when the request has one; ObjectName is
                            // the action's own ActAction and text is the keyword.
                            if (BaseDetail["ActionType"] != null)
                            {
                                Arg.Add("ActionType", BaseDetail["ActionType"].ToString());
                            }
                            Arg.Add("ObjectName", Act.ActAction);
                            Arg.Add("text", Keyword);
                            // Outputs are appended in Application.Actions order.
                            Result.Append(Act.ActRun(User, RunOption, Arg));
                        }
                        catch (Exception e)
                        {
                            // A failing action is logged with its ActAction and the exception
                            // message, then skipped, so the others still contribute.
                            Application.Savelog(User, RunOption, LogType.Error, ResultType.FileNotFound, Act.ActAction, "Error Get Serach", e.Message);
                        }
                    }
                }
            }
        }
        //board-page
        using (AdvObjectItem page = new AdvObjectItem("Form", ComponentType.Form))
        {
            page.Items = new AdvObjectItems();
            // The form posts back under /admin/. The Get button's /search/ action names divSearch
            // in its System attribute, and divSearch holds this request's results.
            page.Action = User.CreateUrl(RunOption, "/admin/");
            page.Class.Append(PlatformClass.Search);
            AdvObjectItem search = page.Items.Add("Text", ComponentType.Search);
            search.Title = new AdvObjectPart(User.Title(Titles.AdvSearch));
            search.Value = new ActionResult(Keyword);
            AdvObjectItem actions = page.Items.Add("search", ComponentType.Button, HtmlButtonType.Setting);
            actions.Title = new AdvObjectPart(User.Title(Titles.AdvGet));
            actions.Action = new ActionResult("/search/");
            actions.Class.Append(PlatformClass.IconContext);
            actions.Class.Append(PlatformClass.NoBorder);
            actions.AddAttribute(ItemAttribute.System, "divSearch");
            AdvObjectItem divSearch = page.Items.Add("divSearch", ComponentType.Division);
            divSearch.Value = Result;
            // Link
            using (AdvObjectItem links = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                links.Items = new AdvObjectItems();
                AdvObjectItem back = links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Clear);
                // Back returns to the application admin page.
                back.Action = User.CreateUrl(RunOption, "/admin/application/");
                back.Title = new AdvObjectPart(User.Title(Titles.AdvBack));
                back.Image = User.CreateIcon(RunOption, "/object/back.png");
                // Show Page
                return UltraPage.ShowPage(User, RunOption, "/admin/search/", User.Title(Titles.AdvGet), ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail.GetList()), "", "Search", "", links, BaseDetail);
            }
        }
    }
}
