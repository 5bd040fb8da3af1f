/*
 * Runs the admin settings area. Initial registers one protected action whose handler,
 * ManageSetting, reads an action type from the request path under BaseUrl and hands it to one of
 * the private handlers. Initial also adds three setting pages to the shared
 * Application.SettingPages collection, which ShowCategory and SearchSetting read later. An empty
 * type or a category name is shown inside the navigation shell built by the five-argument
 * ShowSetting; the other handlers build their own pages or return script notices. Rows of the
 * Settings table are read by query, written through ProUpdate, ProDelete or SettingControl, and
 * then reloaded through Business.InitialSetting for the affected program.
 */
using System.Data;
using System.Text;
using System.Security.Principal;
using System.Runtime.CompilerServices;
using System.Data.SqlClient;
using System.Collections.Generic;

public static class SettingManage
{
    #region --- Constructor ---
    /// <summary>
    /// Evaluated once, when the class is first used, from whatever DefaultAdminUrl holds at that
    /// moment. The action registration in Initial and the path parsing in ManageSetting both use
    /// this value, so a request only routes here when its path lies under it.
    /// </summary>
    private static string BaseUrl = Application.DefaultAdminUrl + "setting/";
    
    /// <summary>
    /// Must run once before any request reaches ManageSetting. It first registers the handler and
    /// then fills Application.SettingPages with the Display, Page and Advanced setting pages, which
    /// the category and search views list.
    /// </summary>
    public static void Initial()
    {
        // Registers ManageSetting as the handler for this URL, with five ActionType flags,
        // SecurityType.Base and the admin theme. The returned item is then given a title and a
        // category.
        ActionItem ActionItem = Application.Add("Platform.ManageSetting", "ManageSetting", ManageSetting, new[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Setting, ActionType.Platform }, SecurityType.Base, ThemesType.AdminThemes, BaseUrl, "Setting.png");
        ActionItem.ActTitle = new AdvObjectPart("language.ManageSetting");
        // Control is also the category under which the three setting pages below register, so
        // asking for the Control category lists them together.
        ActionItem.ActionCategory = ActionCategory.Control;
        // The three calls only add pages and items to the shared collection. Their order decides
        // the order in which the pages are added.
        InitialSetting();
        InitialSettingPage();
        InitialSettingAdvanced();
    }
    #endregion

    #region --- Event ---

    /// <summary>
    /// Takes the action type from the request and picks a handler. Named actions return their
    /// handler's result directly. For example, "list" goes straight to ListSettings. Only an empty
    /// type, or an unknown name when RunOption.ActType is left at its default, reaches the shell
    /// below, which wraps the summary or category inside the navigation list and toolbar.
    /// </summary>
    private static ActionResult ManageSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // BaseUrl is passed so the action type is taken relative to the settings root. The cases
        // below are plain lower-case words, so any other word is treated as a category or page
        // name by the default branch.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        switch (ActionType)
        {
            case "summary":
                return SummarySetting(User, RunOption, BaseDetail);
            case "search":
                return SearchSetting(User, RunOption, BaseDetail);
            case "save":
                return SaveSetting(User, RunOption, BaseDetail);
            // Two similar words go to different handlers. "save" stores every posted field whose
            // name starts with "app" (SaveSetting), while "savesetting" updates a single Settings
            // row by SettingId (Save).
            case "savesetting":
                return Save(User, RunOption, BaseDetail);
            case "append":
                return AppendSetting(User, RunOption, BaseDetail);
            case "list":
                return ListSettings(User, RunOption, BaseDetail);
            case "review":
                return ReviewSettings(User, RunOption, BaseDetail);
            case "reviewuser":
                return ReviewUserSettings(User, RunOption, BaseDetail);
            case "advance":
                return AdvanceSetting(User, RunOption, BaseDetail);
            // Goes to the three-argument ShowSetting overload, which shows one stored row read by
            // SettingId, not the navigation shell that the other overload builds.
            case "detail":
                return ShowSetting(User, RunOption, BaseDetail);
            case "insert":
                return InsertSetting(User, RunOption, BaseDetail);
            case "edit":
                return EditSetting(User, RunOption, BaseDetail);
            case "delete":
                return DeleteSetting(User, RunOption, BaseDetail);
            case "update":
                return UpdateSetting(User, RunOption, BaseDetail);
            // An empty type leaves the switch so that the summary is shown inside the full shell.
            case "":
                break;
            default:
                // With a non-default ActType, the category content is returned on its own, without
                // the navigation list or toolbar. With the default ActType, execution falls
                // through to the wrapped page below.
                if (RunOption.ActType != default)
                {
                    return ShowCategory(User, RunOption, BaseDetail, ActionType);
                }
                break;
        }

        ActionResult Result;
        // Only two cases get here: an empty type, which becomes the summary, and an unknown name
        // with default ActType, which becomes ShowCategory's output. Either result is later placed
        // inside divSetting.
        if (string.IsNullOrEmpty(ActionType))
        {
            Result = SummarySetting(User, RunOption, BaseDetail);
        }
        else
        {
            Result = ShowCategory(User, RunOption, BaseDetail, ActionType);
        }

        // The toolbar is disposed when this block ends, which is after ShowPage has built the page
        // that returns from inside it.
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) 
            {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Button;
            // Program id 0 sends Back to the platform settings URL. Any other program sends it to
            // the application root.
            if (User.Program(RunOption).ProgramId == 0)
            {
                Button = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Action = new ActionResult(Application.DefaultAdminUrl + "platform/setting/");
                Button.Title = new AdvObjectPart(User.Title(Titles.Back));
            }
            else
            {
                Button = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Action = new ActionResult(Application.DefaultAdminUrl + "application/");
                Button.Title = new AdvObjectPart(User.Title(Titles.Back));
            }
            Button.Image = new AdvObjectImage("Back.png");

            // The Restart and Update buttons are added whichever program is current. Both point to
            // fixed admin URLs.
            Button = PageLinks.Items.Add("Restart", ComponentType.Button, HtmlButtonType.Ultra);
            Button.Action = new ActionResult(Application.DefaultAdminUrl + "Restart/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Restart));
            Button.Image = new AdvObjectImage("Restart.png");

            Button = PageLinks.Items.Add("Update", ComponentType.Button, HtmlButtonType.Ultra);
            Button.Action = new ActionResult(Application.DefaultAdminUrl + "Update/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Update));
            Button.Image = new AdvObjectImage("Update.png");

        // The shell is built with an empty category name, so no navigation row is marked selected.
        // The result from above goes into the shell's divSetting.
        return UltraPage.ShowPage(User, RunOption, "/admin/setting/", User.Title(Titles.ManageSetting), ShowSetting(User, RunOption, BaseDetail, "", Result), "Setting","/admin/setting/advance/","",PageLinks,BaseDetail);
        }
    }

    /// <summary>
    /// Builds the landing content from three centered divisions: the user's profile element, the
    /// current program's title translated into the user's language, and the platform version
    /// string.
    /// </summary>
    private static ActionResult SummarySetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Form))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem Item = Page.Items.AddByDivision("User", SystemElementType.Profile, "sp-center");

            Item = Page.Items.AddByDivision("Program", ComponentType.Label, "sp-center");
            Item.Value = new ActionResult(User.Language.GetString(User.Program(RunOption).ProgramTitle));

            Item = Page.Items.AddByDivision("Platform", ComponentType.Label, "sp-center");
            Item.Value = new ActionResult(Platform.PlatformVersion);

            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the two-part settings shell. On one side is a search box and a list of categories,
    /// bound to an in-memory table. On the other side is the divSetting division, which holds
    /// Result. Search results and clicked categories both target divSetting, so only that part
    /// changes afterwards.
    /// </summary>
    private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail, string CategoryName, ActionResult Result)
    {
        using (AdvData Data = new AdvData())
        {
            // The Program row is added only when the current program has its own setting pages.
            // ShowCategory answers the name "program" with those pages.
            if (User.Program(RunOption).SettingPages.Count > 0)
            {
                AdvDataRow Row = new AdvDataRow();
                Row.Add("CategoryName", "Program");
                Row.Add("CategoryTitle", User.Title(Titles.Program));
                Row.Add("CategoryNote", "Check and Run");
                Row.Add("CategoryUrl", Application.DefaultAdminUrl + "Setting/Program/");
                Row.Add("CategoryImage", User.GetIcon(RunOption, "/object/program.png"));
                // CategorySelect is a case-insensitive name match. For example, CategoryName
                // "PROGRAM" or "program" marks this row, and an empty name marks none.
                Row.Add("CategorySelect", CategoryName.ToLower() == "program");
                Data.Table.Add(Row);
            }

            // One row per ActionCategory name, in the enum's declared order. With a program that
            // has setting pages, the list therefore has one more row than the enum has names.
            List<string> Categories = Enum.GetNames(typeof(ActionCategory)).ToList();
            foreach (string Category in Categories)
            {
                AdvDataRow Row = new AdvDataRow();
                Row.Add("CategoryName", Category);
                Row.Add("CategoryTitle", User.Language.GetString(Category));
                Row.Add("CategoryNote", "Check and Run");
                // The row's URL puts the raw enum name after setting/. ManageSetting's default
                // branch passes that name to ShowCategory, which parses it back without regard to
                // case.
                Row.Add("CategoryUrl", Application.DefaultAdminUrl + "setting/" + Category + "/");
                Row.Add("CategoryImage", User.GetIcon(RunOption, "/object/website.png"));
                Row.Add("CategorySelect", CategoryName.ToLower() == Category.ToLower());
                Data.Table.Add(Row);
            }

            // The table was filled in memory rather than by a query, so its result type is set to
            // success here by hand.
            Data.SqlResult.ResultType = ResultType.Success;

            using (AdvObjectItem Forms = new AdvObjectItem("Toggle", SystemElementType.Toggle))
            {
                Forms.Items = new AdvObjectItems();

                #region --- Navigation ---

                AdvObjectItem Navigation = Forms.Items.Add("Navigation", ComponentType.Division);
                Navigation.Items = new AdvObjectItems();
                Navigation.Class.Append("sp-r");

                // The search form posts to the settings root. Its box runs the "search" action,
                // and the returned HTML replaces the contents of divSetting.
                AdvObjectItem Form = Navigation.Items.AddByDivision("Search", ComponentType.Form, "sp-c-12");
                Form.Action = User.CreateUrl(RunOption, "/admin/setting/");
                Form.Items = new AdvObjectItems();
                Form.Class.Append("sp-f-flat");

                AdvObjectItem Item = Form.Items.Add("Text", ComponentType.SearchBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.Text));
                Item.Action = new ActionResult("/search/");
                Item.AddAttribute(ItemAttribute.Ultra_Target, "divSetting");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                // The bracketed values are per-row placeholders for the table's columns. For
                // example, the Display row's link becomes that row's CategoryUrl, and clicking it
                // loads the page into divSetting.
                AdvObjectItem ListView = Navigation.Items.AddByDivision("List", ComponentType.ListView, "sp-c-12");
                ListView.Data = Data;
                ListView.Action = new ActionResult("[CategoryUrl]");
                ListView.Image = new AdvObjectImage("[CategoryImage]");
                ListView.AddAttribute(ItemAttribute.Title, "[CategoryTitle]");
                ListView.AddAttribute(ItemAttribute.Value, "[CategoryTitle]");
                ListView.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);
                ListView.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());
                ListView.AddAttribute(ItemAttribute.Ultra_Target, "divSetting");

                #endregion

                // This division holds the summary or category result computed by ManageSetting. It
                // is also the target that the search box and list links replace.
                AdvObjectItem Div = Forms.Items.Add("divSetting", ComponentType.Division);
                Div.Value = Result;

                return ElementCompiler.Compile(User, RunOption, Forms, RunOption.DrawOption, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Resolves a category or page name to content in four steps. First come the program's own
    /// pages ("program"). Next is an ActionCategory name, parsed without regard to case. Next is a
    /// registered page stored under the key "/name/". Otherwise a no-data message is used. An empty
    /// result becomes an error note asking to contact support.
    /// </summary>
    private static ActionResult ShowCategory(AdvUser User, RunOption RunOption, DetailList BaseDetail, string CategoryName)
    {
        // Strips one surrounding pair of slashes, so "/Control/" becomes "Control". A name with
        // only one of the slashes is left as it is.
        if (CategoryName.StartsWith("/") && CategoryName.EndsWith("/"))
        {
            CategoryName = CategoryName.Substring(1, CategoryName.Length - 2);
        }

        ActionResult Result = new ActionResult(ResultType.Success);
        // "program" is checked before the enum parse, so the program's own pages always answer
        // this name.
        if (CategoryName.ToLower() == "program")
        {
            Result.Append(User.Program(RunOption).SettingPages.ShowCategory(User, RunOption, BaseDetail));
        }
        else
        {
            // Enum.TryParse also accepts numeric strings. For example, "0" parses as the enum's
            // zero value, so a number takes the category path instead of the page lookup.
            if (Enum.TryParse(CategoryName, true, out ActionCategory ActionCategory))
            {
                Result.Append(Application.SettingPages.ShowCategory(User, RunOption, BaseDetail, ActionCategory));
            }
            else if (Application.SettingPages["/" + CategoryName.ToLower() + "/"] != null)
            {
                // A page hit replaces Result instead of appending to it, so ShowPage's own result,
                // and its result type, is what gets returned.
                Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "/" + CategoryName.ToLower() + "/");
            }
            else
            {
                // The not-found message is appended to Result. The result is therefore not empty,
                // and the error note below is not used in this case.
                Result.Append(User.Message(Messages.NoDataFound));
            }
        }

        // Reached when the chosen branch appended nothing. For example, a category with no
        // registered pages gives the generic error note.
        if (Result.Length == 0)
        {
            Result = UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Setting, Messages.ErrorNotFindData, Suggestions.CallWithSupport, "", "");
        }
        return Result;
    }

    /// <summary>
    /// Filters the registered setting pages by search text and renders the matches one after
    /// another, each under an h2 heading. Which pages are shown also depends on the current
    /// program. Program 0 sees Application pages only, and any other program sees Program pages
    /// only.
    /// </summary>
    private static ActionResult SearchSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ProgramSettingPages SettingPages = new ProgramSettingPages();
        ActionResult Result;

        // Without search text, the shared collection itself is used and every page is a candidate.
        // With text, a new collection gets copies of the matching pages.
        if (!BaseDetail.IsNullOrEmpty("Text"))
        {
            string Search = BaseDetail["Text"].ToString().ToLower();

            foreach (SettingPage SettingPage in Application.SettingPages)
            {
                // The match is an ordinal substring test that ignores case. For example, "disp"
                // matches a page named "Display", so the page is kept whole without its items
                // being checked.
                if (SettingPage.Name.Contains(Search, StringComparison.OrdinalIgnoreCase))
                {
                    SettingPages.Add(new SettingPage(SettingPage));
                } else
                {
                    bool IsFound = false;
                    // Only reached when the page name did not match. One matching item name is
                    // enough to keep the whole page, with all of its items.
                    foreach (SettingPageItem SettingItem in SettingPage.Items)
                    {
                        if (SettingItem.Name.Contains(Search, StringComparison.OrdinalIgnoreCase))
                        {
                            IsFound = true;
                        }
                    }
                    if (IsFound)
                    {
                        SettingPages.Add(new SettingPage(SettingPage));
                    }
                }
            }
        }
        else
        {
            // The variable now refers to Application.SettingPages itself. Nothing is added to it
            // below, so the shared collection is not changed.
            SettingPages = Application.SettingPages;
        }

        Result = new ActionResult(ResultType.Success);
        // Program id 0 limits the output to Application-type pages, such as the one
        // InitialSettingPage registers. Other programs see Program-type pages, such as the Display
        // and Advanced pages.
        if (User.Program(RunOption).ProgramId == 0)
        {
            foreach (SettingPage SettingPage in SettingPages)
            {
                if (SettingPage.Type == SettingType.Application)
                {
                    Result.Append("<div><h2>" + User.Language.GetString(SettingPage.Title) + "</h2></div>");
                    // Each page is rendered from the shared collection by name, not from the copy.
                    // The output is the registered page with all of its items, even when only one
                    // item matched.
                    Result.Append(Application.SettingPages.ShowPage(User, RunOption, BaseDetail, SettingPage.Name));
                }
            }
        }
        else
        {
            foreach (SettingPage SettingPage in SettingPages)
            {
                if (SettingPage.Type == SettingType.Program && SettingPage.Type == SettingType.Program)
                {
                    Result.Append("<div><h2>" + User.Language.GetString(SettingPage.Title) + "</h2></div>");
                    Result.Append(Application.SettingPages.ShowPage(User, RunOption, BaseDetail, SettingPage.Name));
                }
            }
        }
            // When nothing matches, the result is still a success but carries no content. Unlike
            // ShowCategory, this method adds no not-found note.
            return Result;
    }

    /// <summary>
    /// Shows the advanced menu: icon links to the list, review, reviewuser, append and insert
    /// actions. The page is framed with a toolbar whose Back button leads to the user admin area.
    /// </summary>
    private static ActionResult AdvanceSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Buttons = new AdvObjectItem("Buttons", ComponentType.Buttons))
        {
            Buttons.Items = new AdvObjectItems();

            AdvObjectItem Item = Buttons.Items.Add("List", SystemElementType.LinkIcon);
            Item.Title = new AdvObjectPart(User.Title(Titles.List));
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/List/");

            Item = Buttons.Items.Add("review", SystemElementType.LinkIcon);
            Item.Title = new AdvObjectPart(User.Title(Titles.Review));
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/review/");

            Item = Buttons.Items.Add("reviewuser", SystemElementType.LinkIcon);
            Item.Title = new AdvObjectPart(User.Title(Titles.User));
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/reviewuser/");

            Item = Buttons.Items.Add("append", SystemElementType.LinkIcon);
            Item.Title = new AdvObjectPart(User.Title(Titles.Append));
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/append/");

            Item = Buttons.Items.Add("insert", SystemElementType.LinkIcon);
            Item.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/insert/");

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) 
                {
                PageLinks.Items = new AdvObjectItems();
                Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Item.Action = User.CreateUrl(RunOption, "/admin/user/");
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = new AdvObjectImage("Back.png");

                // The buttons are compiled first, and the HTML is passed to ShowPage as the page
                // body under the advance URL.
                return UltraPage.ShowPage(User, RunOption, "/admin/setting/advance/", User.Title(Titles.ManageAdvance), ElementCompiler.Compile(User, RunOption, Buttons, RunOption.DrawOption, BaseDetail), "","Advance","",PageLinks,BaseDetail);
                }
        }
    }

    /// <summary>
    /// Builds the single-row edit form that InsertSetting and EditSetting share. Each field is
    /// filled only when BaseDetail has that key. An insert (empty values) and an edit (values from
    /// the stored row) therefore get the same form.
    /// </summary>
    private static ActionResult DetailSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, "/admin/setting/detail/");

            // The id travels in a hidden field, so the posted form carries the row's SettingId. On
            // insert this field is left without a value.
            AdvObjectItem Item = Form.Items.Add("SettingId", ComponentType.Hidden);
            if (BaseDetail["SettingId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["SettingId"].ToString());
            }

            Item = Form.Items.Add("ProgramId", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.Program));
            // The program and language lists come from the loaded application collections. The
            // language list is built with the "all" option.
            Item.Data = Application.Programs.ToData(User, RunOption, false, false);
            if (BaseDetail["ProgramId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
            }

            Item = Form.Items.Add("LanguageId", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.Language));
            Item.Data = Application.Languages.ToData(User, RunOption, "all");
            if (BaseDetail["LanguageId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["LanguageId"].ToString());
            }

            Item = Form.Items.Add("SettingName", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["SettingName"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["SettingName"].ToString());
            }

            Item = Form.Items.Add("SettingValue", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Value));
            if (BaseDetail["SettingValue"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["SettingValue"].ToString());
            }
            // Of the form's fields, only the value item is flagged as not compiled. Keep it that
            // way if stored values can contain bracketed text, like the [SettingId] placeholders
            // the grids use.
            Item.ItemIsCompiled = false;

            // The button runs "/save/" and shows its reply in divSaveSetting, the division added
            // just below. The form page is not replaced.
            Item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            Item.Action = new ActionResult("/save/");
            Item.Class.Append("sp-btn-save");
            Item.AddAttribute(ItemAttribute.Ultra_Target, "divSaveSetting");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            Item = Form.Items.Add("divSaveSetting", ComponentType.Division);
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Wraps the empty or query-filled DetailSetting form in a page with a Back button. Any
    /// matching keys in the request prefill the form, so a link can open insert with defaults.
    /// </summary>
    private static ActionResult InsertSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Button = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
            Button.Action = new ActionResult(Application.DefaultAdminUrl + "/setting/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Back));
            Button.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/setting/", User.Title(Titles.ManageSetting), DetailSetting(User, RunOption, BaseDetail), "Setting", "/admin/setting/insert/", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Shows one stored row as read-only labels. SettingId is required, and without it an error
    /// note names the parameters that were not given. A row that is deleted or does not exist
    /// produces a warning instead.
    /// </summary>
    private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!Application.CheckParam(BaseDetail, new string[] { "SettingId" }, out ActionMessage Message))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Setting), User.Message(Messages.ErrorNotEnoughParam) + Message.Note.ToString(), "", "", "");
        }

        // The parse result is ignored. Non-numeric input leaves SettingId at 0, so the query below
        // looks for id 0 and normally ends in the not-found warning.
        int.TryParse(BaseDetail["SettingId"].ToString(), out int SettingId);

        using (SqlOption Option = new SqlOption())
        {
            // The query text is built from the parsed integer, so only digits enter it. The
            // Deleted=0 condition hides soft-deleted rows.
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Settings where (SettingId=" + SettingId.ToString() + ")and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        Page.Items = new AdvObjectItems();

                        AdvObjectItem Item = Page.Items.Add("ProgramId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Program));
                        if (Data["ProgramId"] != null)
                        {
                            Item.Value = new ActionResult(Data["ProgramId"].ToString());
                        }

                        Item = Page.Items.Add("LanguageId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                        if (Data["LanguageId"] != null)
                        {
                            Item.Value = new ActionResult(Data["LanguageId"].ToString());
                        }

                        Item = Page.Items.Add("SettingName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        if (Data["SettingName"] != null)
                        {
                            Item.Value = new ActionResult(Data["SettingName"].ToString());
                        }

                        Item = Page.Items.Add("SettingValue", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Value));
                        if (Data["SettingValue"] != null)
                        {
                            Item.Value = new ActionResult(Data["SettingValue"].ToString());
                        }
                        Item.ItemIsCompiled = false;

                        // This call uses a different Compile overload from the other handlers:
                        // null is passed in the position where the others pass BaseDetail, and
                        // BaseDetail goes last.
                        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
                    }
                }
                else
                {
                    // Reached when no live row has this id, including the id 0 produced by a
                    // failed parse.
                    return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Setting, Messages.ErrorNotFindData, Suggestions.TryAgain, "", "", null, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Writes one Settings row from posted fields. All five fields must be present. On success, the
    /// settings of the posted program are reloaded and the dialog closes with a restart notice. On
    /// failure, an error text and notice are returned.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!Application.CheckParam(BaseDetail, new string[] { "SettingId", "ProgramId", "LanguageId", "SettingName", "SettingValue" }, out ActionMessage Message))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Setting), User.Message(Messages.ErrorNotEnoughParam) + Message.Note.ToString(), "", "", "");
        }

        using (DetailList Detail = new DetailList())
        {
            // SettingId is typed as AutoInc. The Integer and nvarchar types of the other fields
            // decide how ProUpdate writes them.
            Detail.Add("SettingId", BaseDetail["SettingId"].ToString(), FieldType.AutoInc);
            Detail.Add("ProgramId", BaseDetail["ProgramId"].ToString(), FieldType.Integer);
            Detail.Add("LanguageId", BaseDetail["LanguageId"].ToString(), FieldType.Integer);
            Detail.Add("SettingName", BaseDetail["SettingName"].ToString(), FieldType.nvarchar);
            Detail.Add("SettingValue", BaseDetail["SettingValue"].ToString(), FieldType.nvarchar);

            using (SqlOption Option = new SqlOption())
            {
                // ProUpdate uses SettingId as the key column. Which row it writes, or whether it
                // creates one, depends on that key's value.
                SqlResult Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Settings", Detail, "SettingId");
                if (Result.ResultType == ResultType.Success)
                {
                    // The reload only happens when the posted ProgramId is a number. For example,
                    // "3" reloads program 3, while a non-numeric value skips the reload but still
                    // shows success.
                    if (int.TryParse(BaseDetail["ProgramId"].ToString(), out int ProgramId))
                    {
                        User.Business(RunOption).InitialSetting(User, RunOption, ProgramId);
                    }

                    // The notice asks for a restart, and CloseDialog is appended so the dialog
                    // holding the edit form closes after it.
                    return JavaScript.ShowNotice(LogType.Information,User.Title(Titles.Result), User.Message(Messages.PleaseRestart), "").Append(JavaScript.CloseDialog(""));
                }
                else
                {
                    return new ActionResult(User.Message(Messages.ErrorInSave) + JavaScript.ShowNotice(LogType.Error,User.Title(Titles.Error),User.Message(Messages.ErrorInSave),""));
                }
            }
        }
    }

    /// <summary>
    /// Edit access is checked first, then the SettingId parameter. The row is read and turned into
    /// a DetailList whose keys match the table's columns, so DetailSetting fills the form from it.
    /// </summary>
    private static ActionResult EditSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!RunOption.Access.CanEdit)
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DetailSetting", User.Message(Messages.ErrorNotEditAccess), User.Message(Messages.ErrorNotEditAccess));
        }
        if (!Application.CheckParam(BaseDetail, new string[] { "SettingId" }, out ActionMessage Message))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Setting), User.Message(Messages.ErrorNotEnoughParam) + Message.Note.ToString(), "", "", "");
        }

        // A non-numeric id is read as 0, the same as in the display overload.
        int.TryParse(BaseDetail["SettingId"].ToString(), out int SettingId);

        using (SqlOption Option = new SqlOption())
        {
            using (DetailList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Settings where (SettingId=" + SettingId.ToString() + ")and(Deleted=0)").ToDetail())
            {
                return DetailSetting(User, RunOption, Detail);
            }
        }
    }

    /// <summary>
    /// Deletes in two requests. Without Confirm, it shows the row with a Delete button, and that
    /// form posts back with Confirm set. With Confirm, it deletes by SettingId and returns a notice
    /// that closes the dialog.
    /// </summary>
    private static ActionResult DeleteSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!RunOption.Access.CanDelete)
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DeleteSetting", User.Message(Messages.ErrorNotDeleteAccess), User.Message(Messages.ErrorNotDeleteAccess));
        }
        string SettingId = BaseDetail["SettingId"].ToString();

        // Only the presence of Confirm is checked, not its value. Any posted Confirm goes straight
        // to the delete step below.
        if (BaseDetail["Confirm"] == null)
        {
            int.TryParse(SettingId, out int ParsedSettingId);

            using (SqlOption Option = new SqlOption())
            {
                using (DetailList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Settings where (SettingId=" + ParsedSettingId.ToString() + ")and(Deleted=0)").ToDetail())
                {
                    using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                    {
                        Form.Items = new AdvObjectItems();
                        Form.Action = User.CreateUrl(RunOption, "/admin/setting/");

                        // The hidden Confirm and SettingId fields are what let the second request
                        // skip this branch and delete the same row.
                        AdvObjectItem Item = Form.Items.Add("Confirm", ComponentType.Hidden);
                        Item.Value = new ActionResult(true.ToString());

                        Item = Form.Items.Add("SettingId", ComponentType.Hidden);
                        if (Detail["SettingId"] != null)
                        {
                            Item.Value = new ActionResult(Detail["SettingId"].ToString());
                        }

                        Item = Form.Items.Add("ProgramId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Program));
                        if (Detail["ProgramId"] != null)
                        {
                            Item.Value = new ActionResult(Detail["ProgramId"].ToString());
                        }

                        Item = Form.Items.Add("LanguageId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                        if (Detail["LanguageId"] != null)
                        {
                            Item.Value = new ActionResult(Detail["LanguageId"].ToString());
                        }

                        Item = Form.Items.Add("SettingName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        if (Detail["SettingName"] != null)
                        {
                            Item.Value = new ActionResult(Detail["SettingName"].ToString());
                        }

                        Item = Form.Items.Add("SettingValue", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Value));
                        if (Detail["SettingValue"] != null)
                        {
                            Item.Value = new ActionResult(Detail["SettingValue"].ToString());
                        }

                        // The button runs "/delete/" inside divSaveSetting, the division added
                        // below, so the reply shows within the dialog.
                        Item = Form.Items.Add("delete", ComponentType.Button, HtmlButtonType.Form);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        Item.Class.Append("sp-btn-delete");
                        Item.Action = new ActionResult("/delete/");
                        Item.AddAttribute(ItemAttribute.Ultra_Target, "divSaveSetting");

                        Item = Form.Items.Add("divSaveSetting", ComponentType.Division);
                        return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
                    }
                }
            }
        }

        // Unlike the first request, this step uses SettingId as the raw posted string and does not
        // parse it. It is passed to ProDelete as an AutoInc key.
        using (DetailList Detail = new DetailList())
        {
            Detail.Add("SettingId", SettingId, FieldType.AutoInc);
            using (SqlOption Option = new SqlOption())
            {
                User.Business(RunOption).Query().ProDelete(User, RunOption, Option, "Settings", Detail, "SettingId");
            }

            // The success notice is returned whatever ProDelete reported, and CloseDialog closes
            // the confirmation dialog.
            return JavaScript.ShowNotice(LogType.Information, User.Message(Messages.SuccessSave), User.Message(Messages.SuccessDelete), "").Append(JavaScript.CloseDialog(""));
        }
    }

    /// <summary>
    /// Reloads all settings through Application.InitialSetting and reports the returned status as
    /// an information or error notice. Only InitialStatus.Success counts as success.
    /// </summary>
    private static ActionResult UpdateSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        InitialStatus Result = Application.InitialSetting(User, RunOption);
        if (Result == InitialStatus.Success)
        {
            return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessUpdate), "");
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Error,User.Title(Titles.Error), User.Message(Messages.ErrorInUpdate), "");
        }
    }

    /// <summary>
    /// Lists stored rows from the Settings table in a paged grid with a text filter. Each row has
    /// Edit and Delete buttons that open the edit and delete actions for that row's SettingId.
    /// </summary>
    private static ActionResult ListSettings(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Success);

        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem Item = Page.Items.Add("Form", ComponentType.Form);
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/list/");
            Item.Items = new AdvObjectItems();

            // The search box and button both post back to the list URL. They put the result into
            // the main section, so the whole list is rebuilt with the new Text.
            AdvObjectItem Element = Item.Items.Add("Text", ComponentType.SearchBox, HtmlSearchBoxType.Form);
            Element.Title = new AdvObjectPart(User.Title(Titles.Text));
            Element.Action = new ActionResult("/");
            if (!BaseDetail.IsNullOrEmpty("Text"))
            {
                Element.Value = new ActionResult(BaseDetail["Text"].ToString());
            }
            Element.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);

            Element = Item.Items.Add("Search", ComponentType.Button, HtmlButtonType.Form);
            Element.Title = new AdvObjectPart(User.Title(Titles.Search));
            Element.Action = new ActionResult("/");
            Element.Class.Append("sp-btn-search");
            Element.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);
            Element.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Form.ToString());

            // Paging calls back to the list URL with the page size set to Application.MaxRowCount.
            // A row click opens the quick action with the row's SettingId.
            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
            Grid.AddAttribute(ItemAttribute.IsShowFooter, true);
            Grid.AddEvent(ItemEvent.OnPaging, "/admin/setting/list/");
            Grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
            Grid.AddEvent(ItemEvent.OnClick, "/admin/Setting/quick/?SettingId=[SettingId]");
            Grid.ItemName = "Objects";

            Grid.Items = new AdvObjectItems();
            Element = Grid.Items.Add("Row", ComponentType.Label);
            Element.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The Row column shows a running index, while the other label columns show the values
            // of the columns named by each item.
            Element.Value = new ActionResult("[inc(_Index)]");
            Element.ItemWidth = 35;

            Element = Grid.Items.Add("SettingId", ComponentType.Label);
            Element.Title = new AdvObjectPart(User.Title(Titles.Id));
            Element.ItemWidth = 50;

            Element = Grid.Items.Add("ProgramId", ComponentType.Label);
            Element.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
            Element.ItemWidth = 50;

            Element = Grid.Items.Add("LanguageId", ComponentType.Label);
            Element.Title = new AdvObjectPart(User.Title(Titles.Language));
            Element.ItemWidth = 50;

            Element = Grid.Items.Add("SettingTitle", ComponentType.Label);
            Element.Title = new AdvObjectPart(User.Title(Titles.Title));
            Element.ItemWidth = 120;

            Element = Grid.Items.Add("SettingName", ComponentType.Label);
            Element.Title = new AdvObjectPart(User.Title(Titles.Name));
            Element.ItemWidth = 120;

            Element = Grid.Items.Add("SettingValue", ComponentType.Label);
            Element.Title = new AdvObjectPart(User.Title(Titles.Value));
            Element.ItemWidth = 250;


            // Edit opens in a dialog and is shown according to the user's edit access through
            // SetAccess.
            Element = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
            Element.ItemWidth = 35;
            Element.Action = User.CreateUrl(RunOption, "/admin/Setting/edit/?SettingId=[SettingId]");
            Element.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Element.Image = new AdvObjectImage("Edit.png");
            Element.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            Element.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
            Element.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
            Element.SetAccess(User, RunOption, AccessRole.CanEdit);

            Element = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
            Element.ItemWidth = 35;
            Element.Action = User.CreateUrl(RunOption, "/admin/Setting/delete/?SettingId=[SettingId]");
            Element.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Element.Image = new AdvObjectImage("delete.png");
            Element.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            Element.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
            Element.AddAttribute(ItemAttribute.Ultra_Height, 0.8);

            // AdvSql builds the query text, options and paging for the Settings table from
            // BaseDetail. The conditions below are added in order, and OrderBy sorts by name.
            using (AdvSql AdvSql = new AdvSql(User, RunOption, "Settings", BaseDetail))
            {
                AdvSql.Output = "*";
                // When the application checks business, only the user's own BusinessId rows are
                // listed.
                if (Application.IsCheckBusiness)
                {
                    AdvSql.Append("BusinessId", User.BusinessId, FieldType.Integer, "=");
                }
                if (!BaseDetail.IsNullOrEmpty("Text"))
                {
                    // Single quotes are doubled so the text stays inside the quoted literal. For
                    // example, a'b becomes a''b.
                    string Text = BaseDetail["Text"].ToString().Replace("'", "''");
                    // The four calls make one group joined with "and": ((SettingName like '%t%')
                    // or (SettingValue like '%t%')). A match in either column is enough.
                    AdvSql.AppendQuery("(", "and");
                    AdvSql.AppendQuery("(SettingName like '%" + Text + "%')", "");
                    AdvSql.AppendQuery("(SettingValue like '%" + Text + "%')", "or");
                    AdvSql.AppendQuery(")", "");
                }
                // Soft-deleted rows are left out, the same as in the single-row queries above.
                AdvSql.Append("Deleted", false, FieldType.Boolean);
                AdvSql.OrderBy = "SettingName";
                // The query runs with AdvSql's options and paging, so the grid receives one page
                // of rows at a time.
                Grid.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, AdvSql.SqlOption, AdvSql.SqlPaging, AdvSql.Create());
            }

            Result.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail));
        }
        // Both toolbar buttons use the item name "Back". The second one leads to insert.
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = new AdvObjectImage("Back.png");


            Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/insert/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Item.Image = new AdvObjectImage("Insert.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/Setting/base/", User.Title(Titles.Show), Result, "ShowSettings", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Shows the settings currently loaded in Application.Settings, not a fresh table query. The
    /// grid has the same columns and buttons as ListSettings, so changes in the table show here
    /// only after a reload.
    /// </summary>
    private static ActionResult ReviewSettings(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Success);

        using (AdvObjectItems Items = new AdvObjectItems())
        {
            AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Row));
            Item.Value = new ActionResult("[inc(_Index)]");
            Item.ItemWidth = 35;

            Item = Items.Add("SettingId", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Id));
            Item.ItemWidth = 50;

            Item = Items.Add("ProgramId", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
            Item.ItemWidth = 50;

            Item = Items.Add("LanguageId", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Language));
            Item.ItemWidth = 50;

            Item = Items.Add("SettingTitle", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            Item.ItemWidth = 120;

            Item = Items.Add("SettingName", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Name));
            Item.ItemWidth = 120;

            Item = Items.Add("SettingValue", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Value));
            Item.ItemWidth = 250;

            Item = Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/edit/?SettingId=[SettingId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Item.Image = new AdvObjectImage("Edit.png");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            Item.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
            Item.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
            Item.SetAccess(User, RunOption, AccessRole.CanEdit);

            Item = Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/delete/?SettingId=[SettingId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Item.Image = new AdvObjectImage("delete.png");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            Item.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
            Item.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
            Item.SetAccess(User, RunOption, AccessRole.CanDelete);

            // The grid is built separately and given the shared column list. Items is disposed
            // when its block ends, which is after the grid has been compiled.
            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                Grid.AddAttribute(ItemAttribute.IsShowFooter, true);
                Grid.AddEvent(ItemEvent.OnPaging, "/admin/setting/review/");
                Grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                Grid.AddEvent(ItemEvent.OnClick, "/admin/Setting/quick/?SettingId=[SettingId]");
                Grid.ItemName = "Objects";

                Grid.Items = Items;
                // ToData turns the loaded collection into grid rows. Paging calls back to the
                // review URL.
                Grid.Data = Application.Settings.ToData(User, RunOption);

                Result.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail));
            }
        }
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = new AdvObjectImage("Back.png");


            Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/insert/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Item.Image = new AdvObjectImage("Insert.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/Setting/base/", User.Title(Titles.Show), Result, "ShowSettings", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Shows the settings held by the current user rather than the application. The grid has the
    /// same columns, but its Edit and Delete buttons use the Run type instead of opening dialogs.
    /// </summary>
    private static ActionResult ReviewUserSettings(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Success);

        using (AdvObjectItems Items = new AdvObjectItems())
        {
            AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Row));
            Item.Value = new ActionResult("[inc(_Index)]");
            Item.ItemWidth = 35;

            Item = Items.Add("SettingId", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Id));
            Item.ItemWidth = 50;

            Item = Items.Add("ProgramId", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
            Item.ItemWidth = 50;

            Item = Items.Add("LanguageId", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Language));
            Item.ItemWidth = 50;

            Item = Items.Add("SettingTitle", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            Item.ItemWidth = 120;

            Item = Items.Add("SettingName", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Name));
            Item.ItemWidth = 120;

            Item = Items.Add("SettingValue", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Value));
            Item.ItemWidth = 250;

            Item = Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/edit/?SettingId=[SettingId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Item.Image = new AdvObjectImage("Edit.png");
            // Run is used here in place of the dialog type and sizes that the other two grids use.
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Item.SetAccess(User, RunOption, AccessRole.CanEdit);

            Item = Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/delete/?SettingId=[SettingId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Item.Image = new AdvObjectImage("Delete.png");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                Grid.AddAttribute(ItemAttribute.IsShowFooter, true);
                Grid.AddEvent(ItemEvent.OnPaging, "/admin/Setting/reviewuser/");
                Grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                Grid.AddEvent(ItemEvent.OnClick, "/admin/Setting/quick/?SettingId=[SettingId]");
                Grid.ItemName = "Objects";

                Grid.Items = Items;
                // When the user has no settings collection, Grid.Data is never set and the grid is
                // compiled without data.
                if (User.Settings != null)
                {
                    Grid.Data = User.Settings.ToData(User, RunOption);
                }

                Result.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail));
            }
        }
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Item.Action = User.CreateUrl(RunOption, "/admin/Setting/ShowBase/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/Setting/reviewuser/", User.Title(Titles.Setting), Result, "ShowBaseSettings", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Allows setting names and values to be added only in Develop or Update mode; other modes get
    /// a plain message. A second dispatch under the append URL handles "save" and "load" as bare
    /// replies, and anything else builds the append form inside a page.
    /// </summary>
    private static ActionResult AppendSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Both modes are accepted, and any other ApplicationMode returns plain text without a
        // page.
        if (Application.ApplicationMode != ApplicationMode.Develop && Application.ApplicationMode!=ApplicationMode.Update)
        {
            return new ActionResult("Please Change To Development Mode");
        }

        ActionResult Result;
        SqlResult Results;
        // The action type is taken relative to the append URL. A path ending in append/load/, for
        // example, gives "load".
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/Setting/append/");
        switch (ActionType)
        {
            case "save":
                // Saves the posted name and value through SettingControl. The reply is plain text:
                // "Saved" on success, otherwise the name of the result type.
                Results = SettingControl.SaveSetting(User, RunOption, BaseDetail["SettingName"].ToString(), BaseDetail["SettingValue"].ToString(), 1, false);
                if (Results.ResultType == ResultType.Success)
                {
                    return new ActionResult("Saved");
                }
                else
                {
                    return new ActionResult(Results.ResultType.ToString());
                }
            // Returns a script that puts the stored value into the form's value box. It serves the
            // Load button below.
            case "load":
                return GetSetting(User, RunOption, BaseDetail);
            default:
                // The current program's settings are reloaded before the form is built, so the
                // page reflects the latest stored state.
                User.Business(RunOption).InitialSetting(User, RunOption, User.Program(RunOption).ProgramId);

                Result = new ActionResult(ResultType.Success);

                using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                {
                    DetailList Detail = Application.Settings.GetDetail();
                    Form.Items = new AdvObjectItems();
                    Form.Action = User.CreateUrl(RunOption, "/admin/setting/append/");

                    AdvObjectItem Item = Form.Items.Add("SettingName", ComponentType.TextBox);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                    Item.Items = new AdvObjectItems();

                    // Load calls the append load action, which answers with a script that fills
                    // SettingValue with the stored value for the name.
                    AdvObjectItem Element = Item.Items.Add("Load", ComponentType.Button, HtmlButtonType.Ultra);
                    Element.Title = new AdvObjectPart(User.Title(Titles.Load));
                    Element.Action = User.CreateUrl(RunOption, "/admin/setting/append/load/");

                    // Wizard carries the toggle role aimed at divWizard, the frame below that
                    // holds the GroupName and LanguageName boxes.
                    Element = Item.Items.Add("Wizard", ComponentType.Button, HtmlButtonType.Ultra);
                    Element.Title = new AdvObjectPart(User.Title(Titles.Wizard));
                    Element.AddAttribute(ItemAttribute.Ultra_Role, "toggle");
                    Element.AddAttribute(ItemAttribute.Ultra_Target, "divWizard");

                    AdvObjectItem ChildItem = Form.Items.Add("divWizard", ComponentType.Frame);
                    ChildItem.Items = new AdvObjectItems();
                    AdvObjectItem Element2 = ChildItem.Items.Add("GroupName", ComponentType.TextBox);
                    Element2.Title = new AdvObjectPart(User.Title(Titles.GroupName));
                    AdvObjectItem Element3 = ChildItem.Items.Add("LanguageName", ComponentType.TextBox);
                    Element3.Title = new AdvObjectPart(User.Title(Titles.Language));

                    AdvObjectItem Item2 = Form.Items.Add("SettingValue", ComponentType.TextBox);
                    Item2.Title = new AdvObjectPart(User.Title(Titles.Value));

                    // Save runs in place and shows its reply in divSaveSetting, so the form stays
                    // on screen after saving.
                    Item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Save));
                    Item.Class.Append("sp-btn-save");
                    Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    Item.AddAttribute(ItemAttribute.Ultra_Target, "divSaveSetting");

                    AdvObjectItem Div = Form.Items.Add("divSaveSetting", ComponentType.Division);
                    Result.Append(ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail));
                }

                break;
        }

        // The page frame links back to the advanced menu.
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Item.Action = User.CreateUrl(RunOption, "/admin/setting/advance/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/Setting/append/", User.Title(Titles.Append), Result, "Setting", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Saves every posted field whose name starts with "app", ignoring case. Other fields are
    /// skipped. A field is stored as a program setting when a ProgramId was posted, and as a
    /// general setting otherwise. The affected program is then reloaded and a notice gives the
    /// counts.
    /// </summary>
    private static ActionResult SaveSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Either insert or edit access is enough.
        if (!RunOption.Access.CanInsert && !RunOption.Access.CanEdit)
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "SaveSetting", User.Message(Messages.ErrorNotEditAccess), User.Message(Messages.ErrorNotEditAccess));
        }
        // The current program is the default. A posted numeric ProgramId replaces it. For example,
        // posting ProgramId=5 saves and reloads for program 5.
        int ProgramId = User.Program(RunOption).ProgramId;
        if (!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(), out int ParsedProgramId))
        {
            ProgramId = ParsedProgramId;
        }

        SqlResults Results = new SqlResults();
        foreach (DetailItem Item in BaseDetail)
        {
            // The prefix selects the setting fields. AppThemesScheme from the Display page
            // matches, while names such as Error400 or Login do not, so those are never stored
            // here.
            if (Item.DetailName.StartsWith("app", StringComparison.OrdinalIgnoreCase))
            {
                // This test only checks that ProgramId is present. A non-numeric ProgramId still
                // takes the program path, and it uses the current program's id from above.
                if (!BaseDetail.IsNullOrEmpty("ProgramId"))
                {
                    Results.Add(SettingControl.SaveProgramSetting(User, RunOption, ProgramId, Item.DetailName, Item.ToString(), false));
                } else
                {
                    Results.Add(SettingControl.SaveSetting(User, RunOption, Item.DetailName, Item.ToString(), false));
                }
            }
        }
        // The reload runs even when some saves failed, so the fields that did save take effect.
        User.Business(RunOption).InitialSetting(User, RunOption, ProgramId);

        // Success shows the count of saved fields and a restart request. Otherwise both counts are
        // shown; for example, two saved and one failed gives SaveSetting:2 and ErrorSetting:1.
        if (Results.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.SuccessSave), "SaveSetting:" + Results.SuccessCount.ToString() + "\n" + User.Message(Messages.PleaseRestart), "");
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Warning), "SaveSetting:" + Results.SuccessCount.ToString() + "\nErrorSetting:" + Results.ErrorCount.ToString(), "");
        }
    }

    /// <summary>
    /// Looks up the first live Settings row with the posted name and returns a client script that
    /// writes its value into the SettingValue box. If the row is not found, the script writes an
    /// empty string.
    /// </summary>
    private static ActionResult GetSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string SettingValue = "";
        using (SqlOption Option = new SqlOption())
        {
            // The name is passed as a query parameter through Option.AddParameter, not written
            // into the text.
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Settings where (SettingName=" + Option.AddParameter(BaseDetail["SettingName"].ToString()) + ")and(Deleted=0)"))
            {
                if (Data.Read() && Data["SettingValue"] != null)
                {
                    SettingValue = Data["SettingValue"].ToString();
                }
            }
        }
        // Code.Quote wraps the value in single quotes so it can be used as a script string
        // literal.
        return JavaScript.ShowScript("_('SettingValue').value=" + Code.Quote(SettingValue, "'") + ";");
    }

    #endregion

    #region --- Library ---

    /// <summary>
    /// Adds the Program-type Display page under Control. It has two image pickers and a scheme
    /// select. All three names start with "App", which is the prefix SaveSetting looks for when it
    /// stores posted fields.
    /// </summary>
    public static void InitialSetting()
    {
        #region --- Theme ---

        SettingPage SettingPage = Application.SettingPages.Add(SettingType.Program, ActionCategory.Control, "Setting", "Display", "Display");
        SettingPageItem SettingPageItem = SettingPage.Add("AppThemesLoading", Titles.LoadingIcon, ComponentType.Image);
        SettingPageItem = SettingPage.Add("AppThemesIndicator", Titles.IndicatorIcon, ComponentType.Image);

        SettingPageItem = SettingPage.Add("AppThemesScheme", Titles.Scheme, ComponentType.Select);
        // Default maps to an empty value, while the other three schemes store their own names.
        SettingPageItem.AddData("Default", "");
        SettingPageItem.AddData("Blue", "Blue");
        SettingPageItem.AddData("Coffee", "Coffee");
        SettingPageItem.AddData("dark", "dark");

        #endregion
    }

    /// <summary>
    /// Adds the Application-type Page page. SearchSetting shows Application pages only when the
    /// current program is 0. Each item is a label linking to the BaseObject editor for one
    /// PlatformObject, opened with _Blank and described by a note.
    /// </summary>
    public static void InitialSettingPage()
    {
        SettingPage SettingPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Setting", "Page", "Page");

        // These item names do not start with "app", so SaveSetting never stores them. They act
        // only as links to the object editor.
        SettingPageItem Item = SettingPage.Add("Error400", Titles.ErrorPage400, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error400.ToString();
        // Every item on this page is given a ColCount of "6" and the _Blank type. Only the object
        // name and the note differ between items.
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show when Not Valid");


        Item = SettingPage.Add("Error403", Titles.ErrorPage403, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error403.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("");

        Item = SettingPage.Add("Error404", Titles.ErrorPage404, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error404.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show when Page is not find");

        Item = SettingPage.Add("Error405", Titles.ErrorPage405, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error405.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show when page no access");

        Item = SettingPage.Add("Error500", Titles.ErrorPage500, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error500.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show when application is error");


        Item = SettingPage.Add("Login", Titles.LoginPage, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Login.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show when user is Login");

        Item = SettingPage.Add("DisableUser", Titles.DisableUser, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.DisableUser.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show when User is not Active");

        Item = SettingPage.Add("ChangePass", Titles.ChangePasswordPage, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ChangePass.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show when Change Password");

        Item = SettingPage.Add("RecoveryPassword", Titles.ForgotPassword, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryPassword.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page Show when User Enter News Password via Mobile & via Email");

        Item = SettingPage.Add("RecoveryEmail", Titles.RecoveryEmail, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryEmail.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show when Recovery via Email");

        Item = SettingPage.Add("RecoveryMobile", Titles.RecoveryMobile, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryMobile.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show when Recovery via Mobile");

        Item = SettingPage.Add("EmailRecovery", Titles.EmailRecovery, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.EmailRecovery.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Email send when Recovery via email");

        Item = SettingPage.Add("ConfirmMobile", Titles.ConfirmMobile, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ConfirmMobile.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this page show when Send Message then Confirm Mobile");


        Item = SettingPage.Add("ConfirmEmail", Titles.ConfirmEmail, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ConfirmEmail.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this page show when Confirm Email");

        Item = SettingPage.Add("MessageRecovery", Titles.MessageRecovery, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.MessageRecovery.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Message send when Recovery via Mobile");

        Item = SettingPage.Add("UserInfo", Titles.UserInfo, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserInfo.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show when user information in dashboard");

        Item = SettingPage.Add("UserProfile", Titles.ShowProfile, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserProfile.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page show User Profile");

        Item = SettingPage.Add("UserSummary", Titles.UserSummary, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserSummary.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("This Page show User Summary");



        Item = SettingPage.Add("ReportList", Titles.ReportList, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ReportList.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page Use in Report List");

        Item = SettingPage.Add("ReportFilter", Titles.ReportFilter, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ReportFilter.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page Use in Report Filter");

        Item = SettingPage.Add("SelectProgram", Titles.SelectProgram, ComponentType.Label);
        Item.Action = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.SelectProgram.ToString();
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        Item.AddNote("this Page Use in Select Program");
    }

    /// <summary>
    /// Adds the Program-type Advanced page. Its labels link to the append, review and reviewuser
    /// actions of this handler, and each has an image given through AddData.
    /// </summary>
    public static void InitialSettingAdvanced()
    {
        SettingPage SettingPage = Application.SettingPages.Add(SettingType.Program, ActionCategory.Control, "Setting", "Advanced", "Advanced");
        SettingPageItem SettingPageItem;

        // Links to the append form, which accepts input only in Develop or Update mode.
        SettingPageItem = SettingPage.Add("AppendSetting", Titles.AppendSetting, ComponentType.Label);
        SettingPageItem.Action = "/admin/setting/append/";
        SettingPageItem.AddData("Image", "Append.png");
        SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");
        SettingPageItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        SettingPageItem.AddNote("");

        SettingPageItem = SettingPage.Add("AppSetting", Titles.Setting, ComponentType.Label);
        SettingPageItem.Action = "/admin/setting/review/";
        SettingPageItem.AddData("Image", "view.png");
        SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");
        SettingPageItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        SettingPageItem.AddNote("");

        SettingPageItem = SettingPage.Add("UserSetting", Titles.UserSetting, ComponentType.Label);
        SettingPageItem.Action = "/admin/setting/reviewuser/";
        SettingPageItem.AddData("Image", "view.png");
        SettingPageItem.AddAttribute(ItemAttribute.ColCount, "6");
        SettingPageItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        SettingPageItem.AddNote("");


    }
    #endregion
}
