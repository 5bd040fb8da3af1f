/*
 * Registers an admin page for browsing and purging object log records, and routes each of its
 * requests to a search, detail, clear or chart handler. Initial adds the action under the BaseUrl
 * route and then a settings page with quick purge buttons; ManageObjLog resolves the sub-action
 * and dispatches. The full page comes from Summary, which builds a filter form and embeds the grid
 * that SearchObjLog builds from the same BaseDetail values. The handlers turn request fields into
 * SQL against ObjectLogsInfo (read) or ObjectLogs (delete), then hand a component tree to
 * ElementCompiler or UltraPage for output.
 */
using System;

namespace Platform.Managment
{
    /// <summary>
    /// Manage object logs
    /// </summary>
    internal static class ManageObjectLogs
    {
        /// <summary>
        /// Base url
        /// </summary>
        static string BaseUrl = "/admin/objlog/";

        /// <summary>
        /// Initial Logs
        /// </summary>
        public static void Initial()
        {
            // The action is bound to BaseUrl, so requests under that prefix reach ManageObjLog.
            // The ActionType list marks it as base, protected, platform-level and hidden, and it
            // renders with the admin theme.
            ActionItem Action = Application.Add("platform.ManageObjLog", "ManageObjLog", ManageObjLog, new ActionType[] { ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "weblog.png");
            // The title is set on the returned ActionItem after registration, as a language key
            // rather than a literal string.
            Action.ActTitle = new AdvObjectPart("language.ManageObjLog");

            // The settings page is registered only after the action exists, because its buttons
            // post to the same clear route.
            InitialLogSetting();
        }

        /// <summary>
        /// Entry point for every request under BaseUrl. It returns either a full page, a partial
        /// fragment (grid, dialog content or message), or a not-found message.
        /// </summary>
        public static ActionResult ManageObjLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {

            // Resolves the sub-action for this request relative to BaseUrl. An empty string is
            // handled as the base page itself.
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
            switch (ActionType)
            {
                case "show":
                case "search":
                    // A non-default ActType means the caller wants only the grid, such as a sort
                    // or search refresh into an existing section. Otherwise control jumps to the
                    // empty case and the whole page with its form is rebuilt.
                    if (RunOption.ActType != default)
                    {
                        return SearchObjLog(User, RunOption, BaseDetail);
                    }
                    goto case "";
                // Deletion is guarded inside ClearObjLog by both delete access and an explicit
                // Confirm flag.
                case "clear": return ClearObjLog(User, RunOption, BaseDetail);
                case "view": return ShowObjLog(User, RunOption, BaseDetail);
                // Handled by ChartObjLog, which returns a bare success result with no content.
                case "chart": return ChartObjLog(User, RunOption, BaseDetail);
                case "":
                    // The toolbar holds a single Clear button. It opens the clear route in a 400
                    // by 300 dialog instead of navigating away from the list.
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {

                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem Item = PageLinks.Items.Add("Clear", ComponentType.Button, HtmlButtonType.Ultra);
                        Item.Action = User.CreateUrl(RunOption, "/admin/objlog/Clear/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.ClearObjlog));
                        Item.Image = new AdvObjectImage("Clear.png");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        Item.Width = 400;
                        Item.Height = 300;

                        // ShowPage wraps the Summary output with the localized title, the
                        // "ManageObjLog" identifier and the toolbar.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageObjLog), Summary(User, RunOption, BaseDetail), "ManageObjLog", "", "", PageLinks, BaseDetail);
                    }
            }
            // Reached for any sub-action not listed above.
            return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }

        /// <summary>
        /// Builds the search form plus an embedded result section. Request values already in
        /// BaseDetail take priority over the default shown for each field.
        /// </summary>
        private static ActionResult Summary(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvObjectItem Content = new AdvObjectItem("Page", ComponentType.Division))
            {
                Content.Items = new AdvObjectItems();
                AdvObjectItem Search = Content.Items.Add("Search", ComponentType.Form);
                Search.Action = new ActionResult(BaseUrl);
                Search.Items = new AdvObjectItems();
                AdvObjectItem Item;
                Item = Search.Items.Add("FromDate", ComponentType.DatePicker);
                Item.Title = new AdvObjectPart(User.Title(Titles.StartDate));
                Item.AddAttribute(ItemAttribute.ColCount, "6");
                // The default start date is seven days before now, formatted in the user's zone
                // and calendar.
                if (!BaseDetail.IsNullOrEmpty("FromDate"))
                {
                    Item.Value = new ActionResult(BaseDetail["FromDate"].ToString());
                }
                else
                {
                    Item.Value = new ActionResult(Data.AdvDate.ToString(User.Zone, User.CalendarType, DateTime.Now.AddDays(-7), false));
                }
                Item = Search.Items.Add("FromTime", ComponentType.TimePicker);
                Item.Title = new AdvObjectPart(User.Title(Titles.StartTime));
                Item.AddAttribute(ItemAttribute.ColCount, "6");
                // The time defaults 00:00 and 23:59 make an unchanged form span whole days.
                if (!BaseDetail.IsNullOrEmpty("FromTime"))
                {
                    Item.Value = new ActionResult(BaseDetail["FromTime"].ToString());
                }
                else
                {
                    Item.Value = new ActionResult("00:00");
                }
                Item = Search.Items.Add("ToDate", ComponentType.DatePicker);
                Item.Title = new AdvObjectPart(User.Title(Titles.EndDate));
                Item.AddAttribute(ItemAttribute.ColCount, "6");
                if (!BaseDetail.IsNullOrEmpty("ToDate"))
                {
                    Item.Value = new ActionResult(BaseDetail["ToDate"].ToString());
                }
                else
                {
                    // The default end date is tomorrow, so entries logged today fall inside the
                    // default range.
                    Item.Value = new ActionResult(Data.AdvDate.ToString(User.Zone, User.CalendarType, DateTime.Now.AddDays(1), false));
                }
                Item = Search.Items.Add("ToTime", ComponentType.TimePicker);
                Item.Title = new AdvObjectPart(User.Title(Titles.EndTime));
                Item.AddAttribute(ItemAttribute.ColCount, "6");
                if (!BaseDetail.IsNullOrEmpty("ToTime"))
                {
                    Item.Value = new ActionResult(BaseDetail["ToTime"].ToString());
                }
                else
                {
                    Item.Value = new ActionResult("23:59");
                }
                // The options are filled from the SQL in Action. Per the attributes below,
                // LastName is the visible text and UserId is the submitted value, limited to users
                // with UserModel=1 and not deleted.
                Item = Search.Items.Add("UserId", ComponentType.Select);
                Item.Title = new AdvObjectPart(User.Title(Titles.UserId));
                Item.Action = new ActionResult("Select LastName,UserId from Users where (UserModel=1)and(deleted=0)");
                Item.Value = new ActionResult(ResultType.Success);
                Item.AddAttribute(ItemAttribute.ColCount, "6");
                Item.AddAttribute(ItemAttribute.Title, "LastName");
                Item.AddAttribute(ItemAttribute.Value, "UserId");
                // The button submits the form as a page-type request whose output goes into the
                // main section.
                Item = Search.Items.Add("Search", ComponentType.Button, HtmlButtonType.Form);
                Item.Title = new AdvObjectPart(User.Title(Titles.Search));
                Item.Action = new ActionResult("/search/");
                Item.Class.Append("sp-btn-search");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                Item.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);

                AdvObjectItem SearchResult = Content.Items.Add("SearchResult", ComponentType.Division);
                // The embedded grid is built from BaseDetail alone. On a first visit with no
                // FromDate or ToDate in the request, no date filter is applied, even though the
                // form shows default dates.
                SearchResult.Value = SearchObjLog(User, RunOption, BaseDetail);
                return ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, BaseDetail);
            }
        }

        /// <summary>
        /// Builds two parallel strings from the request. Query collects SQL conditions, and Url
        /// collects the same filters as query-string pairs so the grid's sort event keeps them.
        /// </summary>
        private static ActionResult SearchObjLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            System.Text.StringBuilder Query = new System.Text.StringBuilder();
            System.Text.StringBuilder Url = new System.Text.StringBuilder();

            string UserId = ((BaseDetail["UserId"] == null) ? "" : BaseDetail["UserId"].ToString());
            // The filter is applied only when the value parses as a long. The SQL then receives
            // the re-serialized number, not the raw text, and a non-numeric value is dropped
            // without error.
            if (!string.IsNullOrEmpty(UserId) && long.TryParse(UserId, out long UserIdValue))
            {
                Query.Append("and(UserId=" + UserIdValue.ToString() + ")");
                Url.Append("&UserId=" + UserIdValue.ToString() + "");
            }

            string ObjectId = BaseDetail["ObjectId"] == null ? "" : BaseDetail["ObjectId"].ToString();
            if (!string.IsNullOrEmpty(ObjectId) && long.TryParse(ObjectId, out long ObjectIdValue))
            {
                Query.Append("and(ObjectId=" + ObjectIdValue.ToString() + ")");
                Url.Append("&ObjectId=" + ObjectIdValue.ToString() + "");
            }

            string FromDate = (BaseDetail["FromDate"] == null) ? "" : BaseDetail["FromDate"].ToString();
            string ToDate = (BaseDetail["ToDate"] == null) ? "" : BaseDetail["ToDate"].ToString();
            // The date range applies only when both FromDate and ToDate are present; one date
            // alone adds no date condition.
            if (!string.IsNullOrEmpty(FromDate) && !string.IsNullOrEmpty(ToDate))
            {
                DateTime FrDate;
                DateTime TtDate;
                if (!BaseDetail.IsNullOrEmpty("FromTime"))
                {
                    // An optional time is joined to the date with a single space before parsing,
                    // so a date D with FromTime 08:30 is parsed as "D 08:30".
                    FrDate = Data.AdvDate.StringToDate(User, RunOption, User.CalendarType, FromDate + " " + BaseDetail["FromTime"].ToString(), out _);
                    Url.Append("&FromDate=" + FromDate + " " + BaseDetail["FromTime"].ToString() + "");
                }
                else
                {
                    FrDate = Data.AdvDate.StringToDate(User, RunOption, User.CalendarType, FromDate, out _);
                    Url.Append("&FromDate=" + FromDate + "");
                }

                if (!BaseDetail.IsNullOrEmpty("ToTime"))
                {
                    TtDate = Data.AdvDate.StringToDate(User, RunOption, User.CalendarType, ToDate + " " + BaseDetail["ToTime"].ToString(), out _);
                    Url.Append("&ToDate=" + ToDate + " " + BaseDetail["ToTime"].ToString() + "");
                }
                else
                {
                    TtDate = Data.AdvDate.StringToDate(User, RunOption, User.CalendarType, ToDate, out _);
                    Url.Append("&ToDate=" + ToDate + "");
                }
                // Both bounds are written in the Gregorian calendar whatever calendar the user
                // entered. A bound includes its time part only when a time was supplied, and each
                // bound is wrapped in single quotes for a BETWEEN condition on LogDate.
                Query.Append("and(LogDate between " + Code.Quote(Data.AdvDate.ToString(User.Zone, Data.CalendarType.Gregorian, FrDate, !BaseDetail.IsNullOrEmpty("FromTime")), "'") + " and " + Code.Quote(Data.AdvDate.ToString(User.Zone, Data.CalendarType.Gregorian, TtDate, !BaseDetail.IsNullOrEmpty("ToTime")), "'") + ")");

            }

            // Rows are sorted by ObjectLogId descending (newest first) when OrderBy is absent.
            string Sort = (BaseDetail["OrderBy"] == null) ? "ObjectLogId desc" : BaseDetail["OrderBy"].ToString();
            // OrderBy must be a comma-separated list of single-word column names, each optionally
            // followed by asc or desc (any case). For example, "LogDate desc, UserId" passes,
            // while "LogDate(1)" fails and falls back to the default sort.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Sort, @"^\s*\w+(\s+(asc|desc))?(\s*,\s*\w+(\s+(asc|desc))?)*\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                Sort = "ObjectLogId desc";
            }
            // The Deleted=0 condition is prepended only when at least one filter was added. With
            // no filters the SELECT has no WHERE clause at all.
            if (Query.Length != 0)
            {
                Query = new System.Text.StringBuilder(" where (Deleted=0)" + Query.ToString());
            }

            using (AdvObjectItem Content = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                using (SqlOption SqlOption = new SqlOption())
                {
                    // The page index comes from the request and the page size from
                    // Application.MaxRowCount; the same size is reused below for the paging
                    // attribute and the row offset.
                    using (SqlPaging Paging = new SqlPaging(Code.GetPageIndex(BaseDetail), Application.MaxRowCount))
                    {
                        // The result is stored on Content.Data and is also held as LogData, so it
                        // is disposed when this block ends.
                        using (AdvData LogData = Content.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, Paging, "Select * from ObjectLogsInfo " + Query?.ToString() + " Order by " + Sort))
                        {
                            // Columns are defined only when rows exist; an empty result returns a
                            // note instead of an empty grid.
                            if (!Content.Data.Empty())
                            {
                                Content.Items = new AdvObjectItems();
                                AdvObjectItem Item = Content.Items.Add("Row", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                                // The row number comes from an expression on the internal _Index
                                // counter, not from a database column.
                                Item.Value = new ActionResult("[inc(_Index)]");
                                Item.Width = 35;
                                Item = Content.Items.Add("ObjectLogId", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Code));
                                Item.Width = 50;
                                Item = Content.Items.Add("ObjectName", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                                Item.Width = 75;
                                Item = Content.Items.Add("ObjectTitle", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Title));
                                Item.Width = 75;
                                Item = Content.Items.Add("OptionName", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                                Item.Width = 100;
                                // LogDate is shown with a DatePicker component whose field type is
                                // DateTime.
                                Item = Content.Items.Add("LogDate", ComponentType.DatePicker);
                                Item.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                                Item.Width = 100;
                                Item.FieldType = FieldType.DateTime;
                                Item = Content.Items.Add("LogTime", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.LogTime));
                                Item.Width = 100;
                                Item = Content.Items.Add("LogSql", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Sql));
                                Item.Width = 50;
                                Item = Content.Items.Add("LogAction", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Action));
                                Item.Width = 50;
                                Item = Content.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Ultra);
                                Item.Width = 35;
                                // The bracketed token names the row's ObjectLogId column for each
                                // row's link. The detail opens in a dialog sized at 0.6 of the
                                // width and height.
                                Item.Action = User.CreateUrl(RunOption, "/admin/objLog/view/?ObjectLogId=[ObjectLogId]");
                                Item.Title = new AdvObjectPart(User.Title(Titles.Detail));
                                Item.Image = new AdvObjectImage("Show.png");
                                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                                Item.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                                Item.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

                                // This second button points at the web log view route and uses the
                                // row's webLogId column in its link.
                                Item = Content.Items.Add("Viewer", ComponentType.Button, HtmlButtonType.Ultra);
                                Item.Width = 50;
                                Item.Action = User.CreateUrl(RunOption, "/admin/webLog/view/?webLogId=[webLogId]");
                                Item.Title = new AdvObjectPart(User.Title(Titles.Detail));
                                Item.Image = new AdvObjectImage("Viewer.png");
                                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                                Item.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                                Item.AddAttribute(ItemAttribute.Ultra_Height, 0.6);
                                Content.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                                // The sort event carries the accumulated Url filters, so
                                // re-sorting keeps the current user, object and date filters.
                                Content.AddEvent(ItemEvent.Sort, BaseUrl + Url?.ToString());

                                int pg = Code.GetPageIndex(BaseDetail);
                                // For pages after the first, the starting row offset is passed on.
                                // For example, MaxRowCount 50 on page 3 gives _RowStart 100.
                                if (pg > 1)
                                {
                                    Content.AddAttribute(ItemAttribute._RowStart, Application.MaxRowCount * (pg - 1));
                                }

                                return ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, BaseDetail);
                            }
                            else
                            {
                                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.ObjectLog), "Log is empty", "", "", "");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes ObjectLogs rows by a preset ClearType. It returns a success message with a
        /// reload script, or a cancel message whenever nothing is confirmed or nothing is deleted.
        /// </summary>
        private static ActionResult ClearObjLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // Delete access is checked before any other input is read.
            if (!RunOption.Access.CanDelete)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.ClearProLog), User.Message(Messages.ErrorNotDeleteAccess), "", "", "");
            }
            // Only the exact string "True" confirms. Any other value or a missing Confirm falls
            // through to the cancel message.
            if ((BaseDetail["Confirm"] != null) && (BaseDetail["Confirm"].ToString() == "True"))
            {
                System.Text.StringBuilder Sql = new System.Text.StringBuilder("where (Deleted=0)");
                // A nonzero current ProgramId scopes the purge to that program; ProgramId 0 purges
                // across all programs.
                if (User.Program(RunOption).ProgramId != 0)
                {
                    Sql.Append("and(ProgramId=" + User.Program(RunOption).ProgramId + ")");
                }
                // Each case adds one extra condition. An unlisted ClearType adds none, which
                // leaves only the Deleted and program conditions.
                switch (BaseDetail["ClearType"].ToString())
                {
                    // Week and Month are counted in days from the database server's current time:
                    // 7 and 30 days back.
                    case "Week": Sql.Append("and(logDate<DATEADD(day,-7,getdate()))"); break;
                    case "Month": Sql.Append("and(logDate<DATEADD(day,-30,getdate()))"); break;
                    // Both capitalizations are accepted because the settings page sends lowercase
                    // "year".
                    case "Year":
                    case "year": Sql.Append("and(logDate<DATEADD(year,-1,getdate()))"); break;
                    // These four fixed strings are copied into the SQL verbatim as a logtype
                    // value.
                    case "0":
                    case "1":
                    case "2":
                    case "3": Sql.Append("and(logtype=" + BaseDetail["ClearType"].ToString() + ")"); break;
                    // "Unknown" removes entries without a user, and "User" removes entries that
                    // have one.
                    case "Unknown": Sql.Append("and(UserId Is null)"); break;
                    case "User": Sql.Append("and(UserId Is Not null)"); break;
                }
                using (SqlOption SqlOption = new SqlOption())
                {

                    // A ResultId above zero counts as success. The reply then adds a script that
                    // reloads BaseUrl so the list reflects the deletion.
                    if (User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, "Delete From ObjectLogs " + Sql?.ToString()).ResultId > 0)
                    {
                        return new ActionResult(User.Message(Messages.SuccessDelete) + JavaScript.ShowPage(BaseUrl, ""));
                    }
                }
            }
            return new ActionResult(User.Message(Messages.CancelSave));
        }

        /// <summary>
        /// Shows one log entry in two tabs: its fields, and its LogText note rendered as a tree
        /// when it is JSON.
        /// </summary>
        private static ActionResult ShowObjLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // A missing or unparsable ObjectLogId leaves the id at 0, and the query then runs with
            // ObjectLogId=0.
            long.TryParse(Convert.ToString(BaseDetail["ObjectLogId"]), out long ObjectLogId);
            using (SqlOption SqlOption = new SqlOption())
            {
                // The single matching row is turned into a DetailList keyed by column name.
                using (DetailList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * From ObjectLogsInfo where ObjectLogId=" + ObjectLogId.ToString()).ToRowDetail())
                {

                    // An id that matches no row returns the program-log not-found message.
                    if (Detail.Count > 0)
                    {
                        using (AdvObjectItem Content = new AdvObjectItem("Container", ComponentType.Division))
                        {
                            Content.Items = new AdvObjectItems();
                            AdvObjectItem List = Content.Items.Add("TabList", ComponentType.TabList);
                            List.Items = new AdvObjectItems();
                            AdvObjectItem Tab = List.Items.Add("Detail", ComponentType.Tab);
                            Tab.Items = new AdvObjectItems();
                            AdvObjectItem Detail1 = Tab.Items.Add("Page", ComponentType.Page);
                            Detail1.Items = new AdvObjectItems();
                            AdvObjectItem Item = Detail1.Items.Add("ObjectLogId", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Id));
                            // Each field is filled only when its column is non-null; a null column
                            // leaves a titled but empty label.
                            if (Detail["ObjectLogId"] != null) { Item.Value = new ActionResult(Detail["ObjectLogId"].ToString()); }
                            Item = Detail1.Items.Add("UserId", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.UserId));
                            if (Detail["UserId"] != null) { Item.Value = new ActionResult(Detail["UserId"].ToString()); }
                            Item = Detail1.Items.Add("ProgramId", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
                            if (Detail["ProgramId"] != null) { Item.Value = new ActionResult(Detail["ProgramId"].ToString()); }
                            Item = Detail1.Items.Add("ObjectOptionId", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Option));
                            if (Detail["ObjectOptionId"] != null) { Item.Value = new ActionResult(Detail["ObjectOptionId"].ToString()); }
                            Item = Detail1.Items.Add("LogDate", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                            if (Detail["LogDate"] != null) { Item.Value = new ActionResult(Detail["LogDate"].ToString()); }
                            Item = Detail1.Items.Add("LogTime", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Time));
                            if (Detail["LogTime"] != null) { Item.Value = new ActionResult(Detail["LogTime"].ToString()); }
                            Item = Detail1.Items.Add("LogSql", ComponentType.Label);
                            // The title is built by concatenating the Sql and Count titles.
                            Item.Title = new AdvObjectPart(User.Title(Titles.Sql) + User.Title(Titles.Count));
                            if (Detail["LogSql"] != null) { Item.Value = new ActionResult(Detail["LogSql"].ToString()); }
                            // LogSql and LogAction are both marked IsCompiled = false, as are the
                            // note labels below.
                            Item.IsCompiled = false;
                            Item = Detail1.Items.Add("LogAction", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Action) + User.Title(Titles.Count));
                            if (Detail["LogAction"] != null) { Item.Value = new ActionResult(Detail["LogAction"].ToString()); }
                            Item.IsCompiled = false;

                            // The Text tab is always added, but it stays empty when LogText is
                            // null or empty.
                            AdvObjectItem Text = List.Items.Add("Text", ComponentType.Tab);
                            Text.Items = new AdvObjectItems();
                            Text.Title = new AdvObjectPart(User.Title(Titles.Note));
                            if (!Detail.IsNullOrEmpty("LogText"))
                            {
                                string Note = Detail["LogText"].ToString();
                                // The note is shown as a tree only when CheckJson accepts it and
                                // parsing yields at least one entry. A failed or empty parse falls
                                // back to the raw text.
                                if (Code.CheckJson(Note))
                                {
                                    using (DetailList JsonDetail = JsonParser.Parser(User, RunOption, Note, out _))
                                    {

                                        if (JsonDetail != null && JsonDetail.Count > 0)
                                        {
                                            Item = Text.Items.Add("Text", ComponentType.Label);
                                            Item.Title = new AdvObjectPart(User.Title(Titles.Note));
                                            // ShowTree receives the parsed entries, the "sp-tree"
                                            // class and true.
                                            Item.Value = new ActionResult(Platform.ShowTree(JsonDetail, "sp-tree", true));
                                            Item.IsCompiled = false;
                                        }
                                        else
                                        {
                                            Item = Text.Items.Add("Text", ComponentType.Label);
                                            Item.Title = new AdvObjectPart(User.Title(Titles.Note));
                                            Item.Value = new ActionResult(Note);
                                            Item.IsCompiled = false;
                                        }
                                    }
                                }
                                else
                                {
                                    Item = Text.Items.Add("Text", ComponentType.Label);
                                    Item.Title = new AdvObjectPart(User.Title(Titles.Note));
                                    Item.Value = new ActionResult(Note);
                                    Item.IsCompiled = false;
                                }
                            }

                            // This overload passes null in the position where the other handlers
                            // pass BaseDetail, and passes BaseDetail after it.
                            return ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, null, BaseDetail);
                        }
                    }
                    else
                    {
                        return new ActionResult(User.Message(Messages.ErrorFindProgramLog));
                    }
                }
            }
        }

        /// <summary>
        /// Returns a plain success result without querying logs or building any component.
        /// </summary>
        private static ActionResult ChartObjLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }

        /// <summary>
        /// Adds an Application settings page in the Control category under "Logs". Its options are
        /// the checkbox AppIsSaveObjLog and three purge buttons.
        /// </summary>
        public static void InitialLogSetting()
        {
            var Setting = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Logs", "ObjLog", "ObjLog");
            // Only the setting key and its title are given here; how the value is stored is
            // handled by the settings page.
            SettingPageItem Item = Setting.Add("AppIsSaveObjLog", Titles.IsSaveObjLog, ComponentType.CheckBox);
            Item = Setting.Add("DeleteWeek", Titles.DeleteWeek, ComponentType.Button);
            // The button runs the clear route directly with Confirm=True, so ClearObjLog performs
            // the delete without a confirmation dialog. It is still subject to its delete-access
            // check.
            Item.AddData("ultra-action", "/admin/ObjLog/clear/?ClearType=Week&Confirm=True");
            Item.AddData("ultra-type", "run");
            Item.Class.Append("sp-btn-clean");
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Setting.Add("DeleteMonth", Titles.DeleteMonth, ComponentType.Button);
            Item.AddData("ultra-action", "/admin/ObjLog/clear/?ClearType=Month&Confirm=True");
            Item.AddData("ultra-type", "run");
            Item.Class.Append("sp-btn-clean");
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = Setting.Add("DeleteYear", Titles.DeleteYear, ComponentType.Button);
            // Lowercase "year" matches the "year" case in ClearObjLog and removes entries older
            // than one year.
            Item.AddData("ultra-action", "/admin/ObjLog/clear/?ClearType=year&Confirm=True");
            Item.AddData("ultra-type", "run");
            Item.Class.Append("sp-btn-clean");
            Item.AddAttribute(ItemAttribute.ColCount, "6");
        }
    }
}
