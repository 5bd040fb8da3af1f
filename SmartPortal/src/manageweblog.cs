/*
 * Serves the admin pages that browse, chart and purge recorded website visits, and supplies the
 * callbacks that record a visit and its page views. Initial registers Draw under BaseUrl, installs
 * StartWebLog and SaveWebLog on Application and builds the Logs setting group; Draw maps the URL's
 * sub-action to one page builder. Each builder fills an AdvObjectItem tree from WebLogHandler
 * queries whose where-clauses it writes from request values such as FromDate, ToDate, host,
 * IsCrawler and WebLogId, compiles it with ElementCompiler and wraps it with UltraPage.ShowPage.
 * Both recording callbacks act only when the business option IsSaveWebLog is on, and report
 * failures as a SqlResult instead of throwing.
 */
using System;
using Microsoft.AspNetCore.Http;

internal static class ManageWebLog
{
    /// <summary>
    /// Root path of every sub-page, ending in a slash. Code that appends a segment directly, as in
    /// $"{BaseUrl}detail/", depends on that trailing slash, and every menu, grid and clear URL in
    /// this class is built from it, so changing it moves all links of this page at once.
    /// </summary>
    public static string BaseUrl = "/admin/weblog/";
    /// <summary>
    /// Registers ManageWebLog under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // The action is declared with only the View and Delete action types and
        // SecurityType.Login, so any logged-in user reaches Draw; stricter checks happen per
        // sub-page, as ClearWebLog does with AccessRole.Manage before deleting anything.
        ActionItem itm = Application.Add("platform.ManageWebLog", "ManageWebLog", Draw, new ActionType[] { ActionType.View, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/weblog.png");
        itm.ActTitle = new AdvObjectPart("language.ManageWebLog");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.LogManager;
        // StartWebLog records a new visit and SaveWebLog records a page view within it.
        Application.StartWebLog = StartWebLog;
        // Both delegates are static and assigned to shared Application fields, so every request
        // goes through the same two methods; each reads everything it needs from the User,
        // RunOption and JsonList it is given.
        Application.SaveWebLog = SaveWebLog;
        // The setting group is built once here, at registration; SettingWebLog later shows it by
        // the name "Logs", so the name passed in InitialLogSetting and the one in SettingWebLog
        // have to match.
        InitialLogSetting();
    }

    // ------------------------------------------------------------------------

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The returned token is compared against the fixed sub-page names below. An empty token
        // opens the menu, and any name not listed falls to default and gets the no-access message
        // rather than an exception.
        var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "show":
            case "summary":
            case "search":
                // For show, summary and search, a request whose ActType is anything other than
                // Visial gets the filter form with its results from ShowWebLog; a Visial request
                // gets the same card menu as the empty token.
                if (RunOption.ActType != ActType.Visial)
                    return ShowWebLog(User, RunOption, BaseDetail);
                return ShowMenu(User, RunOption, BaseDetail);
            case "detail":
                return DetailWebLog(User, RunOption, BaseDetail);
            case "clear":
                return ClearWebLog(User, RunOption, BaseDetail);
            case "view":
                return ViewDetailLog(User, RunOption, BaseDetail);
            case "action":
                return ShowActionLog(User, RunOption, BaseDetail);
            case "hourreport":
                return WebHourReport(User, RunOption, BaseDetail);
            case "monthreport":
                return WebMonthReport(User, RunOption, BaseDetail);
            case "setting":
                return SettingWebLog(User, RunOption, BaseDetail);
            // C# matches switch labels by value, not by position, so default placed before the
            // empty case still only catches tokens that no label names.
            default:
                return new ActionResult(User.Message(Messages.MsgUserNoAccessPage));
            case "":
                return ShowMenu(User, RunOption, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the landing page: a Report card linking to summary, a Detail card linking to detail,
    /// hourreport and monthreport, and a Setting card whose three Run buttons call the clear
    /// sub-page for a week, a month or a year. Every link is made with User.CreateUrl from BaseUrl
    /// and a sub-path.
    /// </summary>
    private static ActionResult ShowMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Div))
        {
            Item.Items = new AdvObjectItems();
            var ItemDiv = Item.Items.Add("Report", LayoutElementType.Card);
            ItemDiv.Items = new AdvObjectItems();
            var ItemH3 = ItemDiv.Items.Add("Title", ComponentType.SectionTitle);
            ItemH3.Title = new AdvObjectPart(User.Title(Titles.Lang));
            ItemH3.Value = new ActionResult("Web log Report");
            ItemH3.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));
            var ItemBody = ItemDiv.Items.Add("Body", ComponentType.Div);
            ItemBody.Items = new AdvObjectItems();
            var ItemSubmenu = ItemBody.Items.Add("summary", SystemElementType.MediaButton);
            ItemSubmenu.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/");
            ItemSubmenu.Title = new AdvObjectPart(User.Title(Titles.Summary));
            ItemSubmenu.Image = User.CreateIcon(RunOption, "/object/summary.png");
            ItemSubmenu.AddAttribute(ItemAttribute.UltraType, Ultra_Type.MediaButton);
            ItemDiv = Item.Items.Add("Detail", LayoutElementType.Card);
            ItemDiv.Items = new AdvObjectItems();
            ItemH3 = ItemDiv.Items.Add("Title", ComponentType.SectionTitle);
            ItemH3.Title = new AdvObjectPart(User.Title(Titles.Detail));
            ItemH3.Value = new ActionResult("Web log Detail Report");
            ItemH3.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));
            ItemBody = ItemDiv.Items.Add("Body", ComponentType.Div);
            ItemBody.Items = new AdvObjectItems();
            ItemSubmenu = ItemBody.Items.Add("detail", SystemElementType.MediaButton);
            ItemSubmenu.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/");
            ItemSubmenu.Title = new AdvObjectPart(User.Title(Titles.Detail));
            ItemSubmenu.Image = User.CreateIcon(RunOption, "/object/Detail.png");
            ItemSubmenu.AddAttribute(ItemAttribute.UltraType, Ultra_Type.MediaButton);
            ItemSubmenu = ItemBody.Items.Add("hourreport", SystemElementType.MediaButton);
            ItemSubmenu.Action = User.CreateUrl(RunOption, BaseUrl, "/hourreport/");
            ItemSubmenu.Title = new AdvObjectPart(User.Title(Titles.WeblogHourReport));
            ItemSubmenu.Image = User.CreateIcon(RunOption, "/object/Report.png");
            ItemSubmenu.AddAttribute(ItemAttribute.UltraType, Ultra_Type.MediaButton);
            ItemSubmenu = ItemBody.Items.Add("monthreport", SystemElementType.MediaButton);
            ItemSubmenu.Action = User.CreateUrl(RunOption, BaseUrl, "/monthreport/");
            ItemSubmenu.Title = new AdvObjectPart(User.Title(Titles.WeblogmonthReport));
            ItemSubmenu.Image = User.CreateIcon(RunOption, "/object/Report.png");
            ItemSubmenu.AddAttribute(ItemAttribute.UltraType, Ultra_Type.MediaButton);
            ItemDiv = Item.Items.Add("Setting", LayoutElementType.Card);
            ItemDiv.Items = new AdvObjectItems();
            ItemH3 = ItemDiv.Items.Add("Title", ComponentType.SectionTitle);
            ItemH3.Title = new AdvObjectPart(User.Title(Titles.Setting));
            ItemH3.Value = new ActionResult("Website log Setting");
            ItemH3.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));
            ItemBody = ItemDiv.Items.Add("Body", ComponentType.Div);
            ItemBody.Items = new AdvObjectItems();
            // The delete buttons carry Confirm=True in their URL, so ClearWebLog deletes at once
            // instead of returning its confirmation message; their Run type matches the "run" type
            // InitialLogSetting gives its own delete buttons.
            ItemSubmenu = ItemBody.Items.Add("DeleteWeek", SystemElementType.MediaButton);
            ItemSubmenu.Title = new AdvObjectPart(User.Title(Titles.DeleteWeek));
            ItemSubmenu.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Week&Confirm=True");
            ItemSubmenu.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Run);
            ItemSubmenu = ItemBody.Items.Add("DeleteMonth", SystemElementType.MediaButton);
            ItemSubmenu.Title = new AdvObjectPart(User.Title(Titles.DeleteMonth));
            ItemSubmenu.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=Month&Confirm=True");
            ItemSubmenu.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Run);
            ItemSubmenu = ItemBody.Items.Add("DeleteYear", SystemElementType.MediaButton);
            ItemSubmenu.Title = new AdvObjectPart(User.Title(Titles.DeleteYear));
            // ClearType is read in ClearWebLog through Code.ToEnum, with ClearType.Other as the
            // value used when the text cannot be mapped.
            ItemSubmenu.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ClearType=year&Confirm=True");
            ItemSubmenu.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Run);

            // The Back link is kept in its own Links item and passed to ShowPage separately from
            // the compiled body; it leads out of this page to /admin/application/ rather than to
            // BaseUrl.
            using (AdvObjectItem ItemBack = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ItemBack.Items = new AdvObjectItems();
                ItemSubmenu = ItemBack.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                ItemSubmenu.Action = User.CreateUrl(RunOption, "/admin/application/");
                ItemSubmenu.Title = new AdvObjectPart(User.Title(Titles.BackPage));
                ItemSubmenu.Image = User.CreateIcon(RunOption, "/object/back.png");
                // Compile receives the request's parameter list alongside the tree; the call stays
                // inside both using blocks because Item and ItemBack are disposed as soon as the
                // return leaves them.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Weblogs), ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList()), "", $"{BaseUrl}/setting/", "", ItemBack, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Renders the summary page: a date-range form whose submit goes back through the search
    /// sub-path, and under it the results from SearchWebLog computed from the same BaseDetail. On a
    /// first visit with no dates the results use the defaults of SummeryMonthStatus and
    /// SummeryDayStatus, the last 30 days and today.
    /// </summary>
    private static ActionResult ShowWebLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Div))
        {
            Item.Items = new AdvObjectItems();
            AdvObjectItem ItemSearchForm = Item.Items.Add("SearchForm", ComponentType.Form);
            ItemSearchForm.Action = User.CreateUrl(RunOption, BaseUrl);
            ItemSearchForm.Items = new AdvObjectItems();
            ItemSearchForm.Class.Append(PlatformClass.Row);
            AdvObjectItem ItemComponent = ItemSearchForm.Items.Add("FromDate", ComponentType.Calendar);
            ItemComponent.Title = new AdvObjectPart(User.Title(Titles.FromDate));
            ItemComponent.FieldType = FieldType.Date;
            ItemComponent.AddAttribute(ItemAttribute.Size, "6");
            ItemComponent = ItemSearchForm.Items.Add("ToDate", ComponentType.Calendar);
            ItemComponent.Title = new AdvObjectPart(User.Title(Titles.ToDate));
            ItemComponent.FieldType = FieldType.Date;
            ItemComponent.AddAttribute(ItemAttribute.Size, "6");
            ItemComponent = ItemSearchForm.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            ItemComponent.Title = new AdvObjectPart(User.Title(Titles.Search));
            // The button's Action "/search/" is one of the three names Draw sends back to this
            // method, so a submitted form re-renders the same page with FromDate and ToDate now
            // present in BaseDetail.
            ItemComponent.Action = new ActionResult("/search/");
            ItemComponent.Class.Append(PlatformClass.Right);
            ItemComponent.Class.Append(PlatformClass.Link);
            ItemComponent.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit);
            ItemComponent.AddAttribute(ItemAttribute.UltraType, Ultra_Type.MediaButton.ToString());
            ItemComponent.AddAttribute(ItemAttribute.UltraScriptElement, JavaScript.SectionMain);
            AdvObjectItem SearchResult = Item.Items.Add("SearchResult", ComponentType.Div);
            // The results are built on every render, before the page is assembled, so even the
            // untouched form shows figures for the default ranges.
            SearchResult.Value = SearchWebLog(User, RunOption, BaseDetail);
            using (AdvObjectItem ItemBack = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ItemBack.Items = new AdvObjectItems();
                ItemComponent = ItemBack.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                ItemComponent.Action = User.CreateUrl(RunOption, "/admin/application/");
                ItemComponent.Title = new AdvObjectPart(User.Title(Titles.BackPage));
                ItemComponent.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Weblogs), ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList()), "", $"{BaseUrl}/setting/", "", ItemBack, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Wraps two sections in a Tab component, the month summary first and the day summary second;
    /// each section is compiled by its own method and embedded as the section's Value before the
    /// tab itself is compiled.
    /// </summary>
    private static ActionResult SearchWebLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Tab", ComponentType.Tab))
        {
            Item.Items = new AdvObjectItems();
            AdvObjectItem ItemSection = Item.Items.Add("MonthStatus", ComponentType.Section);
            ItemSection.Title = new AdvObjectPart(User.Title(Titles.MonthStatus));
            ItemSection.Value = SummeryMonthStatus(User, RunOption, BaseDetail);
            ItemSection = Item.Items.Add("DayStatus", ComponentType.Section);
            ItemSection.Title = new AdvObjectPart(User.Title(Titles.DayStatus));
            ItemSection.Value = SummeryDayStatus(User, RunOption, BaseDetail);
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Shows daily totals over a date range, as a chart and as a grid of per-day counters for
    /// visits, users, referrers, search engines and social sites. The range defaults to the last 30
    /// days and is replaced only when both FromDate and ToDate are present; a single date is
    /// ignored.
    /// </summary>
    private static ActionResult SummeryMonthStatus(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Both bounds are short date strings in the current culture, the form
        // WebLogHandler.SelectTotal receives; user input is parsed in the user's calendar and
        // re-emitted in this same form, so the handler always gets one format.
        string FromDate = DateTime.Now.AddDays(-30).ToShortDateString(), ToDate = DateTime.Now.ToShortDateString();
        if (!BaseDetail.IsNullOrEmpty("FromDate") && !BaseDetail.IsNullOrEmpty("ToDate"))
        {
            FromDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail["FromDate"].ToString(), out ActionMessage ErrorMessage).ToShortDateString();
            ToDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail["ToDate"].ToString(), out ErrorMessage).ToShortDateString();
        }

        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Div))
        {
            Item.Items = new AdvObjectItems();
            // Data feeds the chart through the foreach and is also bound to the grid, and it is
            // disposed when this block ends, which is why the compile below sits inside the block.
            using (AdvData Data = WebLogHandler.SelectTotal(User, RunOption, FromDate, ToDate))
            {
                // With no rows nothing is added, and the empty Div still compiles, so the tab
                // section renders blank rather than failing.
                if (!Data.Empty())
                {
                    AdvObjectItem ItemChart = Item.Items.Add("Months", ComponentType.Chart);
                    ItemChart.Data = new();

                    // Chart rows are built by hand: Name is a running step of 10, Value the day's
                    // LogCount and Title the LogDate in the user's calendar. Inserting each at
                    // index 0 reverses the query order, so source rows A, B, C end up as C, B, A
                    // with Names 30, 20, 10.
                    var Count = 1;
                    foreach (AdvDataRow DataRow in Data)
                    {
                        var Row = new AdvDataRow();
                        Row.Add("Name", (Count * 10).ToString());
                        Row.Add("Value", DataRow["LogCount"].ToString());
                        Row.Add("Title", AdvDate.ToString(User.Zone, User.CalendarType(RunOption), Convert.ToDateTime(DataRow["LogDate"]), false));
                        ItemChart.Data.Table.Insert(0, Row);
                        Count++;
                    }
                    // The hand-built table gets a successful SqlResult with a count of 1, the same
                    // state a loaded query carries, before the chart uses it.
                    ItemChart.Data.SqlResult = new SqlResult(ResultType.Successful, 1, "");
                    AdvObjectItem ItemGrid = Item.Items.Add("MonthGrid", ComponentType.Grid, HtmlGridType.Click);
                    ItemGrid.Items = new AdvObjectItems();
                    ItemGrid.Data = Data;
                    // Up to 30 rows, one per day of the default 30-day range.
                    ItemGrid.AddAttribute(ItemAttribute.MaxRow, 30);
                    AdvObjectItem ItemColumn = ItemGrid.Items.Add("Row", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.No));
                    // The value is a template expression rather than data; it fills the No column,
                    // which has no field of its own in Data.
                    ItemColumn.Value = new ActionResult("[inc(_index)]");
                    ItemColumn.Class.Append("sp-center");
                    ItemColumn.ItemWidth = new decimal(35);
                    // LogDate uses a Calendar component with FieldType.Date so the value is shown
                    // as a date, whereas the day grid shows the same column as a time.
                    ItemColumn = ItemGrid.Items.Add("LogDate", ComponentType.Calendar);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                    ItemColumn.FieldType = FieldType.Date;
                    ItemColumn = ItemGrid.Items.Add("LogCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.TotalVisite));
                    ItemColumn = ItemGrid.Items.Add("UserCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.UserCount));
                    ItemColumn = ItemGrid.Items.Add("RefferCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.Reffer));
                    ItemColumn = ItemGrid.Items.Add("GoogleCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.GoogleCount));
                    ItemColumn = ItemGrid.Items.Add("yahooCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.yahooCount));
                    ItemColumn = ItemGrid.Items.Add("bingCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.bingCount));
                    ItemColumn = ItemGrid.Items.Add("SocialCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.SocialCount));
                }
                return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Same layout as the month summary, but over a range that defaults to today only and loaded
    /// with WebLogHandler.SelectStatus; the grid caps at 24 rows and formats LogDate as a time.
    /// </summary>
    private static ActionResult SummeryDayStatus(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Div))
        {
            Item.Items = new AdvObjectItems();
            // Both bounds default to today's short date, so without input the range covers one
            // day; as above, a lone FromDate or ToDate is ignored.
            string FromDate = DateTime.Now.ToShortDateString(), ToDate = DateTime.Now.ToShortDateString();
            if (!BaseDetail.IsNullOrEmpty("FromDate") && !BaseDetail.IsNullOrEmpty("ToDate"))
            {
                FromDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail["FromDate"].ToString(), out ActionMessage ErrorMessage).ToShortDateString();
                ToDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail["ToDate"].ToString(), out ErrorMessage).ToShortDateString();
            }
            using (AdvData Data = WebLogHandler.SelectStatus(User, RunOption, FromDate, ToDate))
            {
                if (!Data.Empty())
                {
                    AdvObjectItem ItemChart = Item.Items.Add("Day", ComponentType.Chart);
                    ItemChart.Data = new();
                    var Count = 1;
                    // Unlike the month chart, Name and Value are stored as raw values, an int and
                    // the column object, and Title is LogDate as stored rather than reformatted in
                    // the user's calendar; the index-0 insert reverses the order the same way.
                    foreach (AdvDataRow Row in Data)
                    {
                        var DataRow = new AdvDataRow();
                        DataRow.Add("Name", Count * 10);
                        DataRow.Add("Value", Row["LogCount"]);
                        DataRow.Add("Title", Row["LogDate"]);
                        ItemChart.Data.Table.Insert(0, DataRow);
                        Count++;
                    }
                    ItemChart.Data.SqlResult = new SqlResult(ResultType.Successful, 1, "");
                    AdvObjectItem ItemGrid = Item.Items.Add("DayGrid", ComponentType.Grid, HtmlGridType.Click);
                    ItemGrid.AddAttribute(ItemAttribute.MaxRow, 24);
                    ItemGrid.Data = Data;
                    ItemGrid.Items = new AdvObjectItems();
                    AdvObjectItem ItemColumn = ItemGrid.Items.Add("Row", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.No));
                    ItemColumn.Value = new ActionResult("[inc(_Index)]");
                    ItemColumn.ItemWidth = new decimal(35);

                    ItemColumn = ItemGrid.Items.Add("LogDate", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                    // FieldType.Time renders only the time part of LogDate.
                    ItemColumn.FieldType = FieldType.Time;
                    ItemColumn = ItemGrid.Items.Add("LogCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.TotalVisite));
                    ItemColumn = ItemGrid.Items.Add("UserCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.UserCount));
                    ItemColumn = ItemGrid.Items.Add("RefferCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.Reffer));
                    ItemColumn = ItemGrid.Items.Add("GoogleCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.GoogleCount));
                    ItemColumn = ItemGrid.Items.Add("yahooCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.yahooCount));
                    ItemColumn = ItemGrid.Items.Add("bingCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.bingCount));
                    ItemColumn = ItemGrid.Items.Add("SocialCount", ComponentType.GridColumn);
                    ItemColumn.Title = new AdvObjectPart(User.Title(Titles.SocialCount));
                }
                return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Builds the detail search page as appended markup: the compiled filter form first, then the
    /// results of SearchDetailWebLog, both wrapped with a Back link to BaseUrl. The form is
    /// pre-filled from seven days ago to tomorrow, but until it is submitted the query uses
    /// SearchDetailWebLog's own default of the last 29 days.
    /// </summary>
    private static ActionResult DetailWebLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Result collects the compiled pieces in order; ShowPage consumes it inside this block,
        // before the using disposes it.
        using (ActionResult Result = new ActionResult(ResultType.Successful))
        {
            using (AdvObjectItem ItemSearch = new AdvObjectItem("SearchForm", ComponentType.Form))
            {
                ItemSearch.Action = User.CreateUrl(RunOption, BaseUrl);
                ItemSearch.Items = new AdvObjectItems();
                ItemSearch.Class.Append(PlatformClass.Row);
                AdvObjectItem ItemCalendar = ItemSearch.Items.Add("FromDate", ComponentType.Calendar);
                ItemCalendar.Title = new AdvObjectPart(User.Title(Titles.FromDate));
                ItemCalendar.AddAttribute(ItemAttribute.Size, "6");
                // The defaults are written with AdvDate.ToString in the user's zone and calendar,
                // so a submitted form sends text in the user's calendar, which is what
                // SearchDetailWebLog parses with StringToDate.
                ItemCalendar.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddDays(-7), false));
                ItemCalendar = ItemSearch.Items.Add("ToDate", ComponentType.Calendar);
                ItemCalendar.Title = new AdvObjectPart(User.Title(Titles.ToDate));
                ItemCalendar.AddAttribute(ItemAttribute.Size, "6");
                ItemCalendar.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddDays(1), false));

                // The field names UrlHost, IsCrawler and WebLogId are the exact keys
                // SearchDetailWebLog reads, so renaming one here disconnects that filter.
                AdvObjectItem ItemTextBox = ItemSearch.Items.Add("UrlHost", ComponentType.Textbox);
                ItemTextBox.Title = new AdvObjectPart(User.Title(Titles.Host));
                ItemTextBox.AddAttribute(ItemAttribute.Size, "6");
                AdvObjectItem ItemCheckbox = ItemSearch.Items.Add("IsCrawler", ComponentType.Checkbox);
                ItemCheckbox.Title = new AdvObjectPart(User.Title(Titles.IsCrawler));
                ItemCheckbox.AddAttribute(ItemAttribute.Size, "6");
                ItemTextBox = ItemSearch.Items.Add("WebLogId", ComponentType.Textbox);
                ItemTextBox.Title = new AdvObjectPart(User.Title(Titles.LogID));
                ItemTextBox.AddAttribute(ItemAttribute.Size, "6");

                AdvObjectItem ItemComponent = ItemSearch.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
                ItemComponent.Title = new AdvObjectPart(User.Title(Titles.Search));
                // "/detail/" brings the submit back to this same sub-page through Draw, now with
                // the filter values in BaseDetail.
                ItemComponent.Action = new ActionResult("/detail/");
                ItemComponent.Class.Append(PlatformClass.Right);
                ItemComponent.Class.Append(PlatformClass.Link);
                ItemComponent.AddAttribute(ItemAttribute.UltraType, Ultra_Type.MediaButton.ToString());
                ItemComponent.AddAttribute(ItemAttribute.UltraScriptElement, JavaScript.SectionMain);
                Result.Append(ElementCompiler.Compile(User, RunOption, ItemSearch, RunOption.DrawOption, BaseDetail.GetList()));
            }
            // The results are converted to text and appended after the form, so they show below it
            // on the same page.
            Result.Append(SearchDetailWebLog(User, RunOption, BaseDetail).ToString());
            using (AdvObjectItem ItemBack = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ItemBack.Items = new AdvObjectItems();
                AdvObjectItem ItemSubmenu = ItemBack.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                ItemSubmenu.Action = User.CreateUrl(RunOption, BaseUrl);
                ItemSubmenu.Title = new AdvObjectPart(User.Title(Titles.BackPage));
                ItemSubmenu.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, $"{BaseUrl}/detail/", User.Title(Titles.Weblogs), Result, "ManageWebLog", "", "", ItemBack, BaseDetail);
            }

        }
    }

    /// <summary>
    /// Turns the request filters into two things kept in step: Sql, a where-clause for
    /// WebLogHandler, and Parameters, a query string that re-creates the same filters. Parameters
    /// is attached to the grid's Set and Change events so requests raised by the grid carry the
    /// same filters.
    /// </summary>
    private static ActionResult SearchDetailWebLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        System.Text.StringBuilder Parameters = new();
        // Without both dates the range runs from 29 days ago through today, and Parameters gets no
        // date entries.
        DateTime Date1 = DateTime.Now.AddDays(-29), Date2 = DateTime.Now;
        string FromDate = BaseDetail["FromDate"] == null ? "" : BaseDetail["FromDate"].ToString();
        string ToDate = BaseDetail["ToDate"] == null ? "" : BaseDetail["ToDate"].ToString();
        // Dates are read only as a pair; when both are present they are parsed in the user's
        // calendar and also copied, URL-escaped, into Parameters in their original text.
        if (!string.IsNullOrEmpty(FromDate) && !string.IsNullOrEmpty(ToDate))
        {
            Date1 = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), FromDate, out ActionMessage ErrorMessage);
            Date2 = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), ToDate, out ErrorMessage);
            Parameters.Append($"&FromDate={Uri.EscapeDataString(FromDate)}&ToDate={Uri.EscapeDataString(ToDate)}");
        }
        // Casting LogDate to date makes both ends whole days and BETWEEN is inclusive, so a range
        // from one day to the same day still matches every record of that day. The clauses
        // appended below start with "and(" and need no leading space because this text ends in a
        // closing parenthesis.
        var Sql = new System.Text.StringBuilder($@"where (cast(LogDate as date) between '{Date1.ToShortDateString()}' and '{Date2.ToShortDateString()}')");
        if (!BaseDetail.IsNullOrEmpty("UrlHost"))
        {
            // Single quotes in the host text are doubled before it is placed inside the quoted
            // LIKE pattern, and the % on both sides makes it a contains match, so "shop" matches
            // any host with "shop" anywhere in it.
            Sql.Append($"and(UrlHost Like '%{BaseDetail.Get("UrlHost").Replace("'", "''")}%')");
            Parameters.Append($"&UrlHost={Uri.EscapeDataString(BaseDetail.Get("UrlHost"))}");
        }

        if (!BaseDetail.IsNullOrEmpty("IsCrawler"))
        {
            // The checkbox value goes through Code.CheckBoolean for the clause; only a true value
            // is written into Parameters, so an unchecked box is not carried into the grid's
            // follow-up requests.
            Sql.Append($"and(IsCrawler={Code.CheckBoolean(BaseDetail.Get("IsCrawler"))})");
            if (Code.CheckBoolean(BaseDetail.Get("IsCrawler")))
                Parameters.Append($"&IsCrawler=true");
        }
        if (!BaseDetail.IsNullOrEmpty("WebLogId"))
        {
            // A WebLogId that is not a number leaves the parsed value at 0, so "abc" filters on
            // WebLogId=0, while the raw text is still echoed into Parameters.
            long.TryParse(BaseDetail.Get("WebLogId"), out long WebLogId);
            Sql.Append($"and(WebLogId={WebLogId})");
            Parameters.Append($"&WebLogId={Uri.EscapeDataString(BaseDetail.Get("WebLogId"))}");
        }

        // ShowType decides the output: missing or "List" gives the paged grid, and any other value
        // gives a chart built from WebLogHandler.LoadsTop120 with the same where-clause.
        if (BaseDetail["ShowType"] == null || BaseDetail["ShowType"].ToString() == "List")
        {
            var Page = 1;
            // Page starts at 1 and is replaced only when a Page value is sent; a value that fails
            // to parse leaves Page at 0, since int.TryParse writes 0 on failure.
            if (BaseDetail["Page"] != null)
                int.TryParse(BaseDetail["Page"].ToString(), out Page);
            using (ActionResult Resault = new(ResultType.Successful))
            {
                using (AdvObjectItem ItemGrid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    // Assigning in the using header binds the loaded rows to the grid and disposes
                    // them when the block ends, after the grid has been compiled.
                    using (ItemGrid.Data = WebLogHandler.Loads(User, RunOption, Page, BaseDetail.GetList(), Sql))
                    {
                        // Columns are added only when there are rows, so an empty result yields an
                        // empty successful ActionResult instead of a header-only grid.
                        if (!ItemGrid.Data.Empty())
                        {
                            ItemGrid.Items = new AdvObjectItems();
                            AdvObjectItem ItemColumn = ItemGrid.Items.Add("Row", ComponentType.GridColumn);
                            ItemColumn.Title = new AdvObjectPart(User.Title(Titles.No));
                            ItemColumn.Value = new ActionResult("[inc(_Index)]");
                            ItemColumn.ItemWidth = new decimal(35);

                            ItemColumn = ItemGrid.Items.Add("LogDate", ComponentType.Hyperlink);
                            ItemColumn.Title = new AdvObjectPart(User.Title(Titles.Date));
                            ItemColumn.ItemWidth = new decimal(100);
                            ItemColumn.FieldType = FieldType.DateTime;
                            ItemColumn = ItemGrid.Items.Add("UrlHost", ComponentType.GridColumn);
                            ItemColumn.Title = new AdvObjectPart(User.Title(Titles.Host));
                            ItemColumn.ItemWidth = new decimal(100);
                            ItemColumn = ItemGrid.Items.Add("LanguageName", ComponentType.GridColumn);
                            ItemColumn.Title = new AdvObjectPart(User.Title(Titles.Language));
                            ItemColumn.ItemWidth = new decimal(100);
                            ItemColumn = ItemGrid.Items.Add("BrowserName", ComponentType.GridColumn);
                            ItemColumn.Title = new AdvObjectPart(User.Title(Titles.Browser));
                            ItemColumn.ItemWidth = new decimal(100);
                            ItemColumn = ItemGrid.Items.Add("UserHostAddress", ComponentType.GridColumn);
                            ItemColumn.Title = new AdvObjectPart(User.Title(Titles.ClientIP));
                            ItemColumn.ItemWidth = new decimal(150);
                            ItemColumn = ItemGrid.Items.Add("BrowserVersion", ComponentType.GridColumn);
                            ItemColumn.Title = new AdvObjectPart(User.Title(Titles.Version));
                            ItemColumn.ItemWidth = new decimal(75);
                            ItemColumn = ItemGrid.Items.Add("IsMobileDevice", ComponentType.Checkbox);
                            ItemColumn.Title = new AdvObjectPart(User.Title(Titles.IsMobile));
                            ItemColumn.ItemWidth = new decimal(50);
                            ItemColumn = ItemGrid.Items.Add("IsCrawler", ComponentType.Checkbox);
                            ItemColumn.Title = new AdvObjectPart(User.Title(Titles.Crawler));
                            ItemColumn.ItemWidth = new decimal(50);
                            ItemColumn = ItemGrid.Items.Add("Location", ComponentType.GridColumn);
                            ItemColumn.Title = new AdvObjectPart(User.Title(Titles.Location));
                            ItemColumn.ItemWidth = new decimal(100);
                            AdvObjectItem ItemSubMenu = ItemGrid.Items.Add("View", ComponentType.Button, HtmlButtonType.Link);
                            ItemSubMenu.ItemWidth = new decimal(35);
                            // [WebLogId] in the URL is filled per row with that row's id, so each
                            // View link opens ViewDetailLog for its own record and each action
                            // link below opens ShowActionLog for it.
                            ItemSubMenu.Action = User.CreateUrl(RunOption, BaseUrl, "/view/?WebLogId=[WebLogId]");
                            ItemSubMenu.Title = new AdvObjectPart(User.Title(Titles.Show));
                            ItemSubMenu.Image = User.CreateIcon(RunOption, "/object/Show.png");
                            ItemSubMenu.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Link.ToString());
                            ItemSubMenu.AddAttribute(ItemAttribute.Opacity, 0.6);
                            ItemSubMenu.AddAttribute(ItemAttribute.Transition, 0.6);
                            ItemSubMenu = ItemGrid.Items.Add("action", ComponentType.Button, HtmlButtonType.Link);
                            ItemSubMenu.ItemWidth = new decimal(35);
                            ItemSubMenu.Action = User.CreateUrl(RunOption, BaseUrl, "/action/?WebLogId=[WebLogId]");
                            ItemSubMenu.Title = new AdvObjectPart(User.Title(Titles.Show));
                            ItemSubMenu.Image = User.CreateIcon(RunOption, "/object/Detail.png");
                            ItemSubMenu.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Link.ToString());
                            ItemSubMenu.AddAttribute(ItemAttribute.Opacity, 0.6);
                            ItemSubMenu.AddAttribute(ItemAttribute.Transition, 0.6);
                            ItemGrid.AddAttribute(ItemAttribute.HaveFooter, true);
                            // Set and Change share one URL: the detail sub-path plus Parameters,
                            // which starts with "&" when filters exist, so the query string reads
                            // "?&FromDate=..." and keeps every active filter.
                            ItemGrid.AddEvent(ItemEvent.Set, $"{BaseUrl}detail/?{Parameters}");
                            ItemGrid.AddEvent(ItemEvent.Change, $"{BaseUrl}detail/?{Parameters}");
                            // Page size comes from the application-wide Application.MaxRowCount,
                            // the same cap ShowActionLog uses.
                            ItemGrid.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                            Resault.Append(ElementCompiler.Compile(User, RunOption, ItemGrid, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                        return Resault;
                    }
                }
            }
        }
        else
        {
            using (ActionResult Resault = new(ResultType.Successful))
            {
                // The chart branch reads Acount and ADate columns, the shape LoadsTop120 returns,
                // and walks them with Read rather than foreach.
                using (AdvData Data = WebLogHandler.LoadsTop120(User, RunOption, Sql))
                {
                    if (!Data.Empty())
                    {
                        using AdvObjectItem ItemChart = new AdvObjectItem("Chart", ComponentType.Chart);
                        ItemChart.Data = new();
                        var Count = 1;
                        while (Data.Read())
                        {
                            var Row = new AdvDataRow();
                            Row.Add("Name", (Count * 10).ToString());
                            Row.Add("Value", Data["Acount"].ToString());
                            Row.Add("Title", AdvDate.ToString(User.Zone, User.CalendarType(RunOption), Convert.ToDateTime(Data["ADate"]), false));
                            ItemChart.Data.Table.Insert(0, Row);
                            Count++;
                        }
                        Resault.Append(ElementCompiler.Compile(User, RunOption, ItemChart, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                    return Resault;
                }
            }
        }
    }

    /// <summary>
    /// Produces visit counters from the SpShowWebLogs procedure, of which only the first row is
    /// read. A named token such as today, lastweek or bestday returns just that counter as text;
    /// for example "today" returns the TodayVisite column.
    /// </summary>
    private static ActionResult ShowLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvData Data = WebLogHandler.Loads(User, RunOption, "exec SpShowWebLogs"))
        {
            if (Data.Read())
            {
                string ActType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "");
                switch (ActType)
                {
                    case "online":
                        return new ActionResult(Data["OnlineUser"].ToString());
                    case "today":
                        return new ActionResult(Data["TodayVisite"].ToString());
                    case "lastday":
                        return new ActionResult(Data["YesterdayVisite"].ToString());
                    case "lastweek":
                        return new ActionResult(Data["BeforeWeekVisite"].ToString());
                    case "lastmonth":
                        return new ActionResult(Data["BeforeMonthVisite"].ToString());
                    case "total":
                        return new ActionResult(Data["TotalVisite"].ToString());
                    case "bestday":
                        return new ActionResult(Data["MaxDayVisite"].ToString());
                    default:
                        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Div))
                        {
                            Item.Items = new AdvObjectItems();
                            ActionResult Resault = Application.OpenFile(User, RunOption, PlatformObject.Application, Application.DefaultPlatformUrl + "/Pages/Logs/ShowWebLog.htmll", BaseDetail.GetList(), ActionCache.No);
                            Resault.Replace("[OnlineUser]", Data["OnlineUser"].ToString());
                            Resault.Replace("[TodayVisite]", Data["TodayVisite"].ToString());
                            Resault.Replace("[YesterdayVisite]", Data["YesterdayVisite"].ToString());
                            Resault.Replace("[BeforeWeekVisite]", Data["BeforeWeekVisite"].ToString());
                            Resault.Replace("[BeforeMonthVisite]", Data["BeforeMonthVisite"].ToString());
                            Resault.Replace("[TotalVisite]", Data["TotalVisite"].ToString());
                            Resault.Replace("[MaxDayVisite]", Data["MaxDayVisite"].ToString());
                            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
                        }
                }
            }
            using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Div))
            {
                Item.Items = new AdvObjectItems();
                ActionResult Resault = Application.OpenFile(User, RunOption, PlatformObject.Application, Application.DefaultPlatformUrl + "/Pages/Logs/ShowWebLog.html", BaseDetail.GetList(), ActionCache.No);
                return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Charts visits per day for the 30 most recent days that have any non-crawler visit. The
    /// dateadd and datediff pair strips the time from LogDate, so a morning visit and an afternoon
    /// visit on the same day count in one group.
    /// </summary>
    private static ActionResult ChartWebLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvData Data = WebLogHandler.Loads(User, RunOption, "Select Top 30 dateadd(DAY,0, datediff(day,0, logDate)) as ADate,count(*)as Acount from WebLogs where(IsCrawler = 0) Group by dateadd(DAY,0, datediff(day,0, logDate)) order by ADate desc"))
        {
            if (!Data.Empty())
            {
                using (AdvObjectItem ItemChart = new AdvObjectItem("Chart", ComponentType.Chart))
                {
                    using (ItemChart.Data = new())
                    {
                        var Count = 1;
                        // The query orders ADate newest first and each row is inserted at index 0,
                        // so the chart runs from oldest to newest; with three days the final order
                        // is oldest (Name 30), middle (20), newest (10).
                        while (Data.Read())
                        {
                            var Row = new AdvDataRow();
                            Row.Add("Name", (Count * 10).ToString());
                            Row.Add("Value", Data["ACount"].ToString());
                            Row.Add("Title", AdvDate.ToString(User.Zone, User.CalendarType(RunOption), Convert.ToDateTime(Data["ADate"]), false));
                            ItemChart.Data.Table.Insert(0, Row);
                            Count++;
                        }
                        return ElementCompiler.Compile(User, RunOption, ItemChart, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
            }
        }
        // No rows gives an empty successful result.
        return new ActionResult(ResultType.Successful);
    }

    /// <summary>
    /// Shows one visit record as labelled fields. Without a WebLogId it returns a failed
    /// process-log note asking for data, and if the record cannot be read it returns the load error
    /// followed by the query's SqlResult note.
    /// </summary>
    private static ActionResult ViewDetailLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!BaseDetail.IsNullOrEmpty("WebLogId"))
        {
            using (AdvData Data = WebLogHandler.Load(User, RunOption, BaseDetail["WebLogId"].ToString()))
            {
                if (Data.Read())
                {
                    using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Panel))
                    {
                        Item.Items = new AdvObjectItems();
                        Item.Class.Append("sp-p-page");
                        AdvObjectItem ItemControl = Item.Items.Add("UserHostAddress", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.Host));
                        // Each field gets a value only when its column is not null; otherwise it
                        // keeps its title and shows no value.
                        if (Data["UserHostAddress"] != null)
                            ItemControl.Value = new ActionResult(Data["UserHostAddress"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("Date", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.Date));
                        if (Data["LogDate"] != null)
                            ItemControl.Value = new ActionResult(Data["LogDate"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("Host", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.Host));
                        if (Data["UrlHost"] != null)
                            ItemControl.Value = new ActionResult(Data["UrlHost"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("Host", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.Host));
                        if (Data["UrlHost"] != null)
                            ItemControl.Value = new ActionResult(Data["UrlHost"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("Referrer", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.Referrer));
                        if (Data["UrlReferrer"] != null)
                            ItemControl.Value = new ActionResult(Data["UrlReferrer"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("IsMobileDevice", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.IsMobile));
                        if (Data["IsMobileDevice"] != null)
                            ItemControl.Value = new ActionResult(Data["IsMobileDevice"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("IsCrawler", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.IsCrawler));
                        if (Data["IsCrawler"] != null)
                            ItemControl.Value = new ActionResult(Data["IsCrawler"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("LogTypeName", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.LogType));
                        if (Data["LogTypeName"] != null)
                            ItemControl.Value = new ActionResult(Data["LogTypeName"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("BrowserName", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.Browser));
                        if (Data["BrowserName"] != null)
                            ItemControl.Value = new ActionResult(Data["BrowserName"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("BrowserVersion", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.Version));
                        if (Data["BrowserVersion"] != null)
                            ItemControl.Value = new ActionResult(Data["BrowserVersion"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("LanguageName", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.Language));
                        if (Data["LanguageName"] != null)
                            ItemControl.Value = new ActionResult(Data["LanguageName"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        ItemControl = Item.Items.Add("VersionName", ComponentType.GridColumn);
                        ItemControl.Title = new AdvObjectPart(User.Title(Titles.Version));
                        if (Data["VersionName"] != null)
                            ItemControl.Value = new ActionResult(Data["VersionName"].ToString());
                        ItemControl.AddAttribute(ItemAttribute.Size, 6);
                        using (AdvObjectItem ItemBack = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                            ItemBack.Items = new AdvObjectItems();
                            ItemControl = ItemBack.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                            ItemControl.Title = new AdvObjectPart(User.Title(Titles.BackPage));
                            ItemControl.Image = User.CreateIcon(RunOption, "/object/back.png");
                            // When the page is opened with ActType.Set the Back button gets the
                            // Back role and no URL; otherwise it links to BaseUrl.
                            if (RunOption.ActType == ActType.Set)
                                ItemControl.AddAttribute(ItemAttribute.Role, Ultra_Role.Back);
                            else
                                ItemControl.Action = User.CreateUrl(RunOption, BaseUrl);
                            return UltraPage.ShowPage(User, RunOption,$"{BaseUrl}/detail/", User.Title(Titles.Weblogs), ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList()), "ManageWebLog", "", "", ItemBack, BaseDetail);

                        }
                    }
                }
                // Reached only when Read finds no row; the SqlResult note is appended directly
                // after the localized message.
                return new ActionResult(User.Message(Messages.MsgErrorLoadTheData) + Data.SqlResult.Note);
            }
        }
        else
            return Application.ShowProlog(User, RunOption, LogType.ProcessLog, ResultType.Failed, "", User.Title(Titles.Error), User.Message(Messages.MsgEnterData));
    }

    /// <summary>
    /// Lists the object-log entries recorded during one visit, loaded by
    /// ObjectLogHandler.LoadByWebLog. It expects WebLogId in the request, as supplied by the action
    /// link on each detail grid row.
    /// </summary>
    private static ActionResult ShowActionLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Item.Items = new AdvObjectItems();
            Item.Data = ObjectLogHandler.LoadByWebLog(User, RunOption, BaseDetail["WebLogId"].ToString());
            Item.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
            AdvObjectItem ItemControl = Item.Items.Add("Row", ComponentType.GridColumn);
            ItemControl.Title = new AdvObjectPart(User.Title(Titles.No));
            ItemControl.Value = new ActionResult("[inc(_Index)]");
            ItemControl.ItemWidth = new decimal(35);
            ItemControl = Item.Items.Add("LogDate", ComponentType.GridColumn);
            ItemControl.Title = new AdvObjectPart(User.Title(Titles.Date));
            ItemControl.ItemWidth = new decimal(100);
            ItemControl = Item.Items.Add("LogTime", ComponentType.GridColumn);
            ItemControl.Title = new AdvObjectPart(User.Title(Titles.Time));
            ItemControl.ItemWidth = new decimal(50);
            ItemControl = Item.Items.Add("BusinessId", ComponentType.GridColumn);
            ItemControl.Title = new AdvObjectPart(User.Title(Titles.Operation));
            ItemControl.ItemWidth = new decimal(75);
            ItemControl = Item.Items.Add("ProgramId", ComponentType.GridColumn);
            ItemControl.Title = new AdvObjectPart(User.Title(Titles.Program));
            ItemControl.ItemWidth = new decimal(75);
            ItemControl = Item.Items.Add("ObjectName", ComponentType.GridColumn);
            ItemControl.Title = new AdvObjectPart(User.Title(Titles.Object));
            ItemControl.ItemWidth = new decimal(150);
            ItemControl = Item.Items.Add("ObjectTitle", ComponentType.GridColumn);
            ItemControl.Title = new AdvObjectPart(User.Title(Titles.Title));
            ItemControl.ItemWidth = new decimal(150);
            ItemControl = Item.Items.Add("LogText", ComponentType.GridColumn);
            ItemControl.Title = new AdvObjectPart(User.Title(Titles.Language));
            ItemControl.ItemWidth = new decimal(450);
            using (AdvObjectItem ItemBack = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                ItemBack.Items = new AdvObjectItems();
                ItemControl = ItemBack.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                ItemControl.Action = User.CreateUrl(RunOption, BaseUrl);
                ItemControl.Title = new AdvObjectPart(User.Title(Titles.BackPage));
                ItemControl.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The Back link goes to BaseUrl, the menu, while the page itself is framed under
                // the detail path.
                return UltraPage.ShowPage(User, RunOption, $"{BaseUrl}/detail/", User.Title(Titles.Weblogs), ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList()), "ManageWebLog", "", "", ItemBack, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Shows the "Logs" setting group built by InitialLogSetting, then calls InitialThread on the
    /// user's business on every request to this sub-page, after the setting page has been produced.
    /// The page is framed under /admin/ProLog/setting/ rather than BaseUrl.
    /// </summary>
    private static ActionResult SettingWebLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Logs");
        User.Business(RunOption).InitialThread(User, RunOption);
        using (AdvObjectItem ItemBack = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            ItemBack.Items = new AdvObjectItems();
            AdvObjectItem ItemControl = ItemBack.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
            ItemControl.Action = User.CreateUrl(RunOption, BaseUrl);
            ItemControl.Title = new AdvObjectPart(User.Title(Titles.BackPage));
            ItemControl.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/ProLog/setting/", User.Title(Titles.Setting), Result, "", "", "", ItemBack, BaseDetail);
        }
    }

    /// <summary>
    /// Deletes log records. Users without AccessRole.Manage get the control-panel access note;
    /// without Confirm=True nothing is deleted and the confirmation message is returned; with it,
    /// ClearType selects the span handed to WebLogHandler.Clear.
    /// </summary>
    private static ActionResult ClearWebLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Manage))
            return UltraPage.ShowNote(User, RunOption, ResultType.InvalidAccess, Titles.PageAccess, Messages.MsgYouNotCpanel, new Enum[] { Suggestions.YouAreNotCpanel }, "", "");
        if (BaseDetail["Confirm"] != null && BaseDetail["Confirm"].ToString() == "True")
        {
            // A missing ClearType, or a value Code.ToEnum cannot map, leaves ClearType.Other,
            // which is still passed to Clear.
            ClearType ClearType = ClearType.Other;
            if (!BaseDetail.IsNullOrEmpty("ClearType"))
                ClearType = Code.ToEnum(BaseDetail["ClearType"].ToString(), ClearType.Other);
            SqlResult SqlResult = WebLogHandler.Clear(User, RunOption, ClearType);
            // Only ResultType.Successful is reported as cleared; every other result gives the
            // error message.
            if (SqlResult.ResultType == ResultType.Successful)
                return new ActionResult(User.Message(Messages.MsgClearSucsessful));
            else
                return new ActionResult(User.Message(Messages.MsgErrorOnClear));
        }
        return new ActionResult(User.Message(Messages.MsgAreYouSureClear));
    }

    /// <summary>
    /// Records the start of a visit through the SpInsertWebLogs procedure: log type 1, browser
    /// details, referrer host and text, client address and Accept-Language. It runs only when a
    /// business is resolved and IsSaveWebLog is set; when logging is off it returns Successful with
    /// 0, and when there is no HTTP context it writes a system log entry and returns InvalidAccess
    /// with -1.
    /// </summary>
    public static SqlResult StartWebLog(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        if (User.Business(RunOption) != null && User.Business(RunOption).Option.IsSaveWebLog)
        {
            try
            {
                using (JsonList Values = new JsonArray())
                {
                    Values.Add("WebLogTypeId", "1", FieldType.Integer);
                    if (RunOption.Page.Context != null)
                    {
                        // Browser fields are written only when a parsed Browser is present;
                        // otherwise Values carries none of them.
                        if (RunOption.Page.Browser != null)
                        {
                            Values.Append("BrowserName", RunOption.Page.Browser.Name);
                            Values.Append("BrowserPlatform", RunOption.Page.Browser.Platform);
                            Values.Append("BrowserVersion", RunOption.Page.Browser.Version);
                            Values.Append("IsMobileDevice", RunOption.Page.Browser.IsMobile(), FieldType.Boolean);
                            Values.Append("IsCrawler", RunOption.Page.Browser.IsCrawler, FieldType.Boolean);
                        }
                        // GetTypedHeaders parses the Referer header into a Uri; it is null when
                        // the header is absent, and then neither UrlHost nor UrlReferrer is sent.
                        var Header = RunOption.Page.Context.Request.GetTypedHeaders();
                        var Url = Header.Referer;
                        if (Url != null)
                        {
                            string UrlReferrer = System.Web.HttpUtility.UrlDecode(Url.OriginalString.Trim());
                            // A decoded referrer containing any of six fixed search or social site
                            // names sets IsSearchEngine on the request's Browser object; the flag
                            // is not added to Values, so it only affects code that reads Browser
                            // later in the same request.
                            if (UrlReferrer.Contains("google") || UrlReferrer.Contains("yahoo") || UrlReferrer.Contains("bing") || UrlReferrer.Contains("facebook") || UrlReferrer.Contains("twitter") || UrlReferrer.Contains("linkedin"))
                                RunOption.Page.Browser.IsSearchEngine = true;
                            // PadLeft(25) adds leading spaces up to 25 characters and Trim removes
                            // them again, so the host is stored at its own length: a 9-character
                            // host stays 9 characters and a 40-character host stays 40. The
                            // referrer below works the same way with 100.
                            Values.Append("UrlHost", Url.Host.PadLeft(25).Trim());
                            Values.Append("UrlReferrer", System.Web.HttpUtility.UrlDecode(Url.OriginalString).PadLeft(100).Trim());
                        }

                        // A missing remote address is stored as an empty string rather than null.
                        Values.Append("UserHostAddress", RunOption.Page.Context.Connection.RemoteIpAddress?.ToString() ?? "");
                        // The Accept-Language header is stored as sent, with every language and
                        // weight, and is an empty string when absent.
                        Values.Append("UserLanguages", RunOption.Page.Context.Request.Headers["Accept-Language"].ToString());
                        return WebLogHandler.ExecuteStoredProcedure(User, RunOption, Values, "SpInsertWebLogs");
                    }
                    Application.Savelog(User, RunOption, LogType.SystemLog, ResultType.None, "", "StartWebLog", "Can not find Context");
                    return new SqlResult(ResultType.InvalidAccess, -1, User.Message(Messages.MsgErrorLoadTheData));
                }
            }
            catch (Exception ex)
            {
                // Any exception is written to the error log and turned into an InvalidAccess
                // result carrying the exception message, so a failing insert does not abort the
                // page request.
                Application.Savelog(User, RunOption, LogType.ErrorLog, ResultType.Failed, "StartWebLog", ResultType.Failed.ToString(), ex.Message);
                return new SqlResult(ResultType.InvalidAccess, -1, ex.Message);
            }
        }
        return new SqlResult(ResultType.Successful, 0, "");
    }

    /// <summary>
    /// Records one page view of the current visit through SpSaveWebLogs, tagged with User.WebLogId,
    /// the path and query from RunOption.Page.PathAndQuery and the decoded referrer. The guard and
    /// error handling match StartWebLog, except that a missing HTTP context returns Successful with
    /// 0 without logging anything.
    /// </summary>
    public static SqlResult SaveWebLog(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        if (User.Business(RunOption) != null && User.Business(RunOption).Option.IsSaveWebLog)
        {
            try
            {
                using (JsonList Values = new JsonArray())
                {
                    if (RunOption.Page.Context != null)
                    {
                        Values.Append("WebLogId", User.WebLogId.ToString(), FieldType.Integer);
                        Values.Append("WebLogUrl", RunOption.Page.PathAndQuery(RunOption, BaseDetail), FieldType.Text);
                        var Header = RunOption.Page.Context.Request.GetTypedHeaders();
                        var Url = Header.Referer;
                        if (Url != null)
                            Values.Append("WebLogReffer", System.Web.HttpUtility.UrlDecode(Url.OriginalString).PadLeft(100).Trim(), FieldType.Text);
                        else
                            Values.Append("WebLogReffer", "", FieldType.Text);
                        return WebLogHandler.ExecuteStoredProcedure(User, RunOption, Values, "SpSaveWebLogs");
                    }
                    return new SqlResult(ResultType.Successful, 0, "");
                }
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.ErrorLog, ResultType.Failed, "SaveWebLog", ResultType.Failed.ToString(), ex.Message);
                return new SqlResult(ResultType.InvalidAccess, -1, ex.Message);
            }
        }
        return new SqlResult(ResultType.Successful, 0, "");
    }

    /// <summary>
    /// Charts the rows of WebLogHandler.LoadsTop30 for a where-clause built here. Crawlers are
    /// excluded unless IsCrawler is true, and the host filter key is Host, unlike UrlHost on the
    /// detail form. A Host value replaces the date filter entirely; without one the range defaults
    /// to the last 30 days.
    /// </summary>
    private static ActionResult WebHourReport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Default dates are written in the user's calendar and parsed back by StringToDate below,
        // so defaults and submitted values go through the same conversion: without FromDate, the
        // text for thirty days ago is produced here and read back into a DateTime before it
        // reaches the SQL.
        string fromdate = (BaseDetail["FromDate"] == null) ? AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddDays(-30), false) : BaseDetail["FromDate"].ToString();
        string todate = (BaseDetail["ToDate"] == null) ? AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now, false) : BaseDetail["ToDate"].ToString();
        string host = (BaseDetail["Host"] == null) ? "" : BaseDetail["Host"].ToString();
        // IsCrawler becomes the literal "1" or "0" in the SQL text; a missing value, or anything
        // CheckBoolean does not accept as true, gives "0".
        string IsCrawler = (BaseDetail["IsCrawler"] != null && Code.CheckBoolean(BaseDetail["IsCrawler"].ToString())) ? "1" : "0";
        System.Text.StringBuilder Where = new System.Text.StringBuilder("Where (IsCrawler=" + IsCrawler + ")");
        // Quotes in the host are doubled and the value is matched as a substring, the same LIKE
        // form the detail search uses.
        if (host != "")
        {
            Where.Append("and (UrlHost Like '%" + host.Replace("'", "''") + "%')");
        }
        else
        {
            // Both defaults are non-empty, so this branch runs unless a caller sends an empty
            // FromDate or ToDate.
            if (fromdate != "" && todate != "")
            {
                DateTime date1 = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), fromdate, out ActionMessage ErrorMessage);
                DateTime date2 = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), todate, out ErrorMessage);
                Where.Append("and (cast(LogDate as date) between '" + date1.ToShortDateString() + "' and '" + date2.ToShortDateString() + "')");
            }
        }
        // Result starts empty; with no rows the report page shows no chart.
        ActionResult Result = new ActionResult(ResultType.Successful);
        using (AdvData Data = WebLogHandler.LoadsTop30(User, RunOption, Where))
        {
            if (!Data.Empty())
            {
                using (AdvObjectItem ItemChart = new AdvObjectItem("Chart", ComponentType.Chart))
                {
                    using (ItemChart.Data = new())
                    {

                        var Count = 1;
                        while (Data.Read())
                        {
                            var Row = new AdvDataRow();
                            Row.Add("Name", (Count * 10).ToString());
                            Row.Add("Value", Data["ACount"].ToString());
                            // Title is ADate as returned by the query, not reformatted in the
                            // user's calendar as the summary charts do.
                            Row.Add("Title", Data["ADate"].ToString());
                            ItemChart.Data.Table.Insert(0, Row);
                            Count++;
                        }
                        // The status is set on the SqlResult the new data object already holds,
                        // rather than replacing it as the summary charts do.
                        ItemChart.Data.SqlResult.ResultType = ResultType.Success;
                        Result.Append(ElementCompiler.Compile(User, RunOption, ItemChart, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
            }
        }
        // ShowPage gets null for the links item, so this report has no Back link, and an empty
        // current path.
        return UltraPage.ShowPage(User, RunOption, "", User.Title(Titles.WeblogHourReport), Result, "HourReport", "", "", null, BaseDetail);
    }

    /// <summary>
    /// Same filter rules as WebHourReport with a six-month default range. The rows come from the
    /// WebLogHandler.Loads overload taking the where-clause and are read by ACount and ADate.
    /// </summary>
    private static ActionResult WebMonthReport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string fromdate = (BaseDetail["FromDate"] == null) ? AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddMonths(-6), false) : BaseDetail["FromDate"].ToString();
        string todate = (BaseDetail["ToDate"] == null) ? AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now, false) : BaseDetail["ToDate"].ToString();
        string host = (BaseDetail["Host"] == null) ? "" : BaseDetail["Host"].ToString();
        string IsCrawler = (BaseDetail["IsCrawler"] != null && Code.CheckBoolean(BaseDetail["IsCrawler"].ToString())) ? "1" : "0";
        System.Text.StringBuilder Where = new System.Text.StringBuilder("Where (IsCrawler=" + IsCrawler + ")");
        if (host != "")
        {
            Where.Append("and (UrlHost Like '%" + host.Replace("'", "''") + "%')");
        }
        else
        {
            if (fromdate != "" && todate != "")
            {
                DateTime date1 = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), fromdate, out ActionMessage ErrorMessage);
                DateTime date2 = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), todate, out ErrorMessage);
                // Code.Quote(value, "'") wraps each short date in single quotes, the same literal
                // form WebHourReport writes inline.
                Where.Append("and (cast(LogDate as date) between " + Code.Quote(date1.ToShortDateString(), "'") + " and " + Code.Quote(date2.ToShortDateString(), "'") + ")");
            }
        }
        using (ActionResult Result = new ActionResult(ResultType.Successful))
        {
            using (AdvData Data = WebLogHandler.Loads(User, RunOption, Where))
            {
                if (!Data.Empty())
                {
                    using (AdvObjectItem ItemChart = new AdvObjectItem("Chart", ComponentType.Chart))
                    {
                        using (ItemChart.Data = new())
                        {
                            var Count = 1;
                            while (Data.Read())
                            {
                                var Row = new AdvDataRow();
                                Row.Add("Name", (Count * 10).ToString());
                                Row.Add("Value", Data["ACount"].ToString());
                                Row.Add("Title", Data["ADate"].ToString());
                                ItemChart.Data.Table.Insert(0, Row);
                                Count++;
                            }
                            ItemChart.Data.SqlResult.ResultType = ResultType.Success;
                            Result.Append(ElementCompiler.Compile(User, RunOption, ItemChart, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                    }
                }
                // ShowPage runs inside both using blocks, so Result and Data are still undisposed
                // when it reads them.
                return UltraPage.ShowPage(User, RunOption, "", User.Title(Titles.WeblogHourReport), Result, "HourReport", "", "", null, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Registers the Logs setting group under the application's advanced settings: a checkbox for
    /// AppIsSaveWebLog and three buttons that run the clear sub-page for a week, a month or a year.
    /// Each button carries its target in ultra-action and ultra-type data attributes rather than an
    /// Action.
    /// </summary>
    public static void InitialLogSetting()
    {
        var LogSetting = Application.SettingPages.Add(SettingType.Application, ActionCategory.Advance, "Logs", "webLog", "webLog");
        var LogSettingRow = LogSetting.Add("AppIsSaveWebLog", Titles.SaveWebLog, ComponentType.Checkbox);
        LogSettingRow = LogSetting.Add("DeleteWeek", Titles.DeleteWeek, ComponentType.Button);
        // The button URLs include Confirm=True, so pressing one deletes at once through
        // ClearWebLog, still subject to its AccessRole.Manage check.
        LogSettingRow.AddData("ultra-action", $"{BaseUrl}/clear/?ClearType=Week&Confirm=True");
        LogSettingRow.AddData("ultra-type", "run");
        LogSettingRow.ItemClass.Append(PlatformClass.Right);
        LogSettingRow.ItemClass.Append(PlatformClass.Right);
        LogSettingRow.ItemClass.Append(PlatformClass.Text);
        LogSettingRow.AddAttribute(ItemAttribute.Size, "6");
        LogSettingRow = LogSetting.Add("DeleteMonth", Titles.DeleteMonth, ComponentType.Button);
        LogSettingRow.AddData("ultra-action", $"{BaseUrl}/clear/?ClearType=Month&Confirm=True");
        LogSettingRow.AddData("ultra-type", "run");
        LogSettingRow.ItemClass.Append(PlatformClass.Right);
        LogSettingRow.ItemClass.Append(PlatformClass.Right);
        LogSettingRow.ItemClass.Append(PlatformClass.Text);
        LogSettingRow.AddAttribute(ItemAttribute.Size, "6");
        LogSettingRow = LogSetting.Add("DeleteYear", Titles.DeleteYear, ComponentType.Button);
        LogSettingRow.AddData("ultra-action", $"{BaseUrl}/clear/?ClearType=year&Confirm=True");
        LogSettingRow.AddData("ultra-type", "run");
        LogSettingRow.ItemClass.Append(PlatformClass.Right);
        LogSettingRow.ItemClass.Append(PlatformClass.Right);
        LogSettingRow.ItemClass.Append(PlatformClass.Text);
        LogSettingRow.AddAttribute(ItemAttribute.Size, "6");
    }
}
