/*
 * Records web visits and reports on them through the platform's page and query helpers. Initial
 * registers a public counter action and an admin management action, stores StartWebLog and
 * SaveWebLog as the application's logging hooks, and builds the "Logs" settings page. It must run
 * before any of these is used. ManageWebLog reads the action segment after BaseUrl and hands the
 * request to a page builder. Each builder makes an element tree, fills it from stored procedures
 * or SQL text over the WebLogs tables and views, and compiles it to markup. The hooks insert a
 * visit row and then page rows that carry the user's WebLogId.
 */
using System;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Headers;
using Microsoft.Extensions.Primitives;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Every member is static. The only shared state is BaseUrl, and the delegates stored on
/// Application point back into this class.
/// </summary>
static class WebLog
{
    /// <summary>
    /// Initial reads this route when it registers the manage action, and the links built later read
    /// it again. Changing it after Initial would leave the registered route and the generated links
    /// pointing at different paths.
    /// </summary>
    public static String BaseUrl = "/admin/weblog/";
    /// <summary>
    /// Registers two actions. ShowLog is bound to "/platform/Weblog/" with user themes, and
    /// ManageWebLog is bound to BaseUrl with admin themes and the tools category. Initial then
    /// installs the two logging delegates and adds the settings page.
    /// </summary>
    public static void Initial()
    {
        ActionItem ai = Application.Add("Platform.ShowWebLog", "ShowWebLog", new BaseRun(ShowLog), new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, "/platform/Weblog/", "");
        // The first registration's item is overwritten here without being used, so only the manage
        // action gets a localized title.
        ai = Application.Add("Platform.ManageWebLog", "ManageWebLog", new BaseRun(ManageWebLog), new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Tools }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "weblog.png");
        ai.ActTitle = new AdvObjectPart("language.ManageWebLog");
        // From here on the application can call StartWebLog and SaveWebLog through these
        // delegates. Until Initial runs, no visit is recorded by this class.
        Application.StartWebLog = new BaseResult(StartWebLog);
        Application.SaveWebLog = new BaseResult(SaveWebLog);
        // This adds the settings page that SettingWebLog later shows by its "Logs" name.
        InitialLogSetting();
    }
    /// <summary>
    /// The action text from Code.GetActionType picks the handler. Known values go to their
    /// builders, an empty value builds the landing menu, and any other text returns the not-found
    /// message. The switch compares strings exactly, so "Detail" would fall to the default.
    /// </summary>
    public static ActionResult ManageWebLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail, BaseUrl))
        {
            case "show":
            case "summary":
            case "search":
                // These three actions show the chart page only when RunOption.ActType holds a
                // non-default value. Otherwise they jump to the empty case. For example, a plain
                // "/summary/" request with the default ActType renders the landing menu instead of
                // the charts.
                if (RunOption.ActType != default(ActType))
                    return ShowWebLog(User, RunOption, BaseDetail);
                else
                    goto case "";
            case "detail": return DetailWebLog(User, RunOption, BaseDetail);
            case "clear": return ClearWebLog(User, RunOption, BaseDetail);
            case "view": return ViewDetailLog(User, RunOption, BaseDetail);
            case "action": return ShowActionLog(User, RunOption, BaseDetail);
            case "hourreport": return WebHourReport(User, RunOption, BaseDetail);
            case "monthreport": return WebMonthReport(User, RunOption, BaseDetail);
            case "setting": return SettingWebLog(User, RunOption, BaseDetail);
                
            // The landing menu has three note sections: reports, detail reports and settings. The
            // navigation links use Ultra_Type.Page, while the three delete links use
            // Ultra_Type.Run so that the clear action runs in place.
            case "":
                {
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                    {
                        Page.Items = new AdvObjectItems();

                        AdvObjectItem Report = Page.Items.Add("Report", LayoutElementType.NoteLayout);
                        Report.Items = new AdvObjectItems();
                        AdvObjectItem Title = Report.Items.Add("Title", ComponentType.LabelValue);
                        Title.Title = new AdvObjectPart(User.Title(Titles.Report));
                        Title.Value = new ActionResult("Web log Report");
                        Title.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));
                        AdvObjectItem Body = Report.Items.Add("Body", ComponentType.Division);
                        Body.Items = new AdvObjectItems();
                        AdvObjectItem Item = Body.Items.Add("summary", SystemElementType.LinkIcon);
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Summary));
                        Item.Image = new AdvObjectImage("summary.png");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);

                        AdvObjectItem Details = Page.Items.Add("Detail", LayoutElementType.NoteLayout);
                        Details.Items = new AdvObjectItems();
                        Title = Details.Items.Add("Title", ComponentType.LabelValue);
                        Title.Title = new AdvObjectPart(User.Title(Titles.Detail));
                        Title.Value = new ActionResult("Web log Detail Report");
                        Title.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));
                        Body = Details.Items.Add("Body", ComponentType.Division);
                        Body.Items = new AdvObjectItems();
                        Item = Body.Items.Add("detail", SystemElementType.LinkIcon);
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Detail));
                        Item.Image = new AdvObjectImage("Detail.png");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);
                        Item = Body.Items.Add("hourreport", SystemElementType.LinkIcon);
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/hourreport/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.HourReport));
                        Item.Image = new AdvObjectImage("report.png");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);
                        Item = Body.Items.Add("monthreport", SystemElementType.LinkIcon);
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/monthreport/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.MonthReport));
                        Item.Image = new AdvObjectImage("report.png");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);

                        AdvObjectItem Setting = Page.Items.Add("Setting", LayoutElementType.NoteLayout);
                        Setting.Items = new AdvObjectItems();
                        Title = Setting.Items.Add("Title", ComponentType.LabelValue);
                        Title.Title = new AdvObjectPart(User.Title(Titles.Setting));
                        Title.Value = new ActionResult("Website log Setting");
                        Title.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));
                        Body = Setting.Items.Add("Body", ComponentType.Division);
                        Body.Items = new AdvObjectItems();
                        Item = Body.Items.Add("DeleteWeek", SystemElementType.LinkIcon);
                        Item.Title = new AdvObjectPart(User.Title(Titles.DeleteWeek));
                        // Confirm=True matches exactly the string ClearWebLog checks for, so
                        // clicking this link deletes at once without another prompt.
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Week&Confirm=True");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        Item = Body.Items.Add("DeleteMonth", SystemElementType.LinkIcon);
                        Item.Title = new AdvObjectPart(User.Title(Titles.DeleteMonth));
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Month&Confirm=True");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        Item = Body.Items.Add("DeleteYear", SystemElementType.LinkIcon);
                        Item.Title = new AdvObjectPart(User.Title(Titles.DeleteYear));
                        // ClearType is compared case-sensitively. This "year" value keeps the
                        // visits of the last year.
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=year&Confirm=True");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                        // The page is returned from inside both using blocks. C# evaluates
                        // ShowPage first and only then disposes PageLinks and Page, so the
                        // compiled markup is complete before they are released.
                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            Item.Action = User.CreateUrl(RunOption, "/admin/application/");
                            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Item.Image = new AdvObjectImage("Back.png");

                            // The compiled Page goes into the page frame with the title, the
                            // settings link and the back toolbar.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageWebLog), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "", BaseUrl + "/setting/", "", PageLinks, BaseDetail);
                        }
                    }
                }
            // This branch catches any action text not listed above, including differently cased
            // forms of listed ones.
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
    }
    /// <summary>
    /// Builds a date search form and, in the same request, the tab result from SearchWebLog using
    /// the same BaseDetail. Dates the form submitted therefore filter the charts on the page it
    /// returns.
    /// </summary>
    static ActionResult ShowWebLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem SearchBox = Page.Items.Add("SearchForm", ComponentType.Form);
            SearchBox.Action = new ActionResult(BaseUrl);
            SearchBox.Items = new AdvObjectItems();

            // The FromDate and ToDate field names must match the keys SummeryMonthStatus and
            // SummeryDayStatus read. Otherwise submitted dates are ignored and both tabs fall back
            // to their defaults.
            AdvObjectItem Item = SearchBox.Items.Add("FromDate", ComponentType.DatePicker);
            Item.Title = new AdvObjectPart(User.Title(Titles.StartDate));
            Item.FieldType = FieldType.Date;
            Item.AddAttribute(ItemAttribute.ColCount,"6");
            Item = SearchBox.Items.Add("ToDate", ComponentType.DatePicker);
            Item.Title = new AdvObjectPart(User.Title(Titles.EndDate));
            Item.FieldType = FieldType.Date;
            Item.AddAttribute(ItemAttribute.ColCount, "6");
            Item = SearchBox.Items.Add("Search", ComponentType.Button, HtmlButtonType.Form);
            Item.Title = new AdvObjectPart(User.Title(Titles.Search));
            // The button posts to the "/search/" action, which ManageWebLog maps back to this page
            // when ActType is set.
            Item.Action = new ActionResult("/search/");
            Item.Class.Append("sp-btn-search");
            Item.AddAttribute(ItemAttribute.Type, HtmlButtonType.Form);
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
            // The result replaces the main section of the page instead of the whole window.
            Item.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);

            AdvObjectItem Result = Page.Items.Add("SearchResult", ComponentType.Division);
            // The result is computed while the page is built, so every request to this page runs
            // both summary queries.
            Result.Value = SearchWebLog(User, RunOption, BaseDetail);

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();
                Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Item.Action = User.CreateUrl(RunOption, "/admin/application/");
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageWebLog), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "", BaseUrl + "/setting/", "", PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Puts the month and day summaries into two tabs. Each tab's content is compiled separately
    /// from the same BaseDetail, and then the tab list itself is compiled.
    /// </summary>
    static ActionResult SearchWebLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Tab = new AdvObjectItem("Tab", ComponentType.TabList))
        {
            Tab.Items = new AdvObjectItems();

            AdvObjectItem Item = Tab.Items.Add("MonthStatus", ComponentType.Tab);
            Item.Title = new AdvObjectPart(User.Title(Titles.Month));
            Item.Value = SummeryMonthStatus(User, RunOption, BaseDetail);

            Item = Tab.Items.Add("DayStatus", ComponentType.Tab);
            Item.Title = new AdvObjectPart(User.Title(Titles.Day));
            Item.Value = SummeryDayStatus(User, RunOption, BaseDetail);

            return ElementCompiler.Compile(User, RunOption, Tab, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Charts and tabulates daily totals from SpSelectWebLogTotal. The default range runs from 30
    /// days ago to today. Submitted dates replace the defaults only when both are present.
    /// </summary>
    static ActionResult SummeryMonthStatus(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        String FromDate;
        String ToDate;

        // Dates go to the procedure as short date strings in the server's current culture, not in
        // the user's calendar.
        FromDate = DateTime.Now.AddDays(-30).ToShortDateString();
        ToDate = DateTime.Now.ToShortDateString();

        // Both values must be non-empty. If only FromDate is sent, both dates keep their defaults.
        if (!BaseDetail.IsNullOrEmpty("FromDate") && !BaseDetail.IsNullOrEmpty("ToDate"))
        {
            ActionMessage ERR;
            // StringToDate turns the submitted text into a DateTime using the user's calendar, and
            // the result is reformatted as a server short date for the procedure.
            FromDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail["FromDate"].ToString(), out ERR).ToShortDateString();
            ToDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail["ToDate"].ToString(), out ERR).ToShortDateString();
        }
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        using (SqlOption SqlOption = new SqlOption())
        using (DetailList Detail = new DetailList())
        {
            Page.Items = new AdvObjectItems();
            Detail.Add("StartDate", FromDate);
            Detail.Add("EndDate", ToDate);
            // The procedure receives StartDate and EndDate and returns one row per day. The chart
            // and the grid read its LogDate, LogCount and counter columns by name.
            using (AdvData MonthData = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, "SpSelectWebLogTotal", Detail))
            {
                // With no rows the page stays an empty division, and only that empty division is
                // compiled.
                if (!MonthData.Empty())
                {
                    AdvObjectItem Item = Page.Items.Add("Months", ComponentType.Chart);
                    Item.Data = new AdvData();
                    // Each chart point gets Name Index*10 and is inserted at position 0, which
                    // reverses the query order. For example, rows A, B and C become chart points C
                    // (30), B (20) and A (10).
                    Int32 Index = 1;
                    foreach (AdvDataRow MonthRow in MonthData)
                    {
                        AdvDataRow ChartRow = new AdvDataRow();
                        ChartRow.Add("Name", (Index * 10).ToString());
                        ChartRow.Add("Value", MonthRow["LogCount"].ToString());
                        // Chart titles are the LogDate values formatted in the user's zone and
                        // calendar, without the time part.
                        ChartRow.Add("Title", AdvDate.ToString(User.Zone, User.CalendarType(RunOption), Convert.ToDateTime(MonthRow["LogDate"]), false));
                        Item.Data.Table.Insert(0, ChartRow);
                        Index++;
                    }
                    // The hand-built chart data has no query behind it, so a successful result
                    // with id 1 is set on it here.
                    Item.Data.SqlResult = new SqlResult(1, ResultType.Success, "");

                    // The grid is bound to the same MonthData the chart loop read, and it shows 30
                    // rows per page.
                    Item = Page.Items.Add("MonthGrid", ComponentType.Grid, HtmlGridType.NoContainer);
                    Item.Items = new AdvObjectItems();
                    Item.Data = MonthData;
                    Item.AddAttribute(ItemAttribute.PagingCount, 30);

                    AdvObjectItem ColItem = Item.Items.Add("Row", ComponentType.Label);
                    ColItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                    // The Row column is bound to no field. Its value is the template expression
                    // [inc(_Index)] rather than a column name.
                    ColItem.Value = new ActionResult("[inc(_Index)]");
                    ColItem.ItemWidth = 35;

                    // The remaining columns are bound by result column names, so renaming a column
                    // in the procedure empties its grid column.
                    ColItem = Item.Items.Add("LogDate", ComponentType.DatePicker);
                    ColItem.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                    ColItem.FieldType = FieldType.Date;

                    ColItem = Item.Items.Add("LogCount", ComponentType.Label);
                    ColItem.Title = new AdvObjectPart(User.Title(Titles.LogCount));

                    ColItem = Item.Items.Add("UserCount", ComponentType.Label);
                    ColItem.Title = new AdvObjectPart(User.Title(Titles.UserCount));

                    ColItem = Item.Items.Add("RefferCount", ComponentType.Label);
                    ColItem.Title = new AdvObjectPart(User.Title(Titles.RefferCount));

                    ColItem = Item.Items.Add("GoogleCount", ComponentType.Label);
                    ColItem.Title = new AdvObjectPart(User.Title(Titles.GoogleCount));

                    ColItem = Item.Items.Add("yahooCount", ComponentType.Label);
                    ColItem.Title = new AdvObjectPart(User.Title(Titles.YahooCount));

                    ColItem = Item.Items.Add("bingCount", ComponentType.Label);
                    ColItem.Title = new AdvObjectPart(User.Title(Titles.BingCount));

                    ColItem = Item.Items.Add("SocialCount", ComponentType.Label);
                    ColItem.Title = new AdvObjectPart(User.Title(Titles.SocialCount));
                }
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Charts and tabulates SpSelectWebLogStatus over a range that defaults to today only.
    /// Submitted FromDate and ToDate replace the default only when both are present.
    /// </summary>
    static ActionResult SummeryDayStatus(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();
            String FromDate = DateTime.Now.ToShortDateString();
            String ToDate = DateTime.Now.ToShortDateString();

            if (!BaseDetail.IsNullOrEmpty("FromDate") && !BaseDetail.IsNullOrEmpty("ToDate"))
            {
                ActionMessage ERR;
                FromDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail["FromDate"].ToString(), out ERR).ToShortDateString();
                ToDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail["ToDate"].ToString(), out ERR).ToShortDateString();
            }
            using (SqlOption SqlOption = new SqlOption())
            using (DetailList Detail = new DetailList())
            {
                Detail.Add("StartDate", FromDate);
                Detail.Add("EndDate", ToDate);
                // The same StartDate and EndDate keys are passed as for the month summary, but
                // this procedure's rows are read with LogDate shown as a time.
                using (AdvData DayData = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, "SpSelectWebLogStatus", Detail))
                {
                    if (!DayData.Empty())
                    {
                        AdvObjectItem Item = Page.Items.Add("Day", ComponentType.Chart);
                        Item.Data = new AdvData();
                        Int32 Index = 1;
                        foreach (AdvDataRow DayRow in DayData)
                        {
                            AdvDataRow ChartRow = new AdvDataRow();
                            // Unlike the month chart, Name, Value and Title are stored here as raw
                            // values, not strings, and the title is the unformatted LogDate.
                            ChartRow.Add("Name", Index * 10);
                            ChartRow.Add("Value", DayRow["LogCount"]);
                            ChartRow.Add("Title", DayRow["LogDate"]);
                            // Inserting at position 0 reverses the row order, just as in the month
                            // chart.
                            Item.Data.Table.Insert(0, ChartRow);
                            Index++;
                        }
                        Item.Data.SqlResult = new SqlResult(1, ResultType.Success, "");

                        Item = Page.Items.Add("DayGrid", ComponentType.Grid, HtmlGridType.NoContainer);
                        // The grid shows 24 rows per page here, against 30 for the month grid.
                        Item.AddAttribute(ItemAttribute.PagingCount, 24);
                        Item.Data = DayData;
                        Item.Items = new AdvObjectItems();

                        AdvObjectItem ColItem = Item.Items.Add("Row", ComponentType.Label);
                        ColItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                        ColItem.Value = new ActionResult("[inc(_Index)]");
                        ColItem.ItemWidth = 35;

                        ColItem = Item.Items.Add("LogDate", ComponentType.Label);
                        ColItem.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                        ColItem.FieldType = FieldType.Time;

                        ColItem = Item.Items.Add("LogCount", ComponentType.Label);
                        ColItem.Title = new AdvObjectPart(User.Title(Titles.LogCount));

                        ColItem = Item.Items.Add("UserCount", ComponentType.Label);
                        ColItem.Title = new AdvObjectPart(User.Title(Titles.UserCount));

                        ColItem = Item.Items.Add("RefferCount", ComponentType.Label);
                        ColItem.Title = new AdvObjectPart(User.Title(Titles.RefferCount));

                        ColItem = Item.Items.Add("GoogleCount", ComponentType.Label);
                        ColItem.Title = new AdvObjectPart(User.Title(Titles.GoogleCount));

                        ColItem = Item.Items.Add("yahooCount", ComponentType.Label);
                        ColItem.Title = new AdvObjectPart(User.Title(Titles.YahooCount));

                        ColItem = Item.Items.Add("bingCount", ComponentType.Label);
                        ColItem.Title = new AdvObjectPart(User.Title(Titles.BingCount));

                        ColItem = Item.Items.Add("SocialCount", ComponentType.Label);
                        ColItem.Title = new AdvObjectPart(User.Title(Titles.SocialCount));
                    }
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }
    /// <summary>
    /// Builds the detail page in three parts: a search form for dates, host and crawler flag, the
    /// grid or chart from SearchDetailWebLog, and a back toolbar. The two parts are appended as
    /// text into one Result, and ShowPage frames it under the "/detail/" route.
    /// </summary>
    static ActionResult DetailWebLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (ActionResult Result = new ActionResult(ResultType.Success))
        {
            using (AdvObjectItem SearchBox = new AdvObjectItem("SearchForm", ComponentType.Form))
            {
                SearchBox.Action = new ActionResult(BaseUrl);

                using (SearchBox.Items = new AdvObjectItems())
                {
                    AdvObjectItem Item = SearchBox.Items.Add("FromDate", ComponentType.DatePicker);
                    Item.Title = new AdvObjectPart(User.Title(Titles.StartDate));
                    Item.AddAttribute(ItemAttribute.ColCount, "6");
                    // These defaults (7 days ago to tomorrow) only fill in the form. When no dates
                    // are posted, SearchDetailWebLog uses its own 29-day range.
                    Item.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddDays(-7), false));

                    Item = SearchBox.Items.Add("ToDate", ComponentType.DatePicker);
                    Item.Title = new AdvObjectPart(User.Title(Titles.EndDate));
                    Item.AddAttribute(ItemAttribute.ColCount, "6");
                    Item.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddDays(1), false));

                    // The UrlHost and IsCrawler names are the keys SearchDetailWebLog reads for
                    // its filters.
                    Item = SearchBox.Items.Add("UrlHost", ComponentType.TextBox);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Host));
                    Item.AddAttribute(ItemAttribute.ColCount, "6");
                    Item = SearchBox.Items.Add("IsCrawler", ComponentType.CheckBox);
                    Item.Title = new AdvObjectPart(User.Title(Titles.IsCrawler));
                    Item.AddAttribute(ItemAttribute.ColCount, "6");
                    Item = SearchBox.Items.Add("Search", ComponentType.Button, HtmlButtonType.Form);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Search));
                    // The form posts to "/detail/", so a search comes back through ManageWebLog to
                    // this method with the fields in BaseDetail.
                    Item.Action = new ActionResult("/detail/");
                    Item.Class.Append("sp-btn-search");
                    Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                    Item.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);

                    Result.Append(ElementCompiler.Compile(User, RunOption, SearchBox, RunOption.DrawOption, BaseDetail));
                }
                // The search result is converted to text before it is appended after the compiled
                // form.
                Result.Append(SearchDetailWebLog(User, RunOption, BaseDetail).ToString());

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Item.Action = new ActionResult(BaseUrl);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Item.Image = new AdvObjectImage("Back.png");

                    // The page is framed with "ManageWebLog" as its fifth argument, where the
                    // other pages in this class pass an empty string.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/detail/", User.Title(Titles.ManageWebLog), Result, "ManageWebLog", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }
    /// <summary>
    /// Builds one WHERE text from the date range, an optional host substring and the crawler flag,
    /// and collects the same filters in Url for the paging links. If ShowType is missing or "List",
    /// it returns a paged grid from WebLogsInfo. Any other ShowType returns a per-day chart from
    /// WebLogs.
    /// </summary>
    static ActionResult SearchDetailWebLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        StringBuilder Url = new StringBuilder();
        // The default range is 29 days back to now. The date-only cast below makes both ends
        // inclusive, so this covers 30 calendar days.
        DateTime Fromdate = DateTime.Now.AddDays(-29);
        DateTime Todate = DateTime.Now;
        String FromDateText = BaseDetail["FromDate"] == null ? "" : BaseDetail["FromDate"].ToString();
        String ToDateText = BaseDetail["ToDate"] == null ? "" : BaseDetail["ToDate"].ToString();

        // Both dates must be non-empty. If only one is sent, the default range is kept and neither
        // date is added to Url.
        if (FromDateText != "" && ToDateText != "")
        {
            ActionMessage ERR;
            Fromdate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), FromDateText, out ERR);
            Todate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), ToDateText, out ERR);
            // The raw submitted text is kept in Url, so the paging links repeat the user's
            // original date strings.
            Url.Append("&FromDate=" + FromDateText + "&ToDate=" + ToDateText);
        }
        // LogDate is cast to date, so a visit at any time on the end day falls inside the range.
        StringBuilder Where = new StringBuilder("where (cast(LogDate as date) between '" + Fromdate.ToShortDateString() + "' and '" + Todate.ToShortDateString() + "')");
        String UrlHost = BaseDetail["UrlHost"] == null ? "" : BaseDetail["UrlHost"].ToString();
        if (UrlHost != "")
        {
            // Single quotes are doubled inside the LIKE pattern, and the value is wrapped in % to
            // match any host that contains it. For example, O'Neil becomes '%O''Neil%'.
            Where.Append("and(UrlHost Like '%" + UrlHost.Replace("'", "''") + "%')");
            Url.Append("&UrlHost=" + UrlHost);
        }
        // The flag is "1" only when the value, ignoring case, is "true". A missing value or any
        // other value gives "0", so the crawler filter is always applied and the grid shows either
        // crawlers or non-crawlers.
        String IsCrawler = BaseDetail["IsCrawler"] == null ? "0" : (BaseDetail["IsCrawler"].ToString().ToLower() == "true" ? "1" : "0");
        if (IsCrawler != "")
        {
            Where.Append("and(IsCrawler=" + IsCrawler + ")");
            // Only the true flag goes into Url, because a missing flag already means "0".
            if (IsCrawler == "1")
                Url.Append("&IsCrawler=true");
        }

        if (BaseDetail["ShowType"] == null || BaseDetail["ShowType"].ToString() == "List")
        {
            // A non-numeric Page makes TryParse store 0 in PageNumber, replacing the default of 1.
            Int32 PageNumber = 1;
            if (BaseDetail["Page"] != null)
                Int32.TryParse(BaseDetail["Page"].ToString(), out PageNumber);

            String OrderBy = BaseDetail["OrderBy"] == null ? "WebLogId" : BaseDetail["OrderBy"].ToString();
            // The order column is accepted only if it is made of word characters alone. Otherwise
            // it falls back to WebLogId. For example, "LogDate" passes, while "LogDate desc"
            // becomes WebLogId. The order is always descending.
            if (!Regex.IsMatch(OrderBy, @"^\w+$"))
                OrderBy = "WebLogId";

            using (ActionResult Option = new ActionResult(ResultType.Success))
            {
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                using (SqlOption SqlOption = new SqlOption())
                using (SqlPaging Paging = new SqlPaging(PageNumber, Application.MaxRowCount))
                {
                    // Each row also gets a Location column computed by dbo.GetCountryName from
                    // UserHostAddress.
                    Grid.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, Paging, "Select *,dbo.GetCountryName(UserHostAddress) as Location from WebLogsInfo " + Where + " order by " + OrderBy + " desc");

                    // Grid.Data is assigned, not declared in a using, so the finally block
                    // disposes it once the grid has been compiled into Option. It also disposes it
                    // when the data is empty.
                    try
                    {
                        if (!Grid.Data.Empty())
                        {
                            Grid.Items = new AdvObjectItems();

                            AdvObjectItem Item = Grid.Items.Add("Row", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                            Item.Value = new ActionResult("[inc(_Index)]");
                            Item.ItemWidth = 35;

                            Item = Grid.Items.Add("LogDate", ComponentType.DateLabel);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Date));
                            Item.ItemWidth = 100;
                            Item.FieldType = FieldType.DateTime;

                            Item = Grid.Items.Add("UrlHost", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Host));
                            Item.ItemWidth = 100;

                            Item = Grid.Items.Add("LanguageName", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                            Item.ItemWidth = 100;

                            Item = Grid.Items.Add("BrowserName", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Browser));
                            Item.ItemWidth = 100;

                            Item = Grid.Items.Add("UserHostAddress", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.IpAddress));
                            Item.ItemWidth = 150;

                            Item = Grid.Items.Add("BrowserVersion", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Version));
                            Item.ItemWidth = 75;

                            Item = Grid.Items.Add("IsMobileDevice", ComponentType.CheckBox);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                            Item.ItemWidth = 50;

                            Item = Grid.Items.Add("IsCrawler", ComponentType.CheckBox);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Crawler));
                            Item.ItemWidth = 50;

                            Item = Grid.Items.Add("Location", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Location));
                            Item.ItemWidth = 100;

                            Item = Grid.Items.Add("View", ComponentType.Button, HtmlButtonType.Ultra);
                            Item.ItemWidth = 35;
                            // The [WebLogId] placeholder is filled in for each row, so each row's
                            // View button opens ViewDetailLog for that row in a dialog.
                            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/view/?WebLogId=[WebLogId]");
                            Item.Title = new AdvObjectPart(User.Title(Titles.View));
                            Item.Image = new AdvObjectImage("Show.png");
                            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                            Item.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                            Item.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

                            Item = Grid.Items.Add("action", ComponentType.Button, HtmlButtonType.Ultra);
                            Item.ItemWidth = 35;
                            // This button opens ShowActionLog in a dialog for the same WebLogId.
                            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/action/?WebLogId=[WebLogId]");
                            Item.Title = new AdvObjectPart(User.Title(Titles.View));
                            Item.Image = new AdvObjectImage("Detail.png");
                            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                            Item.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                            Item.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

                            Grid.AddAttribute(ItemAttribute.IsShowFooter, true);
                            // Both paging events reuse the detail route with the collected
                            // filters. Url starts with "&", so a link reads for example
                            // "/detail/?&FromDate=...&IsCrawler=true".
                            Grid.AddEvent(ItemEvent.Firstpage, BaseUrl + "/detail/?" + Url);
                            Grid.AddEvent(ItemEvent.NextPage, BaseUrl + "/detail/?" + Url);
                            Grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);

                            Option.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail));
                        }
                        return Option;
                    }
                    finally
                    {
                        if (Grid.Data != null) { ((IDisposable)Grid.Data).Dispose(); }
                    }
                }
            }
        }
        else
        {

            // The chart groups by day: dateadd(DAY,0,datediff(day,0,logDate)) strips the time to
            // midnight. Top 120 with ascending order keeps the earliest 120 days in the range.
            using (ActionResult Option = new ActionResult(ResultType.Success))
            using (SqlOption SqlOption = new SqlOption())
            using (AdvData DayData = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select Top 120 dateadd(DAY,0,datediff(day,0, logDate)) as ADate,count(*)as Acount from  WebLogs " + Where + " Group by dateadd(DAY,0,datediff(day,0,logDate)) order by ADate"))
            {
                // With no rows, Option stays an empty success result.
                if (!DayData.Empty())
                    using (AdvObjectItem Item = new AdvObjectItem("Chart", ComponentType.Chart))
                    {
                        Item.Data = new AdvData();
                        Int32 Index = 1;
                        while (DayData.Read())
                        {
                            AdvDataRow ChartRow = new AdvDataRow();
                            ChartRow.Add("Name", (Index * 10).ToString());
                            ChartRow.Add("Value", DayData["Acount"].ToString());
                            ChartRow.Add("Title", AdvDate.ToString(User.Zone, User.CalendarType(RunOption), Convert.ToDateTime(DayData["ADate"]), false));
                            // Inserting at position 0 reverses the ascending query, so the first
                            // chart point is the latest day.
                            Item.Data.Table.Insert(0, ChartRow);
                            Index++;
                        }
                        Option.Append(ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail));
                    }
                return Option;
            }
        }
    }
    /// <summary>
    /// Serves the public visitor counters from the first row of SpShowWebLogs. A known action type
    /// returns one counter as plain text. Any other action type loads the ShowWebLog template,
    /// replaces its bracketed placeholders with all the counters and compiles it in a division. If
    /// the procedure returns no row, an empty division is compiled.
    /// </summary>
    static ActionResult ShowLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (SqlOption SqlOption = new SqlOption())
        using (AdvData LogData = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "exec SpShowWebLogs"))
        {
            // Read moves to the first row. Only that row is used, and any further rows are
            // ignored.
            if (LogData.Read())
                switch (Code.GetActionType(User, RunOption, BaseDetail, ""))
                {
                    // For example, the action type "today" returns only the TodayVisite value as
                    // text, with no page markup.
                    case "online": return new ActionResult(LogData["OnlineUser"].ToString());
                    case "today": return new ActionResult(LogData["TodayVisite"].ToString());
                    case "lastday": return new ActionResult(LogData["YesterdayVisite"].ToString());
                    case "lastweek": return new ActionResult(LogData["BeforeWeekVisite"].ToString());
                    case "lastmonth": return new ActionResult(LogData["BeforeMonthVisite"].ToString());
                    case "total": return new ActionResult(LogData["TotalVisite"].ToString());
                    case "bestday": return new ActionResult(LogData["MaxDayVisite"].ToString());
                    default:
                        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                        {
                            Page.Items = new AdvObjectItems();
                            ActionResult Option = Application.OpenFile(User, RunOption, PlatformObject.ShowWebLog, Application.DefaultPlatformUrl + "/Pages/Logs/ShowWebLog.htmll", BaseDetail, ActionCache.None);
                            // Each placeholder token must match the template text exactly. A token
                            // not replaced here stays visible on the rendered page.
                            Option.Replace("[OnlineUser]", LogData["OnlineUser"].ToString());
                            Option.Replace("[TodayVisite]", LogData["TodayVisite"].ToString());
                            Option.Replace("[YesterdayVisite]", LogData["YesterdayVisite"].ToString());
                            Option.Replace("[BeforeWeekVisite]", LogData["BeforeWeekVisite"].ToString());
                            Option.Replace("[BeforeMonthVisite]", LogData["BeforeMonthVisite"].ToString());
                            Option.Replace("[TotalVisite]", LogData["TotalVisite"].ToString());
                            Option.Replace("[MaxDayVisite]", LogData["MaxDayVisite"].ToString());
                            Page.Value = Option;
                            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
                        }
                }
        }
        // This part runs only when the procedure returned no row.
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();
            ActionResult Option = Application.OpenFile(User, RunOption, PlatformObject.ShowWebLog, Application.DefaultPlatformUrl + "/Pages/Logs/ShowWebLog.htmll", BaseDetail, ActionCache.None);
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
        }
    }
    /// <summary>
    /// Charts daily non-crawler visit counts for the 30 most recent days that have visits, not the
    /// last 30 calendar days. With no rows it returns an empty success result.
    /// </summary>
    static ActionResult ChartWebLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (SqlOption SqlOption = new SqlOption())
        using (AdvData DayData = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select Top 30 dateadd(DAY,0, datediff(day,0, logDate)) as ADate,count(*)as Acount from WebLogs where(IsCrawler = 0) Group by dateadd(DAY,0, datediff(day,0, logDate)) order by ADate desc"))
        {
            if (!DayData.Empty())
                using (AdvObjectItem Item = new AdvObjectItem("Chart", ComponentType.Chart))
                using (AdvData Chart = Item.Data = new AdvData())
                {
                    Int32 Index = 1;
                    while (DayData.Read())
                    {
                        AdvDataRow ChartRow = new AdvDataRow();
                        ChartRow.Add("Name", (Index * 10).ToString());
                        ChartRow.Add("Value", DayData["ACount"].ToString());
                        ChartRow.Add("Title", AdvDate.ToString(User.Zone, User.CalendarType(RunOption), Convert.ToDateTime(DayData["ADate"]), false));
                        Item.Data.Table.Insert(0, ChartRow);
                        Index++;
                    }
                    return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
                }
        }
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Shows one WebLogsInfo row as labelled fields. Each label gets a value only when its column
    /// value is not null. If WebLogId is missing or empty, a warning prolog is shown instead.
    /// </summary>
    static ActionResult ViewDetailLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!BaseDetail.IsNullOrEmpty("WebLogId"))
        {
            Int64 WebLogId;
            // Parsing to Int64 means only a number enters the SQL text. Text that does not parse
            // becomes 0 and normally finds no row.
            Int64.TryParse(BaseDetail["WebLogId"].ToString(), out WebLogId);
            using (SqlOption SqlOption = new SqlOption())
            using (AdvData ClientData = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * From WebLogsInfo where WebLogId=" + WebLogId.ToString()))
            {
                // No matching row falls through to the not-found message, which has the query's
                // result message appended.
                if (ClientData.Read())
                {
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        Page.Items = new AdvObjectItems();

                        AdvObjectItem Item = Page.Items.Add("UserHostAddress", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Host));
                        if (ClientData["UserHostAddress"] != null)
                            Item.Value = new ActionResult(ClientData["UserHostAddress"].ToString());
                        // Every field is set to a column count of 6.
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Page.Items.Add("Date", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Date));
                        if (ClientData["LogDate"] != null)
                            Item.Value = new ActionResult(ClientData["LogDate"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Page.Items.Add("Host", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Host));
                        if (ClientData["UrlHost"] != null)
                            Item.Value = new ActionResult(ClientData["UrlHost"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        Item = Page.Items.Add("Host", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Host));
                        if (ClientData["UrlHost"] != null)
                            Item.Value = new ActionResult(ClientData["UrlHost"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Page.Items.Add("Referrer", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Referrer));
                        if (ClientData["UrlReferrer"] != null)
                            Item.Value = new ActionResult(ClientData["UrlReferrer"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Page.Items.Add("IsMobileDevice", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                        if (ClientData["IsMobileDevice"] != null)
                            Item.Value = new ActionResult(ClientData["IsMobileDevice"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Page.Items.Add("IsCrawler", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.IsCrawler));
                        if (ClientData["IsCrawler"] != null)
                            Item.Value = new ActionResult(ClientData["IsCrawler"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Page.Items.Add("LogTypeName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Type));
                        if (ClientData["LogTypeName"] != null)
                            Item.Value = new ActionResult(ClientData["LogTypeName"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Page.Items.Add("BrowserName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Browser));
                        if (ClientData["BrowserName"] != null)
                            Item.Value = new ActionResult(ClientData["BrowserName"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Page.Items.Add("BrowserVersion", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Version));
                        if (ClientData["BrowserVersion"] != null)
                            Item.Value = new ActionResult(ClientData["BrowserVersion"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Page.Items.Add("LanguageName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Language));
                        if (ClientData["LanguageName"] != null)
                            Item.Value = new ActionResult(ClientData["LanguageName"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);
                        Item = Page.Items.Add("VersionName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Version));
                        if (ClientData["VersionName"] != null)
                            Item.Value = new ActionResult(ClientData["VersionName"].ToString());
                        Item.AddAttribute(ItemAttribute.ColCount, 6);

                        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
                    }
                }
                return new ActionResult(User.Message(Messages.ErrorNotFindData) + ClientData.SqlResult.ResultMessage);
            }
        }
        // This is reached only when WebLogId was not supplied.
        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "", User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam));
    }
    /// <summary>
    /// Lists the Cms_ObjectLogsInfo rows recorded under one WebLogId in a grid. The columns are
    /// defined first and then attached to the grid after the query.
    /// </summary>
    static ActionResult ShowActionLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItems Items = new AdvObjectItems())
        {
            AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Row));
            Item.Value = new ActionResult("[inc(_Index)]");
            Item.ItemWidth = 35;

            Item = Items.Add("LogDate", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Date));
            Item.ItemWidth = 150;

            Item = Items.Add("UrlHost", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Host));
            Item.ItemWidth = 200;

            Item = Items.Add("UrlReferrer", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Referrer));
            Item.ItemWidth = 200;

            Item = Items.Add("DetailName", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Language));
            Item.ItemWidth = 100;

            Item = Items.Add("DetailTitle", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.Browser));
            Item.ItemWidth = 100;

            Item = Items.Add("IsCrawler", ComponentType.Label);
            Item.Title = new AdvObjectPart(User.Title(Titles.IpAddress));
            Item.ItemWidth = 150;

            Int64 WebLogId;
            // The id is parsed to Int64 before it enters the SQL text. Text that does not parse
            // becomes 0.
            Int64.TryParse(BaseDetail["WebLogId"].ToString(), out WebLogId);
            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            using (SqlOption SqlOption = new SqlOption())
            using (Grid.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * From Cms_ObjectLogsInfo where WebLogId=" + WebLogId.ToString()))
            {
                // The grid pages by Application.MaxRowCount, the same size the detail grid uses.
                Grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                Grid.Items = Items;
                return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Shows the "Logs" settings page that InitialLogSetting registers, then calls InitialThread on
    /// the user's business object before it frames the page. The back link and the route point to
    /// the ProLog admin pages, not to BaseUrl.
    /// </summary>
    static ActionResult SettingWebLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult Body = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Logs");
        User.Business(RunOption).InitialThread(User, RunOption);

        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem Item = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Item.Action = User.CreateUrl(RunOption, "/admin/ProLog/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = new AdvObjectImage("Back.png");

             return UltraPage.ShowPage(User, RunOption, "/admin/ProLog/setting/", User.Title(Titles.Setting), Body, "", "", "", Links, BaseDetail);
        }
    }
    /// <summary>
    /// Deletes visit rows older than a cutoff. It needs delete access and Confirm=True. ClearType
    /// Week keeps 7 days, Month keeps 30 and year keeps one year. Any other value leaves the clause empty, so every row
    /// in WebLogs is deleted.
    /// </summary>
    static ActionResult ClearWebLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Any value other than true, including a missing one, is refused with the no-delete-access
        // note, and nothing is deleted.
        if (RunOption.Access.CanDelete != true)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.ClearWebLog, Messages.ErrorNotDeleteAccess, Suggestions.CheckAccess, "", "");


        using (SqlOption SqlOption = new SqlOption())
        {
            // Confirm must be exactly "True". "true" or a missing value returns the cancel message
            // and deletes nothing.
            if (BaseDetail["Confirm"] != null && BaseDetail["Confirm"].ToString() == "True")
            {
                String Clause = "";
                if (BaseDetail["ClearType"].ToString() == "Week")
                    Clause = "where (logDate < DATEADD(day,-7,getdate()))";
                else if (BaseDetail["ClearType"].ToString() == "Month")
                    Clause = "where (logDate < DATEADD(day,-30,getdate()))";
                else if (BaseDetail["ClearType"].ToString() == "year")
                    Clause = "where (logDate < DATEADD(year,-1,getdate()))";

                // Success is reported only when RunSQL's ResultId is positive. Zero or a negative
                // value gives the delete error message. The success text is the save message.
                if (User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, "Delete From WebLogs " + Clause).ResultId > 0)
                    return new ActionResult(User.Message(Messages.SuccessSave));
                else
                    return new ActionResult(User.Message(Messages.ErrorInDelete));
            }
            else
                return new ActionResult(User.Message(Messages.UserCancel));
        }
    }
    #region Save Log

    /// <summary>
    /// Runs only when the user's business object exists and its option IsSaveWebLog is set;
    /// otherwise it returns 0 with success. It gathers the browser data, the referrer host and
    /// decoded URL, the remote address and Accept-Language, then returns the scalar from
    /// SpInsertWebLogs on the platform source. Without an HTTP context it logs this and returns -1.
    /// Any exception is logged and returned as -1 with its message.
    /// </summary>
    public static SqlResult StartWebLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (User.Business(RunOption) != null && User.Business(RunOption).Option.IsSaveWebLog)
        {
            try
            {
                using (DetailList Detail = new DetailList())
                {
                    // Type 1 is sent for every visit this method records.
                    Detail.Add("WebLogTypeId", "1", FieldType.Integer);
                    if (RunOption.Page.Context != null)
                    {
                        // The browser fields are sent only when a browser object is present.
                        // Otherwise the procedure receives no browser fields at all.
                        if (RunOption.Page.Browser != null)
                        {
                            Detail.Append("BrowserName", RunOption.Page.Browser.Name);
                            Detail.Append("BrowserPlatform", RunOption.Page.Browser.Platform);
                            Detail.Append("BrowserVersion", RunOption.Page.Browser.Version);
                            Detail.Append("IsMobileDevice", RunOption.Page.Browser.IsMobile(), FieldType.Boolean);
                            Detail.Append("IsCrawler", RunOption.Page.Browser.IsCrawler, FieldType.Boolean);
                        }

                        RequestHeaders Header = RunOption.Page.Context.Request.GetTypedHeaders();
                        Uri Reffer = Header.Referer;
                        if (Reffer != null)
                        {
                            // The referrer is URL-decoded and trimmed before the keyword test.
                            // Contains is case-sensitive, so "Google" in capitals does not match.
                            String BaseURLReferrer = HttpUtility.UrlDecode(Reffer.OriginalString.Trim());
                            // A match sets IsSearchEngine on the page's browser object. That flag
                            // is not added to Detail.
                            if (BaseURLReferrer.Contains("google") || BaseURLReferrer.Contains("yahoo") || BaseURLReferrer.Contains("bing") || BaseURLReferrer.Contains("facebook") || BaseURLReferrer.Contains("twiter") || BaseURLReferrer.Contains("linkedin"))
                                RunOption.Page.Browser.IsSearchEngine = true;
                            Detail.Append("UrlHost", Reffer.Host.PadLeft(25).Trim());
                            // The decoded referrer is stored without the trim applied to the text
                            // used in the keyword test.
                            Detail.Append("UrlReferrer", HttpUtility.UrlDecode(Reffer.OriginalString).PadLeft(100).Trim());
                        }
                        // A missing remote address makes ToString throw. The catch below then logs
                        // the error and returns -1.
                        Detail.Append("UserHostAddress", RunOption.Page.Context.Connection.RemoteIpAddress.ToString());
                        // The header indexer returns empty StringValues when the header is absent,
                        // so an empty string is sent, not null.
                        Detail.Append("UserLanguages", RunOption.Page.Context.Request.Headers["Accept-Language"].ToString());

                        // The insert goes through LogQuery on the platform source, separate from
                        // the Query used by the report pages.
                        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                            return User.Business(RunOption).LogQuery().ExecProScaler(User, RunOption, SqlOption, "SpInsertWebLogs", Detail);

                    }
                    else
                    {
                        Application.Savelog(User, RunOption, LogType.Information, ResultType.None, "", "StartWebLog", "Can not find Context");
                        return new SqlResult(-1, ResultType.Error, "Can not find Context");
                    }
                }
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "StartWebLog", ResultType.UnKnown.ToString(), ex.Message);
                return new SqlResult(-1, ResultType.Error, ex.Message);
            }
        }
        return new SqlResult(0, ResultType.Success, "");
    }
    
    /// <summary>
    /// Uses the same IsSaveWebLog gate as StartWebLog. It sends the user's WebLogId, the request
    /// path with query, and the decoded referrer to SpSaveWebLogs. Without an HTTP context it
    /// returns 0 with success and logs nothing, whereas StartWebLog returns -1 in that case.
    /// </summary>
    public static SqlResult SaveWebLog(AdvUser User,RunOption RunOption, DetailList BaseDetail)
    {
        if (User.Business(RunOption) != null && User.Business(RunOption).Option.IsSaveWebLog)
        {
            try
            {
                using (DetailList Detail = new DetailList())
                {
                    if (RunOption.Page.Context != null)
                    {
                        // The WebLogId is read from the user as it stands. If it is not set, the
                        // row is sent with the id's default value.
                        Detail.Append("WebLogId", User.WebLogId.ToString(), FieldType.Integer);
                        Detail.Append("WebLogUrl", RunOption.Page.PathAndQuery(RunOption, BaseDetail), FieldType.nvarchar);
                        RequestHeaders Header = RunOption.Page.Context.Request.GetTypedHeaders();

                        Uri Reffer = Header.Referer;
                        if (Reffer != null)
                            Detail.Append("WebLogReffer", HttpUtility.UrlDecode(Reffer.OriginalString).PadLeft(100).Trim(), FieldType.nvarchar);
                        else
                            Detail.Append("WebLogReffer", "", FieldType.nvarchar);

                        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                            return User.Business(RunOption).LogQuery().ExecProScaler(User, RunOption, SqlOption, "SpSaveWebLogs", Detail);
                    }
                    // This path is taken only when there is no context. Nothing is saved, yet
                    // success is reported.
                    return new SqlResult(0, ResultType.Success, "");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with "SaveWebLog" as the source and returned as -1 with the
                // exception message.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "SaveWebLog", ResultType.UnKnown.ToString(), ex.Message);
                return new SqlResult(-1, ResultType.Error, ex.Message);
            }
        }
        return new SqlResult(0, ResultType.Success, "");
    }

    #endregion

    #region Report
    /// <summary>موقعیت ساعت بازدید جدول ها</summary>
    /// <param name="User">کاربر فعلی</param>
    /// <param name="RunOption">گزینه های اجرای برنامه</param>
    /// <param name="BaseDetail">پارامتر های ارسالی</param>
    static ActionResult WebHourReport(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        // The defaults are 30 days ago and now, formatted in the user's calendar. They apply only
        // when the key is missing. A submitted empty string stays empty, and then the date filter
        // is skipped.
        String FromDateText = BaseDetail["FromDate"] == null ? AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddDays(-30), false) : BaseDetail["FromDate"].ToString();
        String ToDateText = BaseDetail["ToDate"] == null ? AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now, false) : BaseDetail["ToDate"].ToString();
        // This report reads the key "Host", not the "UrlHost" the detail form sends.
        String UrlHost = BaseDetail["Host"] == null ? "" : BaseDetail["Host"].ToString();
        String IsCrawler = BaseDetail["IsCrawler"] == null ? "0" : (BaseDetail["IsCrawler"].ToString().ToLower() == "true" ? "1" : "0");
        // The crawler filter is always present. Host and dates only add to it.
        StringBuilder Where = new StringBuilder("Where (IsCrawler=" + IsCrawler + ")");
        // A host filter replaces the date filter completely. For example, Host=shop with any dates
        // counts all non-crawler visits to matching hosts, whatever their date.
        if (UrlHost != "")
            Where.Append("and (UrlHost Like '%" + UrlHost.Replace("'", "''") + "%')");
        else if (FromDateText != "" && ToDateText != "")
        {
            ActionMessage ERR;
            DateTime Fromdate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), FromDateText, out ERR);
            DateTime Todate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), ToDateText, out ERR);
            // LogDate is cast to date here, so both ends include the whole day.
            Where.Append("and (cast(LogDate as date) between '" + Fromdate.ToShortDateString() + "' and '" + Todate.ToShortDateString() + "')");
        }

        // Counts visits by hour of day, 0 to 23, across the whole range, so every day in the range
        // adds to the same 24 buckets.
        ActionResult Option = new ActionResult(ResultType.Success);
        using (SqlOption SqlOption = new SqlOption())
            using (AdvData DayData = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select Top 30 datepart(hour,logDate) as ADate,count(*)as Acount from WebLogs " + Where + " Group by datepart(hour,logDate) order by ADate"))
        {
            if (!DayData.Empty())
                using (AdvObjectItem Item = new AdvObjectItem("Chart", ComponentType.Chart))
                using (AdvData Chart = Item.Data = new AdvData())
                {
                    Int32 Index = 1;
                    while (DayData.Read())
                    {
                        AdvDataRow ChartRow = new AdvDataRow();
                        ChartRow.Add("Name", (Index * 10).ToString());
                        ChartRow.Add("Value", DayData["ACount"].ToString());
                        ChartRow.Add("Title", DayData["ADate"].ToString());
                        // The query sorts hours ascending and insertion at position 0 reverses
                        // them. The chart therefore starts at hour 23 and ends at hour 0.
                        Item.Data.Table.Insert(0, ChartRow);
                        Index++;
                    }
                    Option.Append(ElementCompiler.Compile(User,RunOption, Item, RunOption.DrawOption, BaseDetail));
                }
        }
        // The page is framed with no base route and no toolbar.
        return UltraPage.ShowPage(User, RunOption, "", User.Title(Titles.HourReport), Option, "HourReport", "", "", null, BaseDetail);
    }
    /// <summary>موقعیت ماهانه بازدید جدول ها</summary>
    /// <param name="User">کاربر فعلی</param>
    /// <param name="RunOption">گزینه های اجرای برنامه</param>
    /// <param name="BaseDetail">پارامتر های ارسالی</param>
    static ActionResult WebMonthReport(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The default range is six months back to now, in the user's calendar. The same rules as
        // the hour report apply: a Host filter replaces the dates, and an empty date skips the
        // date filter.
        String FromDateText = BaseDetail["FromDate"] == null ? AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddMonths(-6), false) : BaseDetail["FromDate"].ToString();
        String ToDateText = BaseDetail["ToDate"] == null ? AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now, false) : BaseDetail["ToDate"].ToString();
        String UrlHost = BaseDetail["Host"] == null ? "" : BaseDetail["Host"].ToString();
        String IsCrawler = BaseDetail["IsCrawler"] == null ? "0" : (BaseDetail["IsCrawler"].ToString().ToLower() == "true" ? "1" : "0");
        StringBuilder Where = new StringBuilder("Where (IsCrawler=" + IsCrawler + ")");
        if (UrlHost != "")
            Where.Append("and (UrlHost Like '%" + UrlHost.Replace("'", "''") + "%')");
        else if (FromDateText != "" && ToDateText != "")
        {
            ActionMessage ERR;
            DateTime Fromdate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), FromDateText, out ERR);
            DateTime Todate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), ToDateText, out ERR);
            // Unlike the hour report, LogDate is compared here without a cast to date.
            Where.Append("and (LogDate between '" + Fromdate.ToShortDateString() + "' and '" + Todate.ToShortDateString() + "')");
        }

        using (ActionResult Option = new ActionResult(ResultType.Success))
        using (SqlOption SqlOption = new SqlOption())
            using (AdvData DayData = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select datepart(month,logDate) as ADate,count(*)as Acount from WebLogs " + Where + " Group by datepart(month,logDate) order by ADate"))
            {
                if (!DayData.Empty())
                    using (AdvObjectItem Item = new AdvObjectItem("Chart", ComponentType.Chart))
                    using (AdvData Chart = Item.Data = new AdvData())
                    {
                        Int32 Index = 1;
                        while (DayData.Read())
                        {
                            AdvDataRow ChartRow = new AdvDataRow();
                            ChartRow.Add("Name", (Index * 10).ToString());
                            ChartRow.Add("Value", DayData["ACount"].ToString());
                            ChartRow.Add("Title", DayData["ADate"].ToString());
                            // Insertion at position 0 reverses the ascending month order, so month
                            // 12 comes first.
                            Item.Data.Table.Insert(0, ChartRow);
                            Index++;
                        }
                        Option.Append(ElementCompiler.Compile(User,RunOption, Item, RunOption.DrawOption, BaseDetail));
                    }
                // Option is disposed only after ShowPage has returned. The page uses the hour
                // report's title and name.
                return UltraPage.ShowPage(User, RunOption, "", User.Title(Titles.HourReport), Option, "HourReport", "", "", null, BaseDetail);
            }
    }
    #endregion
    #region InitialLogSetting
    /// <summary>
    /// Registers the application settings page "Logs" with the AppIsSaveWebLog checkbox and three
    /// delete buttons. Each button runs a clear action in place through its ultra-action data.
    /// Calling it again adds the page again through SettingPages.Add.
    /// </summary>
    public static void InitialLogSetting()
    {
        ProgramSettingPage Page = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Logs", "webLog", "webLog");
        ProgramSettingPageItem Item = Page.Add("AppIsSaveWebLog", Titles.IsSaveWebLog, ComponentType.CheckBox);
        Item = Page.Add("DeleteWeek", Titles.DeleteWeek, ComponentType.Button);
        // The query text must match ClearWebLog's exact strings "Week", "Month" or "year", and
        // Confirm=True, or the button does not delete what its title says.
        Item.AddData("ultra-action", BaseUrl + "/clear/?ClearType=Week&Confirm=True");
        Item.AddData("ultra-type", "run");
        Item.ItemClass.Append("sp-btn-clean");
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item = Page.Add("DeleteMonth", Titles.DeleteMonth, ComponentType.Button);
        Item.AddData("ultra-action", BaseUrl + "/clear/?ClearType=Month&Confirm=True");
        Item.AddData("ultra-type", "run");
        Item.ItemClass.Append("sp-btn-clean");
        Item.AddAttribute(ItemAttribute.ColCount, "6");
        Item = Page.Add("DeleteYear", Titles.DeleteYear, ComponentType.Button);
        // The lower-case "year" here is the only spelling ClearWebLog accepts for the one-year
        // cutoff.
        Item.AddData("ultra-action", BaseUrl + "/clear/?ClearType=year&Confirm=True");
        Item.AddData("ultra-type", "run");
        Item.ItemClass.Append("sp-btn-clean");
        Item.AddAttribute(ItemAttribute.ColCount, "6");
    }
    #endregion
}
