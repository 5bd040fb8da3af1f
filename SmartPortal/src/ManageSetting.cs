/*
 * Builds the admin settings area: one routed entry point turns a URL sub-action into navigation
 * pages, search results, read-only and editable forms, grids of stored settings, and a
 * confirm-then-delete step. Initial registers Draw with the application and then adds three
 * setting pages to the shared Application.SettingPages. ShowCategory, SearchSetting and the
 * navigation list read that shared collection later. Forms built here post back to BaseUrl
 * sub-routes, so the sub-action names in Draw's switch must match the URLs the forms and buttons
 * use. Saves and deletes go through ApplicationSettingHandler and are followed by a reload of the
 * cached settings.
 */
using System;

static public class ManageSetting
{
    #region Private

    /// <summary>
    /// Root URL for every route in this class, built from the admin URL plus "/setting/". Draw uses
    /// it to find the sub-action, and the forms and buttons add their sub-paths to it, so changing
    /// it moves all of them together.
    /// </summary>
    static string BaseUrl = UltraUrl.Combine(Application.DefaultAdminUrl, "/setting/");
    /// <summary>
    /// Registers ManageSetting under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registers Draw as the handler for view, edit, save and delete requests, for logged-in
        // users only, rendered with the admin themes at BaseUrl. The returned ActionItem is then
        // given its title, help and category.
        ActionItem itm = Application.Add("platform.ManageSetting", "ManageSetting", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/setting.png");
        itm.ActTitle = new AdvObjectPart("language.ManageSetting");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Setting;
        // These three calls add the Display, Page and Advanced setting pages to
        // Application.SettingPages. They must run before any request reaches ShowCategory or
        // SearchSetting, or those pages will be missing from the results.
        InitialSetting();
        InitialSettingPage();
        InitialSettingAdvanced();
    }

    /// <summary>
    /// Maps the sub-action taken from the request URL to a handler. The named cases return their
    /// handler's output directly. Some of those handlers wrap it in a full page (AdvanceSetting,
    /// InsertSetting, the list and review grids); the others return a fragment or a script.
    /// </summary>
    static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Derives the sub-action from the request relative to BaseUrl. Anything that is not one of
        // the named case labels below is treated as a category or setting-page name.
        string actionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (actionType)
        {
            #region "Action"

            case "summary": return SummarySetting(User, RunOption, BaseDetail);
            case "search": return SearchSetting(User, RunOption, BaseDetail);
            case "save": return SaveSetting(User, RunOption, BaseDetail);
            // "savesetting" (the form action used by DetailSetting) goes to Save, which stores one
            // setting record. "save" goes to SaveSetting, which stores every posted "app…" field.
            case "savesetting": return Save(User, RunOption, BaseDetail);
            case "append": return AppendSetting(User, RunOption, BaseDetail);
            case "list": return ListSettings(User, RunOption, BaseDetail);
            case "review": return ReviewSettings(User, RunOption, BaseDetail);
            case "reviewuser": return ReviewUserSettings(User, RunOption, BaseDetail);
            case "advance": return AdvanceSetting(User, RunOption, BaseDetail);
            case "detail": return ShowSetting(User, RunOption, BaseDetail);
            case "insert": return InsertSetting(User, RunOption, BaseDetail);
            case "edit": return EditSetting(User, RunOption, BaseDetail);
            case "delete": return DeleteSetting(User, RunOption, BaseDetail);
            case "update": return UpdateSetting(User, RunOption, BaseDetail);
            // An empty sub-action and any unknown name share this branch. They are told apart
            // below by whether the name is empty and by RunOption.ActType.
            case "":
            default:
                // For a non-empty name outside detail mode, only the category fragment is
                // returned, without the navigation frame. This suits a request that refills the
                // divSetting area.
                if (actionType != "" && RunOption.ActType != ActType.Detail)
                {
                    return ShowCategory(User, RunOption, BaseDetail, actionType);
                }

                ActionResult Result;
                // Only an empty sub-action (the bare BaseUrl) gets the summary. A category name in
                // detail mode gets ShowCategory's output placed inside the full navigation page
                // that follows.
                if (string.IsNullOrEmpty(actionType))
                {
                    Result = SummarySetting(User, RunOption, BaseDetail);
                }
                else
                {
                    Result = ShowCategory(User, RunOption, BaseDetail, actionType);
                }


                //--------------
                using (AdvObjectItem PageLinkButtons = new("PageLinks", ComponentType.PageLinks))
                {
                    // Page-level links shown above the settings frame: back to the application
                    // list, restart, and update. Each link builds its own URL from the admin or
                    // platform root, not from BaseUrl.
                    PageLinkButtons.Items = new AdvObjectItems();

                    //---- back button ---------////< see in advance this button
                    AdvObjectItem btnback = PageLinkButtons.Items.Add("back", ComponentType.Button, HtmlButtonType.Href);
                    btnback.Title = new AdvObjectPart(User.Title(Titles.BackToList));
                    btnback.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/application/");
                    btnback.Image = User.CreateIcon(RunOption, "/object/back.png");

                    btnback = PageLinkButtons.Items.Add("Restart", ComponentType.Button, HtmlButtonType.Href);
                    // Restart points at the platform URL rather than the admin URL. Its icon and
                    // the Update icon are given as plain image names instead of going through
                    // User.CreateIcon.
                    btnback.Action = User.CreateUrl(RunOption, Application.DefaultPlatformUrl, "/Restart/");
                    btnback.Title = new AdvObjectPart(User.Title(Titles.AppRestart));
                    btnback.Image = new AdvObjectImage("Restart.png");

                    btnback = PageLinkButtons.Items.Add("Update", ComponentType.Button, HtmlButtonType.Href);
                    btnback.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Update/");
                    btnback.Title = new AdvObjectPart(User.Title(Titles.Update));
                    btnback.Image = new AdvObjectImage("Update.png");

                    // The five-argument ShowSetting overload wraps Result in the category
                    // navigation. No category name is passed, so no entry is marked selected.
                    // "/admin/setting/advance/" is handed to ShowPage next to the "Setting" label.
                    return UltraPage.ShowPage(User, RunOption, "/admin/setting/", User.Title(Titles.ApplicationSetting), ShowSetting(User, RunOption, BaseDetail, "", Result), "Setting", "/admin/setting/advance/", "", PageLinkButtons, BaseDetail);
                }
            #endregion
        }
    }


    /// <summary>
    /// Landing content for the bare settings URL: a user form, the current program's localized
    /// title and the platform version, each in a centered division.
    /// </summary>
    static ActionResult SummarySetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem objectItem = new("Page", ComponentType.Form))
        {

            objectItem.Items = new AdvObjectItems();

            AdvObjectItem objectItemPara = objectItem.Items.AddByDivision("User", SystemElementType.UserForm, "sp-center");

            objectItemPara = objectItem.Items.AddByDivision("Program", ComponentType.Text, "sp-center");
            // Looks up the program title string through the user's language, so the heading
            // follows the signed-in user's language rather than a fixed one.
            objectItemPara.Value = new ActionResult(((LanguageBase)User.Language).GetString(User.Program(RunOption).ProgramTitle));

            objectItemPara = objectItem.Items.AddByDivision("Platform", ComponentType.Text, "sp-center");
            objectItemPara.Value = new ActionResult(Platform.PlatformVersion);

            return ElementCompiler.Compile(User, RunOption, objectItem, RunOption.DrawOption, BaseDetail.GetList());
        }
    }


    /// <summary>
    /// Builds the two-part settings frame: a navigation column (search box plus one button per
    /// category) and a divSetting area that starts out holding Result. Clicks and searches later
    /// replace that area's content.
    /// </summary>
    static ActionResult ShowSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail, string CategoryName, ActionResult Result)
    {
        using (AdvData Advdata = new())
        {
            // The "Program" entry is listed only when the current program has registered its own
            // setting pages. Its URL is handled by the "program" branch of ShowCategory.
            if (User.Program(RunOption).SettingPages.Count > 0)
            {
                AdvDataRow Row = new();
                Row.Add("CategoryName", "Program");
                Row.Add("CategoryTitle", User.Title(Titles.Program));
                Row.Add("CategoryNote", "Check and Run");
                Row.Add("CategoryUrl", Application.DefaultAdminUrl + "/Setting/Program/");
                Row.Add("CategoryImage", User.GetIcon(RunOption, "/object/program.png"));
                // CategorySelect marks the entry whose name equals CategoryName, ignoring case.
                // With CategoryName "" no row is selected.
                Row.Add("CategorySelect", string.Equals(CategoryName, "program", StringComparison.OrdinalIgnoreCase));
                Advdata.Table.Add(Row);
            }

            // Adds one navigation row for each ActionCategory value except All. A new enum member
            // therefore gets a row and a "/setting/<Name>/" URL automatically, and ShowCategory
            // resolves that URL through Enum.TryParse.
            foreach (ActionCategory item in Enum.GetValues(typeof(ActionCategory)))
            {
                if (item != ActionCategory.All)
                {
                    AdvDataRow Row = new();
                    Row.Add("CategoryName", item);
                    Row.Add("CategoryTitle", ((LanguageBase)User.Language).GetString(item.ToString()));
                    Row.Add("CategoryNote", "Check and Run");
                    // The enum name is used as written in the URL. For example,
                    // ActionCategory.Setting yields ".../setting/Setting/", and Draw passes it on
                    // as a category name.
                    Row.Add("CategoryUrl", Application.DefaultAdminUrl + "/setting/" + item.ToString() + "/");
                    Row.Add("CategoryImage", User.GetIcon(RunOption, "/object/website.png"));
                    Row.Add("CategorySelect", string.Equals(CategoryName, item.ToString(), StringComparison.OrdinalIgnoreCase));
                    Advdata.Table.Add(Row);
                }
            }

            // The rows were built in memory rather than read from the database, so the result is
            // marked successful by hand for the compiler to treat the data as valid.
            Advdata.SqlResult.ResultType = ResultType.Successful;

            using (AdvObjectItem objItem = new("Toggle", SystemElementType.ToggleDiv))
            {
                objItem.Items = new AdvObjectItems();

                AdvObjectItem DivNav = objItem.Items.Add("Navigation", ComponentType.Division, HtmlDivisionType.Self);
                DivNav.Items = new AdvObjectItems();
                DivNav.Class.Append("sp-bg-content");
                DivNav.Class.Append("sp-hn-12");

                // Search form. Its box posts to the "/search/" sub-action, and the attributes
                // route the returned HTML into divSetting instead of replacing the whole page.
                AdvObjectItem frm = DivNav.Items.AddByDivision("Search", ComponentType.Form, "sp-c-12");
                frm.Items = new AdvObjectItems();
                frm.Action = User.CreateUrl(RunOption, BaseUrl);
                frm.Class.Append(PlatformClass.Form);

                AdvObjectItem advObjItem = frm.Items.Add("Text", ComponentType.SearchBox);
                advObjItem.Title = new AdvObjectPart(User.Title(Titles.Search));
                advObjItem.Action = new ActionResult("/search/");
                advObjItem.AddAttribute(ItemAttribute.DivResult, "divSetting");
                advObjItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Form);

                AdvObjectItem AdvObjItem = DivNav.Items.AddByDivision("List", ComponentType.Array, "sp-c-12");
                AdvObjItem.Data = Advdata;
                // The bracketed names are per-row placeholders filled from the AdvData columns
                // above. Each category button therefore gets its own URL, image and title, and
                // loads its result into divSetting.
                AdvObjItem.Action = new ActionResult("[CategoryUrl]");
                AdvObjItem.Image = new AdvObjectImage("[CategoryImage]");
                AdvObjItem.AddAttribute(ItemAttribute.Note, "[CategoryTitle]");
                AdvObjItem.AddAttribute(ItemAttribute.Title, "[CategoryTitle]");
                AdvObjItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Link);
                AdvObjItem.AddAttribute(ItemAttribute.Model, Ultra_Model.Button.ToString());
                AdvObjItem.AddAttribute(ItemAttribute.DivResult, "divSetting");

                //---------
                AdvObjectItem advObjItemp = objItem.Items.Add("divSetting", ComponentType.Division);
                // The initial content of the result area is whatever the caller built, typically
                // the summary or a category's pages.
                advObjItemp.Value = Result;

                return ElementCompiler.Compile(User, RunOption, objItem, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }


    /// <summary>
    /// Resolves a category name in a fixed order: "program" first, then an ActionCategory enum
    /// name, then a single setting page keyed by "/name/". If none of these produce output, a
    /// warning note is returned.
    /// </summary>
    static ActionResult ShowCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, string CategoryName)
    {
        // Strips one leading and one trailing slash, only when both are present. For example,
        // "/Setting/" becomes "Setting/" after the first slice and "Setting" after the second,
        // while "Setting/" is left unchanged.
        if (CategoryName.StartsWith("/") && CategoryName.EndsWith("/"))
        {
            CategoryName = CategoryName[1..CategoryName.Length];
            CategoryName = CategoryName[0..(CategoryName.Length - 1)];
        }

        ActionResult Result = new(ResultType.Successful);

        // Matched case-insensitively, so "Program" from the navigation URL and "program" both show
        // the current program's own setting pages.
        if (string.Equals(CategoryName, "program", StringComparison.OrdinalIgnoreCase))
        {
            Result.Append(User.Program(RunOption).SettingPages.ShowCategory(User, RunOption, BaseDetail));
        }
        else
        {
            // Enum parsing ignores case, so "setting" and "Setting" both select
            // ActionCategory.Setting. All pages registered under that category are then rendered.
            if (Enum.TryParse(CategoryName, true, out ActionCategory category))
            {
                Result.Append(Application.SettingPages.ShowCategory(User, RunOption, BaseDetail, category));
            }
            else
            {
                // Fallback lookup by page key: the name is lowercased and wrapped in slashes, so
                // "Display" is looked up as "/display/". The null-conditional Find returns null
                // when no entry exists for that key.
                ProgramSettingPage SettingPage = Application.SettingPages[("/" + CategoryName.ToLower() + "/")]?.Find(x => true);
                if (SettingPage != null)
                {
                    // This branch replaces Result instead of appending to it. The page output
                    // becomes the whole result, including its ResultType.
                    Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, ("/" + CategoryName.ToLower() + "/"));
                }
                else
                {
                    Result.Append(User.Message(Messages.NotExists));
                }
            }
        }

        // Result starts successful but empty. If no branch appended any output (for example, a
        // category with no pages the user may see), a bypass warning with an access-denied
        // suggestion is shown instead of a blank area.
        if (Result.Length == 0)
        {
            Result = UltraPage.ShowNote(User, RunOption, ResultType.Warning, Titles.Settings, Messages.ByPassed, [Suggestions.AccessDenied], "", "");
        }


        return Result;
    }


    /// <summary>
    /// Filters setting pages by the posted Text and renders each match with a heading. Which pages
    /// are rendered also depends on whether the current program id is 0.
    /// </summary>
    static ActionResult SearchSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ProgramSettingPages SearchSettingPages = new();

        // With no search text the whole shared Application.SettingPages collection is used instead
        // of a filtered copy.
        if (!BaseDetail.IsNullOrEmpty("Text"))
        {
            //>> Search & Check  Setting Name Cntains String
            string Search = BaseDetail["Text"].ToString().ToLower();
            foreach (ProgramSettingPage SettingPage in Application.SettingPages)
            {
                // A page matches when its SettingName contains the text, ignoring case. For
                // example, "disp" matches the "Display" page directly without checking its items.
                if (SettingPage.SettingName.Contains(Search, StringComparison.OrdinalIgnoreCase))
                {
                    SearchSettingPages.Add(new ProgramSettingPage(SettingPage));
                }
                else
                {
                    // Otherwise the page is included if any item name contains the text. For
                    // example, "Error404" pulls in the "Page" page through its item of that name.
                    bool Add = false;
                    foreach (ProgramSettingPageItem item in SettingPage.Items)
                    {
                        if (item.ItemName.Contains(Search, StringComparison.OrdinalIgnoreCase))
                        {
                            Add = true;
                        }
                    }

                    // Each match is added as a new ProgramSettingPage built from the registered
                    // one, so the filtered collection holds its own page objects.
                    if (Add)
                    {
                        SearchSettingPages.Add(new ProgramSettingPage(SettingPage));
                    }
                }
            }
        }
        else
        {
            // Both loops below only read from this collection, and each page is rendered by name
            // from Application.SettingPages, not from the search list.
            SearchSettingPages = Application.SettingPages;
        }

        //>> Comiple Result
        ActionResult Result = new(ResultType.Successful);
        // Program id 0 shows only Platform pages (such as "Page" from InitialSettingPage). Any
        // other program shows only Program pages (such as "Display" and "Advanced").
        if (User.Program(RunOption).ProgramId == 0)
        {
            foreach (ProgramSettingPage item in SearchSettingPages)
            {
                if (item.SettingType == SettingType.Platform)
                {
                    Result.Append("<div><h2>" + ((LanguageBase)User.Language).GetString(item.SettingTitle) + "</h2></div>");
                    Result.Append(Application.SettingPages.ShowPage(User, RunOption, BaseDetail, item.SettingName));
                }
            }
        }
        else
        {
            // Each page gets a localized h2 heading built by string concatenation, followed by the
            // HTML produced by ShowPage for that page name.
            foreach (ProgramSettingPage item in SearchSettingPages)
            {

                if (item.SettingType == SettingType.Program && item.SettingType == SettingType.Program)
                {
                    Result.Append("<div><h2>" + ((LanguageBase)User.Language).GetString(item.SettingTitle) + "</h2></div>");
                    Result.Append(Application.SettingPages.ShowPage(User, RunOption, BaseDetail, item.SettingName));
                }
            }
        }

        return Result;
    }


    /// <summary>
    /// Full page of links to the maintenance sub-actions: list, review, user review, append and
    /// insert. Each is a plain href under BaseUrl that Draw routes by name.
    /// </summary>
    static ActionResult AdvanceSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem ActItem = new("Buttons", ComponentType.Buttons))
        {
            ActItem.Items = new AdvObjectItems();

            // The sub-path after BaseUrl must match a Draw case label, as "List" does for "list"
            // once the action type is derived.
            AdvObjectItem item = ActItem.Items.Add("List", SystemElementType.ButtonHref);
            item.Title = new AdvObjectPart(User.Title(Titles.List));
            item.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");

            item = ActItem.Items.Add("review", SystemElementType.ButtonHref);
            item.Title = new AdvObjectPart(User.Title(Titles.Review));
            item.Action = User.CreateUrl(RunOption, BaseUrl, "/review/");

            item = ActItem.Items.Add("reviewuser", SystemElementType.ButtonHref);
            item.Title = new AdvObjectPart(User.Title(Titles.User));
            item.Action = User.CreateUrl(RunOption, BaseUrl, "/reviewuser/");

            item = ActItem.Items.Add("append", SystemElementType.ButtonHref);
            item.Title = new AdvObjectPart(User.Title(Titles.Load));
            item.Action = User.CreateUrl(RunOption, BaseUrl, "/append/");

            item = ActItem.Items.Add("insert", SystemElementType.ButtonHref);
            item.Title = new AdvObjectPart(User.Title(Titles.Insert));
            item.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");

            using (AdvObjectItem PageLinkButtons = new("PageLinks", ComponentType.PageLinks))
            {
                PageLinkButtons.Items = new AdvObjectItems();

                // This back link goes to the user admin URL, not to the settings root used by the
                // other pages here.
                item = PageLinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
                item.Action = User.CreateUrl(RunOption, "/admin/user/");
                item.Title = new AdvObjectPart(User.Title(Titles.BackToList));
                item.Image = User.CreateIcon(RunOption, "/object/back.png");

                // The compiled buttons are the page body, shown under the "Advance" label with the
                // back link.
                return UltraPage.ShowPage(User, RunOption, "/admin/setting/advance/", User.Title(Titles.Advance), ElementCompiler.Compile(User, RunOption, ActItem, RunOption.DrawOption, BaseDetail.GetList()), "", "Advance", "", PageLinkButtons, BaseDetail);
            }
        }
    }


    /// <summary>
    /// Shared edit form for one setting record: a hidden id, a language choice, a name and a value.
    /// Every field is prefilled from BaseDetail, so InsertSetting passes request values and
    /// EditSetting passes a loaded record.
    /// </summary>
    static ActionResult DetailSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem objectItem = new("Form", ComponentType.Form))
        {
            objectItem.Items = new AdvObjectItems();

            // The form posts to "/savesetting/", which Draw routes to Save. Save requires all four
            // field names used below.
            objectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/savesetting/");
            objectItem.Class.Append(PlatformClass.Form);

            //-- ApplicationSettingId ---------//
            AdvObjectItem item = objectItem.Items.Add("ApplicationSettingId", ComponentType.Hidden);
            item.Value = new ActionResult("0");
            // The id stays "0" unless one was supplied, so an insert posts ApplicationSettingId 0
            // and an edit posts the loaded id.
            if (BaseDetail["ApplicationSettingId"] != null)
            {
                item.Value = new ActionResult(BaseDetail["ApplicationSettingId"].ToString());
            }

            //-- LanguageId ---------//
            item = objectItem.Items.Add("LanguageId", ComponentType.CheckList);
            item.Title = new AdvObjectPart(User.Title(Titles.Language));
            // The language options come from Application.Languages. The posted LanguageId selects
            // among them.
            item.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
            if (BaseDetail["LanguageId"] != null)
            {
                item.Value = new ActionResult(BaseDetail["LanguageId"].ToString());
            }

            //-- SettingName ---------//
            item = objectItem.Items.Add("SettingName", ComponentType.TextBox);
            item.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["SettingName"] != null)
            {
                item.Value = new ActionResult(BaseDetail["SettingName"].ToString());
            }

            //-- SettingValue ---------//
            item = objectItem.Items.Add("SettingValue", ComponentType.TextBox);
            item.Title = new AdvObjectPart(User.Title(Titles.Value));
            if (BaseDetail["SettingValue"] != null)
            {
                item.Value = new ActionResult(BaseDetail["SettingValue"].ToString());
            }

            // Only the SettingValue item is marked with ItemIsCompiled = false. The other fields
            // keep their default.
            item.ItemIsCompiled = false;

            //-- Save Button ------------------//
            AdvObjectItem button = objectItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            // The submit button targets "/save/" and writes the server reply into divSaveSetting,
            // the empty division added right after it.
            button.Title = new AdvObjectPart(User.Title(Titles.Save));
            button.Action = new ActionResult("/save/");
            button.Class.Append(PlatformClass.Btn);
            button.Class.Append(PlatformClass.BtnPrimary);
            button.AddAttribute(ItemAttribute.DivResult, "divSaveSetting");
            button.AddAttribute(ItemAttribute.Type, Ultra_Type.Form);

            AdvObjectItem div = objectItem.Items.Add("divSaveSetting", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, objectItem, RunOption.DrawOption, BaseDetail.GetList());
        }
    }


    /// <summary>
    /// Insert page: the same form as edit, prefilled only from request values, with a back link to
    /// the settings root.
    /// </summary>
    static ActionResult InsertSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        //>> CreatePageLinks
        using (AdvObjectItem PageLinkButtons = new("PageLinks", ComponentType.PageLinks))
        {
            PageLinkButtons.Items = new AdvObjectItems();

            AdvObjectItem item = PageLinkButtons.Items.Add("back", ComponentType.Button, HtmlButtonType.Href);
            item.Action = new ActionResult(Application.DefaultAdminUrl + "/setting/");
            item.Title = new AdvObjectPart(User.Title(Titles.BackToList));
            item.Image = User.CreateIcon(RunOption, "/object/back.png");

            // DetailSetting is compiled before the page is built, and its output becomes the page
            // body.
            return UltraPage.ShowPage(User, RunOption, "/admin/setting/", User.Title(Titles.ApplicationSetting), DetailSetting(User, RunOption, BaseDetail), "Setting", "/admin/setting/insert/", "", PageLinkButtons, BaseDetail);
        }
    }


    /// <summary>
    /// Read-only view of one stored setting, used by the "detail" sub-action. It requires
    /// ApplicationSettingId and shows language, name and value as text.
    /// </summary>
    static ActionResult ShowSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionMessage BaseMessage;
        // If the id is missing or invalid, the method stops with a warning note that includes
        // CheckParam's message. The load below is never attempted.
        if (!Application.CheckParam(BaseDetail.GetList(), ["ApplicationSettingId"], out BaseMessage))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.Settings), User.Message(Messages.UserParamInvalid) + BaseMessage.Note.ToString(), "", "", "");
        }

        // The loaded data is disposed when the method returns, after whichever branch runs.
        using (AdvData Advdata = ApplicationSettingHandler.Load(User, RunOption, BaseDetail["ApplicationSettingId"].ToString()))
        {
            // Validate Data Row
            if (Advdata.Read())
            {
                // Only the first row returned by Read is shown. Each field stays empty if its
                // column is null.
                using (AdvObjectItem objectItem = new("Page", ComponentType.Page))
                {
                    objectItem.Items = new AdvObjectItems();

                    AdvObjectItem objItem = objectItem.Items.Add("LanguageId", ComponentType.Text);
                    objItem.Title = new AdvObjectPart(User.Title(Titles.Language));
                    if (Advdata["LanguageId"] != null)
                    {
                        objItem.Value = new ActionResult(Advdata["LanguageId"].ToString());
                    }

                    objItem = objectItem.Items.Add("SettingName", ComponentType.Text);
                    objItem.Title = new AdvObjectPart(User.Title(Titles.Name));
                    if (Advdata["SettingName"] != null)
                    {
                        objItem.Value = new ActionResult(Advdata["SettingName"].ToString());
                    }

                    objItem = objectItem.Items.Add("SettingValue", ComponentType.Text);
                    objItem.Title = new AdvObjectPart(User.Title(Titles.Value));
                    if (Advdata["SettingValue"] != null)
                    {
                        objItem.Value = new ActionResult(Advdata["SettingValue"].ToString());
                    }

                    objItem.ItemIsCompiled = false;

                    return ElementCompiler.Compile(User, RunOption, objectItem, RunOption.DrawOption, null, BaseDetail.GetList());
                }

            }
            else
            {
                // No matching record: a bypass warning with a data-entry suggestion instead of an
                // error.
                return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Settings, Messages.ByPassed, [Suggestions.UserDataEntry], "", "", null, BaseDetail);
            }

        }
    }


    /// <summary>
    /// Saves one setting record from the DetailSetting form. It needs Write or Edit access and all
    /// four fields, then reloads the program's settings.
    /// </summary>
    static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Access is refused only when the user has neither Write nor Edit. The refusal is logged
        // with the serialized RunOption before the error page is returned.
        if (!RunOption.CheckAccess(User, AccessRole.Write) && !RunOption.CheckAccess(User, AccessRole.Edit))
        {
            Application.Savelog(User, RunOption, LogType.Access, ResultType.Access, Titles.Error, Messages.AccessDenied, RunOption.SaveToJson(User));
            return UltraPage.ShowError(User, RunOption, Messages.AccessDenied, User.Message(Messages.AccessDenied), [Suggestions.ContactAdministrator]);
        }

        ActionMessage BaseMessage;
        // All four keys must pass CheckParam. The ApplicationSetting is then built from the whole
        // parameter list.
        if (!Application.CheckParam(BaseDetail.GetList(), ["ApplicationSettingId", "LanguageId", "SettingName", "SettingValue"], out BaseMessage))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.Settings), User.Message(Messages.UserParamInvalid) + BaseMessage.Note.ToString(), "", "", "");
        }

        // The record is stored through ApplicationSettingHandler. Only a Successful result leads
        // to the confirmation and the dialog close.
        SqlResult Result = ApplicationSettingHandler.Save(User, RunOption, new ApplicationSetting(BaseDetail.GetList()));
        if (Result.ResultType == ResultType.Successful)
        {
            // ProgramId is optional. When present and numeric, that program's settings are
            // re-initialized so the new value takes effect. When absent or not a number, this step
            // is skipped.
            if (int.TryParse(BaseDetail["ProgramId"]?.ToString(), out int progId))
            {
                User.Business(RunOption).InitialProgramSetting(User, RunOption, progId);
            }

            // Returns script, not HTML: a notice followed by a dialog close called with "-1".
            return JavaScript.ShowNotice(LogType.Application, User.Title(Titles.Note), User.Message(Messages.DataSaved), "").Append(JavaScript.CloseDialog("-1"));
        }
        else
        {
            // On failure the caller receives the message text with the notice script appended.
            return new ActionResult(User.Message(Messages.NotValid) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.NotValid), ""));
        }
    }


    /// <summary>
    /// Loads the record by id, turns its first row into parameters, and reuses DetailSetting so the
    /// edit form comes prefilled.
    /// </summary>
    static ActionResult EditSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Only AccessRole.Edit is checked here, while Save also accepts Write. The refusal is
        // logged before the error page.
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
        {
            Application.Savelog(User, RunOption, LogType.Access, ResultType.Access, Titles.Error, Messages.AccessDenied, User.Message(Messages.AccessDenied));
            return UltraPage.ShowError(User, RunOption, Messages.AccessDenied, User.Message(Messages.AccessDenied), [Suggestions.ContactAdministrator]);
        }

        ActionMessage BaseMessage;
        if (!Application.CheckParam(BaseDetail.GetList(), ["ApplicationSettingId"], out BaseMessage))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.Settings), User.Message(Messages.UserParamInvalid) + BaseMessage.Note.ToString(), "", "", "");
        }

        // ToDetailByRead reads the row into a detail object that Parameters wraps. DetailSetting
        // then fills its fields from those parameters.
        using (var setAsAdv = ApplicationSettingHandler.Load(User, RunOption, BaseDetail["ApplicationSettingId"].ToString()).ToDetailByRead())
        {
            return DetailSetting(User, RunOption, new Parameters(setAsAdv));
        }
    }


    /// <summary>
    /// Two-step delete. The first request (no Confirm) shows the record with a hidden Confirm=true.
    /// Submitting that form repeats the request with Confirm set, and the record is then deleted.
    /// </summary>
    static ActionResult DeleteSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        // Deletion requires AccessRole.Remove. A refusal is logged under the Restricted message.
        if (!RunOption.CheckAccess(User, AccessRole.Remove))
        {
            Application.Savelog(User, RunOption, LogType.Access, ResultType.Access, Titles.Error, Messages.Restricted, User.Message(Messages.Restricted));
            return UltraPage.ShowError(User, RunOption, Messages.Restricted, User.Message(Messages.Restricted), [Suggestions.ContactAdministrator]);
        }

        string SettingId = BaseDetail["ApplicationSettingId"].ToString();
        // Only the presence of Confirm is checked, not its value.
        if (BaseDetail["Confirm"] == null)
        {
            using (var setAsAdv = ApplicationSettingHandler.Load(User, RunOption, BaseDetail["ApplicationSettingId"].ToString()).ToDetailByRead())
            {
                using (AdvObjectItem objectItem = new("Form", ComponentType.Form))
                {
                    objectItem.Items = new AdvObjectItems();

                    objectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/");
                    objectItem.Class.Append(PlatformClass.Form);

                    AdvObjectItem objItem = objectItem.Items.Add("Confirm", ComponentType.Hidden);
                    // true.ToString() gives "True", so the confirming post carries a non-null
                    // Confirm and takes the delete branch.
                    objItem.Value = new ActionResult(true.ToString());

                    objItem = objectItem.Items.Add("ApplicationSettingId", ComponentType.Hidden);
                    if (setAsAdv["ApplicationSettingId"] != null)
                    {
                        objItem.Value = new ActionResult(setAsAdv["ApplicationSettingId"].ToString());
                    }

                    objItem = objectItem.Items.Add("LanguageId", ComponentType.Text);
                    objItem.Title = new AdvObjectPart(User.Title(Titles.Language));
                    if (setAsAdv["LanguageId"] != null)
                    {
                        objItem.Value = new ActionResult(setAsAdv["LanguageId"].ToString());
                    }

                    objItem = objectItem.Items.Add("SettingName", ComponentType.Text);
                    objItem.Title = new AdvObjectPart(User.Title(Titles.Name));
                    if (setAsAdv["SettingName"] != null)
                    {
                        objItem.Value = new ActionResult(setAsAdv["SettingName"].ToString());
                    }

                    objItem = objectItem.Items.Add("SettingValue", ComponentType.Text);
                    objItem.Title = new AdvObjectPart(User.Title(Titles.Value));
                    if (setAsAdv["SettingValue"] != null)
                    {
                        objItem.Value = new ActionResult(setAsAdv["SettingValue"].ToString());
                    }

                    //-- Delete Button ------------------//
                    AdvObjectItem button = objectItem.Items.Add("delete", ComponentType.Button, HtmlButtonType.Submit);
                    button.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    button.Class.Append(PlatformClass.Btn);
                    button.Class.Append(PlatformClass.BtnDangerousAction);
                    button.Action = new ActionResult("/delete/");
                    button.AddAttribute(ItemAttribute.DivResult, "divSaveSetting");

                    AdvObjectItem div = objectItem.Items.Add("divSaveSetting", ComponentType.Division);

                    return ElementCompiler.Compile(User, RunOption, objectItem, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
        else
        {
            // The id read at the top is passed to the handler. Success closes the dialog and
            // failure shows a notice only, leaving the dialog open.
            SqlResult result = ApplicationSettingHandler.DeleteSetting(User, RunOption, SettingId);
            if (result.ResultType == ResultType.Successful)
            {
                // The confirmation dialog is closed with an empty argument, while Save uses "-1".
                return JavaScript.ShowNotice(LogType.Application, User.Message(Messages.DeleteTitle), User.Message(Messages.DataSentForDelete), "").Append(JavaScript.CloseDialog(""));
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Application, User.Message(Messages.Unsuccessful), User.Message(Messages.DataNotSentForDelete), "");
            }
        }
    }


    /// <summary>
    /// Re-runs the application-wide setting initialization and reports the returned status as a
    /// notice script. No parameters are read.
    /// </summary>
    static ActionResult UpdateSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Success is decided only by InitialStatus.Success. Any other status shows the error
        // notice.
        InitialResult Result = ApplicationInitial.InitialSetting(User, RunOption);
        if (Result.Status == InitialStatus.Success)
        {
            return JavaScript.ShowNotice(LogType.Application, User.Title(Titles.Note), User.Message(Messages.SettingInitialSuccessfuly), "");
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.SettingInitialNotSussessfuly), "");
        }
    }


    /// <summary>
    /// Full page with a search form and a database-backed grid of ApplicationSettings rows. Each
    /// row has edit and delete dialog buttons.
    /// </summary>
    static ActionResult ListSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new(ResultType.Successful);

        using (AdvObjectItem AdvObject = new("Page", ComponentType.Division))
        {
            AdvObject.Items = new AdvObjectItems();

            //-- Search Text Button ------------------//
            AdvObjectItem ContainerSearch = AdvObject.Items.Add("Form", ComponentType.Form);
            ContainerSearch.Action = User.CreateUrl(RunOption, BaseUrl, "/list/");
            ContainerSearch.Items = new AdvObjectItems();
            ContainerSearch.Class.Append(PlatformClass.Form);

            // The search box and the Find button both reload the main section. A posted Text is
            // put back into the box so the filter stays visible.
            AdvObjectItem item = ContainerSearch.Items.Add("Text", ComponentType.SearchBox, HtmlSearchBoxType.Section);
            item.Title = new AdvObjectPart(User.Title(Titles.Search));
            item.Action = new ActionResult("/");
            if (!BaseDetail.IsNullOrEmpty("Text"))
            {
                item.Value = new ActionResult(BaseDetail["Text"].ToString());
            }

            item.AddAttribute(ItemAttribute.DivResult, JavaScript.SectionMain);

            AdvObjectItem advObjectItemProef = ContainerSearch.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            advObjectItemProef.Title = new AdvObjectPart(User.Title(Titles.Find));
            advObjectItemProef.Action = new ActionResult("/");
            advObjectItemProef.Class.Append(PlatformClass.Btn);
            advObjectItemProef.Class.Append(PlatformClass.BtnSearchAction);
            advObjectItemProef.AddAttribute(ItemAttribute.DivResult, JavaScript.SectionMain);
            advObjectItemProef.AddAttribute(ItemAttribute.Model, Ultra_Model.Form.ToString());

            //-- Grid ------------------//
            AdvObjectItem AdvObjectGrid = AdvObject.Items.Add("Grid", ComponentType.Grid);
            // The grid refreshes itself through "/list/", so paging and search requests come back
            // to this method with the same parameters.
            AdvObjectGrid.AddAttribute(ItemAttribute.MainAjax, true);
            AdvObjectGrid.AddEvent(ItemEvent.Ajax, (UltraUrl.Combine(BaseUrl, "/list/")));
            AdvObjectGrid.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
            // Clicking a row requests "/quick/" with the row's ApplicationSettingId filled in from
            // the bracketed placeholder.
            AdvObjectGrid.AddEvent(ItemEvent.RowClick, UltraUrl.Combine(BaseUrl, "/quick/?ApplicationSettingId=[ApplicationSettingId]"));
            AdvObjectGrid.ItemName = "Objects";

            //--- Element -----//
            AdvObjectGrid.Items = new AdvObjectItems();

            //--- Row -----//
            AdvObjectItem AdvObjectItemPro = AdvObjectGrid.Items.Add("Row", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Row));
            // A per-row expression rather than a column, so the "Row" column numbers the rows.
            AdvObjectItemPro.Value = new ActionResult("[inc(_Index)]");
            AdvObjectItemPro.ItemWidth = 35;

            AdvObjectItemPro = AdvObjectGrid.Items.Add("ApplicationSettingId", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Id));
            AdvObjectItemPro.ItemWidth = 50;

            AdvObjectItemPro = AdvObjectGrid.Items.Add("LanguageId", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Language));
            AdvObjectItemPro.ItemWidth = 50;

            AdvObjectItemPro = AdvObjectGrid.Items.Add("SettingTitle", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Title));
            AdvObjectItemPro.ItemWidth = 120;

            AdvObjectItemPro = AdvObjectGrid.Items.Add("SettingName", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Name));
            AdvObjectItemPro.ItemWidth = 120;

            AdvObjectItemPro = AdvObjectGrid.Items.Add("SettingValue", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Value));
            AdvObjectItemPro.ItemWidth = 250;

            AdvObjectItem AdvObjectItem = AdvObjectGrid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Href);
            AdvObjectItem.ItemWidth = 35;
            // Edit and Delete open their forms in dialogs. The placeholder inserts each row's id
            // into the URL.
            AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ApplicationSettingId=[ApplicationSettingId]");
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
            AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            AdvObjectItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Dialog.ToString());
            AdvObjectItem.AddAttribute(ItemAttribute.Width, 0.8);
            AdvObjectItem.AddAttribute(ItemAttribute.Height, 0.8);
            AdvObjectItem.SetAccess(User, RunOption, AccessRole.Edit);

            AdvObjectItem = AdvObjectGrid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Href);
            AdvObjectItem.ItemWidth = 35;
            AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ApplicationSettingId=[ApplicationSettingId]");
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            AdvObjectItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Dialog.ToString());
            AdvObjectItem.AddAttribute(ItemAttribute.Width, 0.8);
            AdvObjectItem.AddAttribute(ItemAttribute.Height, 0.8);

            // Builds the query against the ApplicationSettings table. The request parameters are
            // passed in with it.
            using (AdvSql AdvSql = new(User, RunOption, SqlSource.Table, "ApplicationSettings", BaseDetail.GetList()))
            {
                AdvSql.Output = "*";
                if (!BaseDetail.IsNullOrEmpty("Text"))
                {
                    // Single quotes are doubled before the text goes inside the quoted LIKE
                    // patterns. For example, O'Neil becomes O''Neil.
                    string Text = BaseDetail["Text"].ToString().Replace("'", "''");
                    AdvSql.AppendQuery("(", "and");
                    AdvSql.AppendQuery("(SettingName like '%" + Text + "%')");
                    AdvSql.AppendQuery("(SettingValue like '%" + Text + "%')", "or");
                    AdvSql.AppendQuery(")");
                }

                // The parenthesized name-or-value condition is joined with "and", and rows flagged
                // Deleted are excluded, so a search never shows deleted settings.
                AdvSql.Append("Deleted", false, FieldType.Bit);
                AdvSql.OrderBy = "SettingName";
                // The rows are loaded through UserSettingHandler.Loads with the built query and
                // sorted by SettingName.
                AdvObjectGrid.Data = UserSettingHandler.Loads(User, RunOption, AdvSql);
            }

            // The compiled grid and search form are added to Result before the page links are
            // built, and the page wrapper is applied last.
            Result.Append(ElementCompiler.Compile(User, RunOption, AdvObject, RunOption.DrawOption, BaseDetail.GetList()));
        }

        //>> CreatePageLinks
        using (AdvObjectItem PageLinkButtons = new("PageLinks", ComponentType.PageLinks))
        {
            // Two links: back to the settings root and a shortcut to the insert form.
            PageLinkButtons.Items = new AdvObjectItems();

            //---- back button ---------////< see in advance this button
            AdvObjectItem btnback = PageLinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
            btnback.Action = User.CreateUrl(RunOption, "/admin/Setting/");
            btnback.Title = new AdvObjectPart(User.Title(Titles.BackToList));
            btnback.Image = User.CreateIcon(RunOption, "/object/back.png");

            btnback = PageLinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
            btnback.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
            btnback.Title = new AdvObjectPart(User.Title(Titles.Insert));
            btnback.Image = new AdvObjectImage("Insert.png");


            // The listing is shown with the "AllSetting" title and the "ShowSettings" label.
            return UltraPage.ShowPage(User, RunOption, "/admin/Setting/base/", User.Title(Titles.AllSetting), Result, "ShowSettings", "", "", PageLinkButtons, BaseDetail);
        }
    }

    /// <summary>
    /// Same grid layout as ListSettings, but filled from the in-memory Application.Settings instead
    /// of a database query, so it shows what the running application holds.
    /// </summary>
    static ActionResult ReviewSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new(ResultType.Successful);

        // Columns
        using (AdvObjectItems cols = new())
        {
            //--- Row -----//
            AdvObjectItem AdvObjectItemPro = cols.Add("Row", ComponentType.Text);
            // The column set is built once in a disposable collection and handed to the grid as
            // its Items.
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Row));
            AdvObjectItemPro.Value = new ActionResult("[inc(_Index)]");
            AdvObjectItemPro.ItemWidth = 35;

            AdvObjectItemPro = cols.Add("ApplicationSettingId", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Id));
            AdvObjectItemPro.ItemWidth = 50;

            AdvObjectItemPro = cols.Add("LanguageId", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Language));
            AdvObjectItemPro.ItemWidth = 50;

            AdvObjectItemPro = cols.Add("SettingTitle", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Title));
            AdvObjectItemPro.ItemWidth = 120;

            AdvObjectItemPro = cols.Add("SettingName", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Name));
            AdvObjectItemPro.ItemWidth = 120;

            AdvObjectItemPro = cols.Add("SettingValue", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Value));
            AdvObjectItemPro.ItemWidth = 250;

            AdvObjectItem AdvObjectItem = cols.Add("Edit", ComponentType.Button, HtmlButtonType.Href);
            AdvObjectItem.ItemWidth = 35;
            AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ApplicationSettingId=[ApplicationSettingId]");
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
            AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            AdvObjectItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Dialog.ToString());
            AdvObjectItem.AddAttribute(ItemAttribute.Width, 0.8);
            AdvObjectItem.AddAttribute(ItemAttribute.Height, 0.8);
            AdvObjectItem.SetAccess(User, RunOption, AccessRole.Edit);

            AdvObjectItem = cols.Add("Delete", ComponentType.Button, HtmlButtonType.Href);
            AdvObjectItem.ItemWidth = 35;
            AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ApplicationSettingId=[ApplicationSettingId]");
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            AdvObjectItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Dialog.ToString());
            AdvObjectItem.AddAttribute(ItemAttribute.Width, 0.8);
            AdvObjectItem.AddAttribute(ItemAttribute.Height, 0.8);
            // Unlike in ListSettings, the Delete button here is gated by AccessRole.Remove through
            // SetAccess.
            AdvObjectItem.SetAccess(User, RunOption, AccessRole.Remove);


            using (AdvObjectItem AdvObject = new("Grid", ComponentType.Grid))
            {
                // The grid reloads through "/review/", so its ajax requests return to this method.
                AdvObject.AddAttribute(ItemAttribute.MainAjax, true);
                AdvObject.AddEvent(ItemEvent.Ajax, (UltraUrl.Combine(BaseUrl, "/review/")));
                AdvObject.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                AdvObject.AddEvent(ItemEvent.RowClick, UltraUrl.Combine(BaseUrl, "/quick/?ApplicationSettingId=[ApplicationSettingId]"));
                AdvObject.ItemName = "Objects";

                AdvObject.Items = cols;
                // ToData converts the in-memory settings into rows with the columns named above.
                AdvObject.Data = ApplicationSettingHandler.ToData(User, RunOption, Application.Settings);

                Result.Append(ElementCompiler.Compile(User, RunOption, AdvObject, RunOption.DrawOption, BaseDetail.GetList()));
            }

        }


        //>> CreatePageLinks
        using (AdvObjectItem PageLinkButtons = new("PageLinks", ComponentType.PageLinks))
        {
            PageLinkButtons.Items = new AdvObjectItems();

            //---- back button ---------////< see in advance this button
            AdvObjectItem btnback = PageLinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
            btnback.Action = User.CreateUrl(RunOption, "/admin/Setting/");
            btnback.Title = new AdvObjectPart(User.Title(Titles.BackToList));
            btnback.Image = User.CreateIcon(RunOption, "/object/back.png");

            btnback = PageLinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
            btnback.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
            btnback.Title = new AdvObjectPart(User.Title(Titles.Insert));
            btnback.Image = new AdvObjectImage("Insert.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/Setting/base/", User.Title(Titles.AllSetting), Result, "ShowSettings", "", "", PageLinkButtons, BaseDetail);
        }
    }


    /// <summary>
    /// Grid of the signed-in user's own settings, using the same columns as the other two grids.
    /// </summary>
    static ActionResult ReviewUserSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new(ResultType.Successful);

        // Columns
        using (AdvObjectItems cols = new())
        {
            //--- Row -----//
            AdvObjectItem AdvObjectItemPro = cols.Add("Row", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Row));
            AdvObjectItemPro.Value = new ActionResult("[inc(_Index)]");
            AdvObjectItemPro.ItemWidth = 35;

            AdvObjectItemPro = cols.Add("ApplicationSettingId", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Id));
            AdvObjectItemPro.ItemWidth = 50;

            AdvObjectItemPro = cols.Add("LanguageId", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Language));
            AdvObjectItemPro.ItemWidth = 50;

            AdvObjectItemPro = cols.Add("SettingTitle", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Title));
            AdvObjectItemPro.ItemWidth = 120;

            AdvObjectItemPro = cols.Add("SettingName", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Name));
            AdvObjectItemPro.ItemWidth = 120;

            AdvObjectItemPro = cols.Add("SettingValue", ComponentType.Text);
            AdvObjectItemPro.Title = new AdvObjectPart(User.Title(Titles.Value));
            AdvObjectItemPro.ItemWidth = 250;

            AdvObjectItem AdvObjectItem = cols.Add("Edit", ComponentType.Button, HtmlButtonType.Href);
            AdvObjectItem.ItemWidth = 35;
            AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ApplicationSettingId=[ApplicationSettingId]");
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
            AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            // These buttons use the Form type instead of opening a dialog.
            AdvObjectItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Form);
            AdvObjectItem.SetAccess(User, RunOption, AccessRole.Edit);

            AdvObjectItem = cols.Add("Delete", ComponentType.Button, HtmlButtonType.Href);
            AdvObjectItem.ItemWidth = 35;
            AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ApplicationSettingId=[ApplicationSettingId]");
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            AdvObjectItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Form);


            using (AdvObjectItem AdvObject = new("Grid", ComponentType.Grid))
            {
                AdvObject.AddAttribute(ItemAttribute.MainAjax, true);
                AdvObject.AddEvent(ItemEvent.Ajax, (UltraUrl.Combine(BaseUrl, "/reviewuser/")));
                AdvObject.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                AdvObject.AddEvent(ItemEvent.RowClick, UltraUrl.Combine(BaseUrl, "/quick/?ApplicationSettingId=[ApplicationSettingId]"));
                AdvObject.ItemName = "Objects";

                AdvObject.Items = cols;

                // The grid gets data only when the user has settings. Otherwise it is compiled
                // with no rows.
                if (User.Settings != null)
                {
                    AdvObject.Data = User.Settings.ToData(User, RunOption);
                }

                Result.Append(ElementCompiler.Compile(User, RunOption, AdvObject, RunOption.DrawOption, BaseDetail.GetList()));
            }

        }

        //>> CreatePageLinks
        using (AdvObjectItem PageLinkButtons = new("PageLinks", ComponentType.PageLinks))
        {
            PageLinkButtons.Items = new AdvObjectItems();

            //---- back button ---------////< see in advance this button
            AdvObjectItem btnback = PageLinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
            // The back link targets "/ShowBase/" under BaseUrl.
            btnback.Action = User.CreateUrl(RunOption, BaseUrl, "/ShowBase/");
            btnback.Title = new AdvObjectPart(User.Title(Titles.BackToList));
            btnback.Image = User.CreateIcon(RunOption, "/object/back.png");


            return UltraPage.ShowPage(User, RunOption, "/admin/Setting/reviewuser/", User.Title(Titles.Settings), Result, "ShowBaseSettings", "", "", PageLinkButtons, BaseDetail);
        }
    }


    /// <summary>
    /// Development tool for adding or reading a single setting by name. It is reachable only in
    /// Development or Debug mode and uses its own sub-actions below "/append/".
    /// </summary>
    static ActionResult AppendSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // In any other mode, the request returns a plain text message and nothing is read or
        // saved.
        if (Application.ApplicationMode != ApplicationMode.Development && Application.ApplicationMode != ApplicationMode.Debug)
        {
            return new ActionResult("Please Change To Development Mode");
        }

        // The sub-action is derived relative to ".../append/", so ".../append/load/" gives "load"
        // and ".../append/save/" gives "save".
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/append/"));
        ActionResult Result;
        switch (ActionType)
        {

            case "save":
                // Saves the posted name and value directly. The plain result text is returned
                // without the page wrapper, and any non-successful ResultType is returned as its
                // enum name.
                SqlResult sqlResult = ApplicationSettingHandler.Save(User, RunOption, BaseDetail["SettingName"].ToString(), BaseDetail["SettingValue"].ToString(), 1, false);
                if (sqlResult.ResultType == ResultType.Successful)
                {
                    return new ActionResult("Saved");
                }

                return new ActionResult(sqlResult.ResultType.ToString());
            case "load":

                // Returns GetSetting's script directly, also without the page wrapper.
                return GetSetting(User, RunOption, BaseDetail);
            default:
                // Re-initializes the current program's settings before the form is built.
                User.Business(RunOption).InitialProgramSetting(User, RunOption, User.Program(RunOption).ProgramId);
                Result = new(ResultType.Successful);
                using (AdvObjectItem objectItem = new("Form", ComponentType.Form))
                {
                    // GetDetail runs on Application.Settings before the form is built. Its return
                    // value is not used.
                    Application.Settings.GetDetail();

                    objectItem.Items = new AdvObjectItems();

                    objectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/append/");
                    objectItem.Class.Append(PlatformClass.Form);

                    AdvObjectItem objItem = objectItem.Items.Add("SettingName", ComponentType.TextBox);
                    objItem.Title = new AdvObjectPart(User.Title(Titles.Name));
                    objItem.Items = new AdvObjectItems();

                    // The Load button is attached to the name box and links to "/append/load/".
                    // The Wizard button toggles divWizard.
                    AdvObjectItem btnLoad = objItem.Items.Add("Load", ComponentType.Button, HtmlButtonType.Href);
                    btnLoad.Title = new AdvObjectPart(User.Title(Titles.Get));
                    btnLoad.Action = User.CreateUrl(RunOption, BaseUrl, "/append/load/");

                    AdvObjectItem objWizard = objItem.Items.Add("Wizard", ComponentType.Button, HtmlButtonType.Href);
                    objWizard.Title = new AdvObjectPart(User.Title(Titles.Wizard));
                    objWizard.AddAttribute(ItemAttribute.Action, "toggle");
                    objWizard.AddAttribute(ItemAttribute.DivResult, "divWizard");

                    // A container of wizard fields (group name and language) that the Wizard
                    // button shows or hides.
                    AdvObjectItem divWizard = objectItem.Items.Add("divWizard", ComponentType.Container);
                    divWizard.Items = new AdvObjectItems();

                    AdvObjectItem objItemw = divWizard.Items.Add("GroupName", ComponentType.TextBox);
                    objItemw.Title = new AdvObjectPart(User.Title(Titles.GroupName));


                    AdvObjectItem objItemwl = divWizard.Items.Add("LanguageName", ComponentType.TextBox);
                    objItemwl.Title = new AdvObjectPart(User.Title(Titles.Language));

                    objItem = objectItem.Items.Add("SettingValue", ComponentType.TextBox);
                    objItem.Title = new AdvObjectPart(User.Title(Titles.Value));

                    // The form's action is "/append/" with no sub-path, so the button's form
                    // submission is routed by the append switch. The reply is written into
                    // divSaveSetting.
                    AdvObjectItem button = objectItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                    button.Title = new AdvObjectPart(User.Title(Titles.Save));
                    button.Class.Append(PlatformClass.Btn);
                    button.Class.Append(PlatformClass.BtnPrimary);
                    button.AddAttribute(ItemAttribute.Type, Ultra_Type.Form);
                    button.AddAttribute(ItemAttribute.DivResult, "divSaveSetting");

                    AdvObjectItem div = objectItem.Items.Add("divSaveSetting", ComponentType.Division);

                    Result.Append(ElementCompiler.Compile(User, RunOption, objectItem, RunOption.DrawOption, BaseDetail.GetList()));
                }
                break;
        }

        //>> CreatePageLinks
        using (AdvObjectItem PageLinkButtons = new("PageLinks", ComponentType.PageLinks))
        {
            PageLinkButtons.Items = new AdvObjectItems();

            //---- back button ---------////< see in advance this button
            AdvObjectItem btnback = PageLinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
            // Only the default branch reaches this point. The page returns to the advanced menu.
            btnback.Action = User.CreateUrl(RunOption, BaseUrl, "/advance/");
            btnback.Title = new AdvObjectPart(User.Title(Titles.BackToList));
            btnback.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/append/"), User.Title(Titles.Load), Result, "Setting", "", "", PageLinkButtons, BaseDetail);
        }
    }


    /// <summary>
    /// Bulk save. Every posted parameter whose name starts with "app" (case-insensitive) is stored
    /// as a setting with that name, and the outcome is counted per name.
    /// </summary>
    static ActionResult SaveSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Same access rule as Save: the request is refused only when the user has neither Write
        // nor Edit, and the refusal is logged with the serialized RunOption.
        if (!RunOption.CheckAccess(User, AccessRole.Write) && !RunOption.CheckAccess(User, AccessRole.Edit))
        {
            Application.Savelog(User, RunOption, LogType.Access, ResultType.Access, Titles.Error, Messages.AccessDenied, RunOption.SaveToJson(User));
            return UltraPage.ShowError(User, RunOption, Messages.AccessDenied, User.Message(Messages.AccessDenied), [Suggestions.ContactAdministrator]);
        }


        // Collects one SqlResult per saved name. Its overall ResultType and its success and error
        // counts drive the notice below.
        SqlResults results = new();
        foreach (JsonItem item in BaseDetail)
        {
            // Only the prefix decides what is saved. For example, posting AppThemesScheme=Blue and
            // Text=x saves one setting (AppThemesScheme), and the notice reports a success count
            // of 1.
            if (item.Name.StartsWith("app", StringComparison.OrdinalIgnoreCase))
            {
                results.Add(item.Name, ApplicationSettingHandler.SaveSetting(User, RunOption, item.Name, item.ToString(), false));
            }
        }

        //-- initial user setting after change setting ------//
        User.Business(RunOption).InitialSetting(User, RunOption);

        // The user's settings were re-initialized just above whatever the outcome. The notice then
        // shows the success count, or both counts when any save failed.
        if (results.ResultType == ResultType.Successful)
        {
            return JavaScript.ShowNotice(LogType.QueryExecute, User.Message(Messages.DeleteTitle), "SaveSetting:" + results.SuccessCount.ToString() + "\n" + User.Message(Messages.DataSaved), "");
        }
        else
        {
            return JavaScript.ShowNotice(LogType.QueryExecute, User.Message(Messages.NotSaved), "SaveSetting:" + results.SuccessCount.ToString() + "\nErrorSetting:" + results.ErrorCount.ToString(), "");
        }
    }


    /// <summary>
    /// Returns a script that sets the value of the element looked up by 'SettingValue' to the
    /// posted SettingName. Code.Quote wraps the name in single quotes.
    /// </summary>
    static ActionResult GetSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // SettingName must be present in the request. The script text is built by string
        // concatenation.
        return JavaScript.ShowScript("_('SettingValue').value=" + Code.Quote(BaseDetail["SettingName"].ToString(), "'") + ";");
    }
    #endregion

    /// <summary>
    /// Registers the Program-type "Display" page under the Setting category. Its item names start
    /// with "App", so SaveSetting's prefix filter picks them up when they are posted.
    /// </summary>
    public static void InitialSetting()
    {
        // A Program-type page, so SearchSetting lists it only when the current program id is not
        // 0.
        ProgramSettingPage AppTheme = Application.SettingPages.Add(SettingType.Program, ActionCategory.Setting, "Setting", "Display", "Display");

        ProgramSettingPageItem Item = AppTheme.Add("AppThemesLoading", Titles.Loading, ComponentType.CheckButton);
        Item = AppTheme.Add("AppThemesIndicator", Titles.ActivityLoading, ComponentType.CheckButton);


        // A check list of theme schemes. Each AddData pair gives a label and the stored value, and
        // the "Default" entry is the only one whose value differs from its label.
        Item = AppTheme.Add("AppThemesScheme", Titles.Theme, ComponentType.CheckList);
        Item.AddData("Default", "");
        Item.AddData("Blue", "Blue");
        Item.AddData("Coffee", "Coffee");
        Item.AddData("dark", "dark");
    }


    /// <summary>
    /// Registers the Platform-type "Page" page under the Setting category. Each item selects one
    /// platform object (error pages, login, recovery and user pages, report pages) and links to the
    /// BaseObject editor for that object.
    /// </summary>
    public static void InitialSettingPage()
    {
        // As a Platform page it appears in SearchSetting only when the current program id is 0.
        ProgramSettingPage AppTheme = Application.SettingPages.Add(SettingType.Platform, ActionCategory.Setting, "Setting", "Page", "Page");

        // Every item here follows the same pattern: the ItemAction URL names a PlatformObject
        // member, a Rule attribute of "6", the Selector type, and a short note.
        ProgramSettingPageItem Item = AppTheme.Add("Error400", Titles.Error400, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error400.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show when Not Valid");

        Item = AppTheme.Add("Error403", Titles.Error403, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error403.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("");

        Item = AppTheme.Add("Error404", Titles.Error404, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error404.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show when Page is not find");

        Item = AppTheme.Add("Error405", Titles.Error405, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error405.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show when page no access");

        Item = AppTheme.Add("Error500", Titles.Error500, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error500.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show when application is error");

        Item = AppTheme.Add("Login", Titles.Login, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Login.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show when user is Login");

        Item = AppTheme.Add("DisableUser", Titles.DisableUser, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.DisableUser.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show when User is not Active");

        Item = AppTheme.Add("ChangePass", Titles.ChangePassword, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ChangePass.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show when Change Password");

        Item = AppTheme.Add("RecoveryPassword", Titles.RecoveryPassword, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryPassword.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page Show when User Enter News Password via Mobile & via Email");

        Item = AppTheme.Add("RecoveryEmail", Titles.RecoveryEmail, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryEmail.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show when Recovery via Email");

        Item = AppTheme.Add("RecoveryMobile", Titles.RecoveryMobile, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryMobile.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show when Recovery via Mobile");


        Item = AppTheme.Add("EmailRecovery", Titles.EmailRecovery, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.EmailRecovery.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Email send when Recovery via email");


        Item = AppTheme.Add("ConfirmMobile", Titles.ConfirmMobile, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ConfirmMobile.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this page show when Send Message then Confirm Mobile");

        Item = AppTheme.Add("ConfirmEmail", Titles.ConfirmEmail, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ConfirmEmail.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this page show when Confirm Email");

        Item = AppTheme.Add("MessageRecovery", Titles.MessageRecovery, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.MessageRecovery.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Message send when Recovery via Mobile");

        Item = AppTheme.Add("UserInfo", Titles.UserInformation, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserInfo.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show when user information in dashboard");

        Item = AppTheme.Add("UserProfile", Titles.UserProfile, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserProfile.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page show User Profile");

        Item = AppTheme.Add("UserSummary", Titles.UserSummary, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserSummary.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("This Page show User Summary");

        Item = AppTheme.Add("ReportList", Titles.ReportList, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ReportList.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page Use in Report List");

        Item = AppTheme.Add("ReportFilter", Titles.ReportFilter, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ReportFilter.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page Use in Report Filter");

        Item = AppTheme.Add("SelectProgram", Titles.SelectProgram, ComponentType.Text);
        Item.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.SelectProgram.ToString();
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("this Page Use in Select Program");

    }


    /// <summary>
    /// Registers the Program-type "Advanced" page. Its items link to the append, review and
    /// reviewuser routes that Draw handles under BaseUrl.
    /// </summary>
    public static void InitialSettingAdvanced()
    {
        // This page is registered under the same Setting category as Display, so ShowCategory for
        // "Setting" renders both of them.
        ProgramSettingPage AppTheme = Application.SettingPages.Add(SettingType.Program, ActionCategory.Setting, "Setting", "Advanced", "Advanced");

        // ItemAction points at "/admin/setting/append/", which reaches AppendSetting through Draw.
        // The "Image" data entry supplies its icon name.
        ProgramSettingPageItem Item = AppTheme.Add("AppendSetting", Titles.AppendSetting, ComponentType.Text);
        Item.ItemAction = "/admin/setting/append/";
        Item.AddData("Image", "Append.png");
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("");


        Item = AppTheme.Add("AppSetting", Titles.Settings, ComponentType.Text);
        Item.ItemAction = "/admin/setting/review/";
        Item.AddData("Image", "view.png");
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("");


        Item = AppTheme.Add("UserSetting", Titles.UserSettings, ComponentType.Text);
        Item.ItemAction = "/admin/setting/reviewuser/";
        Item.AddData("Image", "view.png");
        Item.AddAttribute(ItemAttribute.Rule, "6");
        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Selector);
        Item.AddNote("");
    }
}
