/*
 * Provides the admin screens for the program log: a searchable, paged list split into tabs by log
 * type, a detail view of one entry, deletion of a single row, and bulk clearing by type, age or
 * user presence. Initial registers ManageProLog as the handler for BaseUrl and adds the log
 * settings page. Every later request enters ManageProLog, which picks a private method from the
 * action name that Code.GetActionType returns. Lists and the detail view read ProgramLogsInfo,
 * while deletes and the row count act on the ProgramLogs table directly. When the current program
 * has a nonzero ProgramId, searches, single deletes and bulk clears are limited to that program's
 * rows.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace SmartPlatform.Prolog
{
    /// <summary>
    /// Holds no state besides BaseUrl, so every method builds its result from the user, the run
    /// option and the request details it is given.
    /// </summary>
    internal static class ProgramLog
    {
        /// <summary>
        /// Root route of these screens, used as the registered action URL, the form target, the
        /// page path given to ShowPage and the base of the tab URLs. Several other URLs are written
        /// out in full, such as "/admin/prolog/show/", "/admin/prolog/view/" and
        /// "/admin/proLog/clear/". If this value changes, those strings must change with it or
        /// their links will leave this handler.
        /// </summary>
        private static string BaseUrl = "/admin/prolog/";
        /// <summary>
        /// Must run before any request reaches ManageProLog, because the Application.Add call is
        /// what binds the BaseUrl route to that method. The action is typed as systemic, protected
        /// and platform, and uses admin themes.
        /// </summary>
        public static void Initial()
        {
            // The ActionItem returned by Add is kept only so that its title can be set to the
            // localized ManageProLog key on the next line.
            ActionItem AcI = Application.Add("platform.ManageProLog", "ManageProLog", ActRun: ManageProLog, ActType: new[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Tools }, SecurityType: SecurityType.Normal, ThemesType: ThemesType.AdminThemes, ActUrl: BaseUrl, ActIcon: "prolog.png");
            AcI.ActTitle = new AdvObjectPart("language.ManageProLog");

            // Registers the settings page after the action, so the page's buttons point at a route
            // that is already bound to ManageProLog.
            InitialLogSetting();

        }
        /// <summary>
        /// Routes one request by action name. Most names lead to a single private method. "show"
        /// and "search" return just the grid when the request runs as ActionType.App, and otherwise
        /// fall through to the "" case, which draws the full page. Any name that no case lists
        /// returns an ErrorNotFindAction message.
        /// </summary>
        public static ActionResult ManageProLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail, ProgramLog.BaseUrl))
            {
                // "show" has no handling of its own and jumps to "search". This is how the grid's
                // OnPaging URL, "/admin/prolog/show/", reaches the same path as a search.
                case "show":
                    goto case "search";
                case "search":
                    // Only an App-type run, the one used for in-page refreshes, returns the bare
                    // grid. Any other run type with "search" redraws the whole page, with the
                    // form, the tabs and the toolbar.
                    if (RunOption.ActType == ActionType.App)
                        return ProgramLog.SearchProLog(User, RunOption, BaseDetail);
                    else
                        goto case "";
                case "clear":
                    return ProgramLog.ClearProLog(User, RunOption, BaseDetail);
                case "delete":
                    return ProgramLog.DeleteProLog(User, RunOption, BaseDetail);
                case "view":
                    return ProgramLog.ShowDetailProLog(User, RunOption, BaseDetail);
                case "quick":
                    return ProgramLog.QuickProLog(User, RunOption, BaseDetail);
                case "archive":
                    return ProgramLog.ArchiveProLog(User, RunOption, BaseDetail);
                case "unarchive":
                    return ProgramLog.UnArchiveProLog(User, RunOption, BaseDetail);
                case "setting":
                    return ProgramLog.SettingProLog(User, RunOption, BaseDetail);
                default:
                    return new ActionResult(User.Message(Messages.ErrorNotFindAction));
                // The empty action is the landing page. It builds the search form, then the tab
                // list whose first tab already holds results, then a toolbar. ShowPage wraps all
                // of them, with "/admin/prolog/setting/" passed as the settings link.
                case "":
                    ActionResult Result = new ActionResult(ResultType.Success);
                    // The form posts to BaseUrl. Its fields are LogDate, LogTitle and LogText,
                    // which SearchProLog reads from BaseDetail. LogDate is given a "Range" type so
                    // that one picker covers a from–to span.
                    using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                    {
                        Form.Action = new ActionResult(ProgramLog.BaseUrl);
                        using (AdvObjectItems Items = Form.Items = new AdvObjectItems())
                        {
                            AdvObjectItem AdvObjectItem = Form.Items.Add("LogDate", ComponentType.DatePicker);
                            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                            AdvObjectItem.FieldType = FieldType.Date;
                            AdvObjectItem.AddAttribute(ItemAttribute.Type, "Range");
                            // ColCount is passed here as the integer 6 and as the string "6" on
                            // the other fields. Both forms are accepted by AddAttribute's object
                            // parameter.
                            AdvObjectItem.AddAttribute(ItemAttribute.ColCount, (object)6);
                            AdvObjectItem = Form.Items.Add("LogTitle", ComponentType.TextBox);
                            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                            AdvObjectItem.AddAttribute(ItemAttribute.ColCount, (object)"6");
                            AdvObjectItem = Form.Items.Add("LogText", ComponentType.TextBox);
                            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                            AdvObjectItem.AddAttribute(ItemAttribute.ColCount, (object)"6");
                            // The Search button posts to "/search/" with page-type behaviour and
                            // targets "divTabList", so the results replace the tab area and not
                            // the whole screen.
                            AdvObjectItem = Form.Items.Add("Search", ComponentType.Button, (Enum)HtmlButtonType.Form);
                            AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Search));
                            AdvObjectItem.Action = new ActionResult("/search/");
                            AdvObjectItem.Class.Append("sp-btn-search");
                            AdvObjectItem.AddAttribute(ItemAttribute.ColCount, (object)"6");
                            AdvObjectItem.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Page.ToString());
                            AdvObjectItem.AddAttribute(ItemAttribute.Ultra_Target, (object)"divTabList");
                            Result.Append(ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail));
                        }
                    }
                    // GroupProlog adds the tab strip after the form. Its "All" tab is filled at
                    // once by running SearchProLog with the same BaseDetail, so any filters
                    // already in the request apply to the first view.
                    Result.Append(ProgramLog.GroupProlog(User, RunOption, BaseDetail));
                    using (AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        Toolbar.Items = new AdvObjectItems();
                        AdvObjectItem advObjectItem;
                        advObjectItem = Toolbar.Items.Add("Back", ComponentType.Button);
                        advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                        // The Back target depends on the "Source" request value, compared without
                        // regard to case. "platform" returns to the platform settings page and
                        // keeps the source value in the query string. Any other value returns to
                        // the application list.
                        if (BaseDetail.GetItem("Source").ToLower() == "platform")
                            advObjectItem.Action = User.CreateUrl(RunOption, "/admin/platform/setting/?_source=" + BaseDetail.GetItem("Source"));
                        else
                            advObjectItem.Action = User.CreateUrl(RunOption, "/admin/application/");
                        advObjectItem.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, ProgramLog.BaseUrl, User.Title(Titles.ManageProLog), Result, "ManageProLog", "/admin/prolog/setting/", "", Toolbar, BaseDetail);
                    }
            }
        }
        /// <summary>
        /// Builds the result grid inside a "divProlog" division and returns it compiled. The query
        /// runs over ProgramLogsInfo with optional filters, always excludes rows whose Deleted flag
        /// is set, sorts by a checked order, and pages with Application.MaxRowCount rows per page.
        /// When no row comes back, the division holds a "no data found" note in place of the grid.
        /// </summary>
        private static ActionResult SearchProLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvObjectItem AdvObjectItem1 = new AdvObjectItem("divProlog", ComponentType.Division, (object)HtmlDivisionType.NoContainer))
            {
                using (AdvSql AdvSql = new AdvSql("ProgramLogsInfo"))
                {
                    // The page index comes from the request through Code.GetPageIndex. The page
                    // size is the application-wide MaxRowCount, and the same number is set as the
                    // grid's PagingCount further down so the pager and the query agree.
                    using (SqlPaging Paging = new SqlPaging(Code.GetPageIndex(BaseDetail), Application.MaxRowCount))
                    {
                        using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
                        {
                            // Program scoping: a ProgramId of 0 means no current program, and
                            // every program's rows are listed. Otherwise only rows whose ProgramId
                            // is that value are listed.
                            if (User.Program(RunOption).ProgramId != 0)
                                AdvSql.Append("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Integer);
                            // Each filter is added only when its request value is present and not
                            // empty. LogType is sent as an integer, so a tab URL such as
                            // "?logType=2" narrows the list to one type, while LogText and
                            // LogTitle are sent as nvarchar values.
                            if (!BaseDetail.IsNullOrEmpty("LogType"))
                                AdvSql.Append("LogType", BaseDetail["LogType"].ToString(), FieldType.Integer);
                            if (!BaseDetail.IsNullOrEmpty("LogText"))
                                AdvSql.Append("LogText", BaseDetail["LogText"].ToString(), FieldType.nvarchar);
                            if (!BaseDetail.IsNullOrEmpty("LogTitle"))
                                AdvSql.Append("LogTitle", BaseDetail["LogTitle"].ToString(), FieldType.nvarchar);
                            // Rows with Deleted set are left out of every search, whatever filters
                            // the caller sends.
                            AdvSql.Append("Deleted", "0", FieldType.Boolean);
                            // When the request has no OrderBy value, the newest entries come first
                            // through "ProgramLogId desc".
                            string OrderBy = BaseDetail["OrderBy"] == null ? "ProgramLogId desc" : BaseDetail["OrderBy"].ToString();
                            // The caller's sort is kept only if it is a comma-separated list of
                            // plain identifiers, each with an optional asc or desc in any letter
                            // case. For example, "LogDate DESC, ProgramLogId" is kept, while
                            // "LogDate desc;" or "left(LogText,5)" fail the match and fall back to
                            // "ProgramLogId desc".
                            if (!Regex.IsMatch(OrderBy, @"^\s*\w+(\s+(asc|desc))?(\s*,\s*\w+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase))
                                OrderBy = "ProgramLogId desc";
                            AdvSql.OrderBy = OrderBy;
                            // The query runs through the business layer of the current run option.
                            // It receives the paging object and the SQL text that AdvSql.Create
                            // builds from the appended filters and the order.
                            AdvObjectItem.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, AdvSql.SqlOption, Paging, AdvSql.Create());
                            AdvObjectItem.AddAttribute(ItemAttribute.PagingCount, (object)Application.MaxRowCount);
                            // Paging calls "/admin/prolog/show/", which ManageProLog treats as a
                            // search. A row click opens the view action with that row's
                            // ProgramLogId put into the URL.
                            AdvObjectItem.AddEvent(ItemEvent.OnPaging, "/admin/prolog/show/");
                            AdvObjectItem.AddEvent(ItemEvent.OnClick, "/admin/prolog/view/?ProgramLogId=[ProgramLogId]");
                            // Row colouring is a per-row template keyed on the log type, taken
                            // from OnDrawRowColor and passed as text.
                            AdvObjectItem.AddEvent(ItemEvent.OnDrawRow, ProgramLog.OnDrawRowColor().ToString());
                            // Columns are defined only when data exists, and the grid is placed in
                            // the division only in this branch, so an empty result shows just the
                            // note.
                            if (!AdvObjectItem.Data.Empty())
                            {
                                AdvObjectItem.Items = new AdvObjectItems();
                                AdvObjectItem AdvObjectItem2 = AdvObjectItem.Items.Add("Row", ComponentType.Label);
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Row));
                                // The Row column shows a running index from the "[inc(_Index)]"
                                // expression and not a stored field.
                                AdvObjectItem2.Value = new ActionResult("[inc(_Index)]");
                                AdvObjectItem2.ItemWidth = new Decimal(35);
                                AdvObjectItem2 = AdvObjectItem.Items.Add("ProgramLogId", ComponentType.Label);
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Code));
                                AdvObjectItem2.ItemWidth = new Decimal(50);
                                AdvObjectItem2 = AdvObjectItem.Items.Add("BusinessName", ComponentType.Label);
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Business));
                                AdvObjectItem2.ItemWidth = new Decimal(75);
                                AdvObjectItem2 = AdvObjectItem.Items.Add("ProgramName", ComponentType.Label);
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Program));
                                AdvObjectItem2.ItemWidth = new Decimal(75);
                                AdvObjectItem2 = AdvObjectItem.Items.Add("ProgramVersion", ComponentType.Label);
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Version));
                                AdvObjectItem2.ItemWidth = new Decimal(35);
                                AdvObjectItem2 = AdvObjectItem.Items.Add("Object", ComponentType.Label);
                                AdvObjectItem2.ItemWidth = new Decimal(75);
                                // The Object and Action columns link into the object editor using
                                // fields of the same row, and the _Blank type opens them apart
                                // from this page. Action needs both ObjectId and ObjectAction to
                                // form its URL.
                                AdvObjectItem2.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectName=[ObjectName]");
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Object));
                                AdvObjectItem2.Value = new ActionResult("[ObjectName]");
                                AdvObjectItem2.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type._Blank);
                                AdvObjectItem2 = AdvObjectItem.Items.Add("Action", ComponentType.Label);
                                AdvObjectItem2.ItemWidth = new Decimal(75);
                                AdvObjectItem2.Action = User.CreateUrl(RunOption, "/admin/object/option/?ObjectId=[ObjectId]&OptionName=[ObjectAction]");
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Action));
                                AdvObjectItem2.Value = new ActionResult("[ObjectAction]");
                                AdvObjectItem2.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type._Blank);
                                AdvObjectItem2 = AdvObjectItem.Items.Add("LogDate", ComponentType.DatePicker);
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Date));
                                AdvObjectItem2.ItemWidth = new Decimal(100);
                                AdvObjectItem2.FieldType = FieldType.DateTime;
                                AdvObjectItem2 = AdvObjectItem.Items.Add("LogTitle", ComponentType.Label);
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Title));
                                AdvObjectItem2.ItemWidth = new Decimal(150);
                                AdvObjectItem2 = AdvObjectItem.Items.Add("LogText", ComponentType.Label);
                                // The Note column shows the "[left(LogText,100)]" expression and
                                // not the raw field, so a long text is cut down in the list while
                                // the view dialog shows it in full.
                                AdvObjectItem2.Value = new ActionResult("[left(LogText,100)]");
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Note));
                                AdvObjectItem2.ItemWidth = new Decimal(250);
                                // The Show and Viewer buttons open dialogs sized by the 0.6 width
                                // and height factors. Show loads this entry's detail view. Viewer
                                // loads the web log entry named by the row's WebLogId.
                                AdvObjectItem2 = AdvObjectItem.Items.Add("Show", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                                AdvObjectItem2.ItemWidth = new Decimal(35);
                                AdvObjectItem2.Action = User.CreateUrl(RunOption, "/admin/prolog/view/?ProgramLogId=[ProgramLogId]");
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Show));
                                AdvObjectItem2.Image = new AdvObjectImage("Show.png");
                                AdvObjectItem2.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Dialog.ToString());
                                AdvObjectItem2.AddAttribute(ItemAttribute.Ultra_Width, (object)0.6);
                                AdvObjectItem2.AddAttribute(ItemAttribute.Ultra_Height, (object)0.6);
                                AdvObjectItem2 = AdvObjectItem.Items.Add("Viewer", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                                AdvObjectItem2.ItemWidth = new Decimal(35);
                                AdvObjectItem2.Action = User.CreateUrl(RunOption, "/admin/webLog/view/?WebLogId=[WebLogId]");
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.View));
                                AdvObjectItem2.Image = new AdvObjectImage("Viewer.png");
                                AdvObjectItem2.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Dialog.ToString());
                                AdvObjectItem2.AddAttribute(ItemAttribute.Ultra_Width, (object)0.6);
                                AdvObjectItem2.AddAttribute(ItemAttribute.Ultra_Height, (object)0.6);
                                // Delete runs the delete action for the row's ProgramLogId with
                                // the Run type, so the reply is processed in place and no new page
                                // is opened.
                                AdvObjectItem2 = AdvObjectItem.Items.Add("Delete", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                                AdvObjectItem2.ItemWidth = new Decimal(35);
                                AdvObjectItem2.Action = User.CreateUrl(RunOption, "/admin/prolog/delete/?ProgramLogId=[ProgramLogId]");
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Delete));
                                AdvObjectItem2.Image = new AdvObjectImage("Delete.png");
                                AdvObjectItem2.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                                AdvObjectItem1.Items = new AdvObjectItems();
                                AdvObjectItem1.Items.Add(AdvObjectItem);
                            }
                            else
                                AdvObjectItem1.Value = UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.ProLog, Messages.NoDataFound, Suggestions.TryAgain);
                        }
                    }
                }
                // The division is compiled on either path. The caller receives grid markup or the
                // note, and never a null value.
                return ElementCompiler.Compile(User, RunOption, AdvObjectItem1, RunOption.DrawOption, BaseDetail);
            }
        }
        /// <summary>
        /// Builds the tab strip above the grid. Every tab targets "divProlog", the division that
        /// SearchProLog renders, and "All" is the only tab whose content is filled at build time.
        /// The other tabs differ only in the logType query value, from 0 for Critical to 4 for
        /// Debug.
        /// </summary>
        private static ActionResult GroupProlog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            string str1 = ProgramLog.BaseUrl;
            string str2 = "divProlog";
            using (AdvObjectItem TabList = new AdvObjectItem("TabList", ComponentType.TabList))
            {
                TabList.Items = new AdvObjectItems();
                string Value = str1 + "&ActionType=Search";
                // BaseUrl begins with "/" and has no "?", so this branch sets the
                // "?ActionType=Search" form of Value.
                if (str1.StartsWith("/") && !str1.Contains('?'))
                    Value = str1 + "?ActionType=Search";
                // Strips everything from the last slash. With BaseUrl "/admin/prolog/", the last
                // "/" is the trailing one, so str1 becomes "/admin/prolog" and the tab URLs come
                // out as "/admin/prolog/Search/..." without a doubled slash.
                if (str1.StartsWith("/"))
                    str1 = str1.Substring(0, str1.LastIndexOf("/"));
                AdvObjectItem advObjectItem;
                advObjectItem = TabList.Items.Add("All", ComponentType.Tab);
                advObjectItem.Action = new ActionResult(str1 + "/Search/");
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.All));
                advObjectItem.AddAttribute(ItemAttribute.Type, (object)HtmlTabType.Normal);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Target, (object)str2);
                // Runs the search once while the page is built, so the first tab shows results
                // without a second request. This is the only tab given a Value.
                advObjectItem.Value = ProgramLog.SearchProLog(User, RunOption, BaseDetail);
                advObjectItem = TabList.Items.Add("Critical", ComponentType.Tab);
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Critical));
                // Each tab after "All" only carries a URL, and its content is loaded into
                // divProlog on demand when the tab is run. For example, Critical requests
                // "/admin/prolog/Search/?logType=0".
                advObjectItem.Action = new ActionResult(str1 + "/Search/?logType=0");
                advObjectItem.AddAttribute(ItemAttribute.Type, (object)HtmlTabType.Normal);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Target, (object)str2);
                advObjectItem = TabList.Items.Add("Error", ComponentType.Tab);
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Error));
                advObjectItem.Action = new ActionResult(str1 + "/Search/?logType=1");
                advObjectItem.AddAttribute(ItemAttribute.Type, (object)HtmlTabType.Normal);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Target, (object)str2);
                advObjectItem = TabList.Items.Add("Warning", ComponentType.Tab);
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Warning));
                advObjectItem.Action = new ActionResult(str1 + "/Search/?logType=2");
                advObjectItem.AddAttribute(ItemAttribute.Type, (object)HtmlTabType.Normal);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Target, (object)str2);
                advObjectItem = TabList.Items.Add("Information", ComponentType.Tab);
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Information));
                advObjectItem.Action = new ActionResult(str1 + "/Search/?logType=3");
                advObjectItem.AddAttribute(ItemAttribute.Type, (object)HtmlTabType.Normal);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Target, (object)str2);
                advObjectItem = TabList.Items.Add("Debug", ComponentType.Tab);
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Debug));
                advObjectItem.Action = new ActionResult(str1 + "/Search/?logType=4");
                advObjectItem.AddAttribute(ItemAttribute.Type, (object)HtmlTabType.Normal);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                advObjectItem.AddAttribute(ItemAttribute.Ultra_Target, (object)str2);
                return ElementCompiler.Compile(User, RunOption, TabList, RunOption.DrawOption, BaseDetail);
            }
        }
        /// <summary>
        /// Returns one CASE template over the row's logType. Values 0 to 3 each set a bottom border
        /// and a background from the matching colour variable, for critical, error, warning and
        /// information. Type 4, Debug, and any other value match no WHEN branch and keep the grid's
        /// default row style.
        /// </summary>
        private static ActionResult OnDrawRowColor()
        {
            // The template is split over four Append calls, but it forms a single CASE block. Only
            // the last part closes it with "[/CASE]", so branches must keep this order and must
            // not be compiled separately.
            ActionResult ActionResult = new ActionResult("[CASE][logType][WHEN]0[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--danger);background:var(--danger-lighten)[/DATA][/DETAIL]");
            ActionResult.Append("[WHEN]1[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--error);background:var(--error-lighten)[/DATA][/DETAIL]");
            ActionResult.Append("[WHEN]2[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA][/DETAIL]");
            ActionResult.Append("[WHEN]3[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--information);background:var(--info-lighten)[/DATA][/DETAIL][/CASE]");
            return ActionResult;
        }
        /// <summary>
        /// Deletes many log rows at once after an access check and an explicit confirmation. The
        /// WHERE clause always keeps Deleted=0 and, when a program is current, its ProgramId, and
        /// then adds at most one condition chosen by ClearType.
        /// </summary>
        private static ActionResult ClearProLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // Users without delete access get an error note and nothing runs. The same check
            // guards DeleteProLog.
            if (RunOption.Access.CanDelete != true)
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.ClearProLog, Messages.ErrorNotDeleteAccess, Suggestions.CheckAccess);
            // The delete runs only when Confirm is exactly the string "True", case included. Any
            // other value or a missing value falls through to the CancelSave message at the end.
            if (BaseDetail["Confirm"] != null && BaseDetail["Confirm"].ToString() == "True")
            {
                // Conditions are joined with no spaces, as in "where (Deleted=0)and(ProgramId=5)".
                // SQL Server accepts this form because each part is in parentheses.
                StringBuilder where = new StringBuilder("where (Deleted=0)");
                if (User.Program(RunOption).ProgramId != 0)
                    where.Append("and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")");
                string str1 = BaseDetail["ClearType"].ToString();
                if (str1 != null)
                {
                    // Any ClearType value not listed here, such as the "All" sent by the settings
                    // page, adds no condition, so every row that matches the base clause is
                    // deleted. The value "0" through "3" is copied into the SQL only after it
                    // matches one of those four literal cases.
                    switch (str1)
                    {
                        case "0":
                        case "1":
                        case "2":
                        case "3":
                            where.Append("and(LogType=" + str1 + ")");
                            break;
                        // "User" removes entries that carry a UserId. "Unknown", further down,
                        // removes the entries that have none.
                        case "User":
                            where.Append("and(UserId Is Not null)");
                            break;
                        // The age limits count back from the database server's current time, not
                        // the web server's. For example, "Week" removes entries older than now
                        // minus 7 days.
                        case "Week":
                            where.Append("and(logDate<DATEADD(day,-7,getdate()))");
                            break;
                        case "Month":
                            where.Append("and(logDate<DATEADD(day,-30,getdate()))");
                            break;
                        // The case label is the lower-case "year", which matches the URL built in
                        // InitialLogSetting. Switch matching is case-sensitive, so "Year" would
                        // add no condition.
                        case "year":
                            where.Append("and(logDate<DATEADD(year,-1,getdate()))");
                            break;
                        case "Unknown":
                            where.Append("and(UserId Is null)");
                            break;
                    }
                }
                using (SqlOption Option = new SqlOption())
                {
                    // Success depends on the ResultId of RunSQL being above zero. In that case the
                    // user gets the delete message together with script that shows BaseUrl again.
                    // Any other result falls through to the CancelSave message below.
                    if (User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Delete From ProgramLogs " + where?.ToString()).ResultId > 0L)
                        return new ActionResult(User.Message(Messages.SuccessDelete) + JavaScript.ShowPage(ProgramLog.BaseUrl)?.ToString());
                }
            }
            return new ActionResult(User.Message(Messages.CancelSave));
        }
        /// <summary>
        /// Deletes one log row by id. The id must parse as a long, so only a number is put into the
        /// SQL text, and a current program limits the delete to its own rows.
        /// </summary>
        private static ActionResult DeleteProLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            if (RunOption.Access.CanDelete != true)
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.ProLog, Messages.ErrorNotDeleteAccess, Suggestions.CheckAccess);
            if (!BaseDetail.IsNullOrEmpty("ProgramLogId") && long.TryParse(BaseDetail["ProgramLogId"].ToString(), out long ProgramLogId))
            {
                StringBuilder where = new StringBuilder("where (ProgramLogId=" + ProgramLogId.ToString() + ")");
                if (User.Program(RunOption).ProgramId != 0)
                    where.Append("and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")");
                using (SqlOption Option = new SqlOption())
                {
                    // The result of RunSQL is not read. The success notice below is returned
                    // whenever the id parsed, even if no row matched the id and the program.
                    User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Delete From ProgramLogs " + where.ToString());
                }
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "");
            }
            // A missing or non-numeric id is recorded as a warning through Application.Savelog
            // before the error page is returned.
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam));
            return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorNotEnoughParam));
        }
        /// <summary>
        /// Shows one entry in two tabs: Detail, with the fields of the row, and Note, with LogNote.
        /// The body starts with the page header and is then wrapped by ShowPage. Three outcomes are
        /// possible: the tabs when the row is found, an ErrorFindProgramLog message when it is not,
        /// or a warning notice when the id is missing or not a number.
        /// </summary>
        private static ActionResult ShowDetailProLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            ActionResult ActionResult = UltraPage.PageHeader(User, RunOption, BaseDetail);
            if (!BaseDetail.IsNullOrEmpty("ProgramLogId") && long.TryParse(BaseDetail["ProgramLogId"].ToString(), out long ProgramLogId))
            {
                using (SqlOption SqlOption = new SqlOption())
                {
                    // The id is a parsed long, so the text of this query only ever takes a number.
                    // Reading from ProgramLogsInfo gives the joined name columns, such as
                    // ProgramName, BusinessName and UserName, that ProgramLogs alone would not
                    // supply.
                    using (AdvData ProgramLog = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * From ProgramLogsInfo where ProgramLogId=" + ProgramLogId.ToString()))
                    {
                        if (ProgramLog.Read())
                        {
                            // Replaces the numeric LogType in the read row with a name before it
                            // is shown. For example, "2" becomes "Warning". A value outside 0 to 4
                            // is left as it is and shown as the number.
                            if (ProgramLog["LogType"] != null)
                            {
                                switch (ProgramLog["LogType"].ToString())
                                {
                                    case "0":
                                        ProgramLog["LogType"] = (object)"CriticalError";
                                        break;
                                    case "1":
                                        ProgramLog["LogType"] = (object)"Error";
                                        break;
                                    case "2":
                                        ProgramLog["LogType"] = (object)"Warning";
                                        break;
                                    case "3":
                                        ProgramLog["LogType"] = (object)"Information";
                                        break;
                                    case "4":
                                        ProgramLog["LogType"] = (object)"Debug";
                                        break;
                                }
                            }
                            using (AdvObjectItem TabList = new AdvObjectItem("TabList", ComponentType.TabList))
                            {
                                TabList.Items = new AdvObjectItems();
                                AdvObjectItem Tab1 = TabList.Items.Add("Detail", ComponentType.Tab);
                                Tab1.Items = new AdvObjectItems();
                                Tab1.Title = new AdvObjectPart(User.Title(Titles.Detail));
                                AdvObjectItem Page = Tab1.Items.Add("Page", ComponentType.Page);
                                Page.Items = new AdvObjectItems();
                                Page.Class.Append("sp-p-flat");
                                AdvObjectItem AdvObjectItem1 = Page.Items.Add("Code", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Code));
                                if (ProgramLog["LogType"] != null)
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["LogType"].ToString());
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1 = Page.Items.Add("ProgramName", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.ProgramName));
                                if (ProgramLog["ProgramName"] != null)
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["ProgramName"].ToString());
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1 = Page.Items.Add("BusinessName", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.BusinessName));
                                if (ProgramLog["BusinessName"] != null)
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["BusinessName"].ToString());
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1 = Page.Items.Add("LogTitle", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Title));
                                if (ProgramLog["LogTitle"] != null)
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["LogTitle"].ToString());
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1.ItemIsCompiled = false;
                                AdvObjectItem1 = Page.Items.Add("ObjectName", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Title));
                                // ObjectName becomes a link to the object editor only when it has
                                // a value. The same holds for ObjectAction, which needs both
                                // ObjectId and ObjectAction to form the option link.
                                if (!ProgramLog.IsNullOrEmpty("ObjectName"))
                                {
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["ObjectName"].ToString());
                                    AdvObjectItem1.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectName=" + ProgramLog["ObjectName"].ToString());
                                    AdvObjectItem1.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type._Blank);
                                }
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1.ItemIsCompiled = false;
                                AdvObjectItem1 = Page.Items.Add("ObjectAction", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Type));
                                if (!ProgramLog.IsNullOrEmpty("ObjectId") && !ProgramLog.IsNullOrEmpty("ObjectAction"))
                                {
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["ObjectAction"].ToString());
                                    AdvObjectItem1.Action = User.CreateUrl(RunOption, "/admin/object/option/?ObjectId=" + ProgramLog["ObjectId"].ToString() + "&OptionName=" + ProgramLog["ObjectAction"].ToString());
                                }
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1 = Page.Items.Add("ObjectTitle", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Title));
                                if (ProgramLog["ObjectTitle"] != null)
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["ObjectTitle"].ToString());
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1.ItemIsCompiled = false;
                                AdvObjectItem1 = Page.Items.Add("LogTypeName", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Type));
                                if (ProgramLog["LogTypeName"] != null)
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["LogTypeName"].ToString());
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1.ItemIsCompiled = false;
                                AdvObjectItem1 = Page.Items.Add("ProgramVersion", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Version));
                                if (ProgramLog["ProgramVersion"] != null)
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["ProgramVersion"].ToString());
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1 = Page.Items.Add("Date", ComponentType.DateLabel);
                                AdvObjectItem1.FieldType = FieldType.DateTime;
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Version));
                                if (ProgramLog["LogDate"] != null)
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["LogDate"].ToString());
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1 = Page.Items.Add("UserName", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.UserName));
                                if (ProgramLog["UserName"] != null)
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["UserName"].ToString());
                                AdvObjectItem1.AddAttribute(ItemAttribute.ColCount, 6);
                                AdvObjectItem1 = Page.Items.Add("Detail", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Text));
                                if (ProgramLog["LogText"] != null)
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["LogText"].ToString());
                                AdvObjectItem1.ItemIsCompiled = false;
                                AdvObjectItem1 = Page.Items.Add("Client", ComponentType.Label);
                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Viewer));
                                // When the row has a WeblogId, the Client label shows it and opens
                                // that web log entry in a dialog sized by the 0.7 width and height
                                // factors. Without one, the label has a title and no value.
                                if (ProgramLog["WeblogId"] != null)
                                {
                                    AdvObjectItem1.Value = new ActionResult(ProgramLog["WeblogId"].ToString());
                                    AdvObjectItem1.Action = User.CreateUrl(RunOption, "/admin/weblog/view/?WeblogId=" + ProgramLog["WeblogId"].ToString());
                                    AdvObjectItem1.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Dialog);
                                    AdvObjectItem1.AddAttribute(ItemAttribute.Ultra_Width, (object)0.7);
                                    AdvObjectItem1.AddAttribute(ItemAttribute.Ultra_Height, (object)0.7);
                                }
                                AdvObjectItem AdvObjectItem2 = TabList.Items.Add("Note", ComponentType.Tab);
                                AdvObjectItem2.Items = new AdvObjectItems();
                                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Note));
                                // LogNote is drawn as a tree only when Code.CheckJson accepts it
                                // and the parser returns at least one entry. For example, a note
                                // of {"a":1} becomes a one-node tree, while plain text or an empty
                                // JSON object is shown as the raw string.
                                if (!ProgramLog.IsNullOrEmpty("LogNote"))
                                {
                                    string str = ProgramLog["LogNote"].ToString();
                                    if (Code.CheckJson(str))
                                    {
                                        // The parser's error text goes to a discard, so a parse
                                        // that fails with a null result takes the raw-string
                                        // branch.
                                        using (DetailList Detail = JsonParser.Parser(User, RunOption, str, out string _))
                                        {
                                            if (Detail != null && Detail.Count > 0)
                                            {
                                                AdvObjectItem1 = AdvObjectItem2.Items.Add("Note", ComponentType.Label);
                                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Note));
                                                AdvObjectItem1.Value = new ActionResult(Platform.ShowTree(Detail, "sp-tree", true));
                                                AdvObjectItem1.ItemIsCompiled = false;
                                            }
                                            else
                                            {
                                                AdvObjectItem1 = AdvObjectItem2.Items.Add("Note", ComponentType.Label);
                                                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Note));
                                                AdvObjectItem1.Value = new ActionResult(str);
                                                AdvObjectItem1.ItemIsCompiled = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        AdvObjectItem1 = AdvObjectItem2.Items.Add("Note", ComponentType.Label);
                                        AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Note));
                                        AdvObjectItem1.Value = new ActionResult(str);
                                        AdvObjectItem1.ItemIsCompiled = false;
                                    }
                                }
                                // The compiled tabs are appended after the header. This line is
                                // reached only when the row was read.
                                ActionResult.Append(ElementCompiler.Compile(User, RunOption, TabList, RunOption.DrawOption, BaseDetail));
                            }
                        }
                        else
                            ActionResult.Append(User.Message(Messages.ErrorFindProgramLog));
                    }
                }
            }
            else
                ActionResult.Append(JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam)));
            using (AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                Toolbar.Items = new AdvObjectItems();
                // The Back link is added only when the run type's underlying value is 0. Other run
                // types, such as a dialog opened from the grid, get an empty toolbar.
                if ((int)RunOption.ActType == 0)
                {
                    AdvObjectItem AdvObjectItem = Toolbar.Items.Add("object", ProgramLog.BaseUrl, User.Title(Titles.Back));
                    AdvObjectItem.Image = new AdvObjectImage("Back.png");
                }
                return UltraPage.ShowPage(User, RunOption, ProgramLog.BaseUrl, User.Title(Titles.ManageProLog), ActionResult, "ManageProLog", "/admin/prolog/setting/", "", Toolbar, BaseDetail);
            }
        }
        /// <summary>
        /// The quick action gives the bare grid for any run type. This differs from "search" in
        /// ManageProLog, which returns the grid only for App runs.
        /// </summary>
        private static ActionResult QuickProLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            return ProgramLog.SearchProLog(User, RunOption, BaseDetail);
        }
        /// <summary>
        /// Returns a bare Success result and reads neither the user nor the request, so the archive
        /// route changes no data here.
        /// </summary>
        private static ActionResult ArchiveProLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }
        /// <summary>
        /// Builds a form whose fields are bound to Program columns, such as ProgramVisible,
        /// ProgramCode and ProgramSchema, with no data source set. It adds a Delete button aimed at
        /// the program setting route, and the page is shown under "/admin/program/setting/delete/".
        /// </summary>
        private static ActionResult UnArchiveProLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
            {
                Form.Items = new AdvObjectItems();
                AdvObjectItem AdvObjectItem1 = Form.Items.Add("Visible", ComponentType.CheckBox);
                AdvObjectItem1.FieldName = "ProgramVisible";
                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.ProgramVisible));
                AdvObjectItem AdvObjectItem2 = Form.Items.Add("Active", ComponentType.CheckBox);
                AdvObjectItem2.FieldName = "ProgramActive";
                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Active));
                AdvObjectItem AdvObjectItem3 = Form.Items.Add("SmartCode", ComponentType.Label);
                AdvObjectItem3.FieldName = "ProgramCode";
                AdvObjectItem3.Title = new AdvObjectPart(User.Title(Titles.SmartCode));
                AdvObjectItem AdvObjectItem4 = Form.Items.Add("Order", ComponentType.Label);
                AdvObjectItem4.FieldName = "ProgramOrder";
                AdvObjectItem4.Title = new AdvObjectPart(User.Title(Titles.Order));
                AdvObjectItem AdvObjectItem5 = Form.Items.Add("Name", ComponentType.Label);
                AdvObjectItem5.FieldName = "ProgramName";
                AdvObjectItem5.Title = new AdvObjectPart(User.Title(Titles.Name));
                AdvObjectItem AdvObjectItem6 = Form.Items.Add("Title", ComponentType.Label);
                AdvObjectItem6.FieldName = "ProgramTitle";
                AdvObjectItem6.Title = new AdvObjectPart(User.Title(Titles.Title));
                AdvObjectItem AdvObjectItem7 = Form.Items.Add("Icon", ComponentType.Label);
                AdvObjectItem7.FieldName = "ProgramIcon";
                AdvObjectItem7.Title = new AdvObjectPart(User.Title(Titles.Icon));
                AdvObjectItem7.Class.Append("sp-logo-large");
                AdvObjectItem AdvObjectItem8 = Form.Items.Add("FileSystem", ComponentType.Picture);
                AdvObjectItem8.FieldName = "ProgramFile";
                AdvObjectItem8.Title = new AdvObjectPart(User.Title(Titles.FileSystem));
                AdvObjectItem8.Class.Append("sp-logo-large");
                AdvObjectItem AdvObjectItem9 = Form.Items.Add("Scheme", ComponentType.Label);
                AdvObjectItem9.FieldName = "ProgramSchema";
                AdvObjectItem9.Title = new AdvObjectPart(User.Title(Titles.Scheme));
                AdvObjectItem AdvObjectItem10 = Form.Items.Add("Delete", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                AdvObjectItem10.Title = new AdvObjectPart(User.Title(Titles.Delete));
                AdvObjectItem10.Class.Append("sp-btn-delete");
                // The Delete URL already holds Confirm=True and a "[ProgramId]" token. Its Run
                // reply is written into the divDeleteProgram division that is added right after
                // it.
                AdvObjectItem10.Action = User.CreateUrl(RunOption, "/admin/program/setting/delete/?Confirm=True&ProgramId=[ProgramId]");
                AdvObjectItem10.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                AdvObjectItem10.AddAttribute(ItemAttribute.Ultra_Target, (object)"divDeleteProgram");
                AdvObjectItem AdvObjectItem11 = Form.Items.Add("divDeleteProgram", ComponentType.Division);
                using (AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Toolbar.Items = new AdvObjectItems();
                    AdvObjectItem advObjectItem0 = Toolbar.Items.Add("Back", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                    advObjectItem0.Action = User.CreateUrl(RunOption, "/admin/program/setting/");
                    advObjectItem0.Title = new AdvObjectPart(User.Title(Titles.Back));
                    advObjectItem0.Image = new AdvObjectImage("Back.png");
                    return UltraPage.ShowPage(User, RunOption, "/admin/program/setting/delete/", User.Title(Titles.Delete), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail), "Program", "", "", Toolbar, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Builds the clearing page: the total row count, then three button groups that each call
        /// the clear action with Confirm=True. The groups split by log type, by age ("Week",
        /// "Month", "All") and by user presence. Every reply lands in the divSaveMessage division
        /// at the bottom of the page.
        /// </summary>
        private static ActionResult SettingProLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("page", ComponentType.Page))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem AdvObjectItem1 = Page.Items.Add("LogCount", ComponentType.Label);
                AdvObjectItem1.Title = new AdvObjectPart(User.Title(Titles.Count));
                using (SqlOption Option = new SqlOption())
                    AdvObjectItem1.Value = new ActionResult(User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select Count(1) as ACount from ProgramLogs", "ACount").ResultId.ToString());
                AdvObjectItem AdvObjectItem2 = Page.Items.Add("Type", ComponentType.Buttons);
                AdvObjectItem2.Title = new AdvObjectPart(User.Title(Titles.Type));
                AdvObjectItem2.Items = new AdvObjectItems();
                AdvObjectItem AdvObjectItem3 = AdvObjectItem2.Items.Add("Warning", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                AdvObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Warning));
                // Type buttons send the numeric codes of ClearProLog, as in 2 for Warning. No
                // button sends 4, and ClearProLog's switch would add no condition for it anyway.
                AdvObjectItem3.Action = User.CreateUrl(RunOption, "/admin/proLog/clear/?ClearType=2&Confirm=True");
                AdvObjectItem3.Class.Append("sp-btn-clean");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Target, (object)"divSaveMessage");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                AdvObjectItem3 = AdvObjectItem2.Items.Add("Information", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                AdvObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Information));
                AdvObjectItem3.Action = User.CreateUrl(RunOption, "/admin/proLog/clear/?ClearType=3&Confirm=True");
                AdvObjectItem3.Class.Append("sp-btn-clean");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Target, (object)"divSaveMessage");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                AdvObjectItem3 = AdvObjectItem2.Items.Add("Critical", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                AdvObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Critical));
                AdvObjectItem3.Action = User.CreateUrl(RunOption, "/admin/proLog/clear/?ClearType=0&Confirm=True");
                AdvObjectItem3.Class.Append("sp-btn-clean");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Target, (object)"divSaveMessage");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                AdvObjectItem3 = AdvObjectItem2.Items.Add("Error", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                AdvObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Error));
                AdvObjectItem3.Action = User.CreateUrl(RunOption, "/admin/proLog/clear/?ClearType=1&Confirm=True");
                AdvObjectItem3.Class.Append("sp-btn-clean");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Target, (object)"divSaveMessage");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                AdvObjectItem AdvObjectItem4 = Page.Items.Add("Date", ComponentType.Buttons);
                AdvObjectItem4.Title = new AdvObjectPart(User.Title(Titles.Date));
                AdvObjectItem4.Items = new AdvObjectItems();
                AdvObjectItem3 = AdvObjectItem4.Items.Add("Week", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                AdvObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Week));
                AdvObjectItem3.Action = User.CreateUrl(RunOption, "/admin/proLog/clear/?ClearType=Week&Confirm=True");
                AdvObjectItem3.Class.Append("sp-btn-clean");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Target, (object)"divSaveMessage");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                AdvObjectItem3 = AdvObjectItem4.Items.Add("Month", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                AdvObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Month));
                AdvObjectItem3.Action = User.CreateUrl(RunOption, "/admin/proLog/clear/?ClearType=Month&Confirm=True");
                AdvObjectItem3.Class.Append("sp-btn-clean");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Target, (object)"divSaveMessage");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                AdvObjectItem3 = AdvObjectItem4.Items.Add("All", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                AdvObjectItem3.Title = new AdvObjectPart(User.Title(Titles.All));
                // "All" matches no case in ClearProLog's switch, so this button deletes every row
                // that has Deleted=0 and belongs to the current program, or every such row of all
                // programs when no program is current.
                AdvObjectItem3.Action = User.CreateUrl(RunOption, "/admin/proLog/clear/?ClearType=All&Confirm=True");
                AdvObjectItem3.Class.Append("sp-btn-clean");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Target, (object)"divSaveMessage");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                AdvObjectItem AdvObjectItem5 = Page.Items.Add("Users", ComponentType.Buttons);
                AdvObjectItem5.Title = new AdvObjectPart(User.Title(Titles.Date));
                AdvObjectItem5.Items = new AdvObjectItems();
                AdvObjectItem3 = AdvObjectItem5.Items.Add("Unknown", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                AdvObjectItem3.Title = new AdvObjectPart(User.Title(Titles.Unknown));
                AdvObjectItem3.Action = User.CreateUrl(RunOption, "/admin/proLog/clear/?ClearType=Unknown&Confirm=True");
                AdvObjectItem3.Class.Append("sp-btn-clean");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Target, (object)"divSaveMessage");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                AdvObjectItem3 = AdvObjectItem5.Items.Add("User", ComponentType.Button, (Enum)HtmlButtonType.Ultra);
                AdvObjectItem3.Title = new AdvObjectPart(User.Title(Titles.User));
                AdvObjectItem3.Action = User.CreateUrl(RunOption, "/admin/proLog/clear/?ClearType=User&Confirm=True");
                AdvObjectItem3.Class.Append("sp-btn-clean");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Target, (object)"divSaveMessage");
                AdvObjectItem3.AddAttribute(ItemAttribute.Ultra_Type, (object)Ultra_Type.Run);
                // Added after all the buttons so it is drawn last. It is the division that their
                // Ultra_Target names, and it shows each clear result there.
                Page.Items.Add("divSaveMessage", ComponentType.Division);
                using (AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Toolbar.Items = new AdvObjectItems();
                    // The back link returns to BaseUrl, which ManageProLog treats as the empty
                    // action and so draws the full list page.
                    AdvObjectItem AdvObjectItem6 = Toolbar.Items.Add("back", ProgramLog.BaseUrl, User.Title(Titles.Back));
                    AdvObjectItem6.Image = new AdvObjectImage("Back.png");
                    return UltraPage.ShowPage(User, RunOption, ProgramLog.BaseUrl + "setting/", User.Title(Titles.Setting), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "Option", "", "", Toolbar, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Adds a "Logs / Prolog" page to the application settings under the Control category. The
        /// page holds the AppIsSaveProlog checkbox and three delete buttons. The buttons send Week,
        /// Month and year clears to the same clear action that SettingProLog uses.
        /// </summary>
        public static void InitialLogSetting()
        {
            ProgramSettingPage SetPage = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Logs", "Prolog", "Prolog");
            // Only the setting key and checkbox are declared here. The value is stored under
            // "AppIsSaveProlog" by the settings system, and this file never reads it.
            ProgramSettingPageItem AdvSet = SetPage.Add("AppIsSaveProlog", Titles.IsSaveProlog, ComponentType.CheckBox);

            AdvSet = SetPage.Add("DeleteWeek", Titles.DeleteWeek, ComponentType.Button);
            // Settings items pass their action as "ultra-action" and "ultra-type" data in place of
            // the Action property. The URL is lower-case "/admin/prolog/", unlike the
            // "/admin/proLog/" of SettingProLog. Both reach the clear action only if routing
            // ignores case.
            AdvSet.AddData("ultra-action", "/admin/prolog/clear/?ClearType=Week&Confirm=True");
            AdvSet.AddData("ultra-type", "run");
            AdvSet.ItemClass.Append("sp-btn-clean");
            AdvSet.AddAttribute(ItemAttribute.ColCount, "6");

            AdvSet = SetPage.Add("DeleteMonth", Titles.DeleteMonth, ComponentType.Button);
            AdvSet.AddData("ultra-action", "/admin/prolog/clear/?ClearType=Month&Confirm=True");
            AdvSet.AddData("ultra-type", "run");
            AdvSet.ItemClass.Append("sp-btn-clean");
            AdvSet.AddAttribute(ItemAttribute.ColCount, "6");

            AdvSet = SetPage.Add("DeleteYear", Titles.DeleteYear, ComponentType.Button);
            // "year" adds an age condition in ClearProLog's switch, so this button removes only
            // entries older than one year that also match the base Deleted and ProgramId
            // conditions.
            AdvSet.AddData("ultra-action", "/admin/prolog/clear/?ClearType=year&Confirm=True");
            AdvSet.AddData("ultra-type", "run");
            AdvSet.ItemClass.Append("sp-btn-clean");
            AdvSet.AddAttribute(ItemAttribute.ColCount, "6");

        }
    }
}
