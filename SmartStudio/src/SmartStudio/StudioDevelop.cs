/*
 * Registers a single hidden admin action and routes each request for it, by action type, to a
 * handler that returns a rendered page, a notice, or plain text. Initial must run at startup so
 * the platform knows to call ManageDevelop, which is the only entry point. Most handlers follow
 * the same path: they load an HTML template through Application.Files.OpenFile, expand its short
 * codes, and wrap the output with UltraPage.ShowPage and a "PageLinks" tab panel that holds a back
 * button. Some handlers also change shared state. Capture flips ActionCapture on registered
 * actions, ShowFlag, RemoveFlag and ShowQuick set or drop cookies, and Compile and ShowShortCode
 * write history rows that ShowHistory reads back.
 */
using SmartPlatform;
using System;
using System.Collections.Generic;
using System.Text;


/// <summary>
/// Code Compiler Action
/// </summary>
public static class StudioDevelop
{
    /// <summary>
    /// Hooks ManageDevelop into the platform under the name "studio.ManageDevelop" at BaseUrl.
    /// BaseUrl is a static readonly field declared at the bottom of the class. Static field
    /// initializers run before any static method of the class, so the field is already set when
    /// this line reads it.
    /// </summary>
    public static void Initial()
    {
        // The action type flags, SecurityType.Normal and the admin theme are only passed through
        // here; Application decides what they mean. "Develop.png" is the icon for the registered
        // action.
        Application.Add("studio.ManageDevelop", "ManageDevelop", ManageDevelop, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Develop.png");
    }

    #region Manage
    /// <summary>
    /// مدیریت توسعه چارچوب نرم افزار
    /// در این بخش همه ابزار در دسترس سازنده و مدیر نرم افزار قرار می گیرد
    /// همراه کنسول سیستم
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult ManageDevelop(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // StudioType defaults to Classic and is read only by the "ultra" branch below. Code.ToEnum
        // gets Classic as its fallback, so a missing parameter and an unparsed one are both meant
        // to end up as Classic.
        StudioType StudioType = StudioType.Classic;

        //--Get Studio Type
        if (BaseDetail["StudioType"] != null)
            StudioType = Code.ToEnum(BaseDetail["StudioType"].ToString(), StudioType.Classic);

        //---
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            // Code.GetActionType builds the key from the user, the run option, the request
            // parameters and BaseUrl. Each lowercase key maps to exactly one handler, and every
            // handler receives the same three arguments.
            case "show":
                return Develop.Show(User, RunOption, BaseDetail);
            case "develop":
                return DevelopApplication(User, RunOption, BaseDetail);
            case "tips":
                return ShownTips(User, RunOption, BaseDetail);
            case "showflag":
                return ShowFlag(User, RunOption, BaseDetail);
            case "removeflag":
                return RemoveFlag(User, RunOption, BaseDetail);
            case "panel":
                return DevelopPanel.Draw(User, RunOption, BaseDetail);
            case "shortcode":
                return ShowShortCode(User, RunOption, BaseDetail);
            case "compile":
                return Compile(User, RunOption, BaseDetail);
            case "parser":
                return Parser(User, RunOption, BaseDetail);
            case "search":
                return Search(User, RunOption, BaseDetail);
            case "capture":
                return Capture(User, RunOption, BaseDetail);
            case "advance":
                return AdvanceDevelop(User, RunOption, BaseDetail);
            case "history":
                return ShowHistory(User, RunOption, BaseDetail);
            case "quick":
                return ShowQuick(User, RunOption, BaseDetail);
            // "ultra" is the only route that needs the studio type, so SearchDetail has an extra
            // parameter and is also public.
            case "ultra":
                return SearchDetail(User, RunOption, StudioType, BaseDetail);
            // Any key not listed falls through to here. The full Develop.Draw screen is shown only
            // while the application runs in Develop mode; in any other mode the user gets a
            // Forbidden note.
            default:
                if (Application.ApplicationMode == ApplicationMode.Develop)
                    return Develop.Draw(User, RunOption, BaseDetail);
                else
                    return UltraPage.ShowNote(User, RunOption, ResultType.Forbidden, "Develop", "Can not find Develop Mode");
        }
    }
    /// <summary>
    /// Advance Develop Tools
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult AdvanceDevelop(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Builds a button bar of four image links: actions search, history, set flag and remove
        // flag. ElementCompiler.Compile runs inside this using block, so the bar is rendered
        // before Develop is disposed on return.
        using (AdvObjectItem Develop = new AdvObjectItem("Buttons", ComponentType.Buttons))
        {
            Develop.Items = new AdvObjectItems();

            // The variable New is reused for each button. Every Items.Add call creates a separate
            // item inside Develop.Items, so assigning New again does not change the buttons
            // already added.
            AdvObjectItem New = Develop.Items.Add("Actions", SystemElementType.Image);
            New.Title = new AdvObjectPart(User.Language.GetString("Actions"));
            // Each button's Action is a URL that comes back through ManageDevelop, where its last
            // path segment picks the handler.
            New.Action = User.CreateUrl(RunOption, "/admin/studio/develop/search/");
            New.Image = User.CreateIcon(RunOption, "/object/Action.png");

            AdvObjectItem Back = Develop.Items.Add("Back", SystemElementType.Image);
            Back.Action = User.CreateUrl(RunOption, "/admin/studio/develop/history/");
            Back.Title = new AdvObjectPart(User.Language.GetString("History"));
            Back.Image = User.CreateIcon(RunOption, "/object/History.png");

            New = Develop.Items.Add("ShowFlag", SystemElementType.Image);
            New.Title = new AdvObjectPart(User.Language.GetString("ShowFlag"));
            New.Action = User.CreateUrl(RunOption, "/admin/studio/develop/ShowFlag/");
            New.Image = User.CreateIcon(RunOption, "/object/ShowFlag.png");


            New = Develop.Items.Add("RemoveFlag", SystemElementType.Image);
            New.Title = new AdvObjectPart(User.Language.GetString("RemoveFlag"));
            New.Action = User.CreateUrl(RunOption, "/admin/studio/develop/RemoveFlag/");
            New.Image = User.CreateIcon(RunOption, "/object/ClearFlag.png");

            // This tab panel holds only a back button to /admin/user/. ShowPage draws it next to
            // the compiled button bar.
            using (AdvObjectItem Panel = new AdvObjectItem("PageLinks", ComponentType.HtmlTabs))
            {
                //--1
                Panel.Items = new AdvObjectItems();
                AdvObjectItem NewPanel = Panel.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                NewPanel.Action = User.CreateUrl(RunOption, "/admin/user/");
                NewPanel.Title = new AdvObjectPart(User.Title(Titles.BackTo));
                NewPanel.Image = User.CreateIcon(RunOption, "/object/back.png");

                // The return value is computed inside both using blocks. Panel and Develop are
                // disposed only after ShowPage has built its result.
                return UltraPage.ShowPage(User, RunOption, "/admin/studio/develop/advanced/", User.Language.GetString("ManageAdvance"), ElementCompiler.Compile(User, RunOption, Develop, RunOption.DrawOption, BaseDetail.GetList()), "", "Advance", "", Panel, BaseDetail);

            }
        }

    }
    /// <summary>
    /// نمایش کنسول مدیریت توسعه نرم افزار
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult ShowDevelop(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Does the same thing as the "panel" route: it hands the whole request to
        // DevelopPanel.Draw.
        return DevelopPanel.Draw(User, RunOption, BaseDetail);
    }
    /// <summary>
    /// Show Tips
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult ShownTips(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        //---
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.TextBox))
        {
            Page.Items = new AdvObjectItems();
        }

        // The template path includes the user's language name. Every language therefore needs its
        // own Tips folder with a default.htm. The out message is not read, and the result goes
        // straight to short-code compilation.
        ActionResult TemplateResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Tips/" + User.Language.ToString() + "/default.htm", ActionCache.Default, out ActionMessage TemplateMessage);

        // Short codes in the tips template are expanded against the application settings rather
        // than the request parameters. The last argument is passed as 0.
        TemplateResult = ShortCodes.Compile(User, RunOption, TemplateResult, null, Application.Settings.GetDetail(), 0);
        return TemplateResult;
    }
    /// <summary>
    /// ایجاد و توسعه یک نرم افزار
    /// شامل بسته بندی و قالب و قابلیت های مرتبط
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult DevelopApplication(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        //---
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.TextBox))
        {
            Page.Items = new AdvObjectItems();
        }

        //---Open File
        ActionResult TemplateResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/tips/default.htm", ActionCache.Default, out ActionMessage TemplateMessage);

        //---compile
        TemplateResult = ShortCodes.Compile(User, RunOption, TemplateResult, null, Application.Settings.GetDetail(), 0);
        // Unlike ShownTips, this handler wraps the compiled template in a full page. Its back
        // button leads to /admin/application/.
        using (AdvObjectItem Panel = new AdvObjectItem("PageLinks", ComponentType.HtmlTabs))
        {
            //--1
            Panel.Items = new AdvObjectItems();
            AdvObjectItem NewPanel = Panel.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
            NewPanel.Action = User.CreateUrl(RunOption, "/admin/application/");
            NewPanel.Title = new AdvObjectPart(User.Title(Titles.BackTo));
            NewPanel.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The page is registered under the develop base path with the title "Develop".
            return UltraPage.ShowPage(User, RunOption, "/admin/studio/develop/", "Develop", TemplateResult, "Develop", "", "", Panel, BaseDetail);

        }

    }
    /// <summary>
    /// مدیریت موقعیت کوکی فضای توسعه نرم افزار
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult ShowFlag(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Sets a root-path cookie named "Flag" with the value "True". It expires one day after the
        // server's local current time.
        UserHandler.AddCookie(User, RunOption, "Flag", "True", "/", DateTime.Now.AddDays(1));
        return new ActionResult("Flag is Ok");
    }
    /// <summary>
    /// Removes the "Flag" cookie. It uses the same name and root path that ShowFlag used to set it.
    /// </summary>
    private static ActionResult RemoveFlag(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        UserHandler.RemoveCookie(User, RunOption, "Flag", "/");
        return new ActionResult("Flag is Off");
    }
    /// <summary>
    /// فعالسازی حالت مسدود کردن اجرای یک متد
    /// با تنظیم این متد دیگر هیچ کدی اجرا نمی شود
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult Capture(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Flips the capture state of one action, named by ActionName, within the current program.
        // Application.Actions is searched first, and Application.WebServices only when no action
        // matched. If the parameter is missing, or neither collection has the name, the handler
        // falls through to the error notice at the end.
        if (BaseDetail["ActionName"] != null)
        {
            string ActionName = BaseDetail["ActionName"].ToString();
            // The program id starts as Code.UserProgram. It is replaced by the user's current
            // program id whenever User.Program returns a program.
            int ProgramId = Code.UserProgram;
            if (User.Program(RunOption) != null)
                ProgramId = User.Program(RunOption).ProgramId;

            // The lookup is by program and name together, so an action with the same name in
            // another program is not affected.
            ActionItem ActItem = Application.Actions[ProgramId, ActionName];
            if (ActItem != null)
            {

                // This is a toggle. A second call with the same name turns capture off again, and
                // the notice text says which way it went.
                if (ActItem.ActionCapture)
                {
                    ActItem.ActionCapture = false;
                    return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Develop), "Capture is deactive");
                }
                else
                {
                    ActItem.ActionCapture = true;
                    return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Develop), "Action is Captured");
                }
            }
            // Reached only when no action matched. A web service with the same program and name is
            // toggled in the same way.
            ActItem = Application.WebServices[ProgramId, ActionName];
            if (ActItem != null)
            {

                if (ActItem.ActionCapture)
                {
                    ActItem.ActionCapture = false;
                    return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Develop), "Capture is deactive");
                }
                else
                {
                    ActItem.ActionCapture = true;
                    return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Develop), "Service is Captured");
                }
            }
        }
        // Both "not found" cases end here with an error notice rather than an exception.
        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.NotFound), "Action not find");
    }
    /// <summary>
    /// جستجو در متد های فعال و بدون استفاده
    /// امکان فعالسازی مجدد متد ها
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        // Builds a JSON array with one row per action and per web service whose name contains the
        // search text. Each row has the name, title, type, URL, icon, theme and capture state.
        // Both sides are lowercased, so the match ignores case. For example, ActionText "Dev"
        // becomes "dev" and matches "studio.ManageDevelop". Empty text matches every entry.
        using (JsonList ActionList = new JsonArray())
        {
            string Search = "";
            if (BaseDetail["ActionText"] != null)
                Search = BaseDetail["ActionText"].ToString().ToLower();
            try
            {
                //--Add Action
                foreach (ActionItem One in Application.Actions)
                {
                    // Null entries are skipped before ActName is read.
                    if (One != null && (string.IsNullOrEmpty(Search) || One.ActName.ToLower().Contains(Search)))
                    {
                        using (JsonList New = new JsonArray())
                        {
                            //--Add
                            New.Add("ActionName", One.ActName);
                            New.Add("ActionTitle", One.ActTitle.ToString());
                            New.Add("ActionType", One.ActionType);
                            New.Add("ActionUrl", One.ActUrl);
                            New.Add("ActionIcon", One.ActIcon);
                            New.Add("ActionThemes", One.ThemesType.ToString());
                            New.Add("ActionCapture", One.ActionCapture.ToString());

                            // Each match becomes a new unnamed entry in ActionList. Its child
                            // items are set to a JsonArray built from New.
                            ActionList.Append("", string.Empty).Items = new JsonArray(New);


                        }
                    }
                }
                //--Add WebService
                for (int i = 0; i < Application.WebServices.Count; i++)
                {
                    // Web services are walked by index rather than with foreach, and the same
                    // filter and row layout are used, so actions and services appear together in
                    // one list.
                    if (Application.WebServices[i] != null && (string.IsNullOrEmpty(Search) || Application.WebServices[i].ActName.ToLower().Contains(Search)))
                    {
                        using (JsonList New = new JsonArray())
                        {
                            //--Add
                            New.Add("ActionName", Application.WebServices[i].ActName);
                            New.Add("ActionTitle", Application.WebServices[i].ActTitle.ToString());
                            New.Add("ActionType", Application.WebServices[i].ActionType);
                            New.Add("ActionUrl", Application.WebServices[i].ActUrl);
                            New.Add("ActionIcon", Application.WebServices[i].ActIcon);
                            New.Add("ActionThemes", Application.WebServices[i].ThemesType.ToString());
                            New.Add("ActionCapture", Application.WebServices[i].ActionCapture.ToString());


                            ActionList.Append("", string.Empty).Items = new JsonArray(New);


                        }//Using
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception in either loop is logged under "DevelopSearch" with only its
                // message. The page still renders, using the rows collected before the failure.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "DevelopSearch", "", ex.Message);
            }
            //---Load Template
            ActionResult TemplateResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Develop/ShowAction.htm", ActionCache.Default, out ActionMessage TemplateMessage);
            // The ShowAction template is expanded against the request parameters before it is used
            // as the per-row Ultra template.
            TemplateResult = ShortCodes.Compile(User, RunOption, TemplateResult, null, BaseDetail.GetList());

            using (AdvObjectItem Panel = new AdvObjectItem("PageLinks", ComponentType.HtmlTabs))
            {
                //--1
                Panel.Items = new AdvObjectItems();
                AdvObjectItem NewPanel = Panel.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                NewPanel.Action = User.CreateUrl(RunOption, "/admin/studio/develop/");
                NewPanel.Title = new AdvObjectPart(User.Title(Titles.BackTo));
                NewPanel.Image = User.CreateIcon(RunOption, "/object/back.png");


                // The compiled template text becomes an Ultra item. ActionList is turned into
                // AdvData with its own count as the row count, and CompileUltra merges the
                // template with those rows.
                using (Ultra UltraItem = new Ultra(TemplateResult.ToString(), null, 1, 1, 0, 0))
                {
                    using (AdvData UltraData = JsonCompiler.ToData(User, RunOption, ActionList, ActionList.Count))
                    {
                        return UltraPage.ShowPage(User, RunOption, "/admin/studio/develop/search/", "DevelopSearch",
                                                  new ActionResult(UltraCompiler.CompileUltra(User, RunOption, UltraItem, UltraData, null, BaseDetail.GetList())),
                                                                    "", "", "", Panel, BaseDetail);
                    }
                }
            }
        }
    }
    /// <summary>
    /// کامپایل کد
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult Compile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Works in two modes. With no Code parameter it returns the code editor page. With Code it
        // saves the code as a history entry and returns the parser's output. The program id is
        // chosen the same way as in Capture.
        int ProgramId = Code.UserProgram;
        if (BaseDetail["Code"] == null)
        {
            //---
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.TextBox))
            {
                Page.Items = new AdvObjectItems();
            }

            //---Load Template
            ActionResult TemplateResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Develop/ShortCode.htm", ActionCache.Default, out ActionMessage TemplateMessage);
            TemplateResult = ShortCodes.Compile(User, RunOption, TemplateResult, null, BaseDetail.GetList());
            // The [Wizard] placeholder is replaced only after short-code compilation. The wizard
            // markup is therefore not run through ShortCodes.Compile in this method.
            TemplateResult.Replace("[Wizard]", BaseStudio.ShowWizard(User, RunOption, BaseDetail.GetList()).ToString());
            return TemplateResult;
        }
        else
        {
            string Code = BaseDetail["Code"].ToString();
            // Result starts as Ok and collects a history status line followed by the parsed code.
            ActionResult Result = new ActionResult(ResultType.Ok);
            if (User.Program(RunOption) != null)
                ProgramId = User.Program(RunOption).ProgramId;


            // The code is wrapped as a Template action with id 0 for the resolved program, then
            // serialised to Json. It is stored as ObjectHistoryType.Code, which is the type
            // ShowHistory lists.
            using (AdvObjectAction ActionCode = new AdvObjectAction(0, "Develop", Code, AdvObjectActionType.Template, "", 0, ProgramId))
            {
                using (Json HistoryDetail = new Json(ActionCode))
                {
                    using (SqlResult Ret = ObjectHandler.SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.Code, 0, "", HistoryDetail))
                    {
                        // A failed history save does not stop compilation; only the status text
                        // differs.
                        if (Ret.ResultType == ResultType.Ok)
                            Result.Append("History Saved");
                        else
                            Result.Append("History Error");
                    }
                }
            }
            // UpdateSection processes the raw code first, and ParserCode then parses the result.
            // Its UltraCode is appended after the history status.
            UltraItems Detail = UltraCompiler.ParserCode(User, RunOption, null, null, UltraCompiler.UpdateSection(User, RunOption, Code), 0);
            Result.Append(Detail.UltraCode);

            return Result;
        }

    }
    /// <summary>
    /// نمایش گزارش کامپایل تمام کد ها
    /// </summary>
    /// <param name="Detail"></param>
    /// <returns></returns>
    private static string ShowCompileDetail(JsonList Detail)
    {
        // Renders a parsed tree as nested HTML lists. Each node shows its tag name in bold and its
        // NAME attribute. A node with children recurses into a nested list inside its own item. A
        // null list gives just "<ul></ul>".
        StringBuilder Result = new StringBuilder("<ul>");
        if (Detail != null)
            foreach (JsonItem One in Detail)
            {
                string Tag = One.Name;
                // A node without a name is labelled "unknown" so that the list item still renders.
                if (Tag == null)
                    Tag = "unknown";

                string Attribute = One.Attribute("NAME");
                // For IF nodes the label is the text before "[THEN]". For example, a node whose
                // text is "x>1[THEN]show" is labelled "x>1".
                if (Tag == "IF" && One.ToString().Contains("[THEN]"))
                    Attribute = One.ToString().Substring(0, One.ToString().IndexOf("[THEN]"));

                if (One.Items != null)
                {
                    string Items = ShowCompileDetail(One.Items);
                    Result.Append("<li><i><strong>" + Tag + "</strong>:" + Attribute + "</i>" + Items + "</li>");
                }
                else
                    Result.Append("<li><i><strong>" + Tag + "</strong>:" + Attribute + "</i></li>");
            }
        Result.Append("</ul>");

        return Result.ToString();
    }
    /// <summary>
    /// تبدیل داده یک فایل به پارامتر های مربوط به آن
    /// مجموعه پارامتر ها در قالب یک درخت
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult Parser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        // Runs only when a Code parameter is present. A second GetActionType call, against the
        // parser path, selects json or xml. Any other key, or a missing Code, returns an empty
        // result.
        if (BaseDetail["Code"] != null)
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/studio/develop/parser/"))
            {
                case "json":
                    // JSON is parsed using the user's number format. A null parse result gives an
                    // empty left-aligned div rather than an error, and the out message is not
                    // shown.
                    using (JsonList Detail = JsonParser.Parser(BaseDetail["Code"].ToString(), User.NumberFormat(RunOption), out ActionMessage Message))
                        if (Detail != null)
                            return new ActionResult(@"<div style=""text-align:left"">" + Platform.ShowTree(Detail, "", true) + "</div>");
                        else
                            return new ActionResult(@"<div style=""text-align:left""></div>");
                case "xml":
                    // XML is loaded with both flags set to true and rendered as the same
                    // left-aligned tree as JSON.
                    using (JsonList Detail = DetailCompiler.LoadFromXml(BaseDetail["Code"].ToString(), true, true))
                        return new ActionResult(@"<div style=""text-align:left"">" + Platform.ShowTree(Detail, "", true) + "</div>");
            }
        return new ActionResult("");
    }
    /// <summary>
    /// نمایش مثال نحوی کد
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult ShowShortCode(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        //---
        if (BaseDetail["Code"] != null)
        {
            // When Code is given, this builds a tab page. It always has Results, Messages,
            // Details, Parameters and Variables tabs, and adds a Detail tab only when ShowDetail
            // is "true".
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.TextBox))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Tabs = Page.Items.Add("TabList", ComponentType.Tabs);
                Tabs.Items = new AdvObjectItems();
                Tabs.Class.Append("sp-tab-simple");
                AdvObjectItem Items = Tabs.Items.Add("Results", ComponentType.Tab);
                Items.Title = new AdvObjectPart("Results");
                Items.Items = new AdvObjectItems();
                AdvObjectItem Scroll = Items.Items.Add("ResultScroll", ComponentType.Scroll);
                Scroll.Items = new AdvObjectItems();
                Scroll.Class.Append("sp-hn-6");
                Scroll.Class.Append("sp-hm-6");

                string Captured = "";
                // Start is taken before the history save, so the duration shown later covers both
                // the save and the compilation.
                DateTime Start = DateTime.Now;
                //--shortCoded
                try
                {
                    string Code = BaseDetail["Code"].ToString();
                    // Any exception in the save or the compile, including one from User.Program,
                    // makes the handler return only that exception's message, with no tabs.
                    using (AdvObjectAction Action = new AdvObjectAction(0, "", Code, AdvObjectActionType.Template, "", 0, User.Program(RunOption).ProgramId))
                    {
                        using (Json Action1 = new Json(Action))
                        {
                            // This is saved as ObjectHistoryType.ShortCode. ShowHistory filters on
                            // the Code type, so these entries do not appear in that list.
                            using (SqlResult Ret = ObjectHandler.SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.ShortCode, 0, "", Action1))
                            {
                                if (Ret.ResultType == ResultType.Ok)
                                    Captured = User.Title(Titles.ShortCode) + ":" + User.Message(Messages.IsCaptured);
                                else
                                    Captured = User.Title(Titles.ShortCode) + ":" + User.Title(Titles.NotFound);
                            }
                        }
                    }
                    // The code is compiled as an Ultra template against an empty AdvData, and the
                    // output goes into the Results scroll area.
                    using (Ultra UltraItem = new Ultra(Code, null, 1, 1, 0, 0))
                    {
                        Scroll.Value = new ActionResult(UltraCompiler.CompileUltra(User, RunOption, UltraItem, new AdvData(), null, BaseDetail.GetList()));
                    }
                }
                catch (Exception ex)
                {
                    return new ActionResult(ex.Message);
                }
                //--Show Variable
                if (BaseDetail["ShowDetail"] != null && BaseDetail["ShowDetail"].ToString().ToLower() == "true")
                {
                    //--Show Detail
                    BaseDetail.Remove("act");
                    // These removals, together with "act" above, change BaseDetail itself. The
                    // Details tab and the final ElementCompiler.Compile call therefore also
                    // receive the shortened list.
                    BaseDetail.Remove("acttype");
                    BaseDetail.Remove("Code");
                    BaseDetail.Remove("Function");
                    BaseDetail.Remove("ShowDetail");
                    BaseDetail.Remove("ActionType");
                    BaseDetail.Remove("RunType");

                    AdvObjectItem Detail = Tabs.Items.Add("Detail", ComponentType.Tab);
                    Detail.Title = new AdvObjectPart("Detail");
                    Detail.Items = new AdvObjectItems();
                    AdvObjectItem DetailScroll = Detail.Items.Add("DetailScroll", ComponentType.Scroll);
                    DetailScroll.Items = new AdvObjectItems();
                    DetailScroll.Class.Append("sp-hn-6");


                    // The trimmed parameters are shown as a tree. A second tree with
                    // RunOption.Variable is added only when that variable list exists.
                    Detail.Value = new ActionResult(@"<div style=""text-align:left"">" + Platform.ShowTree(BaseDetail.GetList(), "", true) + "</div>");
                    if (RunOption.Variable != null)
                        Detail.Value.Append(@"<div style=""text-align:left"">" + Platform.ShowTree(RunOption.Variable, "", true) + "</div>");
                }
                //--Show Log
                AdvObjectItem Log = Tabs.Items.Add("Messages", ComponentType.Tab);
                Log.Title = new AdvObjectPart("Messages");
                Log.Items = new AdvObjectItems();

                AdvObjectItem MessageScroll = Log.Items.Add("MessageScroll", ComponentType.Scroll);
                MessageScroll.Items = new AdvObjectItems();
                MessageScroll.Class.Append("sp-hn-6");

                // The duration uses the default TimeSpan format, for example "00:00:00.1234567".
                // It is followed by the run status and the history save message.
                MessageScroll.Value = new ActionResult("<hr/><div> duration->" + (DateTime.Now - Start).ToString() + "</div>");
                MessageScroll.Value.Append("<div>Status:" + RunOption.RunStatus.ToString() + "</div>");
                MessageScroll.Value.Append(Captured);

                //--Show Parameters
                AdvObjectItem ShorCodes = Tabs.Items.Add("Details", ComponentType.Tab);
                ShorCodes.Title = new AdvObjectPart("Details");
                // Both the Details and Parameters tabs use ShowDetailList, which returns an empty
                // list when its input is null.
                if (BaseDetail != null)
                    ShorCodes.Value = ShowDetailList(BaseDetail.GetList());

                AdvObjectItem Parameters = Tabs.Items.Add("Parameters", ComponentType.Tab);
                Parameters.Title = new AdvObjectPart("Parameters");
                Parameters.Value = ShowDetailList(RunOption.Parameters);

                //--Show Variable
                AdvObjectItem Variable = Tabs.Items.Add("Variables", ComponentType.Tab);
                Variable.Title = new AdvObjectPart("Variables");
                Variable.Value = ShowDetailList(RunOption.Variable);

                // The whole tab page is compiled with the shortened parameters and returned as it
                // is, without an UltraPage wrapper.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
        else
        {
            // With no Code, the short-code editor from DevelopShortCode.Draw is wrapped in a page
            // whose back button leads to /admin/studio/.
            using (AdvObjectItem Panel = new AdvObjectItem("PageLinks", ComponentType.HtmlTabs))
            {
                //--1
                Panel.Items = new AdvObjectItems();
                AdvObjectItem NewPanel = Panel.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                NewPanel.Action = User.CreateUrl(RunOption, "/admin/studio/");
                NewPanel.Title = new AdvObjectPart(User.Title(Titles.BackTo));
                NewPanel.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/studio/develop/Code/", "ShortCode", DevelopShortCode.Draw(User, RunOption, BaseDetail), "", "", "", Panel, BaseDetail);
            }
        }
    }



    /// <summary>
    /// نمایش لیست بصورت درختی
    /// </summary>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult ShowDetailList(JsonList BaseDetail)
    {
        //---
        ActionResult Result = new ActionResult("<ul>");
        // Recursively renders a JsonList as nested lists, with each name in bold and its text
        // value in blue. For input {a:1, b:{c:2}} it produces a list with "a 1", then "b"
        // containing its own list with "c 2". A null entry still produces an empty list item.
        if (BaseDetail != null)
        {
            foreach (JsonItem One in BaseDetail)
            {
                Result.Append("<li>");
                if (One !=null)
                {
                    Result.Append("<label class=\"sp-font-bold\">" + One.Name + "</label> <label class=\"sp-blue\">" + One.ToString() + "</label>");
                    if(One.Items!=null)
                        Result.Append(ShowDetailList(One.Items));
                }
                Result.Append("</li>");
            }

        }
        Result.Append("</ul>");

        return Result;

    }
    /// <summary>
    /// Show all History Detail
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult ShowHistory(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Lists the current user's 30 most recent non-deleted code history entries, newest first
        // by id. If there are none, a Forbidden note is shown instead of an empty grid.
        using (SqlOption Option = new SqlOption())
        {

            using (AdvData _result = Application.Query.ExecSQL(User, RunOption, Option, "select top 30 * from logs.ObjectHistories where (UserId=" + User.UserId + ")and(HistoryType=" + (int)ObjectHistoryType.Code + ")and(Deleted=0) order by ObjectHistoryId desc"))
            {
                if (!_result.Empty())
                {

                    using (AdvObjectItems Items = new AdvObjectItems())
                    {
                        //--Row Number
                        AdvObjectItem Item = Items.Add("Row", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                        Item.Value = new ActionResult("[inc(_Index)]");
                        Item.ItemWidth = 35;

                        Item = Items.Add("UserId", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("UserId"));
                        Item.ItemWidth = 150;

                        Item = Items.Add("WeblogId", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("WeblogId"));
                        Item.ItemWidth = 150;

                        Item = Items.Add("HistoryDate", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Date"));
                        // The date column is shown through the DatePicker component by setting
                        // ElementId.
                        Item.ElementId = (int)ComponentType.DatePicker;

                        Item = Items.Add("HistoryName", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
                        Item.ItemWidth = 200;
                        // The stored name is shown without compiling it, so short codes in the
                        // name stay as text.
                        Item.ItemIsCompiled = false;

                        Item = Items.Add("View", ComponentType.HtmlButton, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        // The [ObjectHistoryId] placeholder is filled from each row, so every View
                        // button links to its own history entry.
                        Item.Action = User.CreateUrl(RunOption, "/admin/studio/develop/code/?ObjectHistoryId=[ObjectHistoryId]");
                        Item.Title = new AdvObjectPart(User.Language.GetString("View"));
                        Item.Image = User.CreateIcon(RunOption, "/object/View.png");
                        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Tooltip);
                        Item.AddAttribute(ItemAttribute.Top, 0.6);
                        Item.AddAttribute(ItemAttribute.Left, 0.7);

                        using (AdvObjectItem Reports = new AdvObjectItem("Grid", ComponentType.DataGrid))
                        {
                            Reports.AddAttribute(ItemAttribute.Resize, true);
                            // Page size is set to the row count plus one, so all rows (at most 30)
                            // fit on one grid page.
                            Reports.AddAttribute(ItemAttribute.PageSize, _result.Count + 1);
                            Reports.Items = Items;
                            Reports.Data = _result;

                            using (AdvObjectItem Panel = new AdvObjectItem("PageLinks", ComponentType.HtmlTabs))
                            {
                                //--1
                                Panel.Items = new AdvObjectItems();
                                AdvObjectItem NewPanel = Panel.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                                NewPanel.Action = User.CreateUrl(RunOption, "/admin/studio/develop/");
                                NewPanel.Title = new AdvObjectPart(User.Title(Titles.BackTo));
                                NewPanel.Image = User.CreateIcon(RunOption, "/object/back.png");

                                return UltraPage.ShowPage(User, RunOption, "/admin/studio/develop/Code/History/", "History", ElementCompiler.Compile(User, RunOption, Reports, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", Panel, BaseDetail);

                            }
                        }
                    }
                }
                else
                    return UltraPage.ShowNote(User, RunOption, ResultType.Forbidden, User.Language.GetString("History"), "Can Not Find History");
            }
        }


    }
    /// <summary>
    /// نمایش یا پنهان سازی فرم درج سریع نوت
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    private static ActionResult ShowQuick(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // If the request has a cookie collection without a "ShowQuick" cookie, this sets a
        // "Develop" cookie with the value "1" for 30 days. Otherwise it removes the "Develop"
        // cookie. The notice text is the same in both cases.
        if (RunOption.Page.Cookies != null && RunOption.Page.Cookies["ShowQuick"] == null)
        {
            UserHandler.AddCookie(User, RunOption, "Develop", "1", "/", DateTime.Now.AddDays(30));
        }
        else
        {
            UserHandler.RemoveCookie(User, RunOption, "Develop", "/");
        }
        return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Develop), "Develop is Active");
    }
    #endregion
    #region Search
    /// <summary>
    /// Search Detail Filter in Ultra
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult SearchDetail(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail)
    {
        //--Define
        try
        {
            // The "text" parameter must be an integer object detail id. A missing or non-numeric
            // value returns InvalidRequest, a missing row returns NotFound, and any exception is
            // logged and returns CanNotDraw.
            string BackUrl = "";
            //--select template
            if (!BaseDetail.IsNullOrEmpty("text") && int.TryParse(BaseDetail["text"].ToString(), out int ObjectDetailId))
            {
                BackUrl = "/admin/object/detail/";
                using (AdvData Result = ObjectItemHandler.Load(User, RunOption, ObjectDetailId.ToString()))
                {
                    if (Result.Read())
                    {
                        int ObjectId = 0;
                        int ParentId = 0;
                        if (Result["ParentId"] != null && int.TryParse(Result["ParentId"].ToString(), out int iObjectId))
                            ObjectId = iObjectId;
                        // The ParentId column must hold an integer. Otherwise the request is
                        // refused with AccessDenied before any form is built.
                        if (Result["ParentId"] != null && int.TryParse(Result["ParentId"].ToString(), out int iParentId))
                            ParentId = iParentId;
                        else
                            return new ActionResult(User.Message(Messages.AccessDenied));

                        // The loaded row becomes the form's data. Options parsed from DetailOption
                        // are added to it as extra fields.
                        using (JsonList Detail = Result.RowToDetail())
                        {
                            string DetailOption = Result["DetailOption"].ToString();
                            if (!string.IsNullOrEmpty(DetailOption))
                            {
                                using (JsonList Option = Code.ParserAttribute(DetailOption))
                                {
                                    // Only two option keys are copied across: Type becomes
                                    // EditorType and data-index becomes ItemDataIndex. All other
                                    // attributes are ignored.
                                    if (Option["Type"] != null)
                                        Detail.Add("EditorType", Option["Type"].ToString());
                                    if (Option["data-index"] != null)
                                        Detail.Add("ItemDataIndex", Option["data-index"].ToString());
                                }

                            }
                            //---
                            using (AdvObjectItem Panel = new AdvObjectItem("PageLinks", ComponentType.HtmlTabs))
                            {
                                //--1
                                Panel.Items = new AdvObjectItems();
                                AdvObjectItem NewPanel = Panel.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                                // The back button returns to the detail list of the parent object,
                                // using the parsed ParentId.
                                NewPanel.Action = User.CreateUrl(RunOption, "/admin/object/detail/?ObjectId=" + ParentId);
                                NewPanel.Title = new AdvObjectPart(User.Title(Titles.BackTo));
                                NewPanel.Image = User.CreateIcon(RunOption, "/object/back.png");
                                // FormObjectItem.Show builds the edit form from the row, the
                                // studio type and the parent id. It is given "Detail" and
                                // "ObjectDetailId" as the form's name and key field.
                                return UltraPage.ShowPage(User, RunOption, BackUrl, User.Language.GetString("Search"), FormObjectItem.Show(User, RunOption, StudioType, Detail, ParentId, BackUrl, "Detail","ObjectDetailId", ""), "", "", "", Panel, BaseDetail);

                            }
                        }

                    }

                    else
                        return new ActionResult(User.Message(Messages.NotFound));

                }

            }
            else
                return new ActionResult(User.Message(Messages.InvalidRequest));
        }
        catch (Exception ex)
        {
            // Failures are logged as Forbidden with "Compile" passed as a label, and the user sees
            // only a generic cannot-draw message.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Forbidden, "", "Compile", ex.Message);
            return new ActionResult(User.Message(Messages.CanNotDraw));
        }

    }
    #endregion

    /// <summary>
    /// The base path used when registering the action and when GetActionType works out the route
    /// key in ManageDevelop.
    /// </summary>
    private static readonly string BaseUrl = "/admin/studio/develop/";


}
