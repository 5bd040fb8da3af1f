/*
 * Serves the admin settings area. Draw reads an action segment relative to BaseUrl and dispatches
 * to one handler per route. Each handler builds a tree of AdvObjectItem elements, compiles it with
 * ElementCompiler and usually wraps it in UltraPage.ShowPage with a row of page links. Application
 * setting rows are listed, reviewed, edited, saved and deleted one at a time. Program settings are
 * saved in bulk from every parameter whose name starts with "app" and then reloaded into the
 * in-memory program objects. The three public Initial methods register the setting pages that the
 * category, search and Show views later render.
 */
namespace Smart.Portal.Admin.Pages
{
    public static class ManageProgramSetting
    {
        /// <summary>
        /// Base route of this page. Draw and Show pass it to Code.GetActionType, and Export passes
        /// it as both URL arguments of PortalPage.ShowJson.
        /// </summary>
        private static string BaseUrl = UltraUrl.Combine(Application.DefaultAdminUrl, "/Program/setting/");
        /// <summary>
        /// Named actions are matched first. Anything else goes to the default branch, which tries
        /// three things in order: a category view when RunOption.ActType is not None, edit or
        /// delete of an application setting when ApplicationSettingId is present, and edit, delete
        /// or export of a program setting when ProgramSettingId parses as an int. For example,
        /// action "edit" with ApplicationSettingId=12 and ActType None matches no named case and
        /// reaches EditSetting through the second check.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (ActionType)
            {
                // The empty action string is routed to Show, which builds the full settings page.
                case "":
                    return Show(User, RunOption, BaseDetail, SelectProgram);
                case "summary":
                    return SummarySetting(User, RunOption, BaseDetail);
                case "search":
                    return SearchSetting(User, RunOption, BaseDetail);
                // "save" runs SaveSetting, the bulk save of every "app"-prefixed program setting.
                // "savesetting" runs Save, the single application-setting save that needs five
                // fields.
                case "save":
                    return SaveSetting(User, RunOption, BaseDetail);
                case "savesetting":
                    return Save(User, RunOption, BaseDetail);
                //-------------------------
                case "append":
                    // append, list, review and reviewuser are the targets of the icons that
                    // AdvanceSetting draws.
                    return AppendSetting(User, RunOption, BaseDetail);
                case "list":
                    return ListSettings(User, RunOption, BaseDetail);
                case "review":
                    return ReviewSettings(User, RunOption, BaseDetail);
                case "reviewuser":
                    return ReviewUserSettings(User, RunOption, BaseDetail);
                //-------------------------
                case "advance":
                    // "detail" goes to the three-argument ShowSetting, the read-only view of one
                    // application setting. It does not go to the five-argument navigation
                    // overload.
                    return AdvanceSetting(User, RunOption, BaseDetail);
                case "detail":
                    return ShowSetting(User, RunOption, BaseDetail);
                case "insert":
                    return InsertSetting(User, RunOption, BaseDetail);
                case "update":
                    return UpdateSetting(User, RunOption, BaseDetail);
                case "import":
                    return Import(User, RunOption, BaseDetail);
                default:
                    //---------------------
                    if (RunOption.ActType != ActType.None)
                    {
                        // With ActType set, any unmatched action is taken as a category name. None
                        // of the id-based branches below are tried in that case.
                        return ShowCategory(User, RunOption, BaseDetail, ActionType);
                    }
                    //---------------------
                    if (BaseDetail.IsNull("ApplicationSettingId") == false)
                    {
                        // Only "edit" and "delete" are served for an application setting id. Any
                        // other action continues to the ProgramSettingId check.
                        switch (ActionType)
                        {
                            case "edit":
                                return EditSetting(User, RunOption, BaseDetail);
                            case "delete":
                                return DeleteSetting(User, RunOption, BaseDetail);
                        }
                    }
                    // The program-setting branch needs the id to parse. A value such as "abc"
                    // fails TryParse, skips this branch and ends at the invalid-request note
                    // below.
                    if (BaseDetail.IsNull("ProgramSettingId") == false && int.TryParse(BaseDetail["ProgramSettingId"].ToString(), out int ProgramSettingId))
                    {
                        // Called with the same arguments as at the top of Draw, so it yields the
                        // same action string.
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                        {
                            case "edit":
                                return EditSetting(User, RunOption, BaseDetail);
                            case "delete":
                                return DeleteSetting(User, RunOption, BaseDetail);
                            case "export":
                                return Export(User, RunOption, BaseDetail, ProgramSettingId);
                            default:
                                // Any other action that carries a valid ProgramSettingId gets only
                                // an AccessDenied message, not a page.
                                return new ActionResult(User.Message(Messages.AccessDenied));
                        }
                    }
                    //---------------------------
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.User, Messages.NotValid, [Suggestions.Refresh], "", "");
            }
        }
        /// <summary>
        /// The inner content comes from SummarySetting when the action is empty and from
        /// ShowCategory otherwise. The five-argument ShowSetting then places it beside the category
        /// navigation, and ShowPage adds the title and the page links. When Draw's empty case
        /// reaches this method, ActionType is empty, so the summary is what appears.
        /// </summary>
        private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            ActionResult TempResult;
            if (string.IsNullOrEmpty(ActionType))
            {
                TempResult = SummarySetting(User, RunOption, BaseDetail);
            }
            else
            {
                TempResult = ShowCategory(User, RunOption, BaseDetail, ActionType);
            }
            // The page links item is disposed only after ShowPage has used it.
            using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = [];
                AdvObjectItem PageLink = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Icon);
                PageLink.Title = new AdvObjectPart(User.Title(Titles.Back));
                // The back link depends on whether the current program is the platform program. It
                // leads to the platform settings page if so, and to the application page
                // otherwise.
                if (((ProgramInfo)User.Program(RunOption)).ProgramId == Platform.PlatformId)
                {
                    PageLink.Action = new ActionResult(Application.DefaultAdminUrl + "platform/setting/");
                }
                else
                {
                    PageLink.Action = new ActionResult(Application.DefaultAdminUrl + "application/");
                }
                PageLink.Image = User.CreateIcon(RunOption, "/object/back.png");
                //-------------
                PageLink = PageLinks.Items.Add("Restart", ComponentType.Button, HtmlButtonType.Icon);
                // Restart and Update are plain links under the default admin URL, each with its
                // own icon.
                PageLink.Action = new ActionResult(Application.DefaultAdminUrl + "Restart/");
                PageLink.Title = new AdvObjectPart(User.Title(Titles.Restart));
                PageLink.Image = User.CreateIcon(RunOption, "/object/Restart.png");
                //-------------
                PageLink = PageLinks.Items.Add("Update", ComponentType.Button, HtmlButtonType.Icon);
                PageLink.Action = new ActionResult(Application.DefaultAdminUrl + "Update/");
                PageLink.Title = new AdvObjectPart(User.Title(Titles.Update));
                PageLink.Image = User.CreateIcon(RunOption, "/object/Update.png");
                //----------------------------------
                string Title = User.Title(Titles.Setting) + ":" + Code.GetProgramTitle(User, SelectProgram);
                // The title joins the Setting title and the program title with a colon, for
                // example "Settings:Shop". ShowSetting gets an empty category, so no row of the
                // navigation list is marked selected.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ShowSetting(User, RunOption, BaseDetail, "", TempResult), "Setting", "/admin/setting/advance/", "", PageLinks, BaseDetail);
            }
        }
        /// <summary>
        /// A centered form with three rows: the User system element, the current program's
        /// translated title, and the platform version string.
        /// </summary>
        private static ActionResult SummarySetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (AdvObjectItem Page = new("Page", ComponentType.Form))
            {
                Page.Items = [];
                // The user row needs no further setup, so Division is reused for the two label
                // rows that follow.
                AdvObjectItem Division = Page.Items.AddByDivision("User", SystemElementType.User, "sp-center");
                //----------------
                Division = Page.Items.AddByDivision("Program", ComponentType.Label, "sp-center");
                Division.Value = new ActionResult(User.Language.GetString(((ProgramInfo)User.Program(RunOption)).ProgramTitle));
                //-------------
                Division = Page.Items.AddByDivision("Platform", ComponentType.Label, "sp-center");
                Division.Value = new ActionResult(Platform.PlatformVersion);
                //---------------------
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
        //-----------------Settings--------------------------
        private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail, string CategoryName, ActionResult Result)
        {
            // Builds the two-part toggle around Result. One part is a navigation column with a
            // search box and a list of categories; the other is the "divSetting" part that holds
            // Result. The category list comes from an in-memory table, not a query. Its rows carry
            // the name, translated title, URL, icon and a selected flag, which the list view reads
            // through bracket placeholders.
            using (AdvData TempData = new())
            {
                // The Program row appears only when the current program has registered setting
                // pages. Its URL ends in "Setting/Program/", which ShowCategory maps to the
                // program's own pages.
                if (((ProgramInfo)User.Program(RunOption)).SettingPages.Count > 0)
                {
                    AdvDataRow Row = new();
                    Row.Add("CategoryName", "Program");
                    Row.Add("CategoryTitle", User.Title(Titles.Program));
                    Row.Add("CategoryNote", "Check and Run");
                    Row.Add("CategoryUrl", Application.DefaultAdminUrl + "Setting/Program/");
                    Row.Add("CategoryImage", User.GetIcon(RunOption, "/object/program.png"));
                    // The selected flag uses a case-insensitive match, so a CategoryName of
                    // "PROGRAM" selects this row. An empty CategoryName selects nothing.
                    Row.Add("CategorySelect", string.Equals(CategoryName, "program", System.StringComparison.OrdinalIgnoreCase));
                    TempData.Table.Add(Row);
                }
                //--------------
                foreach (string CategoryName1 in System.Enum.GetNames(typeof(ActionCategory)))
                {
                    // Adds one row per ActionCategory name, with the URL "setting/<Name>/".
                    // ShowCategory later turns that name back into the enum value through a
                    // case-insensitive Enum.TryParse.
                    AdvDataRow Row = [];
                    Row.Add("CategoryName", CategoryName1);
                    Row.Add("CategoryTitle", User.Language.GetString(CategoryName1));
                    Row.Add("CategoryNote", "Check and Run");
                    Row.Add("CategoryUrl", Application.DefaultAdminUrl + "setting/" + CategoryName1 + "/");
                    Row.Add("CategoryImage", User.GetIcon(RunOption, "/object/website.png"));
                    Row.Add("CategorySelect", string.Equals(CategoryName, CategoryName1, System.StringComparison.OrdinalIgnoreCase));
                    TempData.Table.Add(Row);
                }
                // The table has no query behind it, so its result type is set to Ok by hand.
                TempData.SqlResult.ResultType = ResultType.Ok;
                //-------------------
                using (AdvObjectItem Toggle = new("Toggle", SystemElementType.Toggle))
                {
                    Toggle.Items = [];
                    AdvObjectItem PartItems = Toggle.Items.Add("Navigation", ComponentType.Part, HtmlDivisionType.Row);
                    PartItems.Items = [];
                    PartItems.Class.Append("sp-bg-context");
                    PartItems.Class.Append("sp-hn-12");
                    //---------------
                    AdvObjectItem SettingSection = PartItems.Items.AddByDivision("Search", ComponentType.Form, "sp-c-12");
                    SettingSection.Action = User.CreateUrl(RunOption, "/admin/setting/");
                    SettingSection.Items = [];
                    //---------------
                    SettingSection.Class.Append(PlatformClass.Row12);
                    // The search box posts Text to "/search/", which Draw sends to SearchSetting.
                    // The response is attached to "divSetting", the same part that holds Result.
                    AdvObjectItem Item = SettingSection.Items.Add("Text", ComponentType.SearchBox);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Search));
                    Item.Action = new ActionResult("/search/");
                    Item.AddAttribute(ItemAttribute.AttachToId, "divSetting");
                    Item.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Command);
                    //-------------------
                    AdvObjectItem ObjectData = PartItems.Items.AddByDivision("List", ComponentType.ListView, "sp-c-12");
                    ObjectData.Data = TempData;
                    ObjectData.Action = new ActionResult("[CategoryUrl]");
                    ObjectData.Image = new AdvObjectImage("[CategoryImage]");
                    ObjectData.AddAttribute(ItemAttribute.Title, "CategoryTitle");
                    ObjectData.AddAttribute(ItemAttribute.Alt, "[CategoryTitle]");
                    ObjectData.AddAttribute(ItemAttribute.ToolTip, "[CategoryTitle]");
                    ObjectData.AddAttribute(ItemAttribute.UltraType, Ultra_Type.More);
                    ObjectData.AddAttribute(ItemAttribute.Visible, Ultra_Model.Selected.ToString());
                    ObjectData.AddAttribute(ItemAttribute.AttachToId, "divSetting");

                    //---------------
                    AdvObjectItem ResultPart = Toggle.Items.Add("divSetting", ComponentType.Part);
                    // This part's name, "divSetting", must match the AttachToId values above so
                    // that search and category responses land here.
                    ResultPart.Value = Result;
                    //============
                    return ElementCompiler.Compile(User, RunOption, Toggle, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
        private static ActionResult ShowCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, string CategoryName)
        {
            // Surrounding slashes are stripped first, so "/Display/" becomes "Display". A name
            // such as "Display/" keeps its slash because both ends must match.
            if (CategoryName.StartsWith("/") && CategoryName.EndsWith("/"))
            {
                CategoryName = CategoryName[1..^1];
            }
            //----------------------
            ActionResult TempResult = new(ResultType.Ok);
            // The checks run in a fixed order: "program" in any case shows the current program's
            // pages, then an ActionCategory name parsed case-insensitively, then a registered page
            // keyed as "/" + lower-cased name + "/". If none match, a NotFound message is shown.
            if (string.Equals(CategoryName, "program", System.StringComparison.OrdinalIgnoreCase))
            {
                TempResult.Append(((ProgramInfo)User.Program(RunOption)).SettingPages.ShowCategory(User, RunOption, BaseDetail));
            }
            else if (System.Enum.TryParse<ActionCategory>(CategoryName, true, out ActionCategory ActionCategory))
            {
                TempResult.Append(Application.SettingPages.ShowCategory(User, RunOption, BaseDetail, ActionCategory));
            }
            else if (Application.SettingPages["/" + CategoryName.ToLower() + "/"] != null)
            {
                // For a single registered page, the ShowPage result replaces TempResult instead of
                // being appended to it.
                TempResult = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "/" + CategoryName.ToLower() + "/");
            }
            else
            {
                TempResult.Append(User.Message(Messages.NotFound));
            }
            //--------------
            if (TempResult.Length == 0)
            {
                // A category that produced no content at all is turned into a NoData note that
                // suggests changing the property.
                TempResult = UltraPage.ShowNote(User, RunOption, ResultType.FormatError, Titles.User, Messages.NoData, [Suggestions.ChangeProperty], "", "");
            }
            return TempResult;
        }
        /// <summary>
        /// Filters the registered setting pages by the Text parameter. A page matches when its
        /// SettingName or any item's ItemName contains the text. For example, Text "Theme" matches
        /// the "Display" page through its item "AppThemesScheme". Each match is then rendered with
        /// a heading, restricted to Platform pages for program id 0 and to Program pages for any
        /// other program.
        /// </summary>
        private static ActionResult SearchSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            ProgramSettingPages SearchPages = new();
            ActionResult TempResult;
            if (BaseDetail.IsNullOrEmpty("Text") == false)
            {
                // Lower-casing is redundant with the OrdinalIgnoreCase comparisons below, but it
                // does not change which pages match.
                string Text = BaseDetail["Text"].ToString().ToLower();
                foreach (ProgramSettingPage SettingPage in Application.SettingPages)
                {
                    if (SettingPage.SettingName.Contains(Text, System.StringComparison.OrdinalIgnoreCase))
                    {
                        // A name match adds the page through new ProgramSettingPage(SettingPage),
                        // and its items are not checked.
                        SearchPages.Add(new ProgramSettingPage(SettingPage));
                    }
                    else
                    {
                        // When the page name does not match, a single matching item is enough. The
                        // loop runs to the end, but the page is added once.
                        bool HasFound = false;
                        foreach (ProgramSettingPageItem Item in SettingPage.Items)
                        {
                            if (Item.ItemName.Contains(Text, System.StringComparison.OrdinalIgnoreCase))
                            {
                                HasFound = true;
                            }
                        }
                        //-----------------
                        if (HasFound == true)
                        {
                            SearchPages.Add(new ProgramSettingPage(SettingPage));
                        }
                    }
                }
            }
            else
            {
                // A missing or empty Text selects every registered page.
                SearchPages = Application.SettingPages;
            }
            //----------------
            TempResult = new ActionResult(ResultType.Ok);
            // The program id decides the setting type shown: 0 shows only Platform pages, and any
            // other id shows only Program pages.
            if (((ProgramInfo)User.Program(RunOption)).ProgramId == 0)
            {
                foreach (ProgramSettingPage SettingPage in SearchPages)
                {
                    if (SettingPage.SettingType == SettingType.Platform)
                    {
                        // Each page is written as a raw h2 heading with its translated title,
                        // followed by the page rendered through ShowPage by its SettingName.
                        TempResult.Append("<div><h2>" + User.Language.GetString(SettingPage.SettingTitle) + "</h2></div>");
                        TempResult.Append(Application.SettingPages.ShowPage(User, RunOption, BaseDetail, SettingPage.SettingName));
                    }
                }
            }
            else
            {
                foreach (ProgramSettingPage SettingPage in SearchPages)
                {
                    if (SettingPage.SettingType == SettingType.Program)
                    {
                        if (SettingPage.SettingType == SettingType.Program)
                        {
                            TempResult.Append("<div><h2>" + User.Language.GetString(SettingPage.SettingTitle) + "</h2></div>");
                            TempResult.Append(Application.SettingPages.ShowPage(User, RunOption, BaseDetail, SettingPage.SettingName));
                        }
                    }
                }
            }
            //-------------------
            return TempResult;
        }
        //-----------------Advanced settings-------------------
        private static ActionResult AdvanceSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // A hub page. Five view icons link to the list, review, reviewuser, append and insert
            // routes that Draw serves, and a back link leads to "/admin/user/". The compiled icon
            // set is the page content.
            using (AdvObjectItem PageIcons = new("Buttons", ComponentType.Buttons))
            {
                PageIcons.Items = [];
                AdvObjectItem PageIcon = PageIcons.Items.Add("List", SystemElementType.ViewIcon);
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.ListView));
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/setting/List/");
                //-------------
                PageIcon = PageIcons.Items.Add("review", SystemElementType.ViewIcon);
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Application));
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/setting/review/");
                //-------------
                PageIcon = PageIcons.Items.Add("reviewuser", SystemElementType.ViewIcon);
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Users));
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/setting/reviewuser/");
                //-------------
                PageIcon = PageIcons.Items.Add("append", SystemElementType.ViewIcon);
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Append));
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/setting/append/");
                //-------------
                PageIcon = PageIcons.Items.Add("insert", SystemElementType.ViewIcon);
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Insert));
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/setting/insert/");
                //---------------------------
                using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PageLinks))
                {
                    PageLinks.Items = [];
                    PageIcon = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Icon);
                    PageIcon.Action = User.CreateUrl(RunOption, "/admin/user/");
                    PageIcon.Title = new AdvObjectPart(User.Title(Titles.Back));
                    PageIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                    //------------------
                    return UltraPage.ShowPage(User, RunOption, "/admin/setting/advance/", User.Title(Titles.Advance)
                        , ElementCompiler.Compile(User, RunOption, PageIcons, RunOption.DrawOption, BaseDetail.GetList())
                        , "", "Advance", "", PageLinks, BaseDetail);
                }
            }
        }
        private static ActionResult DetailSetting(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            using (AdvObjectItem Form = new("Form", ComponentType.Form))
            {
                Form.Items = [];
                // The form is shared by InsertSetting, which passes the request's own parameters,
                // and EditSetting, which passes a loaded row. Each field is prefilled only when
                // its key is non-null, so an insert starts with whatever the request carried.
                Form.Action = User.CreateUrl(RunOption, "/admin/setting/detail/");
                Form.Class.Append(PlatformClass.Row12);
                //---------------------------------
                AdvObjectItem Item = Form.Items.Add("ApplicationSettingId", ComponentType.HiddenBox);
                // The id is a hidden field. It stays empty when no ApplicationSettingId was
                // supplied.
                if (BaseDetail["ApplicationSettingId"] != null)
                {
                    Item.Value = new ActionResult(BaseDetail["ApplicationSettingId"].ToString());
                }
                //-----------------------
                Item = Form.Items.Add("ProgramId", ComponentType.ComboBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.Program));
                // The program combo lists active programs only, across all visibility levels.
                Item.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.ActiveOnly, ProgramVisible.AllPrograms));
                if (BaseDetail["ProgramId"] != null)
                {
                    Item.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
                }
                //----------------------
                Item = Form.Items.Add("LanguageId", ComponentType.ComboBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                Item.Data = LanguageHandler.ToData(User, RunOption, Application.Languages);
                if (BaseDetail["LanguageId"] != null)
                {
                    Item.Value = new ActionResult(BaseDetail["LanguageId"].ToString());
                }
                //-----------------------
                Item = Form.Items.Add("SettingName", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                if (BaseDetail["SettingName"] != null)
                {
                    Item.Value = new ActionResult(BaseDetail["SettingName"].ToString());
                }
                //------------
                Item = Form.Items.Add("SettingValue", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.Value));
                if (BaseDetail["SettingValue"] != null)
                {
                    Item.Value = new ActionResult(BaseDetail["SettingValue"].ToString());
                }
                // Only the SettingValue box is marked ItemIsCompiled = false. The other fields
                // keep their default.
                Item.ItemIsCompiled = false;
                //------------
                Item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                Item.Title = new AdvObjectPart(User.Title(Titles.Save));
                // The Save button submits to the relative "/save/" as a command, and its response
                // is attached to "divSaveSetting".
                Item.Action = new ActionResult("/save/");
                Item.Class.Append(PlatformClass.Color);
                Item.Class.Append(PlatformClass.Success);
                // This target must match the name of the empty part added last in the form.
                Item.AddAttribute(ItemAttribute.AttachToId, "divSaveSetting");
                Item.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Command);
                //-------------
                AdvObjectItem Part = Form.Items.Add("divSaveSetting", ComponentType.Part);
                return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
            }
        }
        private static ActionResult InsertSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = [];
                AdvObjectItem PageIcon = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Icon);
                // The back link joins DefaultAdminUrl with "/setting/".
                PageIcon.Action = new ActionResult(Application.DefaultAdminUrl + "/setting/");
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Back));
                PageIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                //----------------------------------
                return UltraPage.ShowPage(User, RunOption, "/admin/setting/", User.Title(Titles.Setting)
                    , DetailSetting(User, RunOption, BaseDetail.GetList()), "Setting", "/admin/setting/insert/", "", PageLinks, BaseDetail);
            }
        }
        private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // CheckParam requires ApplicationSettingId. When it is missing, the format-error note
            // includes the note text that CheckParam returned.
            if (!Application.CheckParam((JsonList)BaseDetail.GetList(), ["ApplicationSettingId"], out ActionMessage TempMessage))
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.FormatError, User.Title(Titles.User), User.Message(Messages.FormatError) + TempMessage.Note.ToString(),
                   "", "", "");
            }
            using (AdvData TempData = ApplicationSettingHandler.Load(User, RunOption, BaseDetail["ApplicationSettingId"].ToString()))
            {
                // Only the first row read is shown. If there is no row, the NoData warning below
                // is returned.
                if (TempData.Read() == true)
                {
                    using (AdvObjectItem Page = new("Page", ComponentType.DetailPage))
                    {
                        Page.Items = [];
                        Page.Class.Append("sp-p-flat");
                        //---------------------
                        AdvObjectItem Item = Page.Items.Add("ProgramId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Program));
                        if (TempData["ProgramId"] != null)
                        {
                            Item.Value = new ActionResult(TempData["ProgramId"].ToString());
                        }
                        //------------------------
                        Item = Page.Items.Add("LanguageId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                        if (TempData["LanguageId"] != null)
                        {
                            Item.Value = new ActionResult(TempData["LanguageId"].ToString());
                        }
                        //------------------------
                        Item = Page.Items.Add("SettingName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        if (TempData["SettingName"] != null)
                        {
                            Item.Value = new ActionResult(TempData["SettingName"].ToString());
                        }
                        //------------------------
                        Item = Page.Items.Add("SettingValue", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Value));
                        if (TempData["SettingValue"] != null)
                        {
                            Item.Value = new ActionResult(TempData["SettingValue"].ToString());
                        }
                        // SettingValue is again marked ItemIsCompiled = false. This Compile call
                        // passes null before the parameter list, unlike the other calls in this
                        // page.
                        Item.ItemIsCompiled = false;
                        //--------------
                        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
                    }               
                }
                // Reached when the id does not load a row.
                return UltraPage.ShowWarning(User, RunOption, "", "", Titles.User, Messages.NoData, [Suggestions.TryAgain], "", "", null, BaseDetail);
            }
        }
        private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // All five keys must be present before anything is written. The whole parameter list
            // is then turned into an ApplicationSetting.
            if (!Application.CheckParam((JsonList)BaseDetail.GetList(), ["ApplicationSettingId", "ProgramId", "LanguageId", "SettingName", "SettingValue"], out ActionMessage TempMessage))
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.FormatError, User.Title(Titles.User), User.Message(Messages.FormatError) + TempMessage.Note.ToString(),
                   "", "", "");
            }
            //---------------
            SqlResult SqlResult = ApplicationSettingHandler.Save(User, RunOption, new ApplicationSetting((JsonList)BaseDetail.GetList()));
            // Only a successful save reloads program settings, for the posted ProgramId.
            if (SqlResult.ResultType == ResultType.Ok)
            {
                // ProgramId "3" reloads program 3's settings. A non-numeric value still saves the
                // row but reloads nothing.
                if (int.TryParse(BaseDetail["ProgramId"].ToString(), out int ProgramId) == true)
                {
                    User.Business(RunOption).InitialProgramSetting(User, RunOption, ProgramId);
                }
                // On success, the notice script and a CloseDialog("-1") script are returned
                // together.
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Information), User.Message(Messages.SaveSucceeded), "").Append(
                    JavaScript.CloseDialog("-1"));
            }
            else
            {
                // On failure, the Failed message is concatenated with the notice built from
                // SqlResult. If that notice is null, only the message remains.
                return new ActionResult(User.Message(Messages.Failed) + JavaScript.ShowNotice(User, RunOption, LogType.Alert, Titles.Warning, SqlResult)?.ToString());
            }
        }
        //-----------------------
        private static ActionResult EditSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Edit access is checked before the parameters, so a user without it gets the
            // no-access result even for a malformed request.
            if (RunOption.CheckAccess(User, AccessRole.Edit) == false)
            {
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NoAccess, "DetailSetting", User.Message(Messages.NoAccess),
                    User.Message(Messages.NoAccess));
            }
            if (!Application.CheckParam((JsonList)BaseDetail.GetList(), ["ApplicationSettingId"], out ActionMessage TempMessage))
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.FormatError, User.Title(Titles.User), User.Message(Messages.FormatError) + TempMessage.Note.ToString(),
                   "", "", "");
            }
            // The loaded row is turned into a JsonList that DetailSetting uses to prefill the
            // form. The list is disposed after the form has been compiled.
            using (JsonList Detail = ApplicationSettingHandler.Load(User, RunOption, BaseDetail["ApplicationSettingId"].ToString()).ToDetail())
            {
                return DetailSetting(User, RunOption, Detail);
            }
        }
        private static ActionResult DeleteSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Deleting takes two requests. The first has no Confirm value and gets a read-only
            // form. That form carries a hidden Confirm and posts back, so the second request takes
            // the delete branch.
            string ApplicationSettingId = BaseDetail["ApplicationSettingId"].ToString();
            // Only null is tested, so any Confirm value, not just "True", leads to deletion.
            if (BaseDetail["Confirm"] == null)
            {
                using (JsonList Detail = ApplicationSettingHandler.Load(User, RunOption, BaseDetail["ApplicationSettingId"].ToString()).ToDetail())
                {
                    using (AdvObjectItem Form = new("Form", ComponentType.Form))
                    {
                        Form.Items = [];
                        Form.Action = User.CreateUrl(RunOption, "/admin/setting/");
                        Form.Class.Append(PlatformClass.Row12);
                        //--------------------------------
                        AdvObjectItem Item = Form.Items.Add("Confirm", ComponentType.HiddenBox);
                        // true.ToString() gives "True", which makes Confirm non-null on the
                        // post-back.
                        Item.Value = new ActionResult(true.ToString());
                        //------------------
                        Item = Form.Items.Add("ApplicationSettingId", ComponentType.HiddenBox);
                        if (Detail["ApplicationSettingId"] != null)
                        {
                            Item.Value = new ActionResult(Detail["ApplicationSettingId"].ToString());
                        }
                        //----------------
                        Item = Form.Items.Add("ProgramId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Program));
                        if (Detail["ProgramId"] != null)
                        {
                            Item.Value = new ActionResult(Detail["ProgramId"].ToString());
                        }
                        //------------------
                        Item = Form.Items.Add("LanguageId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                        if (Detail["LanguageId"] != null)
                        {
                            Item.Value = new ActionResult(Detail["LanguageId"].ToString());
                        }
                        //---------------
                        Item = Form.Items.Add("SettingName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        if (Detail["SettingName"] != null)
                        {
                            Item.Value = new ActionResult(Detail["SettingName"].ToString());
                        }
                        //----------------
                        Item = Form.Items.Add("SettingValue", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Value));
                        if (Detail["SettingValue"] != null)
                        {
                            Item.Value = new ActionResult(Detail["SettingValue"].ToString());
                        }
                        //-----------------
                        Item = Form.Items.Add("delete", ComponentType.Button, HtmlButtonType.Submit);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        Item.Class.Append(PlatformClass.Color);
                        Item.Class.Append(PlatformClass.Danger);
                        // The delete button posts to the relative "/delete/", and its response is
                        // attached to "divSaveSetting".
                        Item.Action = new ActionResult("/delete/");
                        Item.AddAttribute(ItemAttribute.AttachToId, "divSaveSetting");
                        //---------------------------
                        AdvObjectItem Part = Form.Items.Add("divSaveSetting", ComponentType.Part);
                        return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
            }
            else
            {
                // Delete access is checked on the confirmed request, before the row is removed.
                if (RunOption.CheckAccess(User, AccessRole.Delete) == false)
                {
                    return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NoAccess, "DeleteSetting", User.Message(Messages.NoAccess),
                        User.Message(Messages.NoAccess));
                }
                // The id used here was read at the top of the method from the confirmed post-back.
                SqlResult TempResult = ApplicationSettingHandler.DeleteSetting(User, RunOption, ApplicationSettingId);
                if (TempResult.ResultType == ResultType.Ok)
                {
                    // Success closes the dialog with CloseDialog(""). Failure returns only a
                    // notice, so the dialog stays open.
                    return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.SuccessfulProcess), User.Message(Messages.DeleteSucceeded), "")
                        .Append(JavaScript.CloseDialog(""));
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.DeleteFailed), User.Message(Messages.MessageDeleteFailed), "");
                }
            }
        }
        private static ActionResult UpdateSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Reruns the application-wide setting initialisation. An Ok status gives an
            // Initialized notice; any other status gives a NotReady alert.
            InitialResult Result = ApplicationInitial.InitialSetting(User, RunOption);
            if (Result.Status == InitialStatus.Ok)
            {
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Information), User.Message(Messages.Initialized), "");
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Alert, User.Title(Titles.Warning), User.Message(Messages.NotReady), "");
            }
        }
        //---------------------
        private static ActionResult ListSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Builds a search form and a virtual grid over the ApplicationSettings table. Rows
            // that are not deleted are loaded through AdvSql, filtered by Text against name and
            // value, and ordered by SettingName. The grid is compiled into TempResult, and
            // ShowPage then wraps it with Back and Insert links.
            ActionResult TempResult = new(ResultType.Ok);
            //---------------------------
            using (AdvObjectItem PageExplore = new("Page", ComponentType.Part))
            {
                PageExplore.Items = [];
                AdvObjectItem Form = PageExplore.Items.Add("Form", ComponentType.Form);
                Form.Action = User.CreateUrl(RunOption, "/admin/setting/list/");
                Form.Items = [];
                Form.Class.Append(PlatformClass.Row12);
                //--------------------
                AdvObjectItem Item = Form.Items.Add("Text", ComponentType.SearchBox, HtmlSearchBoxType.Default);
                // Both the search box and the submit button target "/" and attach their response
                // to JavaScript.SectionMain. The button's Visible attribute is set to None.
                Item.Title = new AdvObjectPart(User.Title(Titles.Search));
                Item.Action = new ActionResult("/");
                if (BaseDetail.IsNullOrEmpty("Text") == false)
                {
                    Item.Value = new ActionResult(BaseDetail["Text"].ToString());
                }
                // The previous search text is put back into the box so it survives the post-back.
                Item.AddAttribute(ItemAttribute.AttachToId, JavaScript.SectionMain);
                //-------------------
                Item = Form.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
                Item.Title = new AdvObjectPart(User.Title(Titles.Find));
                Item.Action = new ActionResult("/");
                Item.Class.Append(PlatformClass.Color);
                Item.Class.Append(PlatformClass.Primary);
                Item.AddAttribute(ItemAttribute.AttachToId, JavaScript.SectionMain);
                Item.AddAttribute(ItemAttribute.Visible, Ultra_Model.None.ToString());
                //--------------
                AdvObjectItem PageGrid = PageExplore.Items.Add("Grid", ComponentType.Grid);
                PageGrid.AddAttribute(ItemAttribute.Virtual, true);
                PageGrid.AddEvent(ItemEvent.VirtualAction, "/admin/setting/list/");
                PageGrid.AddAttribute(ItemAttribute.VirtualCount, Application.MaxRowCount);
                PageGrid.AddEvent(ItemEvent.ViewAction, "/admin/Setting/quick/?ApplicationSettingId=[ApplicationSettingId]");
                PageGrid.ItemName = "Objects";
                PageGrid.Items = [];
                //---------------------
                AdvObjectItem PageColumn = PageGrid.Items.Add("Row", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
                // "[inc(_Index)]" is the expression used for the row-number column.
                PageColumn.Value = new ActionResult("[inc(_Index)]");
                PageColumn.Class.Append("sp-center");
                PageColumn.ItemWidth = 35;
                //-----------------
                PageColumn = PageGrid.Items.Add("ApplicationSettingId", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.ID));
                PageColumn.ItemWidth = 50;
                //----------
                PageColumn = PageGrid.Items.Add("ProgramId", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
                PageColumn.ItemWidth = 50;
                //----------
                PageColumn = PageGrid.Items.Add("LanguageId", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Language));
                PageColumn.ItemWidth = 50;
                //----------
                PageColumn = PageGrid.Items.Add("SettingTitle", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Title));
                PageColumn.ItemWidth = 120;
                //-------------
                PageColumn = PageGrid.Items.Add("SettingName", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Name));
                PageColumn.ItemWidth = 120;
                //----------
                PageColumn = PageGrid.Items.Add("SettingValue", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Value));
                PageColumn.ItemWidth = 250;
                //----------
                PageColumn = PageGrid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Icon);
                PageColumn.ItemWidth = 35;
                // Edit opens the edit route for the row at 0.8 width and height. SetAccess ties
                // the column to the Edit role.
                PageColumn.Action = User.CreateUrl(RunOption, "/admin/Setting/edit/?ApplicationSettingId=[ApplicationSettingId]");
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Edit));
                PageColumn.Image = new AdvObjectImage("Edit.png");
                PageColumn.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Open.ToString());
                PageColumn.AddAttribute(ItemAttribute.Width, 0.8);
                PageColumn.AddAttribute(ItemAttribute.Height, 0.8);
                PageColumn.SetAccess(User, RunOption, AccessRole.Edit);
                //-----------
                PageColumn = PageGrid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Icon);
                PageColumn.ItemWidth = 35;
                PageColumn.Action = User.CreateUrl(RunOption, "/admin/Setting/delete/?ApplicationSettingId=[ApplicationSettingId]");
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Delete));
                PageColumn.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                PageColumn.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Open.ToString());
                PageColumn.AddAttribute(ItemAttribute.Width, 0.8);
                PageColumn.AddAttribute(ItemAttribute.Height, 0.8);
                //-------------------
                using (AdvSql Sql = new(User, RunOption, SqlSource.SqlProgram, "ApplicationSettings", (JsonList)BaseDetail.GetList()))
                {
                    // Output "*" selects every column of ApplicationSettings from the SqlProgram
                    // source.
                    Sql.Output = "*";
                    if (BaseDetail.IsNullOrEmpty("Text") == false)
                    {
                        // Single quotes are doubled before the text goes into the literal, so
                        // "O'Neil" becomes "O''Neil" inside like '%O''Neil%'.
                        string SearchText = BaseDetail["Text"].ToString().Replace("'", "''");
                        // "(" is added with "and", then the SettingName test, then the
                        // SettingValue test with "or", then ")". The two like tests are grouped
                        // inside the parentheses.
                        Sql.AppendQuery("(", "and");
                        Sql.AppendQuery("(SettingName like '%" + SearchText + "%')", "");
                        Sql.AppendQuery("(SettingValue like '%" + SearchText + "%')", "or");
                        Sql.AppendQuery(")", "");
                    }
                    // Only rows whose Deleted flag is false are kept.
                    Sql.Append("Deleted", false, FieldType.Boolean);
                    Sql.OrderBy = "SettingName";
                    // The data is loaded while the Sql object is still alive, because the using
                    // block disposes it right after.
                    PageGrid.Data = UserProgramHandler.Loads(User, RunOption, Sql);
                }
                TempResult.Append(ElementCompiler.Compile(User, RunOption, PageExplore, RunOption.DrawOption, BaseDetail.GetList()));
            }
            // The page links offer a back link to "/admin/Setting/" and an Insert link to the
            // insert route.
            using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = [];
                AdvObjectItem PageIcon = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Icon);
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/Setting/");
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Back));
                PageIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                //----------------------
                PageIcon = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Icon);
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/Setting/insert/");
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Insert));
                PageIcon.Image = new AdvObjectImage("Insert.png");
                //--------------------------
                return UltraPage.ShowPage(User, RunOption, "/admin/Setting/base/", User.Title(Titles.List)
                    , TempResult, "ShowSettings", "", "", PageLinks, BaseDetail);
            }
        }
        private static ActionResult ReviewSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The same grid columns as ListSettings, with no search form. Data comes from the
            // in-memory Application.Settings through ApplicationSettingHandler.ToData instead of
            // an SQL query.
            ActionResult TempResult = new(ResultType.Ok);
            //---------------------------
            using (AdvObjectItems Columns = [])
            {
                // The Columns collection is built first and then given to the grid as its Items.
                // It is disposed by the outer using block.
                AdvObjectItem PageColumn = Columns.Add("Row", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
                PageColumn.Value = new ActionResult("[inc(_Index)]");
                PageColumn.Class.Append("sp-center");
                PageColumn.ItemWidth = 35;
                //-----------------
                PageColumn = Columns.Add("ApplicationSettingId", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.ID));
                PageColumn.ItemWidth = 50;
                //----------
                PageColumn = Columns.Add("ProgramId", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
                PageColumn.ItemWidth = 50;
                //----------
                PageColumn = Columns.Add("LanguageId", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Language));
                PageColumn.ItemWidth = 50;
                //----------
                PageColumn = Columns.Add("SettingTitle", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Title));
                PageColumn.ItemWidth = 120;
                //-------------
                PageColumn = Columns.Add("SettingName", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Name));
                PageColumn.ItemWidth = 120;
                //----------
                PageColumn = Columns.Add("SettingValue", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Value));
                PageColumn.ItemWidth = 250;
                //----------
                PageColumn = Columns.Add("Edit", ComponentType.Button, HtmlButtonType.Icon);
                PageColumn.ItemWidth = 35;
                PageColumn.Action = User.CreateUrl(RunOption, "/admin/Setting/edit/?ApplicationSettingId=[ApplicationSettingId]");
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Edit));
                PageColumn.Image = new AdvObjectImage("Edit.png");
                PageColumn.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Open.ToString());
                PageColumn.AddAttribute(ItemAttribute.Width, 0.8);
                PageColumn.AddAttribute(ItemAttribute.Height, 0.8);
                PageColumn.SetAccess(User, RunOption, AccessRole.Edit);
                //-----------
                PageColumn = Columns.Add("Delete", ComponentType.Button, HtmlButtonType.Icon);
                PageColumn.ItemWidth = 35;
                PageColumn.Action = User.CreateUrl(RunOption, "/admin/Setting/delete/?ApplicationSettingId=[ApplicationSettingId]");
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Delete));
                PageColumn.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                PageColumn.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Open.ToString());
                PageColumn.AddAttribute(ItemAttribute.Width, 0.8);
                PageColumn.AddAttribute(ItemAttribute.Height, 0.8);
                // In this view the Delete column is also tied to a role, AccessRole.Delete.
                PageColumn.SetAccess(User, RunOption, AccessRole.Delete);
                //---------------------
                using (AdvObjectItem PageSection = new("Grid", ComponentType.Grid))
                {
                    // The grid is virtual, and its VirtualAction points back to the review route.
                    PageSection.AddAttribute(ItemAttribute.Virtual, true);
                    PageSection.AddEvent(ItemEvent.VirtualAction, "/admin/setting/review/");
                    PageSection.AddAttribute(ItemAttribute.VirtualCount, Application.MaxRowCount);
                    PageSection.AddEvent(ItemEvent.ViewAction, "/admin/Setting/quick/?ApplicationSettingId=[ApplicationSettingId]");
                    PageSection.ItemName = "Objects";
                    PageSection.Items = Columns;
                    // The grid's data is built from the application's settings at request time.
                    PageSection.Data = ApplicationSettingHandler.ToData(User, RunOption, Application.Settings);
                    TempResult.Append(ElementCompiler.Compile(User, RunOption, PageSection, RunOption.DrawOption, BaseDetail.GetList()));
                }
            }
            using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = [];
                AdvObjectItem PageIcon = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Icon);
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/Setting/");
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Back));
                PageIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                //------------
                PageIcon = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Icon);
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/Setting/insert/");
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Insert));
                PageIcon.Image = new AdvObjectImage("Insert.png");
                //----------
                return UltraPage.ShowPage(User, RunOption, "/admin/Setting/base/", User.Title(Titles.List)
                    , TempResult, "ShowSettings", "", "", PageLinks, BaseDetail);
            }
        }
        private static ActionResult ReviewUserSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The same grid built from the current user's Settings. When User.Settings is null,
            // the grid is compiled with no data.
            ActionResult TempResult = new(ResultType.Ok);
            //---------------------------
            using (AdvObjectItems Columns = [])
            {
                AdvObjectItem PageColumn = Columns.Add("Row", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
                PageColumn.Value = new ActionResult("[inc(_Index)]");
                PageColumn.Class.Append("sp-center");
                PageColumn.ItemWidth = 35;
                //-----------------
                PageColumn = Columns.Add("ApplicationSettingId", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.ID));
                PageColumn.ItemWidth = 50;
                //----------
                PageColumn = Columns.Add("ProgramId", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
                PageColumn.ItemWidth = 50;
                //----------
                PageColumn = Columns.Add("LanguageId", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Language));
                PageColumn.ItemWidth = 50;
                //----------
                PageColumn = Columns.Add("SettingTitle", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Title));
                PageColumn.ItemWidth = 120;
                //-------------
                PageColumn = Columns.Add("SettingName", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Name));
                PageColumn.ItemWidth = 120;
                //----------
                PageColumn = Columns.Add("SettingValue", ComponentType.Label);
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Value));
                PageColumn.ItemWidth = 250;
                //----------
                PageColumn = Columns.Add("Edit", ComponentType.Button, HtmlButtonType.Icon);
                PageColumn.ItemWidth = 35;
                PageColumn.Action = User.CreateUrl(RunOption, "/admin/Setting/edit/?ApplicationSettingId=[ApplicationSettingId]");
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Edit));
                PageColumn.Image = new AdvObjectImage("Edit.png");
                // In this view Edit and Delete run as commands, with no Width or Height attributes
                // set.
                PageColumn.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Command);
                PageColumn.SetAccess(User, RunOption, AccessRole.Edit);
                //-----------
                PageColumn = Columns.Add("Delete", ComponentType.Button, HtmlButtonType.Icon);
                PageColumn.ItemWidth = 35;
                PageColumn.Action = User.CreateUrl(RunOption, "/admin/Setting/delete/?ApplicationSettingId=[ApplicationSettingId]");
                PageColumn.Title = new AdvObjectPart(User.Title(Titles.Delete));
                PageColumn.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                PageColumn.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Command);
                //---------------------
                using (AdvObjectItem PageSection = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    PageSection.AddAttribute(ItemAttribute.Virtual, true);
                    PageSection.AddEvent(ItemEvent.VirtualAction, "/admin/Setting/reviewuser/");
                    PageSection.AddAttribute(ItemAttribute.VirtualCount, Application.MaxRowCount);
                    PageSection.AddEvent(ItemEvent.ViewAction, "/admin/Setting/quick/?ApplicationSettingId=[ApplicationSettingId]");
                    PageSection.ItemName = "Objects";
                    PageSection.Items = Columns;
                    //------------
                    if (User.Settings != null)
                    {
                        // ToData turns the user's settings into grid rows.
                        PageSection.Data = User.Settings.ToData(User, RunOption);
                    }
                    //------------------
                    TempResult.Append(ElementCompiler.Compile(User, RunOption, PageSection, RunOption.DrawOption, BaseDetail.GetList()));
                }
            }
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = [];
                AdvObjectItem PageIcon = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Icon);
                // The back link leads to "/admin/Setting/ShowBase/".
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/Setting/ShowBase/");
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Back));
                PageIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                //----------
                return UltraPage.ShowPage(User, RunOption, "/admin/Setting/reviewuser/", User.Title(Titles.User)
                    , TempResult, "ShowBaseSettings", "", "", PageLinks, BaseDetail);
            }
        }
        private static ActionResult AppendSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Appending is allowed only in DEV or Debug mode. Any other mode returns a plain text
            // message and no page.
            if (Application.ApplicationMode != ApplicationMode.DEV && Application.ApplicationMode != ApplicationMode.Debug)
            {
                return new ActionResult("Please Change To Development Mode");
            }
            ActionResult TempResult;
            // The sub-action is read relative to "/admin/Setting/append/". "save" and "load"
            // return early, and anything else builds the form.
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/Setting/append/");
            switch (ActionType)
            {
                // Writes the posted name and value with the arguments 1 and false. It returns the
                // bare text "Saved" or the name of the result type, without the page wrapper.
                case "save":
                    SqlResult SqlResult = ApplicationSettingHandler.Save(User, RunOption,
                        BaseDetail["SettingName"].ToString(),
                        BaseDetail["SettingValue"].ToString(), 1, false);
                    if (SqlResult.ResultType == ResultType.Ok)
                    {
                        return new ActionResult("Saved");
                    }
                    return new ActionResult(SqlResult.ResultType.ToString());
                // "load" returns the script built by GetSetting, which fills the SettingValue box.
                case "load":
                    return GetSetting(User, RunOption, BaseDetail);
                default:
                    // The current program's settings are reloaded before the form is built.
                    User.Business(RunOption).InitialProgramSetting(User, RunOption, ((ProgramInfo)User.Program(RunOption)).ProgramId);
                    TempResult = new ActionResult(ResultType.Ok);
                    using (AdvObjectItem Form = new("Form", ComponentType.Form))
                    {
                        Application.Settings.GetDetail();
                        Form.Items = [];
                        Form.Action = User.CreateUrl(RunOption, "/admin/setting/append/");
                        Form.Class.Append(PlatformClass.Row12);
                        //-----------
                        AdvObjectItem Section = Form.Items.Add("SettingName", ComponentType.TextBox);
                        Section.Title = new AdvObjectPart(User.Title(Titles.Name));
                        Section.Items = [];
                        // Load posts to "/admin/setting/append/load/". Wizard toggles "divWizard",
                        // which holds the GroupName and LanguageName boxes.
                        AdvObjectItem Item = Section.Items.Add("Load", ComponentType.Button, HtmlButtonType.Icon);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Get));
                        Item.Action = User.CreateUrl(RunOption, "/admin/setting/append/load/");
                        Item = Section.Items.Add("Wizard", ComponentType.Button, HtmlButtonType.Icon);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Wizard));
                        Item.AddAttribute(ItemAttribute.ActionType, "toggle");
                        Item.AddAttribute(ItemAttribute.AttachToId, "divWizard");
                        //--------------------
                        AdvObjectItem TempPart = Form.Items.Add("divWizard", ComponentType.ActionPart);
                        TempPart.Items = [];
                        //-------------------------
                        Item = TempPart.Items.Add("GroupName", ComponentType.TextBox);
                        Item.Title = new AdvObjectPart(User.Title(Titles.GroupName));
                        //-----------
                        Item = TempPart.Items.Add("LanguageName", ComponentType.TextBox);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                        //----------------
                        Item = Form.Items.Add("SettingValue", ComponentType.TextBox);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Value));
                        //----------
                        Item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Save));
                        Item.Class.Append(PlatformClass.Color);
                        Item.Class.Append(PlatformClass.Success);
                        // Save is sent as a command, and its response is attached to the
                        // "divSaveSetting" part added next.
                        Item.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Command);
                        Item.AddAttribute(ItemAttribute.AttachToId, "divSaveSetting");
                        //--------------
                        AdvObjectItem Part = Form.Items.Add("divSaveSetting", ComponentType.Part);
                        TempResult.Append(ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                    break;
            }
            //------------
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                // Only the default path reaches here. It wraps the form with a back link to the
                // advance hub.
                PageLinks.Items = [];
                AdvObjectItem PageIcon = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Icon);
                PageIcon.Action = User.CreateUrl(RunOption, "/admin/setting/advance/");
                PageIcon.Title = new AdvObjectPart(User.Title(Titles.Back));
                PageIcon.Image = User.CreateIcon(RunOption, "/object/back.png");
                //----------
                return UltraPage.ShowPage(User, RunOption, "/admin/Setting/append/", User.Title(Titles.Append)
                    , TempResult, "Setting", "", "", PageLinks, BaseDetail);
            }
        }
        private static ActionResult SaveSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The caller must hold either the New role or the Edit role.
            if (RunOption.CheckAccess(User, AccessRole.New) == false && RunOption.CheckAccess(User, AccessRole.Edit) == false)
            {
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NoAccess, "SaveSetting", User.Message(Messages.NoAccess),
                    User.Message(Messages.NoAccess));
            }
            // The target program defaults to the current program. A numeric ProgramId parameter
            // overrides it, so ProgramId=5 saves into program 5.
            int ProgramId = ((ProgramInfo)User.Program(RunOption)).ProgramId;
            if (int.TryParse(BaseDetail["ProgramId"].ToString(), out int ParsedProgramId))
            {
                ProgramId = ParsedProgramId;
            }
            // Every parameter whose name starts with "app" in any case becomes one ProgramSetting.
            // For example, AppThemesScheme=Blue and AppThemesLoading=true save two settings, and
            // ProgramId itself is skipped.
            SqlResults SqlResults = new();
            foreach (JsonItem Item in BaseDetail)
            {
                if (Item.Name.StartsWith("app", System.StringComparison.OrdinalIgnoreCase))
                {
                    // Each setting is created with id 0, the parameter's name and its string
                    // value. It is disposed right after its save.
                    using (ProgramSetting ProgramSetting = new(0, Item.Name, Item.ToString()))
                    {
                        // Each save result is stored under the parameter name. The success and
                        // error counts come from this collection.
                        ProgramSetting.ProgramId = ProgramId;
                        //----------
                        SqlResults.Add(Item.Name, ProgramSettingHandler.Save(User, RunOption, ProgramSetting, false));
                    }
                }
            }
            ((ProgramInfo)User.Program(RunOption)).InitialSetting(User, RunOption, ProgramId);
            //---------------
            if (ProgramId == Platform.PlatformId)
            {
                ((ProgramInfo)Platform.PlatformProgram).InitialSetting(User, RunOption, ProgramId);
            }
            else if (ProgramId == ((ProgramInfo)Application.ApplicationProgram).ProgramId)
            {
                ((ProgramInfo)Application.ApplicationProgram).InitialSetting(User, RunOption, ProgramId);
            }
            else
            {
                // Before this chain, the current program's InitialSetting has already run for the
                // target id. The platform program and the application program are reloaded through
                // their own objects; any other id goes through the business layer.
                User.Business(RunOption).InitialProgramSetting(User, RunOption, ProgramId);
            }
            //--------------------
            if (SqlResults.ResultType == ResultType.Ok)
            {
                // The notice reports how many settings were saved.
                return JavaScript.ShowNotice(LogType.MessageBox, User.Message(Messages.SuccessfulProcess), "SaveSetting:" + SqlResults.SuccessCount.ToString()
                   + "\n" + User.Message(Messages.SaveSucceeded), "");
            }
            else
            {
                // On any failure, the notice shows both counts, for example
                // "SaveSetting:3\nErrorSetting:1".
                return JavaScript.ShowNotice(LogType.MessageBox, User.Message(Messages.FailedProcess), "SaveSetting:" + SqlResults.SuccessCount.ToString() + "\nErrorSetting:" + SqlResults.ErrorCount.ToString(),
                    "");
            }
        }
        private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramSettingId)
        {
            // The setting is loaded by id, serialised with SaveToJson, and then wrapped so that
            // the output has the shape {"programSetting":[{...}]}.
            using (ProgramSetting ProgramSetting = ProgramSettingHandler.LoadById(User, RunOption, ProgramSettingId))
            {
                Json TempJson = ProgramSettingHandler.SaveToJson(User, RunOption, ProgramSetting, out ActionMessage ActionMessage);
                try
                {
                    Json Json = [];
                    JsonItem JsonItem = Json.Add("programSetting", "");
                    JsonItem.Type = DataType.JsonArray;
                    JsonItem.Items = new JsonArray();
                    JsonItem JsonRow = JsonItem.Items.Add("", "");
                    JsonRow.Type = DataType.JsonObject;
                    // The serialised fields become the members of the single object in the array.
                    JsonRow.Items = TempJson.ToArray();
                    //-------------------
                    if (Json != null)
                    {
                        // The JSON is shown with the Export title, and BaseUrl is used for both
                        // URL arguments.
                        return PortalPage.ShowJson(User, RunOption, Json.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail);
                    }
                    else
                    {
                        return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Null, "ExportProgramSetting", User.Message(Messages.EmptyResult), "");
                    }
                }
                finally
                {
                    // The finally block disposes the serialised JSON even if building the wrapper
                    // throws.
                    TempJson?.Dispose();
                }
            }
        }
        private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Returns only the Change message and does not read any input.
            return new ActionResult(User.Message(Messages.Change));
        }
        private static ActionResult GetSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Returns a script that assigns the SettingName parameter, quoted by Code.Quote with a
            // single quote, to the element "SettingValue".
            return JavaScript.ShowScript("_('SettingValue').value=" + Code.Quote(BaseDetail["SettingName"].ToString(), "'") + ";");
        }
        //---------------
        public static void InitialSetting()
        {
            // Registers the Program-type "Display" page in the Setting category. Its item names
            // begin with "App", so SaveSetting's prefix filter saves them when the page is posted.
            ProgramSettingPage TempProgramSettingPage = Application.SettingPages.Add(SettingType.Program, ActionCategory.Setting,
                "Setting", "Display", "Display");
            // AppThemesLoading and AppThemesIndicator are check boxes. AppThemesScheme is a combo
            // box.
            ProgramSettingPageItem TempProgramSettingPageItem = TempProgramSettingPage.Add("AppThemesLoading", Titles.Loading,
                ComponentType.Check);
            //-------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("AppThemesIndicator", Titles.Indicators,
                ComponentType.Check);
            //-------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("AppThemesScheme", Titles.Color, ComponentType.ComboBox);
            // The "Default" choice stores an empty value. Every other choice stores the same text
            // it shows.
            TempProgramSettingPageItem.AddData("Default", "");
            TempProgramSettingPageItem.AddData("Blue", "Blue");
            TempProgramSettingPageItem.AddData("Coffee", "Coffee");
            TempProgramSettingPageItem.AddData("dark", "dark");
        }
        public static void InitialSettingPage()
        {
            // Registers the Platform-type "Page" page. Because it is Platform type, SearchSetting
            // lists it only when the current program id is 0. Every item is a label that links to
            // the base-object editor for one PlatformObject, in a column of 6, with a short note.
            ProgramSettingPage TempProgramSettingPage = Application.SettingPages.Add(SettingType.Platform, ActionCategory.Setting,
                "Setting", "Page", "Page");
            //----------------
            ProgramSettingPageItem TempProgramSettingPageItem = TempProgramSettingPage.Add("Error400", Titles.Error400BadRequest,
                 ComponentType.Label);
            // The enum's ToString gives its member name, so this link becomes
            // "/admin/object/BaseObject/?ObjectName=Error400".
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error400.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            // The note is descriptive text shown with the item. Some items, such as Error403, get
            // an empty note.
            TempProgramSettingPageItem.AddNote("this Page show when Not Valid");
            //-------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("Error403", Titles.NoAccess,
                 ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error403.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("");
            //-------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("Error404", Titles.PageNotFound, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error404.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page show when Page is not find");
            //-------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("Error405", Titles.IsDisabled, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error405.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page show when page no access");
            //-------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("Error500", Titles.Error500ServerError, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Error500.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page show when application is error");
            //--------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("Login", Titles.Login, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Login.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page show when user is Login");
            //------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("DisableUser", Titles.DisableUser, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.DisableUser.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page show when User is not Active");
            //-----------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("ChangePass", Titles.ChangePassword, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ChangePass.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page show when Change Password");
            //-----------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("RecoveryPassword", Titles.Recovery, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.Recovery.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page Show when User Enter News Password via Mobile & via Email");
            //----------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("RecoveryEmail", Titles.RecoveryEmail, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryEmail.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page show when Recovery via Email");
            //-----------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("RecoveryMobile", Titles.RecoveryMobile, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.RecoveryMobile.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page show when Recovery via Mobile");
            //------------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("EmailRecovery", Titles.EmailRecovery, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.EmailRecovery.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Email send when Recovery via email");
            //-----------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("ConfirmMobile", Titles.ConfirmMobile, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ConfirmMobile.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this page show when Send Message then Confirm Mobile");
            //--------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("ConfirmEmail", Titles.ConfirmEmail, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ConfirmEmail.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this page show when Confirm Email");
            //-------------------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("MessageRecovery", Titles.MessageRecovery, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.MessageRecovery.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Message send when Recovery via Mobile");
            //------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("UserInfo", Titles.UserInfo, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserInfo.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page show when user information in dashboard");
            //---------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("UserProfile", Titles.Profile, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserProfile.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page show User Profile");
            //-------------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("UserSummary", Titles.Summary, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.UserSummary.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("This Page show User Summary");
            //-----------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("ReportList", Titles.ReportList, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ReportList.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page Use in Report List");
            //---------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("ReportFilter", Titles.ReportFilter, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.ReportFilter.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page Use in Report Filter");
            //---------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("SelectProgram", Titles.SelectProgram, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/object/BaseObject/?ObjectName=" + PlatformObject.SelectProgram.ToString();
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("this Page Use in Select Program");
        }
        public static void InitialSettingAdvanced()
        {
            // Registers the Program-type "Advanced" page. It has three label items that link to
            // the append, review and reviewuser routes served by Draw.
            ProgramSettingPage TempProgramSettingPage = Application.SettingPages.Add(SettingType.Program, ActionCategory.Setting,
               "Setting", "Advanced", "Advanced");
            //-----------------
            ProgramSettingPageItem TempProgramSettingPageItem = TempProgramSettingPage.Add("AppendSetting", Titles.AppendSetting, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/setting/append/";
            // The image file name is attached as data under the key "Image", not set as an item
            // property.
            TempProgramSettingPageItem.AddData("Image", "Append.png");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("");
            //------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("AppSetting", Titles.User, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/setting/review/";
            TempProgramSettingPageItem.AddData("Image", "view.png");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("");
            //------------
            TempProgramSettingPageItem = TempProgramSettingPage.Add("UserSetting", Titles.UserSetting, ComponentType.Label);
            TempProgramSettingPageItem.ItemAction = "/admin/setting/reviewuser/";
            TempProgramSettingPageItem.AddData("Image", "view.png");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.Column, "6");
            TempProgramSettingPageItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Setting);
            TempProgramSettingPageItem.AddNote("");
        }
    }
}
