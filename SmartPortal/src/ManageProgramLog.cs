/*
 * Serves the admin pages for the program log: a filtered list with level tabs, a detail view,
 * single-entry delete, bulk clearing and a settings page. Initial registers Draw as the handler
 * for BaseUrl and adds a settings page whose buttons call the clear action. Draw reads the action
 * name from the request path and hands off to one private builder. Each builder assembles a tree
 * of AdvObjectItem elements and turns it into markup with ElementCompiler.Compile or
 * UltraPage.ShowPage. Grid events, tabs and buttons point back at sub-paths of BaseUrl, so later
 * requests come through Draw again; BaseUrl is the only shared state.
 */
using SmartPlatform;


internal static class ManageProgramLog
{
    /// <summary>
    /// Root path for the URLs built here. Draw resolves sub-actions relative to it, and GroupProlog
    /// strips its trailing slash before appending tab paths. It is static and writable, so a change
    /// affects every later request.
    /// </summary>
    private static string BaseUrl = "/admin/prolog/";
    /// <summary>
    /// Registers ManageProgramLog under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registers the action with the View and Delete action types, a logged-in user requirement
        // and the admin theme; Draw is the callback for every request under BaseUrl. The returned
        // item then gets its localized title, empty help and the LogManager category.
        ActionItem itm = Application.Add("platform.ManageProgramLog", "ManageProgramLog", Draw, new ActionType[] { ActionType.View, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/prolog.png");
        itm.ActTitle = new AdvObjectPart("language.ManageProgramLog");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.LogManager;
        // Adds the log settings page at registration time. The buttons it creates send clear
        // requests to this same action.
        InitialLogSetting();
    }
    /// <summary>
    /// Runs one sub-action by name. An empty name, or a browser request for show or search, falls
    /// through to build the full list page. Example: a request to show/ whose ActType is not
    /// Browser returns only SearchProLog's grid fragment. The same path opened in a browser gets
    /// the whole page with form, tabs and back link.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // GetActionType reduces the request path under BaseUrl to a sub-action name; an empty
        // result means the root page.
        string ActionName = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionName)
        {
            case "show":
            case "search":
                // Non-browser requests, such as grid paging and tab clicks, receive only the grid
                // fragment. Browser navigation breaks out of the switch so the full page is
                // rendered around the grid.
                if (RunOption.ActType != ActType.Browser)
                {
                    // The fragment is the divProlog element, which the level tabs and the paging
                    // event replace in place.
                    return SearchProLog(User, RunOption, BaseDetail);
                }
                break;
            case "clear":
                return ClearProLog(User, RunOption, BaseDetail);
            case "delete":
                return DeleteProLog(User, RunOption, BaseDetail);
            case "view":
                // Opens one entry in full; the grid's OnViewRow event and its Show button both
                // point here.
                return ShowDetailProLog(User, RunOption, BaseDetail);
            case "quick":
                return QuickProLog(User, RunOption, BaseDetail);
            case "message":
                // Renders a short centred box for one entry, with a Close button meant for
                // dialogs.
                return MessageProLog(User, RunOption, BaseDetail);
            case "archive":
                return ArchiveProLog(User, RunOption, BaseDetail);
            case "unarchive":
                return UnArchiveProLog(User, RunOption, BaseDetail);
            // Reached from the settings link passed to ShowPage by the list and detail pages.
            case "setting":
                return SettingProLog(User, RunOption, BaseDetail);
            // These names are accepted, but they return an empty success result with no content.
            case "country":
                return new ActionResult(ResultType.Success);
            case "browser":
                return new ActionResult(ResultType.Success);
            case "language":
                return new ActionResult(ResultType.Success);
            case "version":
                return new ActionResult(ResultType.Success);
            case "range":
                return new ActionResult(ResultType.Success);
            // The root path breaks out of the switch to build the list page below.
            case "":
                break;
            // Any other name is rejected with an invalid-parameter message instead of falling back
            // to the list page.
            default:
                return new ActionResult(User.Message(Messages.InvalidParameter));
        }
        // Result collects the search form and then the tab list, in that order; ShowPage later
        // wraps it with the page frame and the back link.
        ActionResult Result = new ActionResult(ResultType.Success);

        //Form Search
        using (AdvObjectItem Form = new("Form", ComponentType.Form))
        {
            // The form posts back to BaseUrl itself, so its LogTitle and LogText fields reach
            // SearchProLog through BaseDetail as filters.
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.Background);
            Form.Items = new();
            AdvObjectItem AdvObjectItem = Form.Items.Add("LogDate", ComponentType.Date);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Date));
            AdvObjectItem.FieldType = FieldType.Date;
            AdvObjectItem.AddAttribute(ItemAttribute.Type, "Range");
            AdvObjectItem.AddAttribute(ItemAttribute.ClassSize, 6);
            AdvObjectItem = Form.Items.Add("LogTitle", ComponentType.TextBox);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Caption));
            AdvObjectItem.AddAttribute(ItemAttribute.ClassSize, "6");
            AdvObjectItem = Form.Items.Add("LogText", ComponentType.TextBox);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Details));
            AdvObjectItem.AddAttribute(ItemAttribute.ClassSize, "6");
            // The search button is a submit button with the Search item type, and it names
            // divTabList as the target element for its response.
            AdvObjectItem = Form.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Search));
            AdvObjectItem.Action = new ActionResult("/search/");
            AdvObjectItem.Class.Append(PlatformClass.Active);
            AdvObjectItem.Class.Append(PlatformClass.Button);
            AdvObjectItem.AddAttribute(ItemAttribute.ClassSize, "6");
            AdvObjectItem.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Search.ToString());
            AdvObjectItem.AddAttribute(ItemAttribute.Target, "divTabList");
            Result.Append(ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()));
        }


        // GroupProlog also renders the first page of the grid inside its All tab, so the list is
        // filled on first load without a second request.
        Result.Append(GroupProlog(User, RunOption, BaseDetail));

        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.ModuleLink))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem AdvObjectItem = Links.Items.Add("Back", ComponentType.Button);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            // When the page was opened from the platform settings (_Source equal to platform, in
            // any case), Back returns there and passes the source along. Otherwise it goes to the
            // application list.
            if (string.Equals(BaseDetail.Get("_Source"), "platform", System.StringComparison.OrdinalIgnoreCase))
            {
                AdvObjectItem.Action = User.CreateUrl(RunOption, "/admin/platform/setting/?_source=" + BaseDetail.Get("_Source") );
            }
            else 
            {
                AdvObjectItem.Action = User.CreateUrl(RunOption, "/admin/application/");
            }
           
            AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            // ShowPage is called inside both using blocks, so Links is still undisposed.
            // /admin/prolog/setting/ is passed along, and Draw routes that path to SettingProLog.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ProgramLog), Result, "ManageProLog", "/admin/prolog/setting/", "", Links, BaseDetail);
        }

    }
    /// <summary>
    /// Builds the paged log grid inside divProlog. Filters come from LogType, LogText, LogTitle and
    /// OrderBy in the request and go, with the page index, to ProgramLogHandler.Loads. Draw calls
    /// it directly for non-browser show, search and quick requests, and GroupProlog calls it for
    /// the All tab.
    /// </summary>
    private static ActionResult SearchProLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new("divProlog", ComponentType.Division, HtmlDivisionType.Default))
        {
            Page.Items = new AdvObjectItems();

            // Each filter stays an empty string when its key is absent or empty, so Loads always
            // receives non-null strings.
            string InputType = "";
            if (!BaseDetail.IsNullOrEmpty("LogType"))
            {
                InputType = BaseDetail["LogType"].ToString();
            }
            string InputText = "";
            if (!BaseDetail.IsNullOrEmpty("LogText"))
            {
                InputText = BaseDetail["LogText"].ToString();
            }
            string InputTitle = "";
            if (!BaseDetail.IsNullOrEmpty("LogTitle"))
            {
                InputTitle = BaseDetail["LogTitle"].ToString();
            }
            string OrderBy = "";
            if (!BaseDetail.IsNullOrEmpty("OrderBy"))
            {
                OrderBy = BaseDetail["OrderBy"].ToString();
            }


            // The page index is taken from the raw parameter list. The grid's OnPageChange event
            // posts back to show/ with a new index, which arrives here again.
            int PageIndex = Code.GetPageIndex(BaseDetail.GetList());
            // Items is disposed when this block ends, so the grid is compiled and returned inside
            // the block while the data is still open.
            using (AdvData Items = ProgramLogHandler.Loads(User, RunOption, PageIndex, InputType, InputText, InputTitle, OrderBy))
            {
                AdvObjectItem ItemGrid = Page.Items.Add("Grid", ComponentType.DataGrid);
                ItemGrid.Data = Items;
                // The row limit comes from the application-wide MaxRowCount value.
                ItemGrid.AddAttribute(ItemAttribute.MaxRows, Application.MaxRowCount);
                ItemGrid.AddEvent(ItemEvent.OnPageChange, "/admin/prolog/show/");
                // Bracketed names such as [ProgramLogId] are row columns, filled in for each row
                // when the grid is rendered.
                ItemGrid.AddEvent(ItemEvent.OnViewRow, "/admin/prolog/view/?ProgramLogId=[ProgramLogId]");
                // The row colour rule is passed as the text of the CASE expression built by
                // OnDrawRowColor.
                ItemGrid.AddEvent(ItemEvent.OnDrawRowColor, OnDrawRowColor().ToString());

                // Columns are defined only when there is data. An empty result sets a not-found
                // note, which suggests requesting records, as the page value.
                if (!ItemGrid.Data.Empty())
                {
                    ItemGrid.Items = new AdvObjectItems();
                    AdvObjectItem AdvObjectItem = ItemGrid.Items.Add("Row", ComponentType.ItemRow);
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Number));
                    AdvObjectItem.Value = new ActionResult("[inc(_Index)]");
                    AdvObjectItem.ItemWidth = 35;
                    AdvObjectItem = ItemGrid.Items.Add("ProgramLogId", ComponentType.ItemRow);
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.CODE));
                    AdvObjectItem.ItemWidth = 50;
                    AdvObjectItem = ItemGrid.Items.Add("BusinessName", ComponentType.ItemRow);
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Business));
                    AdvObjectItem.ItemWidth = 75;
                    AdvObjectItem = ItemGrid.Items.Add("ProgramName", ComponentType.ItemRow);
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Program));
                    AdvObjectItem.ItemWidth = 75;
                    AdvObjectItem = ItemGrid.Items.Add("ProgramVersion", ComponentType.ItemRow);
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Version));
                    AdvObjectItem.ItemWidth = 35;
                    // The Object and Action columns link to the object editor and the option
                    // editor. The links are built from the row's ObjectName, ObjectId,
                    // ObjectAction and ProgramId columns and open as links.
                    AdvObjectItem = ItemGrid.Items.Add("Object", ComponentType.ItemRow);
                    AdvObjectItem.ItemWidth = 75;
                    AdvObjectItem.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectName=[ObjectName]&ProgramId=[ProgramId]");
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.OBJECT));
                    AdvObjectItem.Value = new ActionResult("[ObjectName]");
                    AdvObjectItem.AddAttribute(ItemAttribute.ItemType, Ultra_Type.LinkOpen);

                    AdvObjectItem = ItemGrid.Items.Add("Action", ComponentType.ItemRow);
                    AdvObjectItem.ItemWidth = 75;
                    AdvObjectItem.Action = User.CreateUrl(RunOption, "/admin/object/option/?ObjectId=[ObjectId]&ProgramId=[ProgramId]&OptionName=[ObjectAction]");
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Action));
                    AdvObjectItem.Value = new ActionResult("[ObjectAction]");
                    AdvObjectItem.AddAttribute(ItemAttribute.ItemType, Ultra_Type.LinkOpen);

                    // The log time uses a Date component with the DateTime field type, so it is
                    // formatted with its time as well as its date.
                    AdvObjectItem = ItemGrid.Items.Add("LogDate", ComponentType.Date);
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.TIME));
                    AdvObjectItem.ItemWidth = 100;
                    AdvObjectItem.FieldType = FieldType.DateTime;
                    AdvObjectItem = ItemGrid.Items.Add("LogTitle", ComponentType.ItemRow);
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Caption));
                    AdvObjectItem.ItemWidth = 150;
                    AdvObjectItem = ItemGrid.Items.Add("LogText", ComponentType.ItemRow);
                    // The description column shows the expression [left(LogText,100)] instead of
                    // the raw column; the full text is on the detail view.
                    AdvObjectItem.Value = new ActionResult("[left(LogText,100)]");
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Description));
                    AdvObjectItem.ItemWidth = 250;
                    // Show opens this entry's detail view (view/, handled by ShowDetailProLog) as
                    // a dialog, with width and height attributes of 0.6.
                    AdvObjectItem = ItemGrid.Items.Add("Show", ComponentType.Button, HtmlButtonType.Default);
                    AdvObjectItem.ItemWidth = 35;
                    AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/view/?ProgramLogId=[ProgramLogId]");
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.View));
                    AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Show.png");
                    AdvObjectItem.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Dialog.ToString());
                    AdvObjectItem.AddAttribute(ItemAttribute.ImageWidth, 0.6);
                    AdvObjectItem.AddAttribute(ItemAttribute.ImageHeight, 0.6);
                    // Viewer opens the web log entry named by the row's WebLogId column, also as a
                    // dialog.
                    AdvObjectItem = ItemGrid.Items.Add("Viewer", ComponentType.Button, HtmlButtonType.Default);
                    AdvObjectItem.ItemWidth = 35;
                    AdvObjectItem.Action = User.CreateUrl(RunOption, "/admin/webLog/view/?WebLogId=[WebLogId]");
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.VIEW));
                    AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Viewer.png");
                    AdvObjectItem.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Dialog.ToString());
                    AdvObjectItem.AddAttribute(ItemAttribute.ImageWidth, 0.6);
                    AdvObjectItem.AddAttribute(ItemAttribute.ImageHeight, 0.6);
                    // Delete sends a command to delete/ with the row id. DeleteProLog answers with
                    // a notice script, not a new page.
                    AdvObjectItem = ItemGrid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Default);
                    AdvObjectItem.ItemWidth = 35;
                    AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramLogId=[ProgramLogId]");
                    AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                    AdvObjectItem.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
                }
                else
                {
                    Page.Value = UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.LogProgram, Messages.NoRecord,
                        new System.Enum[] { Suggestions.RecordRequest });
                }


                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }

        }
    }
    /// <summary>
    /// Builds the level tabs above the grid. Only the All tab is pre-rendered, with SearchProLog's
    /// output as its value. The other tabs run a search command with a logType code and put the
    /// result into divProlog, the grid's container. Codes: 0 critical, 1 error, 2 warning, 3
    /// information, 4 debug, the same numbering ShowDetailProLog uses to name a level.
    /// </summary>
    private static ActionResult GroupProlog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string URL = BaseUrl;
        string TargetId = "divProlog";
        using (AdvObjectItem TabList = new AdvObjectItem("TabList", ComponentType.TabList))
        {
            TabList.Items = new AdvObjectItems();

            // Drops the trailing slash so tab paths join cleanly. In '/admin/prolog/' the last '/'
            // is at index 13, which gives '/admin/prolog' and then
            // '/admin/prolog/Search/?logType=0'.
            if (URL.StartsWith("/")) { URL = URL.Substring(0, URL.LastIndexOf("/")); }

            AdvObjectItem Item = TabList.Items.Add("All", ComponentType.Tab);
            Item.Action = new ActionResult(URL + "/Search/");
            Item.Title = new AdvObjectPart(User.Title(Titles.All));
            Item.AddAttribute(ItemAttribute.Type, HtmlTabType.Default);
            Item.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            Item.AddAttribute(ItemAttribute.Target, TargetId);
            // Rendering this tab's content now avoids an extra request for the default view; the
            // level tabs fetch theirs when clicked.
            Item.Value = SearchProLog(User, RunOption, BaseDetail);
            Item = TabList.Items.Add("Critical", ComponentType.Tab);
            Item.Title = new AdvObjectPart(User.Title(Titles.Critical));
            Item.Action = new ActionResult(URL + "/Search/?logType=0");
            Item.AddAttribute(ItemAttribute.Type, HtmlTabType.Default);
            Item.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            Item.AddAttribute(ItemAttribute.Target, TargetId);

            Item = TabList.Items.Add("Error", ComponentType.Tab);
            Item.Title = new AdvObjectPart(User.Title(Titles.Error));
            Item.Action = new ActionResult(URL + "/Search/?logType=1");
            Item.AddAttribute(ItemAttribute.Type, HtmlTabType.Default);
            Item.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            Item.AddAttribute(ItemAttribute.Target, TargetId);
            Item = TabList.Items.Add("Warning", ComponentType.Tab);
            Item.Title = new AdvObjectPart(User.Title(Titles.Warning));
            Item.Action = new ActionResult(URL + "/Search/?logType=2");
            Item.AddAttribute(ItemAttribute.Type, HtmlTabType.Default);
            Item.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            Item.AddAttribute(ItemAttribute.Target, TargetId);
            Item = TabList.Items.Add("Information", ComponentType.Tab);
            Item.Title = new AdvObjectPart(User.Title(Titles.Infomation));
            Item.Action = new ActionResult(URL + "/Search/?logType=3");
            Item.AddAttribute(ItemAttribute.Type, HtmlTabType.Default);
            Item.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            Item.AddAttribute(ItemAttribute.Target, TargetId);
            Item = TabList.Items.Add("Debug", ComponentType.Tab);
            Item.Title = new AdvObjectPart(User.Title(Titles.Debug));
            Item.Action = new ActionResult(URL + "/Search/?logType=4");
            Item.AddAttribute(ItemAttribute.Type, HtmlTabType.Default);
            Item.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            Item.AddAttribute(ItemAttribute.Target, TargetId);
            return ElementCompiler.Compile(User, RunOption, TabList, RunOption.DrawOption, BaseDetail.GetList());

        }
    }
    /// <summary>
    /// Builds a CASE expression on the row's logType column that gives each row a bottom border and
    /// background in its level's colour. Only codes 0 to 3 have a WHEN branch, so debug rows (4)
    /// and any other code get no style from it.
    /// </summary>
    private static ActionResult OnDrawRowColor()
    {
        ActionResult Result = new("[CASE][logType]");
        Result.Append("[WHEN]0[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--danger);background:var(--danger-lighten)[/DATA][/DETAIL]");
        Result.Append("[WHEN]1[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--error);background:var(--error-lighten)[/DATA][/DETAIL]");
        Result.Append("[WHEN]2[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA][/DETAIL]");
        Result.Append("[WHEN]3[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--information);background:var(--info-lighten)[/DATA][/DETAIL][/CASE]");
        return Result;
    }
    /// <summary>
    /// Deletes many log entries at once through ProgramLogHandler.Clear. It needs the Develops role
    /// and a confirmation, and on both success and failure it replies with a message followed by
    /// the script that JavaScript.ShowPage builds for BaseUrl.
    /// </summary>
    private static ActionResult ClearProLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Without the role, a denied note is returned and Clear is never called.
        if (!RunOption.CheckAccess(User, AccessRole.Develops))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.ClearLog, Messages.Denied,
                  new System.Enum[] { Suggestions.FeatureDenied });
        }
        // Confirm must equal the exact string True under an ordinal, case-sensitive comparison;
        // every clear button built here sends Confirm=True in its URL.
        if (BaseDetail["Confirm"] != null && BaseDetail["Confirm"].ToString() == "True")
        {
            // The ClearType value in the request chooses the clear: a number is a log level (the
            // LogType codes of the type tabs), whose entries are all cleared; a name is a period
            // (Week, Month, All). ClearType.Month is used when it is missing or not recognised.
            ClearType _ClearType = ClearType.Month;
            // -1 is what Clear receives when no level code was given.
            int _LogType = -1;
            if (!BaseDetail.IsNullOrEmpty("ClearType"))
            {
                // int.TryParse writes 0 into _LogType when it fails, so the value is set back to
                // -1; otherwise a period name such as Week would be taken as level 0. Example:
                // ClearType=2 gives _LogType 2 and _ClearType All. ClearType=week gives _LogType
                // -1, and the case-insensitive enum parse then picks the matching name if there is
                // one. ClearType=-3 parses as a number below 0, so Month stays and -3 is passed
                // on.
                if (!int.TryParse(BaseDetail["ClearType"].ToString(), out _LogType))
                {
                    _LogType = -1;
                    if (System.Enum.TryParse(BaseDetail["ClearType"].ToString(), true, out ClearType _ParsedClearType))
                    {
                        _ClearType = _ParsedClearType;
                    }
                }
                else if (_LogType >= 0)
                {
                    _ClearType = ClearType.All;
                }
            }
            SqlResult Result = ProgramLogHandler.Clear(User, RunOption, _ClearType, _LogType);
            if (Result.ResultType == ResultType.Success)
            {
                // The script is appended with ?., so a null script adds nothing to the message.
                return new ActionResult(User.Message(Messages.Success) + JavaScript.ShowPage(BaseUrl, "")?.ToString());
            }
            else
            {
                return new ActionResult(User.Message(Messages.Error) + JavaScript.ShowPage(BaseUrl, "")?.ToString());
            }
        }
        else
        {
            // Without confirmation, only a warning message is returned and nothing is cleared.
            return new ActionResult(User.Message(Messages.Warning));
        }
    }
    /// <summary>
    /// Deletes one entry by the ProgramLogId in the request, which is passed to the handler as a
    /// string. The reply is a notice script: Exclamation with a success message, or Error with a
    /// not-deleted message. An absent id is logged as a warning and answered with an error page
    /// that suggests an edit request.
    /// </summary>
    private static ActionResult DeleteProLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!BaseDetail.IsNullOrEmpty("ProgramLogId"))
        {
            SqlResult Result = ProgramLogHandler.Delete(User, RunOption, BaseDetail["ProgramLogId"].ToString());
            if (Result.ResultType == ResultType.Success)
            {
                return JavaScript.ShowNotice(LogType.Exclamation, User.Title(Titles.Successfully), User.Message(Messages.Success), "");
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.NotDeleted), "");
            }
        }
        else
        {
            // The failed request itself is recorded through Application.Savelog before the error
            // page is returned.
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Information, User.Title(Titles.Warning), User.Message(Messages.NotFound), "");
            return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.NotFound),
                new System.Enum[] { Suggestions.EditRequest });
        }



    }
    /// <summary>
    /// Shows one entry as two tabs. Detail has one card for the message and one for where and by
    /// whom it was logged; Note holds the stored note. An absent id adds a warning notice, and an
    /// id with no row adds a record-not-found message, in place of the tabs. Every path ends in
    /// ShowPage, with a Back button only for browser requests.
    /// </summary>
    private static ActionResult ShowDetailProLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = UltraPage.PageHeader(User, RunOption, (JsonList)BaseDetail.GetList());

        if (!BaseDetail.IsNullOrEmpty("ProgramLogId"))
        {

            using (AdvData Items = ProgramLogHandler.Load(User, RunOption, BaseDetail["ProgramLogId"].ToString()))
            {
                // Only the first row is read; the id is expected to identify one entry.
                if (Items.Read())
                {
                    if (Items["LogType"] != null)
                    {
                        // Replaces the numeric level in the loaded row with its name, so the Code
                        // label below shows, for example, Warning for 2. Codes outside 0 to 4 stay
                        // as they are.
                        switch (Items["LogType"].ToString())
                        {
                            case "0":
                                Items["LogType"] = "CriticalError";
                                break;
                            case "1":
                                Items["LogType"] = "Error";
                                break;
                            case "2":
                                Items["LogType"] = "Warning";
                                break;
                            case "3":
                                Items["LogType"] = "Information";
                                break;
                            case "4":
                                Items["LogType"] = "Debug";
                                break;
                        }
                    }

                    using (AdvObjectItem TabList = new AdvObjectItem("TabList", ComponentType.TabList))
                    {
                        TabList.Items = new AdvObjectItems();
                        AdvObjectItem AdvObjectItem = TabList.Items.Add("Detail", ComponentType.Tab);
                        AdvObjectItem.Items = new AdvObjectItems();
                        AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Detail));
                        AdvObjectItem AdvObjectItemCard = AdvObjectItem.Items.Add("LogCard", ComponentType.Card, HtmlCardType.Description);
                        AdvObjectItemCard.Items = new AdvObjectItems();
                        AdvObjectItem Page = AdvObjectItemCard.Items.Add("Page", ComponentType.Page);
                        Page.Items = new AdvObjectItems();
                        Page.Class.Append("sp-p-flat");
                        // The Code label shows LogType, which by now holds the level name set
                        // above.
                        AdvObjectItem ItemLogTypeName = Page.Items.Add("Code", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.CODE));
                        if (Items["LogType"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["LogType"].ToString());
                        }
                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName = Page.Items.Add("LogTitle", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Caption));
                        if (Items["LogTitle"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["LogTitle"].ToString());
                        }
                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName.ItemIsCompiled = false;
                        ItemLogTypeName = Page.Items.Add("LogTypeName", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Type));
                        if (Items["LogTypeName"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["LogTypeName"].ToString());
                        }
                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName.ItemIsCompiled = false;

                        ItemLogTypeName = Page.Items.Add("Detail", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Details));
                        if (Items["LogText"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["LogText"].ToString());
                        }
                        ItemLogTypeName.ItemIsCompiled = false;

                        AdvObjectItem AdvObjectItemStatus = AdvObjectItem.Items.Add("StatusCard", ComponentType.Card, HtmlCardType.Description);
                        AdvObjectItemStatus.Items = new AdvObjectItems();
                        AdvObjectItem StatusPage = AdvObjectItemStatus.Items.Add("StatusPage", ComponentType.Page);
                        StatusPage.Items = new AdvObjectItems();
                        StatusPage.Class.Append("sp-p-flat");
                        ItemLogTypeName = StatusPage.Items.Add("ProgramName", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Application));
                        if (Items["ProgramName"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["ProgramName"].ToString());
                        }

                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName = StatusPage.Items.Add("BusinessName", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.PARTNER));
                        if (Items["BusinessName"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["BusinessName"].ToString());
                        }
                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName = StatusPage.Items.Add("ObjectName", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Caption));
                        // The object name is both shown and linked to the object editor. The name
                        // is written into the URL directly, while ProgramId stays a bracketed
                        // placeholder.
                        if (!Items.IsNullOrEmpty("ObjectName"))
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["ObjectName"].ToString());
                            ItemLogTypeName.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectName=" + Items["ObjectName"].ToString() + "&ProgramId=[ProgramId]");
                            ItemLogTypeName.AddAttribute(ItemAttribute.ItemType, Ultra_Type.LinkOpen);
                        }
                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName.ItemIsCompiled = false;
                        ItemLogTypeName = StatusPage.Items.Add("ObjectAction", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Type));
                        // The action link needs both ObjectId and ObjectAction. If either is
                        // empty, the label has a title but no value or link.
                        if (!Items.IsNullOrEmpty("ObjectId") && !Items.IsNullOrEmpty("ObjectAction"))
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["ObjectAction"].ToString());
                            ItemLogTypeName.Action = User.CreateUrl(RunOption, "/admin/object/option/?ObjectId=" + Items["ObjectId"].ToString() + "&ProgramId=[ProgramId]&OptionName=" + Items["ObjectAction"].ToString());
                        }
                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName = StatusPage.Items.Add("ObjectTitle", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Caption));
                        if (Items["ObjectTitle"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["ObjectTitle"].ToString());
                        }
                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName.ItemIsCompiled = false;
                        ItemLogTypeName = StatusPage.Items.Add("ProgramVersion", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Version));
                        if (Items["ProgramVersion"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["ProgramVersion"].ToString());
                        }
                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName = StatusPage.Items.Add("Date", ComponentType.Label);
                        ItemLogTypeName.FieldType = FieldType.DateTime;
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Version));
                        if (Items["LogDate"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["LogDate"].ToString());
                        }
                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName = StatusPage.Items.Add("UserName", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.USER));
                        if (Items["UserName"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["UserName"].ToString());
                        }
                        ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        ItemLogTypeName = StatusPage.Items.Add("Client", ComponentType.Label);
                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Client));
                        // Client shows the WeblogId and opens that web log entry in a dialog at
                        // 0.7. Without a WeblogId the label has only its title and no size
                        // attribute.
                        if (Items["WeblogId"] != null)
                        {
                            ItemLogTypeName.Value = new ActionResult(Items["WeblogId"].ToString());
                            ItemLogTypeName.Action = User.CreateUrl(RunOption, "/admin/weblog/view/?WeblogId=" + Items["WeblogId"].ToString());
                            ItemLogTypeName.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Dialog);
                            ItemLogTypeName.AddAttribute(ItemAttribute.ImageWidth, 0.7);
                            ItemLogTypeName.AddAttribute(ItemAttribute.ImageHeight, 0.7);
                            ItemLogTypeName.AddAttribute(ItemAttribute.ClassSize, 4);
                        }
                        AdvObjectItem AdvObjectItemNote = TabList.Items.Add("Note", ComponentType.Tab);
                        AdvObjectItemNote.Items = new AdvObjectItems();
                        AdvObjectItemNote.Title = new AdvObjectPart(User.Title(Titles.Description));
                        // The note is shown as a tree when it is JSON that parses to a non-empty
                        // list. JSON that parses to nothing, and text that is not JSON, is shown
                        // as it is. An empty note leaves the Note tab without items.
                        if (!Items.IsNullOrEmpty("LogNote"))
                        {
                            string note = Items["LogNote"].ToString();
                            if (Code.CheckJson(note))
                            {
                                // Numbers in the note are parsed with the user's number format.
                                using (JsonList list = JsonParser.Parser(note, User.NumberFormat(RunOption), out ActionMessage message))
                                {
                                    if (list != null && list.Count > 0)
                                    {
                                        ItemLogTypeName = AdvObjectItemNote.Items.Add("Note", ComponentType.Label);
                                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Description));
                                        ItemLogTypeName.Value = new ActionResult(Platform.ShowTree(list, "sp-tree", true));
                                        ItemLogTypeName.ItemIsCompiled = false;
                                    }
                                    else
                                    {
                                        ItemLogTypeName = AdvObjectItemNote.Items.Add("Note", ComponentType.Label);
                                        ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Description));
                                        ItemLogTypeName.Value = new ActionResult(note);
                                        ItemLogTypeName.ItemIsCompiled = false;
                                    }
                                }
                            }
                            else
                            {
                                ItemLogTypeName = AdvObjectItemNote.Items.Add("Note", ComponentType.Label);
                                ItemLogTypeName.Title = new AdvObjectPart(User.Title(Titles.Description));
                                ItemLogTypeName.Value = new ActionResult(note);
                                ItemLogTypeName.ItemIsCompiled = false;
                            }
                        }


                        Result.Append(ElementCompiler.Compile(User, RunOption, TabList, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
                else
                {
                    // An id was given, but no row was read for it.
                    Result.Append(User.Message(Messages.RecordNotFound));
                }
            }
        }
        else
        {
            Result.Append(JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.NotFound), ""));
        }

        using (AdvObjectItem Links = new("PageLinks", ComponentType.ModuleLink))
        {
            Links.Items = new();
            // The Back button is added only for browser requests; for any other ActType, Links
            // stays empty.
            if (RunOption.ActType == ActType.Browser)
            {
                AdvObjectItem AdvObjectItem = Links.Items.Add("object", ComponentType.Button, HtmlButtonType.Default);
                AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            }
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ProgramLog), Result, "ManageProLog", "/admin/prolog/setting/", "", Links, BaseDetail);

        }

    }
    /// <summary>
    /// Returns the same grid fragment as SearchProLog, with the same request filters, whatever the
    /// ActType.
    /// </summary>
    private static ActionResult QuickProLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return SearchProLog(User, RunOption, BaseDetail);
    }
    /// <summary>
    /// Builds a centred message box for one entry. The section's data is the loaded record, and the
    /// bracketed [LogType], [LogTitle] and [LogText] values of its children are filled from it.
    /// ProgramLogId must be present, because its value is read with ToString directly.
    /// </summary>
    private static ActionResult MessageProLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new("Page", ComponentType.DivisionDefault))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Section = Page.Items.Add("Section", ComponentType.Section, HtmlSectionType.Default);
            Section.Items = new AdvObjectItems();
            Section.Data = ProgramLogHandler.Load(User, RunOption, BaseDetail["ProgramLogId"].ToString());
            AdvObjectItem AdvObjectItem = Section.Items.Add("Image", ComponentType.Division, HtmlDivisionType.Default);
            AdvObjectItem.Items = new AdvObjectItems();
            AdvObjectItem.Class.Append("sp-center");
            AdvObjectItem = Section.Items.Add("LogImage", ComponentType.Image);
            // The image's value is the level code taken from the record.
            AdvObjectItem.Value = new ActionResult("[LogType]");
            AdvObjectItem = Section.Items.Add("LogTitle", ComponentType.Division, HtmlDivisionType.Default);
            AdvObjectItem.Value = new ActionResult("[LogTitle]");
            AdvObjectItem.Class.Append("sp-center");
            AdvObjectItem.Class.Append("sp-my-3");
            AdvObjectItem.Class.Append("sp-font-exlarge");
            AdvObjectItem.Class.Append("sp-red");
            AdvObjectItem = Section.Items.Add("LogText", ComponentType.Division, HtmlDivisionType.Default);
            AdvObjectItem.Value = new ActionResult("[LogText]");
            AdvObjectItem.Class.Append("sp-center");
            AdvObjectItem = Section.Items.Add("Buttons", ComponentType.Division, HtmlDivisionType.Default);
            AdvObjectItem.Items = new AdvObjectItems();
            AdvObjectItem.Class.Append("sp-center");
            AdvObjectItem AdvObjectItemButton = AdvObjectItem.Items.Add("Close", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItemButton.Title = new AdvObjectPart(User.Title(Titles.Close));
            // Close closes all open dialogs, not just the one holding this box.
            AdvObjectItemButton.Ultra = ElementUltra.ClickCloseDialog("all");
            AdvObjectItemButton.Class.Append(PlatformClass.Active);
            AdvObjectItemButton.Class.Append("sp-btn-close");

            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Accepted as an action name but does no work; it returns an empty success result.
    /// </summary>
    private static ActionResult ArchiveProLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Renders a program form rather than log data: checkboxes and labels bound by FieldName to
    /// program columns, and a Delete button. The button sends a confirmed delete for the bracketed
    /// ProgramId to /admin/program/delete/. The page is shown under that delete path, with a Back
    /// link to /admin/program/.
    /// </summary>
    private static ActionResult UnArchiveProLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        using (AdvObjectItem Form = new("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            AdvObjectItem AdvObjectItem = Form.Items.Add("Visible", ComponentType.CheckBox);
            AdvObjectItem.FieldName = "ProgramVisible";
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Visible));
            AdvObjectItem = Form.Items.Add("Active", ComponentType.CheckBox);
            AdvObjectItem.FieldName = "ProgramActive";
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.STATUS));
            AdvObjectItem = Form.Items.Add("SmartCode", ComponentType.Label);
            AdvObjectItem.FieldName = "ProgramCode";
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.UniqueCode));
            AdvObjectItem = Form.Items.Add("Order", ComponentType.Label);
            AdvObjectItem.FieldName = "ProgramOrder";
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.PriorityOrder));
            AdvObjectItem = Form.Items.Add("Name", ComponentType.Label);
            AdvObjectItem.FieldName = "ProgramName";
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Name));
            AdvObjectItem = Form.Items.Add("Title", ComponentType.Label);
            AdvObjectItem.FieldName = "ProgramTitle";
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Caption));

            AdvObjectItem = Form.Items.Add("Icon", ComponentType.Label);
            AdvObjectItem.FieldName = "ProgramIcon";
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Logo));
            AdvObjectItem.Class.Append("sp-logo-large");
            AdvObjectItem = Form.Items.Add("FileSystem", ComponentType.Image);
            AdvObjectItem.FieldName = "ProgramFile";
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.File));
            AdvObjectItem.Class.Append("sp-logo-large");
            AdvObjectItem = Form.Items.Add("Scheme", ComponentType.Label);
            AdvObjectItem.FieldName = "ProgramSchema";
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Schema));
            AdvObjectItem = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            AdvObjectItem.Class.Append(PlatformClass.Active);
            AdvObjectItem.Class.Append(PlatformClass.Highlight);
            AdvObjectItem.Action = User.CreateUrl(RunOption, "/admin/program/delete/?Confirm=True&ProgramId=[ProgramId]");
            AdvObjectItem.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            AdvObjectItem.AddAttribute(ItemAttribute.Target, "divDeleteProgram");
            // Empty element that receives the Delete command's reply; its id matches the Target
            // attribute set on the button above.
            AdvObjectItem = Form.Items.Add("divDeleteProgram", ComponentType.DivisionDefault);
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.ModuleLink))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                AdvObjectItem.Action = User.CreateUrl(RunOption, "/admin/program/");
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/program/delete/", User.Title(Titles.Delete), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", Links, BaseDetail);
            }
        }


    }
    /// <summary>
    /// Settings page that shows the entry count and three groups of clear buttons: by level, by
    /// period, and the Unknown and User pair. Each button runs a command to clear/ with
    /// Confirm=True, and ClearProLog's reply goes into divSaveMessage, the empty element added
    /// last.
    /// </summary>
    private static ActionResult SettingProLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("page", ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();
            Page.Class.Append("sp-p-flat");

            AdvObjectItem AdvObjectItem = Page.Items.Add("LogCount", ComponentType.Label);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Count));
            // The count is read once, when the page is built.
            AdvObjectItem.Value = new ActionResult(ProgramLogHandler.Count(User, RunOption).ToString());

            AdvObjectItem = Page.Items.Add("Type", ComponentType.DivisionButtonGroup);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Type));
            AdvObjectItem.Items = new AdvObjectItems();
            AdvObjectItem AdvObjectItemButton = AdvObjectItem.Items.Add("Warning", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItemButton.Title = new AdvObjectPart(User.Title(Titles.Warning));
            // ClearType=2 is a level code, so ClearProLog passes clear type All with level 2. The
            // buttons use the same numbering as the list tabs (2 warning, 3 information, 0
            // critical, 1 error), and there is no button for debug (4).
            AdvObjectItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=2&Confirm=True");
            AdvObjectItemButton.Class.Append(PlatformClass.Active);
            AdvObjectItemButton.Class.Append(PlatformClass.Warning);
            AdvObjectItemButton.AddAttribute(ItemAttribute.Target, "divSaveMessage");
            AdvObjectItemButton.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            AdvObjectItemButton = AdvObjectItem.Items.Add("Information", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItemButton.Title = new AdvObjectPart(User.Title(Titles.Infomation));
            AdvObjectItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=3&Confirm=True");
            AdvObjectItemButton.Class.Append(PlatformClass.Active);
            AdvObjectItemButton.Class.Append(PlatformClass.Warning);
            AdvObjectItemButton.AddAttribute(ItemAttribute.Target, "divSaveMessage");
            AdvObjectItemButton.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            AdvObjectItemButton = AdvObjectItem.Items.Add("Critical", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItemButton.Title = new AdvObjectPart(User.Title(Titles.Critical));
            AdvObjectItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=0&Confirm=True");
            AdvObjectItemButton.Class.Append(PlatformClass.Active);
            AdvObjectItemButton.Class.Append(PlatformClass.Warning);
            AdvObjectItemButton.AddAttribute(ItemAttribute.Target, "divSaveMessage");
            AdvObjectItemButton.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            AdvObjectItemButton = AdvObjectItem.Items.Add("Error", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItemButton.Title = new AdvObjectPart(User.Title(Titles.Error));
            AdvObjectItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=1&Confirm=True");
            AdvObjectItemButton.Class.Append(PlatformClass.Active);
            AdvObjectItemButton.Class.Append(PlatformClass.Warning);
            AdvObjectItemButton.AddAttribute(ItemAttribute.Target, "divSaveMessage");
            AdvObjectItemButton.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);

            AdvObjectItem = Page.Items.Add("Date", ComponentType.DivisionButtonGroup);
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.TIME));
            AdvObjectItem.Items = new AdvObjectItems();
            AdvObjectItemButton = AdvObjectItem.Items.Add("Week", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItemButton.Title = new AdvObjectPart(User.Title(Titles.Weekly));
            // Period names go through the case-insensitive enum parse in ClearProLog; Month is
            // also what ClearProLog uses when no ClearType is given.
            AdvObjectItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Week&Confirm=True");
            AdvObjectItemButton.Class.Append(PlatformClass.Active);
            AdvObjectItemButton.Class.Append(PlatformClass.Warning);
            AdvObjectItemButton.AddAttribute(ItemAttribute.Target, "divSaveMessage");
            AdvObjectItemButton.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            AdvObjectItemButton = AdvObjectItem.Items.Add("Month", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItemButton.Title = new AdvObjectPart(User.Title(Titles.Monthly));
            AdvObjectItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Month&Confirm=True");
            AdvObjectItemButton.Class.Append(PlatformClass.Active);
            AdvObjectItemButton.Class.Append(PlatformClass.Warning);
            AdvObjectItemButton.AddAttribute(ItemAttribute.Target, "divSaveMessage");
            AdvObjectItemButton.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            AdvObjectItemButton = AdvObjectItem.Items.Add("All", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItemButton.Title = new AdvObjectPart(User.Title(Titles.All));
            AdvObjectItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=All&Confirm=True");
            AdvObjectItemButton.Class.Append(PlatformClass.Active);
            AdvObjectItemButton.Class.Append(PlatformClass.Warning);
            AdvObjectItemButton.AddAttribute(ItemAttribute.Target, "divSaveMessage");
            AdvObjectItemButton.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            AdvObjectItem AdvObjectItemTypie = Page.Items.Add("Users", ComponentType.DivisionButtonGroup);
            AdvObjectItemTypie.Title = new AdvObjectPart(User.Title(Titles.TIME));
            AdvObjectItemTypie.Items = new AdvObjectItems();
            // Unknown and User are parsed as ClearType names as well; a name with no matching
            // member falls back to Month in ClearProLog.
            AdvObjectItemButton = AdvObjectItemTypie.Items.Add("Unknown", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItemButton.Title = new AdvObjectPart(User.Title(Titles.Unknown));
            AdvObjectItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Unknown&Confirm=True");
            AdvObjectItemButton.Class.Append(PlatformClass.Active);
            AdvObjectItemButton.Class.Append(PlatformClass.Warning);
            AdvObjectItemButton.AddAttribute(ItemAttribute.Target, "divSaveMessage");
            AdvObjectItemButton.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            AdvObjectItemButton = AdvObjectItemTypie.Items.Add("User", ComponentType.Button, HtmlButtonType.Default);
            AdvObjectItemButton.Title = new AdvObjectPart(User.Title(Titles.User));
            AdvObjectItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=User&Confirm=True");
            AdvObjectItemButton.Class.Append(PlatformClass.Active);
            AdvObjectItemButton.Class.Append(PlatformClass.Warning);
            AdvObjectItemButton.AddAttribute(ItemAttribute.Target, "divSaveMessage");
            AdvObjectItemButton.AddAttribute(ItemAttribute.ItemType, Ultra_Type.Command);
            // Receives the reply of every clear button above; its id matches their Target
            // attribute.
            AdvObjectItem = Page.Items.Add("divSaveMessage", ComponentType.DivisionDefault);

            using (AdvObjectItem Links = new("PageLinks", ComponentType.ModuleLink))
            {
                Links.Items = new();
                AdvObjectItem = Links.Items.Add("back", ComponentType.Button, HtmlButtonType.Default);
                AdvObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
                AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                AdvObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/setting/"), User.Title(Titles.ConfigurationSetting), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Option", "", "", Links, BaseDetail);
            }
        }
    }


    /// <summary>
    /// Adds the Prolog page to the general settings, with an AppIsSaveProlog checkbox and three
    /// buttons. Each button carries its URL in ultra-action data with ultra-type run and calls
    /// clear/ with Confirm=True and a period name. The literal /admin/prolog/ path equals BaseUrl's
    /// starting value.
    /// </summary>
    public static void InitialLogSetting()
    {
        ProgramSettingPage SettingPage = Application.SettingPages.Add(SettingType.General,ActionCategory.Active, "Logs", "Prolog", "Prolog");
        ProgramSettingPageItem SettingPageItem = SettingPage.Add("AppIsSaveProlog", Titles.Enable, ComponentType.CheckBox);
        SettingPageItem = SettingPage.Add("DeleteWeek", Titles.Week, ComponentType.Button);
        SettingPageItem.AddData("ultra-action","/admin/prolog/clear/?ClearType=Week&Confirm=True");
        SettingPageItem.AddData("ultra-type","run");
        SettingPageItem.ItemClass.Append(PlatformClass.Active);
        SettingPageItem.ItemClass.Append(PlatformClass.Warning);
        SettingPageItem.AddAttribute(ItemAttribute.ClassSize, "6");
        SettingPageItem = SettingPage.Add("DeleteMonth", Titles.Month, ComponentType.Button);
        SettingPageItem.AddData("ultra-action","/admin/prolog/clear/?ClearType=Month&Confirm=True");
        SettingPageItem.AddData("ultra-type","run");
        SettingPageItem.ItemClass.Append(PlatformClass.Active);
        SettingPageItem.ItemClass.Append(PlatformClass.Warning);
        SettingPageItem.AddAttribute(ItemAttribute.ClassSize, "6");
        SettingPageItem = SettingPage.Add("DeleteYear", Titles.Year, ComponentType.Button);
        // The name 'year' is lowercase, but ClearProLog parses names ignoring case. If ClearType
        // has no such name, the clear uses Month.
        SettingPageItem.AddData("ultra-action","/admin/prolog/clear/?ClearType=year&Confirm=True");
        SettingPageItem.AddData("ultra-type","run");
        SettingPageItem.ItemClass.Append(PlatformClass.Active);
        SettingPageItem.ItemClass.Append(PlatformClass.Warning);
        SettingPageItem.AddAttribute(ItemAttribute.ClassSize, "6");

    }
}
