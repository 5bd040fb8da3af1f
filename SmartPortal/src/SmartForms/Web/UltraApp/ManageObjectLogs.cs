/*
 * Serves the admin pages for object logs under one base path. A dispatcher maps each request's
 * action name to a full landing page, a bare search grid, a single-record view or a clear
 * operation. The landing page builds a date, time and user filter form and embeds a first result
 * grid computed from the same request parameters. The search turns those parameters into a SQL
 * where clause and a matching query string that is carried into the paging event. Clearing
 * requires the Clear access role and a Confirm flag, then narrows the delete by program, age and
 * log type. The static BaseUrl is the only field and is read by most methods.
 */
using System;
using System.Text;
using System.Collections.Concurrent;
using System.Threading.Channels;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Web;
using System.Xml.Xsl;
using System.Drawing;
using System.IO.Compression;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;
using System.Diagnostics;
using Microsoft.Win32;


namespace SmartForms.Web.UltraApp
{
    internal static class ManageObjectLogs
    {
        /// <summary>
        /// Root path for the action. The search form, the Clear toolbar link, the paging event and
        /// the post-clear reload are built from it, but the settings buttons and the per-row view
        /// links use their own literal paths, so changing this value does not move those.
        /// </summary>
        private static string BaseUrl = "/admin/objlog/";

        /// <summary>
        /// Initial Logs
        /// </summary>
        public static void Initial()
        {
            // ManageObjLog is passed as the handler delegate, together with the action type flags,
            // the admin theme, BaseUrl and the icon. The returned action item gets its localized
            // title key on the next line.
            ActionItem Action = Application.Add("platform.ManageObjLog", "ManageObjLog", ManageObjLog, new ActionType[] { ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "weblog.png");
            Action.ActTitle = new AdvObjectPart("language.ManageObjLog");

            // Adds the logging switch and the clear buttons, whose routes point back into the
            // clear case of ManageObjLog.
            InitialLogSetting();
        }

        /// <summary>
        /// Routes every request for this action by the name that Code.GetActionType extracts from
        /// the request and BaseUrl.
        /// </summary>
        public static ActionResult ManageObjLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            // A show or search request with ActType.Null is treated as a request for the landing
            // page. It falls into the empty case and gets the full page with toolbar and form,
            // while the same names with an ActType set return only the grid fragment from
            // SearchObjLog.
            if ((ActionType == "show" || ActionType == "search") && RunOption.ActType == ActType.Null)
                ActionType = "";
            switch (ActionType)
            {
                case "show":
                case "search":
                    return SearchObjLog(User, RunOption, BaseDetail);
                case "clear":
                    return ClearObjLog(User, RunOption, BaseDetail);
                case "view":
                    return ShowObjLog(User, RunOption, BaseDetail);
                case "chart":
                    return ChartObjLog(User, RunOption, BaseDetail);
                // Any unrecognized name returns the NoActionType message. Listing default before
                // the empty case does not affect matching, because C# switch cases are matched by
                // value, not by order.
                default:
                    return new ActionResult(User.Message(Messages.NoActionType));
                // Landing page: a toolbar with Back and Clear buttons, plus the block from
                // Summary, which already contains the first grid.
                case "":
                    AdvObjectItem item;
                    // The return sits inside the using block, so PageLinks is disposed only after
                    // ShowPage has produced its result from it.
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.UltraBoard))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        item.Action = User.CreateUrl(RunOption, "/admin/application/");
                        item.Title = new AdvObjectPart(User.Title(Titles.RibbonBack));
                        item.Image = User.CreateIcon(RunOption, "/object/back.png");
                        item = PageLinks.Items.Add("Clear", ComponentType.Button, HtmlButtonType.Button);
                        // The Clear link opens as a view-type button in a 400 by 300 area. The
                        // link carries no Confirm=True, so ClearObjLog answers with the canceled
                        // message unless that parameter is present in the request.
                        item.Action = User.CreateUrl(RunOption, UltraUrl.Combine(BaseUrl, "/Clear/"));
                        item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        item.Image = User.CreateIcon(RunOption, "/object/Clear.png");
                        item.AddAttribute(ItemAttribute.TypeButton, Ultra_Type.View.ToString());
                        item.ItemWidth = 400M;
                        item.ItemHeight = 300M;
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ObjectLog), Summary(User, RunOption, BaseDetail), "ManageObjLog", "", "", PageLinks, BaseDetail);
                    }
            }
        }
        /// <summary>
        /// Builds the filter form and the first result grid as one block. The defaults shown in the
        /// form are display values only: SearchObjLog receives the unchanged BaseDetail, so a
        /// request without dates produces a grid with no date filter.
        /// </summary>
        private static ActionResult Summary(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (AdvObjectItem item = new AdvObjectItem("Page", ComponentType.Block))
            {
                item.Items = new AdvObjectItems();
                AdvObjectItem Search = item.Items.Add("Search", ComponentType.Form);
                Search.Action = User.CreateUrl(RunOption, BaseUrl);
                Search.Items = new AdvObjectItems();
                Search.Class.Append(PlatformClass.FontBold);
                AdvObjectItem subitem = Search.Items.Add("FromDate", ComponentType.DateBox);
                subitem.Title = new AdvObjectPart(User.Title(Titles.FromDate));
                subitem.AddAttribute(ItemAttribute.Width, "6");
                // Request values are echoed back as typed. Otherwise the box shows the server's
                // current time minus seven days, formatted in the user's zone and calendar; for
                // example, opened on the 10th, it shows the 3rd.
                if (!BaseDetail.IsNullOrEmpty("FromDate"))
                    subitem.Value = new ActionResult(BaseDetail["FromDate"].ToString());
                else
                    subitem.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddDays(-7)));
                subitem = Search.Items.Add("FromTime", ComponentType.TimeBox);
                subitem.Title = new AdvObjectPart(User.Title(Titles.FromTime));
                subitem.AddAttribute(ItemAttribute.Width, "6");
                // The defaults of 00:00 here and 23:59 for ToTime make the default range cover
                // whole days.
                if (!BaseDetail.IsNullOrEmpty("FromTime"))
                    subitem.Value = new ActionResult(BaseDetail["FromTime"].ToString());
                else
                    subitem.Value = new ActionResult("00:00");
                subitem = Search.Items.Add("ToDate", ComponentType.DateBox);
                subitem.Title = new AdvObjectPart(User.Title(Titles.ToDate));
                subitem.AddAttribute(ItemAttribute.Width, "6");
                if (!BaseDetail.IsNullOrEmpty("ToDate"))
                    subitem.Value = new ActionResult(BaseDetail["ToDate"].ToString());
                else
                    subitem.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddDays(1)));
                subitem = Search.Items.Add("ToTime", ComponentType.TimeBox);
                subitem.Title = new AdvObjectPart(User.Title(Titles.ToTime));
                subitem.AddAttribute(ItemAttribute.Width, "6");
                if (!BaseDetail.IsNullOrEmpty("ToTime"))
                    subitem.Value = new ActionResult(BaseDetail["ToTime"].ToString());
                else
                    subitem.Value = new ActionResult("23:59");
                // The user picker is filled from UserHandler.Loads, posts UserId as its value and
                // displays LastName.
                subitem = Search.Items.Add("UserId", ComponentType.SelectUser);
                subitem.Title = new AdvObjectPart(User.Title(Titles.User));
                subitem.Data = UserHandler.Loads(User, RunOption);
                subitem.Value = new ActionResult(ResultType.Success);
                subitem.AddAttribute(ItemAttribute.Width, "6");
                subitem.AddAttribute(ItemAttribute.DataValueField, "UserId");
                subitem.AddAttribute(ItemAttribute.DataTextField, "LastName");
                // The submit button sends the form to the /search/ sub-route and names
                // JavaScript.SectionMain as its target section.
                subitem = Search.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
                subitem.Title = new AdvObjectPart(User.Title(Titles.Show));
                subitem.Action = new ActionResult("/search/");
                subitem.Class.Append(PlatformClass.FLeft);
                subitem.Class.Append(PlatformClass.BXXLarge);
                subitem.AddAttribute(ItemAttribute.TypeButton, Ultra_Type.Search.ToString());
                subitem.AddAttribute(ItemAttribute.TargetId, JavaScript.SectionMain);
                AdvObjectItem SearchResult = item.Items.Add("SearchResult", ComponentType.Block);
                // The grid is computed now from the incoming request, so the landing page shows
                // results without a separate search.
                SearchResult.Value = SearchObjLog(User, RunOption, BaseDetail);
                return ElementCompiler.Compile(User, RunOption, item, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
        /// <summary>
        /// Builds the where clause from fragments that each start with "and(". They are later
        /// appended after " where (Deleted=0)", so any new filter must follow the same prefix form
        /// to keep the SQL valid. sUrl collects the same filters as query parameters for the paging
        /// event.
        /// </summary>
        private static ActionResult SearchObjLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            StringBuilder where = new StringBuilder();
            StringBuilder sUrl = new StringBuilder();
            // A missing UserId becomes the empty string and adds no filter. A present value is
            // embedded as a quoted literal with its single quotes doubled, so ab'c becomes
            // 'ab''c'.
            string userid = (BaseDetail["UserId"] == null) ? "" : BaseDetail["UserId"].ToString();
            if (!string.IsNullOrEmpty(userid))
            {
                where.Append("and(UserId='" + userid.Replace("'", "''") + "')");
                sUrl.Append("&UserId=" + userid);
            }
            string objectid = (BaseDetail["ObjectId"] == null) ? "" : BaseDetail["ObjectId"].ToString();
            if (!string.IsNullOrEmpty(objectid))
            {
                where.Append("and(UserId='" + objectid.Replace("'", "''") + "')");
                sUrl.Append("&UserId=" + objectid);
            }
            string strFromDate = (BaseDetail["FromDate"] == null) ? "" : BaseDetail["FromDate"].ToString();
            string strToDate = (BaseDetail["ToDate"] == null) ? "" : BaseDetail["ToDate"].ToString();
            // The date filter is applied only when both FromDate and ToDate are present. A single
            // date on its own is ignored.
            if (!string.IsNullOrEmpty(strFromDate) && !string.IsNullOrEmpty(strToDate))
            {
                // Each bound is parsed in the user's calendar, with the time joined by a space
                // when one was given; parse messages are discarded. Both bounds are then
                // reformatted in CalendarType.MiladyMongmery, including the time only if one was
                // supplied, quoted, and used in a SQL BETWEEN, which includes both ends.
                DateTime FromDate, ToDate;
                if (!BaseDetail.IsNullOrEmpty("FromTime"))
                {
                    FromDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), strFromDate + " " + BaseDetail["FromTime"].ToString(), out _);
                    // The query string stores the date and time joined by a space, so a later page
                    // re-sends them as one FromDate value.
                    sUrl.Append("&FromDate=" + strFromDate + " " + BaseDetail["FromTime"].ToString());
                }
                else
                {
                    FromDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), strFromDate, out _);
                    sUrl.Append("&FromDate=" + strFromDate);
                }
                if (!BaseDetail.IsNullOrEmpty("ToTime"))
                {
                    ToDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), strToDate + " " + BaseDetail["ToTime"].ToString(), out _);
                    sUrl.Append("&ToDate=" + strToDate + " " + BaseDetail["ToTime"].ToString());
                }
                else
                {
                    ToDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), strToDate, out _);
                    sUrl.Append("&ToDate=" + strToDate);
                }
                where.Append("and(LogDate between " + Code.Quote(AdvDate.ToString(User.Zone, CalendarType.MiladyMongmery, FromDate, !BaseDetail.IsNullOrEmpty("FromTime")), "'") + " and " + Code.Quote(AdvDate.ToString(User.Zone, CalendarType.MiladyMongmery, ToDate, !BaseDetail.IsNullOrEmpty("ToTime")), "'") + ")");
            }
            where = new StringBuilder(" where (Deleted=0)" + where.ToString());

            using AdvObjectItem item = new AdvObjectItem("Grid", ComponentType.DataGrid);
            using AdvData Data = item.Data = ObjectLogHandler.Loads(User, RunOption, where, BaseDetail.GetList());
            // An empty result returns a failed note with the text "Log is empty" instead of an
            // empty grid.
            if (!item.Data.Empty())
            {
                item.Items = new AdvObjectItems();
                // Columns are declared only after data is known to exist. Each column's name
                // matches a field of the loaded rows.
                AdvObjectItem trtitle = item.Items.Add("Row", ComponentType.Label);
                trtitle.Title = new AdvObjectPart(User.Title(Titles.Row));
                trtitle.Value = new ActionResult("[inc(_Index)]");
                trtitle.ItemWidth = 35M;
                trtitle = item.Items.Add("ObjectLogId", ComponentType.Label);
                trtitle.Title = new AdvObjectPart(User.Title(Titles.Id));
                trtitle.ItemWidth = 50M;
                trtitle = item.Items.Add("ObjectName", ComponentType.Label);
                // The edit link is built once for all rows, with the bracketed field names
                // ObjectName and ProgramId embedded in the URL.
                trtitle.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectName=[ObjectName]&ProgramId=[ProgramId]");
                trtitle.Title = new AdvObjectPart(User.Title(Titles.ObjectName));
                trtitle.ItemWidth = 75M;
                trtitle = item.Items.Add("ObjectTitle", ComponentType.Label);
                trtitle.Title = new AdvObjectPart(User.Title(Titles.Title));
                trtitle.ItemWidth = 75M;
                trtitle = item.Items.Add("OptionName", ComponentType.Label);
                trtitle.Title = new AdvObjectPart(User.Title(Titles.ObjectName));
                trtitle.ItemWidth = 100M;
                trtitle = item.Items.Add("LogDate", ComponentType.DateBox);
                trtitle.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                trtitle.ItemWidth = 100M;
                trtitle.FieldType = FieldType.nvarchar;
                trtitle = item.Items.Add("LogTime", ComponentType.Label);
                trtitle.Title = new AdvObjectPart(User.Title(Titles.LogTime));
                trtitle.ItemWidth = 100M;
                trtitle = item.Items.Add("LogSql", ComponentType.Label);
                trtitle.Title = new AdvObjectPart(User.Title(Titles.LogSql));
                trtitle.ItemWidth = 50M;
                trtitle = item.Items.Add("LogAction", ComponentType.Label);
                trtitle.Title = new AdvObjectPart(User.Title(Titles.Message));
                trtitle.ItemWidth = 50M;
                // Points at the view route handled by ShowObjLog, passing the row's ObjectLogId.
                trtitle = item.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Button);
                trtitle.ItemWidth = 35M;
                trtitle.Action = User.CreateUrl(RunOption, "/admin/objLog/view/?ObjectLogId=[ObjectLogId]");
                trtitle.Title = new AdvObjectPart(User.Title(Titles.Detail));
                trtitle.Image = User.CreateIcon(RunOption, "/object/Show.png");
                trtitle.AddAttribute(ItemAttribute.TypeButton, Ultra_Type.View.ToString());
                trtitle.AddAttribute(ItemAttribute.IntervalSpeed, 0.6);
                trtitle.AddAttribute(ItemAttribute.IntervalHover, 0.6);
                trtitle = item.Items.Add("Viewer", ComponentType.Button, HtmlButtonType.Button);
                trtitle.ItemWidth = 50M;
                trtitle.Action = User.CreateUrl(RunOption, "/admin/webLog/view/?webLogId=[webLogId]");
                trtitle.Title = new AdvObjectPart(User.Title(Titles.Detail));
                trtitle.Image = User.CreateIcon(RunOption, "/object/Viewer.png");
                trtitle.AddAttribute(ItemAttribute.TypeButton, Ultra_Type.View.ToString());
                trtitle.AddAttribute(ItemAttribute.IntervalSpeed, 0.6);
                trtitle.AddAttribute(ItemAttribute.IntervalHover, 0.6);
                // Pages hold Application.MaxRowCount rows each. For page index 3 with 50 rows per
                // page, the start index is 50 * (3 - 1) = 100. A page index of 1 or less sets no
                // start index, so the grid starts at the first row.
                item.AddAttribute(ItemAttribute.MaxPageRow, Application.MaxRowCount);
                // Changing the page goes back to BaseUrl with the collected filter parameters
                // appended, so later pages keep the same filters.
                item.AddEvent(ItemEvent.OnPageIndexChanged, BaseUrl + sUrl?.ToString());
                int pageindex = Code.GetPageIndex(BaseDetail.GetList());
                if (pageindex > 1)
                    item.AddAttribute(ItemAttribute.Index, Application.MaxRowCount * (pageindex - 1));
                return ElementCompiler.Compile(User, RunOption, item, RunOption.DrawOption, BaseDetail.GetList());
            }
            else
                return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Log), "Log is empty");
        }
        /// <summary>
        /// Deletes only when the Clear access role is granted and Confirm equals the exact,
        /// case-sensitive string "True". Without the role it returns the access-denied note;
        /// without Confirm it returns the canceled message.
        /// </summary>
        private static ActionResult ClearObjLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Clear))
                return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.AccessDenied), User.Message(Messages.AccessDenied));
            else if (BaseDetail["Confirm"] != null && BaseDetail["Confirm"].ToString() == "True")
            {
                // Deleted=0 keeps rows already marked deleted out of the delete. A nonzero
                // ProgramId limits the delete to the current program, while ProgramId 0 adds no
                // program filter.
                StringBuilder where = new StringBuilder("where (Deleted=0)");
                if (User.Program(RunOption).ProgramId != 0)
                    where.Append("and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")");
                // Age is measured on the database clock (getdate()), not on the web server clock.
                // Week means older than 7 days, Month means older than 30 days and Year means
                // older than one year.
                switch (BaseDetail["ClearType"]?.ToString())
                {
                    case "Week":
                        where.Append("and(logDate<DATEADD(day,-7,getdate()))");
                        break;
                    case "Month":
                        where.Append("and(logDate<DATEADD(day,-30,getdate()))");
                        break;
                    case "Year":
                        where.Append("and(logDate<DATEADD(year,-1,getdate()))");
                        break;
                    // A missing or unrecognized ClearType adds no age limit, so every row matching
                    // the remaining filters is deleted.
                    default:
                        break;
                }
                // Only the four literal values "0" to "3" are copied into the SQL, so no other
                // text from this parameter reaches the clause. Unknown and User split rows by
                // whether UserId is null, and any other value leaves the log type unfiltered.
                switch (BaseDetail["logtype"]?.ToString())
                {
                    case "0":
                    case "1":
                    case "2":
                    case "3":
                        where.Append("and(logtype=" + BaseDetail["logtype"].ToString() + ")");
                        break;
                    case "Unknown":
                        where.Append("and(UserId Is null)");
                        break;
                    case "User":
                        where.Append("and(UserId Is Not null)");
                        break;
                    default:
                        break;
                }

                // On a ResultId above zero, the done message is returned together with script that
                // shows BaseUrl again. A ResultId of zero or less falls through to the canceled
                // message below.
                if (ObjectLogHandler.Delete(User, RunOption, where).ResultId > 0)
                    return new ActionResult(User.Message(Messages.ActionDone) + JavaScript.ShowPage(BaseUrl));
            }
            
            return new ActionResult(User.Message(Messages.ActionIsCanceled));
        }
        /// <summary>
        /// Shows one log record in two tabs: its stored fields as labels in the first tab, and
        /// LogText in the second.
        /// </summary>
        private static ActionResult ShowObjLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using AdvData dRow = ObjectLogHandler.Load(User, RunOption, BaseDetail["ObjectLogId"].ToString());
            // If no row is found, the NoRecord message is returned and no page is built.
            if (!dRow.Empty())
            {
                using AdvObjectItem Page = new AdvObjectItem("Container", ComponentType.Block);
                Page.Items = new AdvObjectItems();
                AdvObjectItem Tabs = Page.Items.Add("TabList", ComponentType.Tabs);
                Tabs.Items = new AdvObjectItems();
                AdvObjectItem Tab = Tabs.Items.Add("Detail", ComponentType.Tab);
                Tab.Items = new AdvObjectItems();
                AdvObjectItem MainItem = Tab.Items.Add("Page", ComponentType.Grid);
                MainItem.Items = new AdvObjectItems();
                MainItem.Class.Append("sp-p-flat");
                AdvObjectItem RowItem = MainItem.Items.Add("ObjectLogId", ComponentType.Label);
                RowItem.Title = new AdvObjectPart(User.Title(Titles.ObjectLogId));
                // Each label gets a value only when its field is non-null; otherwise the label is
                // added with its title but no value.
                if (dRow["ObjectLogId"] != null)
                    RowItem.Value = new ActionResult(dRow["ObjectLogId"].ToString());
                RowItem = MainItem.Items.Add("UserId", ComponentType.Label);
                RowItem.Title = new AdvObjectPart(User.Title(Titles.User));
                if (dRow["UserId"] != null)
                    RowItem.Value = new ActionResult(dRow["UserId"].ToString());
                RowItem = MainItem.Items.Add("ProgramId", ComponentType.Label);
                RowItem.Title = new AdvObjectPart(User.Title(Titles.Program));
                if (dRow["ProgramId"] != null)
                    RowItem.Value = new ActionResult(dRow["ProgramId"].ToString());
                RowItem = MainItem.Items.Add("ObjectOptionId", ComponentType.Label);
                RowItem.Title = new AdvObjectPart(User.Title(Titles.Object));
                if (dRow["ObjectOptionId"] != null)
                    RowItem.Value = new ActionResult(dRow["ObjectOptionId"].ToString());
                RowItem = MainItem.Items.Add("LogDate", ComponentType.Label);
                RowItem.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                if (dRow["LogDate"] != null)
                    RowItem.Value = new ActionResult(dRow["LogDate"].ToString());
                RowItem = MainItem.Items.Add("LogTime", ComponentType.Label);
                RowItem.Title = new AdvObjectPart(User.Title(Titles.Time));
                if (dRow["LogTime"] != null)
                    RowItem.Value = new ActionResult(dRow["LogTime"].ToString());
                RowItem = MainItem.Items.Add("LogSql", ComponentType.Label);
                // The SQL and action labels join two localized titles, for example the LogSql
                // title followed by the Edit title.
                RowItem.Title = new AdvObjectPart(User.Title(Titles.LogSql) + User.Title(Titles.Edit));
                if (dRow["LogSql"] != null)
                    RowItem.Value = new ActionResult(dRow["LogSql"].ToString());
                RowItem.ItemIsCompiled = false;
                RowItem = MainItem.Items.Add("LogAction", ComponentType.Label);
                RowItem.Title = new AdvObjectPart(User.Title(Titles.Message) + User.Title(Titles.Edit));
                if (dRow["LogAction"] != null)
                    RowItem.Value = new ActionResult(dRow["LogAction"].ToString());
                RowItem.ItemIsCompiled = false;
                AdvObjectItem JsonTab = Tabs.Items.Add("Text", ComponentType.Tab);
                JsonTab.Items = new AdvObjectItems();
                JsonTab.Title = new AdvObjectPart(User.Title(Titles.Text));
                // An empty or missing LogText leaves the Text tab without items. Otherwise the
                // text is shown as a tree when it passes CheckJson and parses to a non-empty list,
                // and as the raw string in every other case.
                if (!dRow.IsNullOrEmpty("LogText"))
                {
                    string jString = dRow["LogText"].ToString();
                    if (Code.CheckJson(jString))
                    {
                        using JsonList jObj = JsonParser.Parser(jString, User.NumberFormat(RunOption), out ActionMessage _);
                        if (jObj != null && jObj.Count > 0)
                        {
                            RowItem = JsonTab.Items.Add("Text", ComponentType.Label);
                            RowItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                            RowItem.Value = new ActionResult(Platform.ShowTree(jObj, "sp-tree", true));
                            RowItem.ItemIsCompiled = false;
                        }
                        else
                        {
                            RowItem = JsonTab.Items.Add("Text", ComponentType.Label);
                            RowItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                            RowItem.Value = new ActionResult(jString);
                            RowItem.ItemIsCompiled = false;
                        }
                    }
                    else
                    {
                        RowItem = JsonTab.Items.Add("Text", ComponentType.Label);
                        RowItem.Title = new AdvObjectPart(User.Title(Titles.Text));
                        RowItem.Value = new ActionResult(jString);
                        RowItem.ItemIsCompiled = false;
                    }
                }
                // Compilation starts from Page, so both tabs are rendered.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
            }
            else
                return new ActionResult(User.Message(Messages.NoRecord));
        }
        private static ActionResult ChartObjLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }
        /// <summary>
        /// Adds the ObjLog setting page under the log manager category. It holds a switch keyed
        /// AppIsSaveObjLog and three run-type buttons. Each button calls the clear route with
        /// Confirm=True and a ClearType of Week, Month or Year, so pressing it deletes at once,
        /// subject only to the Clear access check. No logtype is sent, so every log type older than
        /// the limit is removed.
        /// </summary>
        public static void InitialLogSetting()
        {
            ProgramSettingPage LoggingSetting = Application.SettingPages.Add(SettingType.Base, ActionCategory.LogManager, "Logs", "ObjLog", "ObjLog");
            ProgramSettingPageItem subitem = LoggingSetting.Add("AppIsSaveObjLog", Titles.Logging, ComponentType.Switch);
            subitem = LoggingSetting.Add("DeleteWeek", Titles.DeleteWeek, ComponentType.Button);
            // The route carries Confirm=True itself, so ClearObjLog takes its delete branch
            // without asking for confirmation.
            subitem.AddData("ultra-action", "/admin/ObjLog/clear/?ClearType=Week&Confirm=True");
            subitem.AddData("ultra-type", "run");
            subitem.ItemClass.Append(PlatformClass.FLeft);
            subitem.ItemClass.Append(PlatformClass.BSubmit);
            subitem.AddAttribute(ItemAttribute.Width, "6");
            subitem = LoggingSetting.Add("DeleteMonth", Titles.DeleteMonth, ComponentType.Button);
            subitem.AddData("ultra-action", "/admin/ObjLog/clear/?ClearType=Month&Confirm=True");
            subitem.AddData("ultra-type", "run");
            subitem.ItemClass.Append(PlatformClass.FLeft);
            subitem.ItemClass.Append(PlatformClass.BSubmit);
            subitem.AddAttribute(ItemAttribute.Width, "6");
            subitem = LoggingSetting.Add("DeleteYear", Titles.DeleteYear, ComponentType.Button);
            subitem.AddData("ultra-action", "/admin/ObjLog/clear/?ClearType=Year&Confirm=True");
            subitem.AddData("ultra-type", "run");
            subitem.ItemClass.Append(PlatformClass.FLeft);
            subitem.ItemClass.Append(PlatformClass.BSubmit);
            subitem.AddAttribute(ItemAttribute.Width, "6");
        }
    }
}
