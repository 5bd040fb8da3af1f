/*
 * Builds the administration pages for the platform's web API, reached under one route prefix. The
 * dispatcher picks a handler from the path segment after the prefix. Handlers either render pages
 * from element trees through ElementCompiler and UltraPage, or call services, either in process
 * through Application.OnWebService or over HTTP back to the current host. Run, ReRun and
 * ConfirmRerun share the path that replays stored service logs through Execute. Initial must run
 * at startup: it registers the admin action and the two "WebApi" setting pages that Setting later
 * opens.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

/// <summary>
/// Holds no state except the route prefix; every handler takes the user, run options and request
/// detail list from the caller and returns an ActionResult.
/// </summary>
internal static class WebApi
{
    /// <summary>
    /// Route prefix for dispatching and for the links built below. Sub-routes are written relative
    /// to it, either through User.CreateUrl, UltraUrl.Combine or plain concatenation such as
    /// BaseUrl + "/setting/".
    /// </summary>
    private static string BaseUrl = "/admin/webapi/";
    /// <summary>
    /// Registers the admin action and setting pages only when Application.WebService is on;
    /// otherwise neither the route nor the setting pages exist.
    /// </summary>
    public static void Initial()
    {
        if (Application.WebService)
        {
            // Binds ManageWebApi as the handler for this route and tags it with the action types,
            // security level, theme and icon the registry uses to place and guard it.
            var act1 = Application.Add("platform.ManageWebApi", "ManageWebApi", new BaseRun(ManageWebApi), new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Tools }, SecurityType.Normal, ThemesType.AdminThemes, "/admin/webapi/", "webapi.png");
            act1.ActTitle = new AdvObjectPart("language.ManageWebApi");
            act1.ActionCategory = ActionCategory.Environment;
            // Setting pages are registered here, so Setting's lookup of the "WebApi" page depends
            // on this call having run.
            InitialWebApiSetting();
        }
    }
    /// <summary>
    /// Central dispatcher. It reads the first path segment after BaseUrl and hands the request to
    /// the matching handler; an empty segment renders the dashboard, and any other value returns
    /// ErrorNotFindAction.
    /// </summary>
    public static ActionResult ManageWebApi(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Result;
        // Case labels are all lowercase, while the links built below use mixed case such as
        // "/Logs/" and "/Import/". Any change here must still match what Code.GetActionType yields
        // for those links.
        switch (Code.GetActionType(User, RunOption, BaseDetail, BaseUrl))
        {
            case ("preview"):
                return Preview(User, RunOption, BaseDetail);
            case ("objects"):
                return Objects(User, RunOption, BaseDetail);
            case ("setting"):
                return Setting(User, RunOption, BaseDetail);
            case ("upgrade"):
                return Upgrade(User, RunOption, BaseDetail);
            case ("logs"):
                return ManageWebApiLog.ShowLogs(User, RunOption, BaseDetail);
            case ("import"):
                return ShowImport(User, RunOption, BaseDetail);
            case ("run"):
                return Run(User, RunOption, BaseDetail);
            case ("execute"):
                return Execute(User, RunOption, BaseDetail);
            case ("rerun"):
                return ReRun(User, RunOption, BaseDetail);
            case ("app"):
                return ShowApp(User, RunOption, BaseDetail);
            case ("json"):
                return Json(User, RunOption, BaseDetail);
            // Dashboard: two portlets of icon links (settings and tools) are compiled and appended
            // in order, then wrapped in the page frame with a back toolbar.
            case (""):
                Result = new ActionResult(ResultType.Success);

                using (var PageItem = new AdvObjectItem("Page", ComponentType.Portlet))
                {

                    PageItem.Items = new AdvObjectItems();
                    PageItem.Title = new AdvObjectPart(User.Title(Titles.Settings));

                    var Buttons = PageItem.Items.Add("Buttons", ComponentType.Buttons);

                    Buttons.Items = new AdvObjectItems();

                    // Right-to-left languages get the sp-rtl class so the button row mirrors.
                    if (User.Language.IsRightToLeft) Buttons.Class.Append("sp-rtl");

                    var Item = Buttons.Items.Add("", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Preview));
                    // The preview link carries the current program's name as an extra segment.
                    // ShowApp later sends every path under the preview prefix to the same start
                    // page.
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/preview/" + User.Program(RunOption).ProgramName + "/");
                    Item.Image = new AdvObjectImage("WebApp.png");
                    Item.ElementId = (int)SystemElementType.LinkIcon;

                    Item = Buttons.Items.Add("", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Log));
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Logs/");
                    Item.Image = new AdvObjectImage("Logs.png");
                    Item.ElementId = (int)SystemElementType.LinkIcon;

                    Item = Buttons.Items.Add("", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Import));
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Import/");
                    Item.Image = new AdvObjectImage("Import.png");
                    Item.ElementId = (int)SystemElementType.LinkIcon;

                    Item = Buttons.Items.Add("", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Objects));
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Objects/");
                    Item.Image = new AdvObjectImage("Object.png");
                    Item.ElementId = (int)SystemElementType.LinkIcon;

                    // This overload takes a name, an extra path and a title instead of a component
                    // type; the program name is passed as its second argument.
                    Item = Buttons.Items.Add("", User.Program(RunOption).ProgramName + "/", User.Title(Titles.Setting));
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/");
                    Item.Image = new AdvObjectImage("Setting.png");
                    Item.ElementId = (int)SystemElementType.LinkIcon;

                    Result.Append(ElementCompiler.Compile(User, RunOption, PageItem, RunOption.DrawOption, null, BaseDetail));
                }

                // Second portlet holds the tool links. Run and ReRun both use the Run title and
                // the execute icon; they differ only in target path.
                using (var PageItem = new AdvObjectItem("Page", ComponentType.Portlet))
                {
                    PageItem.Items = new AdvObjectItems();
                    PageItem.Title = new AdvObjectPart(User.Title(Titles.Tools));

                    var Buttons = PageItem.Items.Add("Buttons", ComponentType.Buttons);
                    Buttons.Items = new AdvObjectItems();

                    if (User.Language.IsRightToLeft) Buttons.Class.Append("sp-rtl");

                    var Item = Buttons.Items.Add("Upgrade", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Upgrade));
                    Item.Image = new AdvObjectImage("Upgrade.png");
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Upgrade/");
                    Item.ElementId = (int)SystemElementType.LinkIcon;

                    Item = Buttons.Items.Add("Run", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Run));
                    Item.Image = new AdvObjectImage("execute.png");
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/run/");
                    Item.ElementId = (int)SystemElementType.LinkIcon;

                    Item = Buttons.Items.Add("ReRun", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Run));
                    Item.Image = new AdvObjectImage("execute.png");
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/ReRun/");
                    Item.ElementId = (int)SystemElementType.LinkIcon;

                    Result.Append(ElementCompiler.Compile(User, RunOption, PageItem, RunOption.DrawOption, null, BaseDetail));
                }

                using (var PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageLinkItem.Items = new AdvObjectItems();

                    // Back leads to the general application admin page, not to a page inside this
                    // route.
                    var LinkItem = PageLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    LinkItem.Action = User.CreateUrl(RunOption, "/admin/Application/");
                    LinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    LinkItem.Image = new AdvObjectImage("Back.png");

                    // The page is returned from inside the using block, so the toolbar item is
                    // disposed only after ShowPage has consumed it.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageWebApi), Result, "", BaseUrl + "/setting/", "", PageLinkItem, BaseDetail);
                }
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
    }
    /// <summary>
    /// Preview page. It refuses with a warning unless Application.WebApp is enabled, then lays out
    /// a toggle with an options/JSON tab list on one side and the live app rendering on the other.
    /// </summary>
    public static ActionResult Preview(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!Application.WebApp) return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Preview, Messages.ErrorNotFindAccess, Suggestions.ActivateFeature, "", "", null, BaseDetail);

        var Result = new ActionResult(ResultType.Success);


        using (var Toggle = new AdvObjectItem("Toggle", SystemElementType.Toggle))
        {
            Toggle.Items = new AdvObjectItems();

            // Both halves of the toggle get the full-width sp-c-12 class. The left tab list holds
            // two tabs, Option and Json, that are created with no content.
            var LeftToggle = Toggle.Items.AddByDivision("LeftTab", ComponentType.TabList, "sp-c-12 sp-panel sp-bg-white");
            LeftToggle.Items = new AdvObjectItems();

            var ActionGroup = LeftToggle.Items.Add("ActionTab", ComponentType.Tab);
            ActionGroup.Title = new AdvObjectPart(User.Title(Titles.Option));
            ActionGroup.Items = new AdvObjectItems();
            ActionGroup.Class.Append("sp-tab-small");

            var LayoutGroup = LeftToggle.Items.Add("LayoutTab", ComponentType.Tab);
            LayoutGroup.Title = new AdvObjectPart(User.Title(Titles.Json));
            LayoutGroup.Items = new AdvObjectItems();

            var RightToggle = Toggle.Items.AddByDivision("RightTab", ComponentType.Division, "sp-c-12 sp-panel sp-bg-white");
            RightToggle.Items = new AdvObjectItems();
            RightToggle.Class.Append("sp-hp-12");

            var ListItem = RightToggle.Items.Add("Preview", ComponentType.Division);
            // The right panel's value is the full ShowApp result, computed now, so the app is
            // rendered once while the page is built.
            ListItem.Value = ShowApp(User, RunOption, BaseDetail);

            Result = ElementCompiler.Compile(User, RunOption, Toggle, RunOption.DrawOption, BaseDetail);
        }


        using (var PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLinkItem.Items = new AdvObjectItems();

            var LinkItem = PageLinkItem.Items.Add("object", BaseUrl, User.Title(Titles.Back));
            LinkItem.Image = new AdvObjectImage("Back.png");
            // The page icon is WebApp.png and the toolbar holds only the back link to BaseUrl.
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/preview/", User.Title(Titles.Preview), Result, "WebApp.png", "", "", "", PageLinkItem, BaseDetail);
        }
    }
    /// <summary>
    /// Maps the incoming request path to a web-app page and renders it through App.ShowWebApp. It
    /// passes a freshly created AdvUser, not the caller's User, so the app is shown as that new
    /// user instance.
    /// </summary>
    public static ActionResult ShowApp(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (var AdvUser = new AdvUser())
        {
            // The path is lowercased before prefix matching, so the prefixes compared against it
            // must also be lowercase to match.
            var WebAppUrl = RunOption.Page.Path(RunOption).ToLower();
            // Any path under the preview prefix, whatever follows, is sent to the fixed
            // "/services/start/" page.
            if (WebAppUrl.StartsWith(UltraUrl.Combine(BaseUrl, "/preview/")))
            {
                var Url = WebAppUrl.Substring(UltraUrl.Combine(BaseUrl, "/preview/").Length);
                WebAppUrl = "/services/start/";
            }
            else if (WebAppUrl.StartsWith(UltraUrl.Combine(BaseUrl, Application.DefaultWebAppUrl)))
            {
                // Paths under the prefix plus Application.DefaultWebAppUrl keep only the remainder
                // after that prefix, which becomes the app page to show.
                WebAppUrl = WebAppUrl.Substring(UltraUrl.Combine(BaseUrl, Application.DefaultWebAppUrl).Length);
            }
            else
            {
                // Any other path only loses one trailing slash, e.g. "/shop/" becomes "/shop".
                if (WebAppUrl.EndsWith("/")) WebAppUrl = WebAppUrl.Substring(0, WebAppUrl.Length - 1);
            }
            // Empty or bare-slash results fall back to "start/".
            if (string.IsNullOrEmpty(WebAppUrl) || WebAppUrl == "/") WebAppUrl = "start/";
            // Code.UserProgram is the fallback program id when the user has no current program.
            int Program = Code.UserProgram;
            if (User.Program(RunOption) != null) Program = User.Program(RunOption).ProgramId;

            // A derived RunOption carries the chosen program and page path as an Action run and is
            // disposed once the app result is built.
            using (var Run = new RunOption(RunOption, Program, WebAppUrl, ActType.Action))
            {
                return App.ShowWebApp(AdvUser, Run, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Forwards a request to the in-process web service handler. It turns the path after the json
    /// prefix into a service path under Application.DefaultServiceUrl and passes cookie-based
    /// identity along.
    /// </summary>
    public static ActionResult Json(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // A new AdvUser is created and disposed here but not used; the service call runs as the
        // caller's User.
        using (new AdvUser())
        {
            var WebAppUrl = RunOption.Page.Path(RunOption).ToLower();
            // Path handling: after the json prefix is removed, a remainder such as "user/login/"
            // loses its trailing slash to become "user/login". An empty remainder becomes
            // "start/".
            if (WebAppUrl.StartsWith(UltraUrl.Combine(BaseUrl, "/json/"))) { WebAppUrl = WebAppUrl.Substring(UltraUrl.Combine(BaseUrl, "/json/").Length); }
            if (WebAppUrl.EndsWith("/")) WebAppUrl = WebAppUrl.Substring(0, WebAppUrl.Length - 1);
            if (string.IsNullOrEmpty(WebAppUrl) || WebAppUrl == "/") WebAppUrl = "start/";

            // Cookie "MK" is copied into BaseDetail as UserKey and "MID" as ProgramId. This
            // happens before the copy below, so the service sees them.
            if (RunOption.Page != null && RunOption.Page.Cookies != null)
            {
                if (RunOption.Page.Cookies["MK"] != null) BaseDetail.Add("UserKey", RunOption.Page.Cookies["MK"].ToString());
                if (RunOption.Page.Cookies["MID"] != null) BaseDetail.Add("ProgramId", RunOption.Page.Cookies["MID"].ToString());
            }

            // The service gets a copy of BaseDetail, so changes it makes to its detail list do not
            // flow back into BaseDetail.
            using (var WebServiceDetail = new DetailList(BaseDetail))
            {
                // This switches the caller's User to the WebService platform type for the rest of
                // the request, not just for this call.
                User.PlatformType = PlatformType.WebService;

                // A trailing slash is ensured after joining. For example, a remainder of
                // "user/login" yields DefaultServiceUrl + "user/login/", while the "start/"
                // default already ends in one.
                string SourceApi = Application.DefaultServiceUrl + WebAppUrl;
                if (!SourceApi.EndsWith("/")) SourceApi += "/";
                int Program = Code.UserProgram;
                if (User.Program(RunOption) != null) Program = User.Program(RunOption).ProgramId;

                using (var Run = new RunOption(RunOption, Program, SourceApi, ActType.Action, RunOption.Variable))
                {
                    // Application.OnWebService is invoked directly.
                    return Application.OnWebService.Invoke(User, Run, WebServiceDetail);
                }
            }
        }
    }
    /// <summary>
    /// Settings page. It needs a current business and returns ErrorFindBusiness without one. With a
    /// program name segment after "/setting/", it opens the registered "WebApi" setting page for
    /// that program. Without one, it renders a template listing all programs.
    /// </summary>
    public static ActionResult Setting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Result;
        if (User.Business(RunOption) != null)
        {
            var ProgramList = User.Business(RunOption).Programs;
            var ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + "/setting/");
            if (!string.IsNullOrEmpty(ActionType))
            {
                // The segment is looked up by name in the business's program list; a name not in
                // the list yields ErrorFindProgram.
                if (ProgramList[ActionType] != null)
                {
                    // "WebApi" is the setting-page group registered by InitialWebApiSetting.
                    Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "WebApi");
                }
                else
                {
                    Result = new ActionResult(User.Message(Messages.ErrorFindProgram));
                }
            }
            else
            {
                using (new AdvObjectItem("board", ComponentType.Board))
                {
                    ActionMessage OpenMessage;
                    // The template is read uncached from the platform folder. It is compiled as
                    // Ultra markup against the program list converted to data, with all programs
                    // visible.
                    var SourceResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/WebApi/Setting", ActionCache.None, out OpenMessage);
                    using (var Ultra = new Ultra(SourceResult.ToString(), null, 1, 1))
                    {
                        Result = Ultra.Compile(User, RunOption, ProgramList.ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.All), null, BaseDetail);
                    }
                }
            }
        }
        else
        {
            return new ActionResult(User.Message(Messages.ErrorFindBusiness));
        }

        // Both branches above fall through to here, so an error result for an unknown program is
        // still wrapped in the page frame with a back button.
        using (var PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLinkItem.Items = new AdvObjectItems();

            var LinkItem = PageLinkItem.Items.Add("object", ComponentType.Button, HtmlButtonType.Ultra);
            LinkItem.Action = new ActionResult(BaseUrl);
            LinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            LinkItem.Image = new AdvObjectImage("Back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/setting/", User.Title(Titles.Setting), Result, "ShowBaseSettings", BaseUrl + "/base/", "", "", PageLinkItem, BaseDetail);
        }
    }
    /// <summary>
    /// Upgrade settings form. It shows three fields prefilled from Application.Settings when a
    /// value exists and posts to the platform setting route, not to this one.
    /// </summary>
    public static ActionResult Upgrade(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        using (var FormItem = new AdvObjectItem("Form", ComponentType.Form))
        {
            FormItem.Items = new AdvObjectItems();
            FormItem.Action = User.CreateUrl(RunOption, "/admin/platform/setting/");

            var FormTextItem = FormItem.Items.Add("AppWebServiceUpgradeVersion", ComponentType.TextBox);
            FormTextItem.ItemName = "AppWebServiceUpgradeVersion";
            FormTextItem.Title = new AdvObjectPart(User.Language.GetString("AppWebServiceUpgradeVersion"));
            // The version field accepts at most 10 characters; the address field below accepts at
            // most 150.
            FormTextItem.ItemMaxLength = 10;
            var SettingItem = Application.Settings.Get(SettingBase.AppWebServiceUpgradeVersion);
            if (SettingItem != null) FormTextItem.Value = new ActionResult(SettingItem.SettingValue);

            // FormTextItem is reused as a variable for each new item; each Add creates a separate
            // element.
            FormTextItem = FormItem.Items.Add("AppWebServiceUpgradeForce", ComponentType.CheckBox);
            FormTextItem.Title = new AdvObjectPart(User.Language.GetString("AppWebServiceUpgradeForce"));
            FormTextItem.ItemName = "AppWebServiceUpgradeForce";
            SettingItem = Application.Settings.Get(SettingBase.AppWebServiceUpgradeForce);
            if (SettingItem != null) FormTextItem.Value = new ActionResult(SettingItem.SettingValue);

            FormTextItem = FormItem.Items.Add("AppWebServiceUpgradeAddress", ComponentType.File);
            FormTextItem.Title = new AdvObjectPart(User.Language.GetString("AppWebServiceUpgradeAddress"));
            FormTextItem.ItemMaxLength = 150;
            SettingItem = Application.Settings.Get(SettingBase.AppWebServiceUpgradeAddress);
            if (SettingItem != null) FormTextItem.Value = new ActionResult(SettingItem.SettingValue);

            FormTextItem = FormItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            FormTextItem.Title = new AdvObjectPart(User.Title(Titles.Save));
            // Save runs "/savebase/" as an Ultra run action and writes its response into the
            // Message division added below. The Ultra_Target value "divMessage" must match the id
            // under which that division renders.
            FormTextItem.Action = new ActionResult("/savebase/");
            FormTextItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            FormTextItem.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");

            FormTextItem = FormItem.Items.Add("Message", ComponentType.Division);

            var DataItem = ElementCompiler.Compile(User, RunOption, FormItem, RunOption.DrawOption, BaseDetail);

            using (var PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinkItem.Items = new AdvObjectItems();

                FormTextItem = PageLinkItem.Items.Add("object", ComponentType.Button, HtmlButtonType.Ultra);
                FormTextItem.Action = new ActionResult(BaseUrl);
                FormTextItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                FormTextItem.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Upgrade/", User.Title(Titles.Upgrade), DataItem, "Upgrade", "", "", PageLinkItem, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Lists the registered web services of the current program as cards with quick actions. Each
    /// service becomes one row of ObjectName, ObjectTitle, ObjectImage and ObjectUrl; a single card
    /// template is then filled with each row's values.
    /// </summary>
    public static ActionResult Objects(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Only program 0 may see services tagged ActionType.Base.
        bool Allow = User.Program(RunOption).ProgramId == 0;

        using (var List = new DetailList() { DetailType = DetailType.Array })
        {

            foreach (var Item in Application.WebServices)
            {
                if (Item.ActType != null)
                {
                    // Services without ActType are skipped. A service is listed when it is not
                    // tagged Object, is not tagged Base unless Allow is set, and belongs to the
                    // current program. For example, program 0 sees its Base services, while
                    // program 5 sees only its own untagged-Base, non-Object services.
                    if (Array.IndexOf(Item.ActType, ActionType.Object) < 0 && (Array.IndexOf(Item.ActType, ActionType.Base) < 0 || Allow) && Item.ActProgram == User.Program(RunOption).ProgramId)
                    {
                        using (var Detail = new DetailList())
                        {
                            Detail.Add("ObjectName", Item.ActAction);
                            string Title = "";
                            if (Item.ActTitle != null)
                            {
                                Title = Item.ActTitle.ToString();
                                // Titles that Code.IsLanguageTitle recognises as language keys are
                                // translated for the user; other titles are shown as stored.
                                if (Code.IsLanguageTitle(Title)) Title = User.Language.GetString(Title);
                            }
                            Detail.Add("ObjectTitle", Title);
                            string Image = "";
                            if (Item.ActIcon != null) Image = Item.ActIcon;
                            Detail.Add("ObjectImage", Image);
                            Detail.Add("ObjectUrl", Item.ActUrl);

                            // Each row is appended as a copy of Detail, because Detail itself is
                            // disposed when this using block ends.
                            List.Append("", "").Detail = new DetailList(Detail);
                        }
                    }
                }
            }

            using (var BoardItem = new AdvObjectItem("Board", ComponentType.Board))
            {
                BoardItem.Items = new AdvObjectItems();
                // The whole list is converted to board data, with its count passed as the total.
                BoardItem.Data = JsonCompiler.ToData(User, RunOption, List, List.Count);

                var CardItem = BoardItem.Items.AddByDivision("Card", ComponentType.Card, "sp-c-3");
                CardItem.Items = new AdvObjectItems();

                // Bracketed names such as [ObjectUrl] are placeholders filled from each data row,
                // so they must match the keys added above.
                CardItem.Title = new AdvObjectPart("<a href=\"[ObjectUrl]\" title=\"[ObjectName]\">[ObjectTitle]</a>");
                CardItem.Image = new AdvObjectImage("[ObjectImage]");
                CardItem.Footer = new AdvObjectPart("<a href=\"[ObjectUrl]\" title=\"[ObjectName]\">[ObjectUrl]</a>");

                var ButtonGroup = CardItem.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.HoverMenu);
                ButtonGroup.Items = new AdvObjectItems();

                var ButtonItem = ButtonGroup.Items.Add("Insert", ComponentType.Icon);
                // Quick insert and access open as dialogs sized 0.8 of the window; edit and help
                // navigate as ordinary Ultra buttons. All four pass the object name, and all but
                // Access also pass ObjectPlatform=WebService.
                ButtonItem.Action = User.CreateUrl(RunOption, "/admin/object/QuickSave/?ObjectName=[ObjectName]&ObjectPlatform=WebService");
                ButtonItem.Title = new AdvObjectPart(User.Language.GetString("QuickInsert"));
                ButtonItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
                ButtonItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                ButtonItem.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                ButtonItem.AddAttribute(ItemAttribute.Ultra_Height, "0.8");
                ButtonItem.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());

                var ButtonTab = ButtonGroup.Items.Add("Edit", ComponentType.Icon);
                ButtonTab.Action = User.CreateUrl(RunOption, "/admin/object/baseobject/?ObjectName=[ObjectName]&ObjectPlatform=WebService");
                ButtonTab.Title = new AdvObjectPart(User.Title(Titles.Edit));
                ButtonTab.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
                ButtonTab.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());

                var SetButton = ButtonGroup.Items.Add("Help", ComponentType.Icon);
                SetButton.Action = User.CreateUrl(RunOption, "/admin/object/help/?ObjectName=[ObjectName]&ObjectPlatform=WebService");
                SetButton.Title = new AdvObjectPart(User.Title(Titles.Help));
                SetButton.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Help.png"));
                SetButton.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());

                var AccessButton = ButtonGroup.Items.Add("Access", ComponentType.Icon);
                AccessButton.Action = User.CreateUrl(RunOption, "/admin/access/quick/?ObjectName=[ObjectName]");
                AccessButton.Title = new AdvObjectPart(User.Title(Titles.Access));
                AccessButton.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
                AccessButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                AccessButton.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
                AccessButton.AddAttribute(ItemAttribute.Ultra_Height, "0.8");
                AccessButton.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());


                using (var PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageLinkItem.Items = new AdvObjectItems();

                    var LinkItem = PageLinkItem.Items.Add("object", ComponentType.Button, HtmlButtonType.Ultra);
                    LinkItem.Action = new ActionResult(BaseUrl);
                    LinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    LinkItem.Image = new AdvObjectImage("Back.png");

                    // The board is compiled inline as the page body; the back button returns to
                    // BaseUrl.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/objects/", User.Title(Titles.Objects), ElementCompiler.Compile(User, RunOption, BoardItem, RunOption.DrawOption, BaseDetail), "ShowBaseOptions", "", "", "", PageLinkItem, BaseDetail);
                }
            }
        }
    }
    /// <summary>
    /// Two-stage runner. Without LogTitle in the request it shows a form prefilled with the current
    /// program, user key and language. With LogTitle it calls Execute and shows the response as raw
    /// text and, when it parses, as a JSON tree.
    /// </summary>
    public static ActionResult Run(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (BaseDetail["LogTitle"] == null)
        {
            // These Add calls put the current program, user key and language into BaseDetail so
            // the form fields below pick them up.
            BaseDetail.Add("ProgramId", User.Program(RunOption).ProgramId.ToString());
            BaseDetail.Add("UserKey", User.GetOption(RunOption, "UserKey", BaseDetail).ToString());
            BaseDetail.Add("LanguageId", User.Language.LanguageCode.ToString());

            using (var PageItem = new AdvObjectItem("Page", ComponentType.Division))
            {
                PageItem.Items = new AdvObjectItems();

                var FormItem = PageItem.Items.Add("Form", ComponentType.Form);
                FormItem.Action = new ActionResult(BaseUrl);
                FormItem.Items = new AdvObjectItems();

                var TextItem = FormItem.Items.Add("UserKey", ComponentType.TextBox);
                TextItem.Title = new AdvObjectPart(User.Title(Titles.UserKey));
                if (BaseDetail["UserKey"] != null) TextItem.Value = new ActionResult(BaseDetail["UserKey"].ToString());
                TextItem.AddAttribute(ItemAttribute.ColCount, 6);

                TextItem = FormItem.Items.Add("ProgramId", ComponentType.TextBox);
                TextItem.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
                if (BaseDetail["ProgramId"] != null) TextItem.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
                TextItem.AddAttribute(ItemAttribute.ColCount, 6);

                TextItem = FormItem.Items.Add("BusinessId", ComponentType.TextBox);
                TextItem.Title = new AdvObjectPart(User.Title(Titles.BusinessId));
                if (BaseDetail["BusinessId"] != null) TextItem.Value = new ActionResult(BaseDetail["BusinessId"].ToString());
                TextItem.AddAttribute(ItemAttribute.ColCount, 6);

                TextItem = FormItem.Items.Add("LanguageId", ComponentType.TextBox);
                TextItem.Title = new AdvObjectPart(User.Title(Titles.Language));
                if (BaseDetail["LanguageId"] != null) TextItem.Value = new ActionResult(BaseDetail["LanguageId"].ToString());
                TextItem.AddAttribute(ItemAttribute.ColCount, 6);

                TextItem = FormItem.Items.Add("LogTitle", ComponentType.TextBox);
                TextItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                if (BaseDetail["LogTitle"] != null) TextItem.Value = new ActionResult(BaseDetail["LogTitle"].ToString());
                TextItem.Class.Append("sp-html");
                // Title, text and query fields are marked not compiled, so their content is kept
                // as typed rather than processed as markup.
                TextItem.ItemIsCompiled = false;

                TextItem = FormItem.Items.Add("LogText", ComponentType.TextArea);
                TextItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                if (BaseDetail["LogText"] != null) TextItem.Value = new ActionResult(BaseDetail["LogText"].ToString());
                TextItem.Class.Append("sp-html");
                TextItem.ItemIsCompiled = false;

                TextItem = FormItem.Items.Add("LogQuery", ComponentType.TextArea);
                TextItem.Title = new AdvObjectPart(User.Title(Titles.Query));
                TextItem.Class.Append("sp-html");
                TextItem.ItemIsCompiled = false;

                // LogQuery is a semicolon list of key:value pairs copied into BaseDetail. For
                // example, "a:1; b:x:y" adds a=1 and b="x:y", since only the first colon splits.
                // Parts without a colon are ignored.
                if (BaseDetail["LogQuery"] != null)
                {
                    var paris = BaseDetail["LogQuery"].ToString().Split(';');
                    foreach (var parameter in paris)
                    {
                        if (parameter.Contains(':')) BaseDetail.Add(parameter.Substring(0, parameter.IndexOf(':')).Trim(), parameter.Substring(parameter.IndexOf(':') + 1).Trim());
                    }
                }

                var ButtonItem = FormItem.Items.Add("ReRun", ComponentType.Button, HtmlButtonType.Form);
                ButtonItem.Title = new AdvObjectPart(User.Title(Titles.ReRun));
                // The button posts the form back to "/run/". Now LogTitle is present, so the
                // second branch runs and its output fills the divServiceRun division.
                ButtonItem.Action = new ActionResult("/run/");
                ButtonItem.AddAttribute(ItemAttribute.Ultra_Target, "divServiceRun");
                ButtonItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                var DivItem = FormItem.Items.Add("divServiceRun", ComponentType.Division);

                using (var PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageLinkItem.Items = new AdvObjectItems();

                    var LinkItem = PageLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    LinkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/logs/");
                    LinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    LinkItem.Image = new AdvObjectImage("Back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/logs/run/", User.Title(Titles.Run), ElementCompiler.Compile(User, RunOption, PageItem, RunOption.DrawOption, null, BaseDetail), "Execute", "", "", PageLinkItem, BaseDetail);
                }
            }
        }
        else
        {
            // Execute gets the request detail as is, so LogTitle is the target path and LogText
            // the JSON body.
            var Result = Execute(User, RunOption, BaseDetail);
            using (var TabItem = new AdvObjectItem("TabList", ComponentType.TabList))
            {
                TabItem.Items = new AdvObjectItems();

                var TabGroup = TabItem.Items.Add("TextTab", ComponentType.Tab);
                TabGroup.Title = new AdvObjectPart(User.Title(Titles.Text));
                TabGroup.Items = new AdvObjectItems();

                var TextItem = TabGroup.Items.Add("Text", ComponentType.TextArea);
                TextItem.Value = Result;
                TextItem.Class.Append("sp-html");
                TextItem.Class.Append("sp-hn-9");

                var TabGroup2 = TabItem.Items.Add("JsonTab", ComponentType.Tab);
                TabGroup2.Title = new AdvObjectPart(User.Title(Titles.Json));
                TabGroup2.Items = new AdvObjectItems();

                var TextItem2 = TabGroup2.Items.Add("Json", ComponentType.Division);
                TextItem2.Class.Append("sp-html");
                TextItem2.Class.Append("sp-c-12");
                // When the response is not valid JSON, the parser's null result leaves the Json
                // tab empty and only the text tab shows the response.
                using (var Detail = JsonParser.ParserDetail(User, RunOption, Result.ToString()))
                {
                    if (Detail != null)
                        TextItem2.Value = new ActionResult(Platform.ShowTree(Detail, "sp-tree", true));
                }
                return ElementCompiler.Compile(User, RunOption, TabItem, RunOption.DrawOption, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Replays one service call over HTTP against the current host. It builds a JSON body from the
    /// identity keys and the parsed LogText, posts it to the current scheme and host plus LogTitle
    /// with a 120 second timeout, and returns the body on 200 OK. Any other status yields an error
    /// string.
    /// </summary>
    public static ActionResult Execute(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        // Without an HTTP context there is no scheme, host or port to build the target from, so
        // initialisation is reported as failed.
        if (RunOption.Page.Context == null)
            return new ActionResult(User.Message(Messages.ErrorInInitial));
        using (var Web = new AdvWeb())
        {
            using (var CallDetail = new DetailList())
            {
                Web.ContentType = "application/json";

                // Only non-empty identity values are sent; missing keys are left out of the body
                // rather than sent blank.
                if (!BaseDetail.IsNullOrEmpty("UserKey")) CallDetail.Add("UserKey", BaseDetail["UserKey"].ToString());
                if (!BaseDetail.IsNullOrEmpty("BusinessId")) CallDetail.Add("BusinessId", BaseDetail["BusinessId"].ToString());
                if (!BaseDetail.IsNullOrEmpty("ProgramId")) CallDetail.Add("ProgramId", BaseDetail["ProgramId"].ToString());
                if (!BaseDetail.IsNullOrEmpty("LanguageId")) CallDetail.Add("LanguageId", BaseDetail["LanguageId"].ToString());

                using (var SourceDetail = JsonParser.ParserDetail(User, RunOption, BaseDetail["LogText"].ToString()))
                {
                    // LogText fields are merged into the body after the identity keys, as
                    // temporary entries.
                    if (SourceDetail != null) CallDetail.Append(SourceDetail, DetailSourceType.Temp);
                }
                var SourceApi = new System.Text.StringBuilder(RunOption.Page.Context.Request.Scheme + "://");
                if (RunOption.Page.Context != null && (RunOption.Page.Context.Request.Host.Port != 80 && RunOption.Page.Context.Request.Host.Port != 443))
                {
                    SourceApi.Append(RunOption.Page.Host + ":" + RunOption.Page.Context.Request.Host.Port);
                }
                else
                {
                    SourceApi.Append(RunOption.Page.Host);
                }
                var BaseUri = new Uri(SourceApi.ToString());
                if (!Uri.TryCreate(SourceApi + BaseDetail["LogTitle"].ToString(), UriKind.Absolute, out Uri TargetUri)
                    || Uri.Compare(BaseUri, TargetUri, UriComponents.SchemeAndServer | UriComponents.UserInfo, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) != 0)
                    return new ActionResult(User.Message(Messages.ErrorNotFindAccess));
                // The body is the call detail saved as a JSON object.
                var Response = Web.Load(User, RunOption, TargetUri, DetailCompiler.SaveToJson(CallDetail, DetailType.Object), TimeSpan.FromSeconds(120), CallDetail);
                var Result = Response.Content;
                var StatusCode = Response.StatusCode;
                if (StatusCode == System.Net.HttpStatusCode.OK)
                    return Result;
                else
                    return new ActionResult("Error StatusCode" + StatusCode + ":" + Result + Response.Note);
            }
        }
    }
    /// <summary>
    /// Replay screen for selected logs. The "confirm" segment runs the batch. Otherwise it shows a
    /// form with an action override, a count defaulting to 100 and a user key override, above the
    /// current list of logs with LogSelect=1.
    /// </summary>
    public static ActionResult ReRun(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var ActionName = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + "/rerun/");
        if (ActionName == "confirm")
        {
            return ConfirmRerun(User, RunOption, BaseDetail);
        }
        else
        {
            var Result = new ActionResult(ResultType.Success);
            using (var FormItem = new AdvObjectItem("Form", ComponentType.Form))
            {
                FormItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Rerun/");
                FormItem.Items = new AdvObjectItems();

                // These items use the name, path, title overload, and ElementId then sets their
                // component type directly.
                var TextItem = FormItem.Items.Add("LogAction", "", "Action");
                TextItem.ElementId = (int)ComponentType.TextBox;
                TextItem.Class.Append("sp-html");

                TextItem = FormItem.Items.Add("LogCount", "", "Count");
                TextItem.ElementId = (int)ComponentType.TextBox;
                TextItem.ItemDefault = "100";

                TextItem = FormItem.Items.Add("UserKey", "", "UserKey");
                TextItem.ElementId = (int)ComponentType.TextBox;
                TextItem.Class.Append("sp-html");

                var ButtonItem = FormItem.Items.Add("Save", "", "Save");
                ButtonItem.ElementId = (int)ComponentType.Button;
                // Save posts to "/confirm/" and its output replaces the contents of divReRun, so
                // the batch report takes the place of the log list.
                ButtonItem.Action = new ActionResult("/confirm/");
                ButtonItem.Class.Append("sp-btn-save");
                ButtonItem.AddAttribute(ItemAttribute.Type, HtmlButtonType.Form);
                ButtonItem.AddAttribute(ItemAttribute.Ultra_Target, "divReRun");
                ButtonItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                // This form is compiled with a fresh web DrawOption instead of the request's own
                // draw options.
                using (var DrawOption = new DrawOption(DrawType.Web))
                {
                    Result.Append(ElementCompiler.Compile(User, RunOption, FormItem, DrawOption, BaseDetail));
                }
            }


            Result.Append("<div id=\"divReRun\">");
            // The search receives "and(LogSelect=1)" as its extra filter, so only logs marked for
            // replay are listed.
            Result.Append(ManageWebApiLog.SearchLogs(User, RunOption, BaseDetail, new ActionResult("and(LogSelect=1)")));
            Result.Append("</div>");

            using (var PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinkItem.Items = new AdvObjectItems();

                var LinkItem = PageLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                LinkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/logs/");
                LinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                LinkItem.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/logs/ReRun/", User.Title(Titles.ReRun), Result, "ReRun", "", "", "", PageLinkItem, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Replays up to LogCount selected, non-deleted logs through Execute. For each row, LogTitle is
    /// replaced by LogAction when given, and a user key is filled in. When a replay answers Status
    /// "ok", that log's LogSelect flag is cleared; otherwise the raw response is appended to the
    /// report.
    /// </summary>
    private static ActionResult ConfirmRerun(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var ReRunOption = new System.Text.StringBuilder("and(LogSelect=1)");


        // A non-zero program sees only its own logs and program 0's. For example, program 7 adds
        // "and(ProgramId in (0,7))" after the LogSelect filter.
        if (User.Program(RunOption).ProgramId != 0) ReRunOption.Append("and(ProgramId in (0," + User.Program(RunOption).ProgramId.ToString() + "))");

        string LogCount = "100";
        // The count must parse as a non-negative integer; "25" gives Top 25, while "-5", "abc" or
        // a missing value keep 100.
        if (BaseDetail["LogCount"] != null && int.TryParse(BaseDetail["LogCount"].ToString(), out int Count) && Count >= 0) LogCount = Count.ToString();

        string LogAction = "";
        if (BaseDetail["LogAction"] != null) LogAction = BaseDetail["LogAction"].ToString();

        string UserKey = "";
        if (BaseDetail["UserKey"] != null) UserKey = BaseDetail["UserKey"].ToString();


        var Result = new ActionResult(ResultType.Success);

        using (var FormOption = new SqlOption())
        {
            // Filters are appended straight after "(Deleted=0)", so the query reads "...where
            // (Deleted=0)and(LogSelect=1)...".
            using (var Records = User.Business(RunOption).Query().ExecSQL(User, RunOption, FormOption, "Select Top " + LogCount + " * from ServiceLogsInfo where (Deleted=0)" + ReRunOption))
            {
                while (Records.Read())
                {
                    using (var Detail = Records.RowToDetail())
                    {
                        // The LogAction override applies to every row in the batch.
                        if (!string.IsNullOrEmpty(LogAction)) Detail["LogTitle"].Value = LogAction;
                        // User key resolution order: the row's own UserKey, then a UserKey inside
                        // the JSON in LogText, then any LogQuery part containing "UserKey". A
                        // non-empty form value replaces whatever was found.
                        if (Detail["UserKey"] == null || Detail["UserKey"].ToString() == "")
                        {
                            using (var SourceDetail = JsonParser.ParserDetail(User, RunOption, Records["LogText"].ToString()))
                            {
                                if (SourceDetail != null && !SourceDetail.IsNullOrEmpty("UserKey")) Detail.AddReplace("UserKey", SourceDetail["UserKey"].ToString());
                            }
                        }
                        if (Detail.IsNullOrEmpty("UserKey"))
                        {
                            var paris = Records["LogQuery"].ToString().Split(';');
                            foreach (var parameter in paris)
                            {
                                // The "UserKey:" prefix is removed, so "UserKey:abc" becomes
                                // "abc". When several parts match, the last one wins, and no
                                // trimming is applied.
                                if (parameter.Contains("UserKey")) Detail.AddReplace("UserKey", parameter.Replace("UserKey:", ""));
                            }
                        }
                        if (!string.IsNullOrEmpty(UserKey)) Detail.AddReplace("UserKey", UserKey);


                        // The row detail itself is the input, so its LogTitle, LogText and
                        // identity columns drive the call.
                        var SourceResult = Execute(User, RunOption, Detail);

                        var JsonResult = JsonParser.ParserDetail(User, RunOption, SourceResult.ToString());

                        try
                        {
                            // Success means a top-level Status of "ok" in any letter case;
                            // non-JSON responses count as failures and are appended.
                            if (JsonResult != null && JsonResult["Status"] != null && JsonResult["Status"].ToString().ToLower() == "ok")
                            {
                                using (var ResultDetail = new DetailList())
                                {
                                    // ServiceLogId is the key for the update and LogSelect becomes
                                    // false, so the row no longer matches the LogSelect=1 filter
                                    // on later runs. The appended line reports it only when the
                                    // update returns a positive id.
                                    ResultDetail.Add("ServiceLogId", Records["ServiceLogId"].ToString(), FieldType.AutoInc);
                                    ResultDetail.Add("LogSelect", false, FieldType.Boolean);

                                    var SourceResult2 = User.Business(RunOption).Query().ProUpdate(User, RunOption, FormOption, "ServiceLogs", ResultDetail, "ServiceLogId");
                                    if (SourceResult2.ResultId > 0) Result.Append("Log is Deleted ->" + Records["ServiceLogId"].ToString());
                                }
                            }
                            else
                            {
                                Result.Append(SourceResult.ToString());
                            }
                        }
                        finally
                        {
                            // The parsed response is disposed in finally, so it is released even
                            // if the update throws.
                            JsonResult?.Dispose();
                        }
                    }
                }
            }
        }
        // Newlines become <br/> so the report reads line by line inside the HTML target division.
        Result.Replace("\n", "<br/>");
        return Result;
    }
    /// <summary>
    /// Import screen. The "revise" segment counts entries in a JSON file, "save" replays them, and
    /// anything else shows the file form whose buttons post to those two routes into divMessage.
    /// </summary>
    static ActionResult ShowImport(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string ActoinName = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(BaseUrl, "/import/"));
        switch (ActoinName)
        {
            case ("revise"):
                return ReviseFile(User, RunOption, BaseDetail);
            case ("save"):
                return SaveFile(User, RunOption, BaseDetail);
            default:
                using (var FormItem = new AdvObjectItem("Form", ComponentType.Form))
                {
                    FormItem.Items = new AdvObjectItems();
                    FormItem.Action = User.CreateUrl(RunOption, BaseUrl, "/import/");

                    var ButtonItem = FormItem.Items.Add("FileName", ComponentType.File);
                    ButtonItem.Title = new AdvObjectPart(User.Title(Titles.FileName));
                    ButtonItem.ItemMaxLength = 150;
                    ButtonItem.Class.Append("sp-html");

                    // Revise and Save post the same form; only their action path differs, and both
                    // write into divMessage.
                    ButtonItem = FormItem.Items.Add("Revise", ComponentType.Button, HtmlButtonType.Form);
                    ButtonItem.Title = new AdvObjectPart(User.Title(Titles.Revise));
                    ButtonItem.Action = new ActionResult("/Revise/");
                    ButtonItem.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");
                    ButtonItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                    ButtonItem = FormItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                    ButtonItem.Title = new AdvObjectPart(User.Title(Titles.Save));
                    ButtonItem.Action = new ActionResult("/save/");
                    ButtonItem.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");
                    ButtonItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                    ButtonItem = FormItem.Items.Add("divMessage", ComponentType.Division);

                    using (var PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinkItem.Items = new AdvObjectItems();

                        ButtonItem = PageLinkItem.Items.Add("object", BaseUrl, User.Title(Titles.Back));
                        ButtonItem.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/import/", User.Title(Titles.Import), ElementCompiler.Compile(User, RunOption, FormItem, RunOption.DrawOption, BaseDetail), "Logs", "", "", PageLinkItem, BaseDetail);
                    }
                }
                
        }
    }
    /// <summary>
    /// Checks an import file without running it: FileName is required, the file is read uncached
    /// and parsed as JSON, and the number of top-level entries is reported. An unparseable or empty
    /// file gives the not-enough-parameters note.
    /// </summary>
    static ActionResult ReviseFile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!Application.CheckParam(BaseDetail, new string[] { "FileName" }, out ActionMessage Message))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Revise), User.Message(Messages.ErrorNotEnoughParam) + Message.Note.ToString());

        var SourceResult = Application.Files.OpenFile(User, RunOption, BaseDetail["FileName"].ToString(), ActionCache.None, out ActionMessage OutMessage);
        using (var Detail = JsonParser.ParserDetail(User, RunOption, SourceResult.ToString()))
        {
            if (Detail != null && Detail.Count > 0)
            {
                return new ActionResult(User.Title(Titles.Count) + " " + Detail.Count);
            }
            else
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Revise), User.Message(Messages.ErrorNotEnoughParam));

            }
        }
    }

    /// <summary>
    /// Replays each entry of an import file through Application.OnWebService and concatenates the
    /// results. Entries lacking Action or UserKey are skipped without notice, and an unparseable or
    /// empty file gives the save error note.
    /// </summary>
    static ActionResult SaveFile(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!Application.CheckParam(BaseDetail, new string[] { "FileName" }, out ActionMessage Message))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Revise), User.Message(Messages.ErrorNotEnoughParam) + Message.Note.ToString());

        var SourceResult = Application.Files.OpenFile(User, RunOption, BaseDetail["FileName"].ToString(), ActionCache.None, out ActionMessage OutMessage);
        using (var Detail = JsonParser.ParserDetail(User, RunOption, SourceResult.ToString()))
        {
            if (Detail != null && Detail.Count > 0)
            {
                var Result = new ActionResult(ResultType.Success);

                for (int i = 0; i < Detail.Count; i++)
                {
                    if (Detail[i]["Action"] != null && Detail[i]["UserKey"] != null)
                    {
                        using (var CallDetail = new DetailList())
                        {
                            // The caller's User stays on the WebService platform type after this
                            // loop.
                            User.PlatformType = PlatformType.WebService;
                            if (Detail[i]["Action"] != null)
                            {
                                CallDetail.Add("UserKey", Detail[i]["UserKey"].ToString());
                                // ProgramId falls back to the current program when an entry does
                                // not give one; LanguageId is only sent when present.
                                if (Detail[i]["ProgramId"] != null)
                                    CallDetail.Add("ProgramId", Detail[i]["ProgramId"].ToString());
                                else
                                    CallDetail.Add("ProgramId", User.Program(RunOption).ProgramId.ToString());
                                if (Detail[i]["LanguageId"] != null)
                                    CallDetail.Add("LanguageId", Detail[i]["LanguageId"].ToString());

                                // Every child of the entry's Data object is added to the call
                                // detail, so its fields reach the service alongside the identity
                                // keys.
                                if (Detail[i]["Data"] != null && Detail[i]["Data"].Detail != null)
                                {
                                    for (var x = 0; x < Detail[i]["Data"].Detail.Count; x++)
                                    {
                                        CallDetail.Add(Detail[i]["Data"].Detail[x]);
                                    }
                                }
                                int Program = Code.UserProgram;
                                if (User.Program(RunOption) != null) Program = User.Program(RunOption).ProgramId;
                                // The entry's Action string becomes the run path of a derived
                                // RunOption that keeps the request's variables.
                                using (var Run = new RunOption(RunOption, Program, Detail[i]["Action"].ToString(), ActType.Action, RunOption.Variable))
                                {
                                    Result.Append(Application.OnWebService.Invoke(User, Run, CallDetail));
                                }
                            }
                        }
                    }
                }
                return Result;
            }
            else
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
            }
        }
    }
    /// <summary>
    /// Registers two setting pages under the "WebApi" group: an application-level "Base" page for
    /// activation, URLs, titles, logo, logging and login options, and a program-level "Program"
    /// page. Setting opens these by the group name "WebApi".
    /// </summary>
    public static void InitialWebApiSetting()
    {
        var SettingPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "WebApi", "Base", "Base");
        SettingPage.Add("AppWebServiceActive", Titles.WebServiceActive, ComponentType.CheckBox);
        SettingPage.Add("AppWebServiceUrl", Titles.WebServiceUrl, ComponentType.TextBox);
        SettingPage.Add("AppWebServiceActiveStart", Titles.ActiveStart, ComponentType.CheckBox);
        SettingPage.Add("AppWebServiceOnUpgrade", Titles.OnUpgrade, ComponentType.TextBox);
        SettingPage.Add("AppWebServiceApplicationTitle", Titles.ApplicationTitle, ComponentType.TextBox);
        SettingPage.Add("AppWebServiceBusinessTitle", Titles.BusinessTitle, ComponentType.TextBox);
        SettingPage.Add("AppWebServiceBusinessSlogan", Titles.BusinessSlogan, ComponentType.TextBox);
        SettingPage.Add("AppWebServiceBusinessContactUs", Titles.BusinessContactUs, ComponentType.TextBox);
        SettingPage.Add("AppWebServiceBusinessAboutUs", Titles.BusinessAboutUs, ComponentType.TextBox);
        SettingPage.Add("AppWebServiceActiveLogout", Titles.ActiveLogout, ComponentType.CheckBox);
        SettingPage.Add("AppWebServiceActiveGuest", Titles.ActiveGuest, ComponentType.CheckBox);
        SettingPage.Add("AppWebServiceBusinessLogo", Titles.BusinessLogo, ComponentType.Image);
        SettingPage.Add("AppWebServiceActiveLog", Titles.ServiceLog, ComponentType.CheckBox);

        // Program-level settings are stored per program, which is why Setting requires a program
        // name segment before showing them.
        var SettingPage2 = Application.SettingPages.Add(SettingType.Program, ActionCategory.Control, "WebApi", "Program", "Program");
        SettingPage2.Add("AppWebServiceProgramWork", Titles.ProgramWork, ComponentType.TextBox);
        SettingPage2.Add("AppWebServiceProgramData", Titles.ProgramData, ComponentType.TextBox);
        SettingPage2.Add("AppWebServiceProgramWidget", Titles.ProgramWidget, ComponentType.TextBox);
        SettingPage2.Add("AppWebServiceProgramTitle", Titles.ProgramTitle, ComponentType.TextBox);
        SettingPage2.Add("AppWebServiceProgramBanner", Titles.ProgramBanner, ComponentType.Image);

    }
}
