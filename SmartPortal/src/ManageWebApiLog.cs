/*
 * Serves the admin pages for the web-API service log: a filterable, paged grid of log rows, a
 * detail view, a form that re-submits a logged call, a settings page that can clear the log, and a
 * per-row select action. ShowLogs is the entry point and routes on the sub-action that
 * Code.GetActionType finds under BaseUrl. Search, view, run, setting and select each go to their
 * own method. Without a sub-action, ShowLogs draws the search form and the first grid page inside
 * a full page. SearchLogs turns the request parameters into a where-clause string and a matching
 * query string, so paging links keep the same filters.
 */
using System;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc;
using SmartPlatform;
using SmartPlatform.Compiler;

internal static class ManageWebApiLog
{
    /// <summary>
    /// Prefix passed to Code.GetActionType by ShowLogs. The sub-action found under it selects a
    /// case in ShowLogs' switch.
    /// </summary>
    private static string BaseUrl = "/admin/webapi/logs/";
    /// <summary>
    /// Dispatches on the sub-action. For "search" and "show" it returns only the grid fragment, and
    /// only when RunOption.ActType is set. Every unmatched case falls through and renders the full
    /// page, with the search form, the grid and a back link.
    /// </summary>
    public static ActionResult ShowLogs(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var Query = new ActionResult(ResultType.Successful);
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "search":
            case "show":
                // With the default ActType the request is a plain page load, so the break falls
                // through to the full-page rendering below instead of returning a bare grid.
                if (RunOption.ActType != default(ActType))
                {
                    return SearchLogs(User, RunOption, BaseDetail, Query);
                }
                break;
            case "view":
                return ViewLogs(User, RunOption, BaseDetail);
            case "run":
                return RunLogs(User, RunOption, BaseDetail);
            case "setting":
                return SettingLog(User, RunOption, BaseDetail);
            case "select":
                return SelectLog(User, RunOption, BaseDetail);
        }
        // Starts the page body over, so it holds only the form, then the grid, in that order.
        Query = new ActionResult(ResultType.Successful);
        // The search form posts back to the logs URL. Its field names match the keys that
        // SearchLogs reads from BaseDetail: FromDate, ToDate, LogTitle, LogQuery, LogText and
        // UserId.
        using (var Tool = new AdvObjectItem("Form", ComponentType.Form))
        {
            Tool.Action = User.CreateUrl(RunOption, "/admin/WebApi/logs/");
            Tool.AddAttribute(ItemAttribute.ItemOption, Ultra_Type.Search.ToString());
            Tool.Items = new AdvObjectItems();
            Tool.Class.Append(PlatformClass.Pourover);

            var Item = Tool.Items.Add("FromDate", ComponentType.Date);

            Item.Title = new AdvObjectPart(User.Title(Titles.FromDate));
            Item.AddAttribute(ItemAttribute.ItemWidth, "6");
            Item = Tool.Items.Add("ToDate", ComponentType.Date);
            Item.Title = new AdvObjectPart(User.Title(Titles.ToDate));
            Item.AddAttribute(ItemAttribute.ItemWidth, "6");
            Item = Tool.Items.Add("LogTitle", ComponentType.Text);

            Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            Item.Class.Append("sp-html");
            Item.AddAttribute(ItemAttribute.ItemWidth, "6");
            Item = Tool.Items.Add("LogQuery", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Title(Titles.Query));
            Item.Class.Append("sp-html");
            Item.AddAttribute(ItemAttribute.ItemWidth, "6");
            Item = Tool.Items.Add("LogText", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Title(Titles.Text));
            Item.Class.Append("sp-html");
            Item.AddAttribute(ItemAttribute.ItemWidth, "6");
            Item = Tool.Items.Add("UserId", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Title(Titles.UserID));
            Item.AddAttribute(ItemAttribute.ItemWidth, "6");
            // Submit button with action "/search/" and OptionId JavaScript.SectionMain, which
            // routes the post to the "search" case.
            Item = Tool.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            Item.Title = new AdvObjectPart(User.Title(Titles.Search));
            Item.Action = new ActionResult("/search/");
            Item.Class.Append(PlatformClass.Action);
            Item.Class.Append(PlatformClass.Search);
            Item.AddAttribute(ItemAttribute.ItemOption, Ultra_Type.Search.ToString());
            Item.AddAttribute(ItemAttribute.OptionId, JavaScript.SectionMain);

            Query.Append(ElementCompiler.Compile(User, RunOption, Tool, RunOption.DrawOption, BaseDetail.GetList()));
        }
        // Passes a fresh, empty result as the where-clause accumulator, so the first grid page
        // starts unfiltered except for any parameters already present in BaseDetail.
        Query.Append(SearchLogs(User, RunOption, BaseDetail, new ActionResult(ResultType.Successful)));
        // The only page link is Back to the web-API admin root. The "/admin/WebApi/logs/setting/"
        // argument of ShowPage leads to SettingLog.
        using (var PageObject = new AdvObjectItem("PageLinks", ComponentType.MenuLink))
        {
            PageObject.Items = new AdvObjectItems();
            var LinkItem = PageObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Navigate);
            LinkItem.Action = User.CreateUrl(RunOption, "/admin/WebApi/");
            LinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            LinkItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/WebApi/logs/", User.Title(Titles.ServiceLog), Query, "Logs",
                        "/admin/WebApi/logs/setting/", "", "", PageObject, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the filter as a string of "and(...)" fragments appended to Query. Each non-empty
    /// parameter adds one fragment and also one key=value pair to UrlValues, which is then handed
    /// to ServiceLogHandler.Loads together with the order and page. For example, LogTitle=abc with
    /// UserId=5 gives "and(LogTitle Like '%abc%')and(UserId=5)" and the query string
    /// "?LogTitle=abc&amp;UserId=5".
    /// </summary>
    public static ActionResult SearchLogs(AdvUser User, RunOption RunOption, Parameters BaseDetail, ActionResult Query)
    {
        // Scopes the rows to the caller's program. For ProgramId 7 it adds "and(ProgramId in
        // (0,7))", so rows with ProgramId 0 stay visible too. A program id of 0 adds no
        // restriction.
        if (User.Program(RunOption).ProgramId != 0)
        {
            Query.Append("and(ProgramId in (0," + User.Program(RunOption).ProgramId.ToString() + "))");
        }
        // Query string that is prefixed to the paging events. The first pair gets "?" and each
        // later pair gets "&".
        var UrlValues = new ActionResult(ResultType.Successful);
        string strLogText = BaseDetail["LogText"] == null ? "" : BaseDetail["LogText"].ToString();
        if (!string.IsNullOrEmpty(strLogText))
        {
            // Single quotes are doubled for the SQL literal, so O'Neil becomes '%O''Neil%'. The
            // raw value, not the escaped one, goes into UrlValues.
            Query.Append("and (LogText Like '%" + strLogText.Replace("'", "''") + "%')");
            if (UrlValues.IsNullOrEmpty()) { UrlValues.Append("?"); } else { UrlValues.Append("&"); }
            UrlValues.Append("LogText=" + strLogText);
        }
        string strTitle = BaseDetail["LogTitle"] == null ? "" : BaseDetail["LogTitle"].ToString();
        if (!string.IsNullOrEmpty(strTitle))
        {
            Query.Append("and(LogTitle Like '%" + strTitle.Replace("'", "''") + "%')");
            if (UrlValues.IsNullOrEmpty()) { UrlValues.Append("?"); } else { UrlValues.Append("&"); }
            UrlValues.Append("LogTitle=" + strTitle);
        }
        string strQuery = BaseDetail["LogQuery"] == null ? "" : BaseDetail["LogQuery"].ToString();
        if (!string.IsNullOrEmpty(strQuery))
        {
            Query.Append("and(LogQuery Like '%" + strQuery.Replace("'", "''") + "%')");
            if (UrlValues.IsNullOrEmpty()) { UrlValues.Append("?"); } else { UrlValues.Append("&"); }
            UrlValues.Append("LogQuery=" + strQuery);
        }
        string strFromDate = BaseDetail["FromDate"] == null ? "" : BaseDetail["FromDate"].ToString();
        string strToDate = BaseDetail["ToDate"] == null ? "" : BaseDetail["ToDate"].ToString();
        // The date filter needs both ends. If only one of FromDate or ToDate is given, no date
        // condition is added at all.
        if (!string.IsNullOrEmpty(strFromDate) && !string.IsNullOrEmpty(strToDate))
        {
            ActionMessage ActionMessage;
            // Both strings are parsed in the user's calendar type. ActionMessage receives each
            // parse message, and the second parse overwrites the first.
            var FromDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), strFromDate, out ActionMessage);
            var ToDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), strToDate, out ActionMessage);
            // The upper bound is exclusive and shifted one day later, so rows from the whole of
            // ToDate match. A ToDate of day D gives LogDate < D+1.
            Query.Append("and(LogDate >= '" + FromDate.ToShortDateString() + "' and LogDate < '" + ToDate.AddDays(1).ToShortDateString() + "')");
            if (UrlValues.IsNullOrEmpty()) { UrlValues.Append("?"); } else { UrlValues.Append("&"); }
            UrlValues.Append("FromDate=" + strFromDate + "&ToDate=" + strToDate);
        }
        if (!BaseDetail.IsNullOrEmpty("UserId"))
        {
            long UserId;
            // A non-numeric UserId adds no filter condition, but the raw text is still copied into
            // UrlValues below.
            if (long.TryParse(BaseDetail["UserId"].ToString(), out UserId))
            {
                Query.Append("and(UserId=" + UserId.ToString() + ")");
            }
            if (UrlValues.IsNullOrEmpty()) { UrlValues.Append("?"); } else { UrlValues.Append("&"); }
            UrlValues.Append("UserId=" + BaseDetail["UserId"].ToString());
        }
        int PageNumber = 0;
        // PageNumber stays 0 when Page is missing or does not parse as an integer.
        if (BaseDetail["Page"] != null) { int.TryParse(BaseDetail["Page"].ToString(), out PageNumber); }
        string strOrder = BaseDetail["OrderBy"] == null ? "ServiceLogId desc" : BaseDetail["OrderBy"].ToString();
        // Accepts only one word optionally followed by asc or desc, such as "LogDate asc".
        // Anything else, for example "LogDate,UserId", falls back to "ServiceLogId desc".
        if (!Regex.IsMatch(strOrder, @"^\w+(\s+(asc|desc))?$", RegexOptions.IgnoreCase)) { strOrder = "ServiceLogId desc"; }

        using (var Grid = new AdvObjectItem("Servicelog", ComponentType.Grid))
        {
            // Application.MaxRowCount also sets the row offset below. Page 3 with a MaxRowCount of
            // 20 gives PageFirst 40. Pages 0 and 1 set no offset.
            Grid.AddAttribute(ItemAttribute.ItemFirst, Application.MaxRowCount);
            // The next and previous events carry UrlValues, so moving between pages keeps the
            // active filters.
            Grid.AddEvent(ItemEvent.HoverNext, "/admin/webapi/logs/" + UrlValues);
            Grid.AddEvent(ItemEvent.HoverPrevious, "/admin/webapi/logs/" + UrlValues);
            // Bracketed names such as [ServiceLogId] are filled from each row. Clicking a row
            // opens that row in ViewLogs.
            Grid.AddEvent(ItemEvent.OnClick, "/admin/webapi/logs/view/?ServiceLogId=[ServiceLogId]");
            if (PageNumber > 1) { Grid.AddAttribute(ItemAttribute.PageFirst, Application.MaxRowCount * (PageNumber - 1)); }
            Grid.Items = new AdvObjectItems();
            // Loads receives the accumulated where string, the checked order and the raw page
            // number.
            Grid.Data = ServiceLogHandler.Loads(User, RunOption, Query.ToString(), strOrder, PageNumber);

            var Item = Grid.Items.Add("Row", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.No));
            // Row number column computed from the row index rather than read from a data field.
            Item.Value = new ActionResult("[inc(_Index)]");
            Item.ItemWidth = 35;
            // Each checkbox calls the "select" sub-action with the row's id, which ShowLogs hands
            // to SelectLog.
            Item = Grid.Items.Add("LogSelect", ComponentType.Checkbox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Selected));
            Item.Action = User.CreateUrl(RunOption, "/admin/WebApi/logs/select/?ServiceLogId=[ServiceLogId]");
            Item.AddAttribute(ItemAttribute.ItemOption, Ultra_Type.Select);
            Item.ItemWidth = 35;
            Item = Grid.Items.Add("ServiceLogId", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.ID));
            Item.ItemWidth = 35;
            Item = Grid.Items.Add("ProgramName", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Program));
            Item.ItemWidth = 50;
            Item = Grid.Items.Add("Name", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.FullName));
            Item.ItemWidth = 100;
            // Full name is built from the FirstName and LastName fields of the row.
            Item.Value = new ActionResult("[FirstName] [LastName]");
            Item = Grid.Items.Add("LogDate", ComponentType.Date);
            Item.Title = new AdvObjectPart(User.Title(Titles.Date));
            Item.ItemWidth = 120;
            Item.FieldType = FieldType.DateTime;
            Item = Grid.Items.Add("LogTitle", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            Item.ItemWidth = 150;
            Item = Grid.Items.Add("LogQuery", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Query));
            Item.ItemWidth = 250;
            // The grid wraps the query and text columns in left(...,100). The view and run pages
            // show the stored value without that wrapper.
            Item.Value = new ActionResult("[left(LogQuery,100)]");
            Item = Grid.Items.Add("LogText", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Description));
            Item.ItemWidth = 100;
            Item.Value = new ActionResult("[left(LogText,100)]");
            // Opens ViewLogs for the row, with 0.6 set as both Target and ItemHeight.
            Item = Grid.Items.Add("Show", ComponentType.Button, HtmlButtonType.Navigate);
            Item.Title = new AdvObjectPart(User.Title(Titles.Show));
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/webapi/logs/view/?ServiceLogId=[ServiceLogId]");
            Item.Image = new AdvObjectImage("Show.png");
            Item.AddAttribute(ItemAttribute.ItemOption, Ultra_Type.Show.ToString());
            Item.AddAttribute(ItemAttribute.Target, 0.6);
            Item.AddAttribute(ItemAttribute.ItemHeight, 0.6);
            // Links to the web-log viewer by the row's WebLogId.
            Item = Grid.Items.Add("Viewer", ComponentType.Button, HtmlButtonType.Navigate);
            Item.Title = new AdvObjectPart(User.Title(Titles.WebLog));
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/webLog/view/?WebLogId=[WebLogId]");
            Item.Image = new AdvObjectImage("Viewer.png");
            Item.AddAttribute(ItemAttribute.ItemOption, Ultra_Type.Show.ToString());
            Item.AddAttribute(ItemAttribute.Target, 0.6);
            Item.AddAttribute(ItemAttribute.ItemHeight, 0.6);
            // Opens RunLogs, the page for re-submitting the logged call.
            Item = Grid.Items.Add("Run", ComponentType.Button, HtmlButtonType.Navigate);
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/webapi/logs/run/?ServiceLogId=[ServiceLogId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Execute));
            Item.Image = new AdvObjectImage("execute.png");
            Item.AddAttribute(ItemAttribute.ItemOption, Ultra_Type.Run.ToString());

            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Shows one log record as read-only labels. The record comes from ServiceLogHandler.Load using
    /// the ServiceLogId parameter. A missing id returns a Prolog notice of type
    /// CanNotViewDatabaseData, and a load with no rows returns a record-not-found message.
    /// </summary>
    public static ActionResult ViewLogs(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!BaseDetail.IsNullOrEmpty("ServiceLogId"))
        {
            using (var DataService = ServiceLogHandler.Load(User, RunOption, BaseDetail["ServiceLogId"].ToString()))
            {
                if (DataService.Count > 0)
                {
                    using (var Page = new AdvObjectItem("Page", ComponentType.Article))
                    {
                        Page.Items = new AdvObjectItems();

                        var Item = Page.Items.Add("LogTitle", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Title));
                        if (DataService["LogTitle"] != null)
                            Item.Value = new ActionResult(DataService["LogTitle"].ToString());
                        // The title, query, text and program name labels set ItemIsCompiled to
                        // false. UserId, WebLogId and LogDate leave that property as it is.
                        Item.ItemIsCompiled = false;
                        Item = Page.Items.Add("LogQuery", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Query));
                        if (DataService["LogQuery"] != null)
                            Item.Value = new ActionResult(DataService["LogQuery"].ToString());
                        Item.ItemIsCompiled = false;
                        Item = Page.Items.Add("LogText", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Text));
                        if (DataService["LogText"] != null)
                            Item.Value = new ActionResult(DataService["LogText"].ToString());
                        Item.ItemIsCompiled = false;
                        Item = Page.Items.Add("UserId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.User));
                        if (DataService["UserId"] != null)
                            Item.Value = new ActionResult(DataService["UserId"].ToString());

                        Item = Page.Items.Add("WebLogId", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.User));
                        // The WebLogId label links to the web-log viewer through the [WebLogId]
                        // token.
                        Item.Action = User.CreateUrl(RunOption, "/admin/webLog/view/?WebLogId=[WebLogId]");
                        if (DataService["WebLogId"] != null)
                            Item.Value = new ActionResult(DataService["WebLogId"].ToString());

                        Item = Page.Items.Add("LogDate", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Date));
                        if (DataService["LogDate"] != null)
                            Item.Value = new ActionResult(DataService["LogDate"].ToString());

                        Item = Page.Items.Add("ProgramName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Program));
                        if (DataService["ProgramName"] != null)
                            Item.Value = new ActionResult(DataService["ProgramName"].ToString());
                        Item.ItemIsCompiled = false;

                        // Passes null where SearchLogs passes nothing, so the parameter list goes
                        // in as the argument after it.
                        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
                    }
                }
                else
                {
                    return new ActionResult(User.Message(Messages.RecordNotFound));
                }
            }
        }
        else
        {
            return Application.ShowProlog(User, RunOption, LogType.Database, ResultType.CanNotViewDatabaseData,
                Titles.CannotViewRecord, Messages.ZeroBox, User.Message(Messages.ZeroBox));
        }
    }
    /// <summary>
    /// Builds a form prefilled with the stored call's key, program, business, language, title, text
    /// and query. Its submit targets an empty divServiceRun element on the same page. The result is
    /// always wrapped in a full page with a Back link, even when the id is missing or no row is
    /// found.
    /// </summary>
    public static ActionResult RunLogs(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var Query = new ActionResult(ResultType.Successful);
        if (!BaseDetail.IsNullOrEmpty("ServiceLogId"))
        {
            // The loaded data is converted with ToDetailByRead before being read by field name
            // below.
            using (var DataService = ServiceLogHandler.Load(User, RunOption, BaseDetail["ServiceLogId"].ToString()).ToDetailByRead())
            {
                if (DataService.Count > 0)
                {
                    using (var Page = new AdvObjectItem("Page", ComponentType.WebPage))
                    {
                        Page.Items = new AdvObjectItems();
                        var Tool = Page.Items.Add("Form", ComponentType.Form);
                        // The form's base action is the web-API admin root. The ReRun button below
                        // adds "/run/" to it.
                        Tool.Action = User.CreateUrl(RunOption, "/admin/webapi/");
                        Tool.Items = new AdvObjectItems();
                        Tool.Class.Append(PlatformClass.Pourover);

                        var Item = Tool.Items.Add("UserKey", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Key));
                        if (DataService["UserKey"] != null)
                            Item.Value = new ActionResult(DataService["UserKey"].ToString());
                        Item.AddAttribute(ItemAttribute.ItemWidth, 6);

                        Item = Tool.Items.Add("ProgramId", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
                        if (DataService["ProgramId"] != null)
                            Item.Value = new ActionResult(DataService["ProgramId"].ToString());
                        Item.AddAttribute(ItemAttribute.ItemWidth, 6);

                        Item = Tool.Items.Add("BusinessId", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.BusinessID));
                        if (DataService["BusinessId"] != null)
                            Item.Value = new ActionResult(DataService["BusinessId"].ToString());
                        Item.AddAttribute(ItemAttribute.ItemWidth, 6);

                        Item = Tool.Items.Add("LanguageId", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                        if (DataService["LanguageId"] != null)
                            Item.Value = new ActionResult(DataService["LanguageId"].ToString());
                        Item.AddAttribute(ItemAttribute.ItemWidth, 6);


                        Item = Tool.Items.Add("LogTitle", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Title));
                        if (DataService["LogTitle"] != null)
                            Item.Value = new ActionResult(DataService["LogTitle"].ToString());
                        Item.Class.Append("sp-html");
                        Item.ItemIsCompiled = false;
                        Item = Tool.Items.Add("LogText", ComponentType.TextArea);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Text));
                        if (DataService["LogText"] != null)
                            Item.Value = new ActionResult(DataService["LogText"].ToString());
                        Item.Class.Append("sp-html");
                        Item.Class.Append("sp-hn-5");
                        Item.ItemIsCompiled = false;
                        Item = Tool.Items.Add("LogQuery", ComponentType.TextArea);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Query));
                        if (DataService["LogQuery"] != null)
                            Item.Value = new ActionResult(DataService["LogQuery"].ToString());
                        Item.Class.Append("sp-html");
                        Item.Class.Append("sp-hn-5");
                        Item.ItemIsCompiled = false;

                        // ReRun posts the form fields with OptionId "divServiceRun", naming the
                        // container that is added last.
                        Item = Tool.Items.Add("ReRun", ComponentType.Button, HtmlButtonType.Submit);
                        Item.Title = new AdvObjectPart(User.Title(Titles.ReRun));
                        Item.Action = new ActionResult("/run/");
                        Item.Class.Append(PlatformClass.Action);
                        Item.Class.Append("sp-btn-run");
                        Item.AddAttribute(ItemAttribute.OptionId, "divServiceRun");
                        Item.AddAttribute(ItemAttribute.ItemOption, Ultra_Type.Select);

                        // Empty WebPage with the id named in ReRun's OptionId.
                        Item = Tool.Items.Add("divServiceRun", ComponentType.WebPage);

                        Query.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()));
                    }
                }
                else
                {
                    // This branch appends fixed English text instead of a User.Message lookup.
                    Query.Append("Can Not Found Program Log");
                }
            }
        }
        else
        {
            // A missing ServiceLogId is reported as CorruptedData, which differs from ViewLogs'
            // CanNotViewDatabaseData.
            Query.Append(Application.ShowProlog(User, RunOption, LogType.Database, ResultType.CorruptedData,
                Titles.ErrorInData, Messages.InvalidProcess, User.Message(Messages.ZeroBox)));
        }
        using (var PageObject = new AdvObjectItem("PageLinks", ComponentType.MenuLink))
        {
            PageObject.Items = new AdvObjectItems();
            // Back returns to the grid at the same page. Page defaults to "1" when the parameter
            // is absent, and otherwise is passed through unparsed.
            string strPage = "1";
            if (BaseDetail["Page"] != null) { strPage = BaseDetail["Page"].ToString(); }
            var LinkItem = PageObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Navigate);
            LinkItem.Action = User.CreateUrl(RunOption, "/admin/WebApi/logs/?Page=" + strPage);
            LinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            LinkItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/webapi/logs/run/", User.Title(Titles.ServiceRun), Query, "execute",
                        "", "", "", PageObject, BaseDetail);
        }
    }
    /// <summary>
    /// The "clear" sub-action under the setting URL goes to ClearLogs. Any other value renders the
    /// settings page from a stored template.
    /// </summary>
    private static ActionResult SettingLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/webapi/logs/setting/");
        if (ActionType == "clear")
        {
            return ClearLogs(User, RunOption, BaseDetail);
        }
        else
        {
            using (var Page = new AdvObjectItem("Page", ComponentType.Article))
            {
                Page.Items = new AdvObjectItems();
                ActionResult Query;
                ActionMessage ActionMessage;
                // Reads the SettingLogs page template with ActionCache.Memory. The ActionMessage
                // from this call is not checked.
                Query = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/WebApi/SettingLogs", ActionCache.Memory, out ActionMessage);
                // Shortcodes are compiled first, then the literal [LogCount] is replaced with the
                // current row count from ServiceLogHandler.Count.
                Query = ShortCodes.Compile(User, RunOption, Query, null, BaseDetail.GetList(), 0, false);
                Query.Replace("[LogCount]", ServiceLogHandler.Count(User, RunOption).ToString());
                using (var PageObject = new AdvObjectItem("PageLinks", ComponentType.MenuLink))
                {
                    PageObject.Items = new AdvObjectItems();
                    var LinkItem = PageObject.Items.Add("back", ComponentType.Button, HtmlButtonType.Navigate);
                    // Back leads to "/admin/ProLog/" rather than to the logs grid.
                    LinkItem.Action = User.CreateUrl(RunOption, "/admin/ProLog/");
                    LinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    LinkItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, "/admin/WebApi/setting/", User.Title(Titles.Setting), Query, "Setting",
                                "", "", "", PageObject, BaseDetail);
                }
            }
        }

    }
    /// <summary>
    /// Deletes log rows according to ClearType, but only for callers with Delete access. Callers
    /// without it get an access-denied note and nothing is cleared.
    /// </summary>
    private static ActionResult ClearLogs(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.CorruptedData, User.Title(Titles.AccessDenied), User.Message(Messages.AccessRequired), "", "", "");
        }
        // ClearType.Period is the default. The same value is passed to Code.ToEnum as its second
        // argument when a ClearType parameter is present.
        ClearType Clear = ClearType.Period;
        if (!BaseDetail.IsNullOrEmpty("ClearType"))
        {
            Clear = Code.ToEnum(BaseDetail["ClearType"].ToString(), ClearType.Period);
        }

        // The handler's ResultType alone picks the message: Successful gives SettingLog, and
        // anything else gives InvalidSetting.
        var Query = ServiceLogHandler.Clear(User, RunOption, Clear);
        if (Query.ResultType == ResultType.Successful)
        {
            return new ActionResult(User.Message(Messages.SettingLog));
        }
        else
        {
            return new ActionResult(User.Message(Messages.InvalidSetting));
        }

    }
    /// <summary>
    /// Backs the grid's LogSelect checkbox. It calls ServiceLogHandler.Active for the id and
    /// answers with a JavaScript notice, not a page.
    /// </summary>
    private static ActionResult SelectLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!BaseDetail.IsNullOrEmpty("ServiceLogId"))
        {
            var Query = ServiceLogHandler.Active(User, RunOption, BaseDetail["ServiceLogId"].ToString());
            if (Query.ResultType == ResultType.Successful)
            {
                return JavaScript.ShowNotice(LogType.AccessDenied, User.Title(Titles.Successful), User.Message(Messages.Successful), "");
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Application, User.Title(Titles.ErrorInData), User.Message(Messages.Unsuccessful), "");
            }
        }
        else
        {
            // A missing ServiceLogId returns an information notice without calling the handler.
            return JavaScript.ShowNotice(LogType.Database, User.Title(Titles.Information), User.Message(Messages.ZeroBox), "");
        }
    }
}
