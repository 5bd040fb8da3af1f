/*
 * Registers an admin action under BaseUrl and passes the path segment after it to handlers that
 * list, view, soft-delete and configure user log entries. Initial must run first: it adds the
 * ManageUserLog action to Application and registers the settings page, whose clear buttons call
 * back into this same action. ShowLog builds a filter form and embeds SearchUserLog's grid, and
 * that grid's order and paging events call the search action again with the filters rebuilt as a
 * query string. Each handler builds a tree of AdvObjectItem elements, fills it from SQL through
 * User.Business(RunOption).Query(), and compiles it with ElementCompiler into an ActionResult. The
 * only state shared between calls is the BaseUrl string, which prefixes the registration and most
 * generated links.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Holds no per-request state; each handler receives the user, the run options and the request
/// values in BaseDetail as parameters and builds everything it returns.
/// </summary>
static class UserLog
{
    /// <summary>
    /// Root path of the action, used for the registration in Initial, as the form target in
    /// ShowLog, as the prefix of the grid events and the settings buttons, and for most links; the
    /// clear links on the home page write the path out in full instead.
    /// </summary>
    static string BaseUrl = "/admin/userlog/";
    /// <summary>
    /// Registers the ManageUserLog handler with its action types, security, admin theme, URL and
    /// icon, then sets its localized title and adds the settings page entries.
    /// </summary>
    public static void Initial()
    {
        // The returned ActionItem is kept so that its title can be set after registration.
        ActionItem Act = Application.Add("platform.ManageUserLog", "ManageUserLog", ManageUserLog, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "userlog.png");
        Act.ActTitle = new AdvObjectPart("language.ManageUserLog");
        // Run from here so the settings page buttons are added whenever the action is registered.
        InitialLogSetting();
    }
    /// <summary>
    /// Every request under BaseUrl arrives here with its request values in BaseDetail, and the
    /// chosen handler's ActionResult is returned unchanged.
    /// </summary>
    public static ActionResult ManageUserLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The action name comes from the path after BaseUrl; an empty name shows the home page and
        // an unknown one returns the not-found message.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        // A full-page request for search or show is sent to the module's home page instead, since
        // these results are meant to be loaded into a section of an existing page.
        if ((ActionType == "search" || ActionType == "show") && RunOption.ActType == ActType.Page)
        { ActionType = ""; }
        // The name is compared exactly as GetActionType returns it; for example, a section request
        // for BaseUrl + "view/?UserLogId=5" goes to ViewUserLog.
        switch (ActionType)
        {
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            // Opens the filter form with the first page of results already embedded.
            case "summary":
                return ShowLog(User, RunOption, BaseDetail);
            // Both names share one handler, which is reached from the search button and from the
            // grid's order and paging events, each passing the filters as request values.
            case "search":
            case "show":
                return SearchUserLog(User, RunOption, BaseDetail);
            // Shows a confirmation page, or performs the soft delete when Confirm is present in
            // the request.
            case "clear":
                return ClearUserLog(User, RunOption, BaseDetail);
            case "view":
                return ViewUserLog(User, RunOption, BaseDetail);
            case "setting":
                return SettingUserLog(User, RunOption, BaseDetail);
            case "type":
                return ShowUserLogType(User, RunOption, BaseDetail);
            // Seeds the UserLogTypes table from the UserLogType enum.
            case "initial":
                return InitialUserLogType(User, RunOption, BaseDetail);
            // The home page has two note panels: a report panel holding the summary link, and a
            // setting panel holding the week, month and year clear links, all opened as pages.
            case "":
                {
                    // The return is inside this block, so Page is disposed only after ShowPage has
                    // produced its result.
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                    {
                        Page.Items = new AdvObjectItems();
                        AdvObjectItem Reporting = Page.Items.Add("Report", LayoutElementType.NoteLayout);
                        Reporting.Items = new AdvObjectItems();
                        AdvObjectItem Title = Reporting.Items.Add("Title", ComponentType.LabelValue);
                        Title.Title = new AdvObjectPart(User.Title(Titles.Report));
                        Title.Value = new ActionResult("User log Report");
                        Title.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));

                        AdvObjectItem Body = Reporting.Items.Add("Body", ComponentType.Division);
                        Body.Items = new AdvObjectItems();

                        AdvObjectItem Item = Body.Items.Add("summary", SystemElementType.LinkIcon);
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Summary));
                        Item.Image = new AdvObjectImage("summary.png");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);

                        AdvObjectItem Setting = Page.Items.Add("Setting", LayoutElementType.NoteLayout);
                        Setting.Items = new AdvObjectItems();
                        AdvObjectItem Title2 = Setting.Items.Add("Title", ComponentType.LabelValue);
                        Title2.Title = new AdvObjectPart(User.Title(Titles.Setting));
                        Title2.Value = new ActionResult("User log Setting");
                        Title2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));
                        AdvObjectItem Body2 = Setting.Items.Add("Body", ComponentType.Division);
                        Body2.Items = new AdvObjectItems();

                        Item = Body2.Items.Add("DeleteWeek", SystemElementType.LinkIcon);
                        Item.Title = new AdvObjectPart(User.Title(Titles.DeleteWeek));
                        // These links carry Confirm=True, so following one clears at once, without
                        // the confirmation page that ClearUserLog shows when Confirm is absent.
                        Item.Action = User.CreateUrl(RunOption, "/admin/userLog/clear/?ClearType=Week&Confirm=True");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);

                        Item = Body2.Items.Add("DeleteMonth", SystemElementType.LinkIcon);
                        Item.Title = new AdvObjectPart(User.Title(Titles.DeleteMonth));
                        Item.Action = User.CreateUrl(RunOption, "/admin/userLog/clear/?ClearType=Month&Confirm=True");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);

                        Item = Body2.Items.Add("DeleteYear", SystemElementType.LinkIcon);
                        Item.Title = new AdvObjectPart(User.Title(Titles.DeleteYear));

                        Item.Action = User.CreateUrl(RunOption, "/admin/userLog/clear/?ClearType=year&Confirm=True");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);

                        // The toolbar is passed to ShowPage separately from the compiled body, and
                        // its Back button leads to the application list rather than to this
                        // module.
                        using (AdvObjectItem Actions = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            Actions.Items = new AdvObjectItems();
                            Item = Actions.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            Item.Action = User.CreateUrl(RunOption, "/admin/application/");
                            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Item.Image = new AdvObjectImage("Back.png");

                            // The body is compiled first and then wrapped by ShowPage together
                            // with the localized title and the toolbar.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageUserLog), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "ManageUserLog", "", "", Actions, BaseDetail);
                        }
                    }
                }
        }
    }
    /// <summary>
    /// Builds the filter form with a default range of the last seven days through tomorrow, and
    /// puts the first unfiltered page of results beneath it.
    /// </summary>
    static ActionResult ShowLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();

            // The form itself targets BaseUrl; the Search button below supplies the /search/
            // action and sends its result to JavaScript.SectionMain.
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Action = new ActionResult(BaseUrl);
            // One SqlOption serves both lookup queries for the select lists and is disposed when
            // the page has been compiled.
            using (SqlOption SqlOption = new SqlOption())
            {
                AdvObjectItems Items = Form.Items = new AdvObjectItems();
                try
                {
                    // The default dates are formatted in the user's zone and calendar type, the
                    // same calendar that AdvDate.StringToDate uses in SearchUserLog to read them
                    // back.
                    AdvObjectItem Item = Form.Items.Add("FromDate", ComponentType.DatePicker);
                    Item.Title = new AdvObjectPart(User.Title(Titles.StartDate));
                    Item.AddAttribute(ItemAttribute.ColCount, "6");
                    Item.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddDays(-7), false));

                    Item = Form.Items.Add("ToDate", ComponentType.DatePicker);
                    Item.Title = new AdvObjectPart(User.Title(Titles.EndDate));
                    Item.AddAttribute(ItemAttribute.ColCount, "6");
                    Item.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now.AddDays(1), false));

                    // The empty option has an empty value, and SearchUserLog adds no type filter
                    // for an empty string, so leaving it unselected searches all types.
                    Item = Form.Items.Add("LogTypeId", ComponentType.Select);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Type));
                    Item.AddAttribute(ItemAttribute.EmptyOption, true);
                    Item.AddAttribute(ItemAttribute.EmptyTitle, "");
                    Item.AddAttribute(ItemAttribute.EmptyValue, "");
                    // The list is read from UserLogTypes on every render, so types written by
                    // InitialUserLogType appear the next time the form is built.
                    Item.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select UserLogTypeId,LogTypeName from UserLogTypes");
                    Item.AddAttribute(ItemAttribute.ColCount, "6");

                    Item = Form.Items.Add("UserId", ComponentType.Select);
                    Item.Title = new AdvObjectPart(User.Title(Titles.UserId));
                    Item.AddAttribute(ItemAttribute.EmptyOption, true);
                    Item.AddAttribute(ItemAttribute.EmptyTitle, "");
                    Item.AddAttribute(ItemAttribute.EmptyValue, "");
                    // Only users with UserModel=1 are offered here; the chosen id is matched
                    // against the UserId column in SearchUserLog.
                    Item.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select UserId,LastName from Users where UserModel=1");
                    Item.AddAttribute(ItemAttribute.ColCount, "6");

                    // A form button, so the form's current values go with the /search/ request and
                    // become the BaseDetail entries that SearchUserLog reads.
                    Item = Form.Items.Add("Search", ComponentType.Button, HtmlButtonType.Form);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Search));
                    Item.Action = new ActionResult("/search/");
                    Item.Class.Append("sp-btn-search");
                    Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                    Item.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);

                    // SearchResult is a sibling of Form inside Page, so the grid is placed below
                    // the form.
                    AdvObjectItem SearchResult = Page.Items.Add("SearchResult", ComponentType.Division);
                    // With no form values sent yet, this shows the newest entries with only the
                    // Deleted=0 condition applied.
                    SearchResult.Value = SearchUserLog(User, RunOption, BaseDetail);

                    // Compiled while the using blocks are still open, so the form items and
                    // SqlOption are alive while the page is turned into an ActionResult.
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
                }
                finally
                {
                    // Items is also attached to Form, so disposing it here happens after the page
                    // has been compiled and returned.
                    if (Items != null)
                    {
                        ((IDisposable)Items).Dispose();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Builds a WHERE clause and a matching query string from the optional filters, runs one paged
    /// query on UserLogsInfo, and returns a grid, or an error note when no row matches. Example:
    /// LogTypeId=3, UserId=12, no dates and no OrderBy give "Select * from UserLogsInfo  where
    /// (Deleted=0)and(LogTypeId =3)and(UserId=12)Order by UserLogId desc", with Vari
    /// "&amp;LogTypeId=3&amp;UserId=12".
    /// </summary>
    static ActionResult SearchUserLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Where collects the SQL conditions and Vari the same filters as query-string pairs; each
        // filter appends to both together, so the two always describe the same search.
        StringBuilder Where = new StringBuilder();
        StringBuilder Vari = new StringBuilder();

        // A null value is read as an empty string, so an absent key and an empty field both skip
        // the filter.
        string LogTypeId = BaseDetail["LogTypeId"] is null ? "" : BaseDetail["LogTypeId"].ToString();
        if (LogTypeId != "" && int.TryParse(LogTypeId, out int LogTypeNumber))
        {
            // Only a value that parses as an int reaches the SQL text, so a non-numeric LogTypeId
            // adds no filter at all.
            Where.Append("and(LogTypeId =" + LogTypeNumber + ")");
            Vari.Append("&LogTypeId=" + LogTypeNumber + "");
        }
        string UserId = BaseDetail["UserId"] is null ? "" : BaseDetail["UserId"].ToString();
        if (UserId != "" && int.TryParse(UserId, out int UserNumber))
        {
            Where.Append("and(UserId=" + UserNumber + ")");
            Vari.Append("&UserId=" + UserNumber + "");
        }
        string FromDate = BaseDetail["FromDate"] is null ? "" : BaseDetail["FromDate"].ToString();
        string ToDate = BaseDetail["ToDate"] is null ? "" : BaseDetail["ToDate"].ToString();
        // The date filter applies only when both ends are given; with one end alone no date
        // condition is added.
        if (FromDate != "" && ToDate != "")
        {
            // Both strings are parsed with the user's calendar type and then written as yyyyMMdd
            // with the invariant culture, so the SQL literal does not depend on the server's
            // culture.
            DateTime dt = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), FromDate, out ActionMessage Mes);
            DateTime dt2 = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), ToDate, out ActionMessage Mes2);

            // BETWEEN is inclusive and the bounds are dates without a time, so a ToDate of day D
            // matches only entries at midnight of D; the default ToDate of tomorrow in ShowLog
            // covers all of today.
            Where.Append("and(LogDate between " + Code.Quote(dt.ToString("yyyyMMdd", CultureInfo.InvariantCulture), "'") + " and " + Code.Quote(dt2.ToString("yyyyMMdd", CultureInfo.InvariantCulture), "'") + ")");
            // Vari rebuilds the active filters as a query string so that the grid's order and
            // paging links keep them.
            Vari.Append("&FromDate=" + FromDate + "&ToDate=" + ToDate + "");
        }
        // Page stays 1 when the key is absent, but a present value that fails to parse sets it to
        // 0, because TryParse writes 0 on failure.
        int Page = 1;
        if (BaseDetail["Page"] != null)
        { int.TryParse(BaseDetail["Page"].ToString(), out Page); }
        string OrderBy = BaseDetail["OrderBy"] == null ? "UserLogId desc" : BaseDetail["OrderBy"].ToString();
        // OrderBy is concatenated into the SQL text, so it must match a single optional-bracketed
        // word with an optional asc or desc; anything else, such as "Name; drop", falls back to
        // newest first.
        if (!Regex.IsMatch(OrderBy, @"^\s*\[?\w+\]?(\s+(asc|desc))?\s*$", RegexOptions.IgnoreCase))
        { OrderBy = "UserLogId desc"; }
        // Deleted=0 goes first so every appended "and(...)" clause follows a complete condition;
        // with no filters the query is simply " where (Deleted=0)".
        Where = new StringBuilder(" where (Deleted=0)" + Where);
        // The grid element carries the data, the column items, the paging size and the order and
        // paging events.
        using (AdvObjectItem Page2 = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            using (SqlOption SqlOption = new SqlOption())
            {
                // SqlPaging limits the query to the page numbered Page, with
                // Application.MaxRowCount rows per page.
                using (SqlPaging SqlPaging = new SqlPaging(Page, Application.MaxRowCount))
                {
                    // Select * returns every column of UserLogsInfo; the column items below pick
                    // the ones they show by name, and WebLogId is used only inside the Viewer
                    // link.
                    using (AdvData Data = Page2.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, SqlPaging, "Select * from UserLogsInfo " + Where + "Order by " + OrderBy + ""))
                    {
                        // When no row matches, the note at the end is returned instead of an empty
                        // grid.
                        if (!Page2.Data.Empty())
                        {
                            using (AdvObjectItems Items = new AdvObjectItems())
                            {
                                // The [inc(_Index)] placeholder gives each row a running number,
                                // which _RowStart below moves forward on later pages.
                                AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                                Item.Value = new ActionResult("[inc(_Index)]");
                                Item.ItemWidth = 35;

                                Item = Items.Add("UserLogId", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Code));
                                Item.ItemWidth = 50;

                                Item = Items.Add("LogTypeName", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Type));
                                Item.ItemWidth = 75;

                                Item = Items.Add("LastName", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.UserName));
                                Item.ItemWidth = 100;

                                // Typed as DateTime so that the log's time of day is shown along
                                // with its date.
                                Item = Items.Add("LogDate", ComponentType.DatePicker);
                                Item.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                                Item.ItemWidth = 150;
                                Item.FieldType = FieldType.DateTime;

                                Item = Items.Add("LogNote", ComponentType.Label);
                                Item.Title = new AdvObjectPart(User.Title(Titles.Note));
                                Item.ItemWidth = 200;

                                // [UserLogId] is filled from each row, so every Detail button
                                // opens ViewUserLog for its own entry, in a dialog sized by the
                                // 0.6 width and height factors.
                                Item = Items.Add("Detail", ComponentType.Button, HtmlButtonType.Ultra);
                                Item.ItemWidth = 35;
                                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/view/?UserLogId=[UserLogId]");
                                Item.Title = new AdvObjectPart(User.Title(Titles.Detail));
                                Item.Image = new AdvObjectImage("Show.png");
                                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                                Item.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                                Item.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

                                // Opens the web log entry for the row's WebLogId, which is handled
                                // by a separate admin action.
                                Item = Items.Add("Viewer", ComponentType.Button, HtmlButtonType.Ultra);
                                Item.ItemWidth = 50;
                                Item.Action = User.CreateUrl(RunOption, "/admin/webLog/view/?WebLogId=[WebLogId]");
                                Item.Title = new AdvObjectPart(User.Title(Titles.Viewer));
                                Item.Image = new AdvObjectImage("Viewer.png");
                                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                                Item.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                                Item.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

                                // PagingCount uses the same MaxRowCount as SqlPaging, so the
                                // grid's page size agrees with the number of rows fetched.
                                Page2.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                                // BaseUrl ends in a slash, so with a type filter the event URL is
                                // /admin/userlog/search/?&LogTypeId=3, with the & directly after
                                // the ?.
                                Page2.AddEvent(ItemEvent.OnOrder, BaseUrl + "search/?" + Vari + "");
                                Page2.AddEvent(ItemEvent.OnPaging, BaseUrl + "search/?" + Vari + "");
                                // The grid's row numbering starts after the rows of earlier pages;
                                // with 50 rows per page, page 3 starts at 100.
                                if (Page > 1)
                                {
                                    Page2.AddAttribute(ItemAttribute._RowStart, Application.MaxRowCount * (Page - 1));
                                }
                                // The columns are attached after the data and attributes are set,
                                // and Compile runs inside the using blocks so Items and Data are
                                // still alive.
                                Page2.Items = Items;
                                return ElementCompiler.Compile(User, RunOption, Page2, RunOption.DrawOption, BaseDetail);
                            }
                        }
                        // With filters this gives the same text as a log that is wholly empty.
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.UserLog), "Log is empty", "", "", "");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shows one entry's fields as labels; the id comes from the Detail button in SearchUserLog's
    /// grid.
    /// </summary>
    static ActionResult ViewUserLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Only an integer id reaches the SQL text; a missing or non-numeric id gets the
        // not-enough-parameters warning.
        if (BaseDetail["UserLogId"] != null && BaseDetail["UserLogId"].ToString() != "" && int.TryParse(BaseDetail["UserLogId"].ToString(), out int UserLogId))
        {
            using (SqlOption SqlOption = new SqlOption())
            {
                // A deleted entry, or an id that does not exist, gives an empty row, and every
                // field below is null-checked for that case.
                using (DetailList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * From UserLogsInfo where (UserLogId=" + UserLogId + ")and(deleted=0)").ToRowDetail())
                {
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        Page.Items = new AdvObjectItems();
                        // UserName, ProgramName and LogDate all take the same Titles.Text caption;
                        // each label is named after the column it shows and is filled only when
                        // the row has that value.
                        AdvObjectItem Item = Page.Items.Add("UserName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Text));
                        if (Detail["UserName"] != null)
                        { Item.Value = new ActionResult(Detail["UserName"].ToString()); }
                        Item.ItemIsCompiled = false;

                        Item = Page.Items.Add("ProgramName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Text));
                        if (Detail["ProgramName"] != null)
                        { Item.Value = new ActionResult(Detail["ProgramName"].ToString()); }
                        Item.ItemIsCompiled = false;

                        Item = Page.Items.Add("LogDate", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Text));
                        if (Detail["LogDate"] != null)
                        { Item.Value = new ActionResult(Detail["LogDate"].ToString()); }
                        Item.ItemIsCompiled = false;

                        // The type name and its id share one label with no caption, with the id
                        // appended after the name.
                        Item = Page.Items.Add("LogTypeName", ComponentType.Label);
                        if (Detail["LogTypeName"] != null)
                        { Item.Value = new ActionResult(Detail["LogTypeName"].ToString()); }
                        // Append is called on Value, which is set only when LogTypeName is
                        // present; the view relies on the two columns coming back together.
                        if (Detail["LogTypeId"] != null)
                        { Item.Value.Append(new ActionResult(Detail["LogTypeId"].ToString())); }
                        Item.ItemIsCompiled = false;

                        // TableName and TableTitle share one label in the same way, the title
                        // appended after the name.
                        Item = Page.Items.Add("TableName", ComponentType.Label);
                        if (Detail["TableName"] != null)
                        { Item.Value = new ActionResult(Detail["TableName"].ToString()); }
                        if (Detail["TableTitle"] != null)
                        { Item.Value.Append(new ActionResult(Detail["TableTitle"].ToString())); }
                        Item.ItemIsCompiled = false;

                        Item = Page.Items.Add("TableField", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.FieldName));
                        if (Detail["TableField"] != null)
                        { Item.Value = new ActionResult(Detail["TableField"].ToString()); }
                        Item.ItemIsCompiled = false;

                        Item = Page.Items.Add("LogNote", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Note));
                        if (Detail["LogNote"] != null)
                        { Item.Value = new ActionResult(Detail["LogNote"].ToString()); }
                        Item.ItemIsCompiled = false;

                        // The result fills the dialog that the grid's Detail button opens.
                        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
                    }
                }
            }
        }
        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam), "");
    }
    /// <summary>
    /// Builds a page of three link buttons, the Initial, Type and Clear actions, with a toolbar
    /// whose Back button returns to the module's home page.
    /// </summary>
    static ActionResult SettingUserLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem Buttons = Page.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Title = new AdvObjectPart(User.Title(Titles.Action));
            Buttons.Items = new AdvObjectItems();

            AdvObjectItem Item = Buttons.Items.Add("Initial", SystemElementType.LinkIcon);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Initial/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Initial));
            Item.Image = new AdvObjectImage("initial.png");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            Item = Buttons.Items.Add("Type", SystemElementType.LinkIcon);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Type/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Types));
            Item.Image = new AdvObjectImage("Type.png");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            // No Confirm value is sent, so ClearUserLog answers with its confirmation page, which
            // opens in a dialog.
            Item = Buttons.Items.Add("Clear", SystemElementType.LinkIcon);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Clear/");
            Item.Title = new AdvObjectPart(User.Title(Titles.ClearUserLog));
            Item.Image = new AdvObjectImage("Clear.png");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            Item.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
            Item.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

            using (AdvObjectItem Actions = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                Actions.Items = new AdvObjectItems();
                Item = Actions.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Item.Action = new ActionResult(BaseUrl);
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = new AdvObjectImage("Back.png");

                // The setting address BaseUrl + "/setting/" is passed to ShowPage along with the
                // toolbar.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageUserLog), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail), "ManageUserLog", BaseUrl + "/setting/", "", Actions, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Soft-deletes log entries older than a week, a month or a year in two steps: a request
    /// without Confirm returns a confirmation fragment showing the entry count, and a request with
    /// Confirm=true runs the update.
    /// </summary>
    static ActionResult ClearUserLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Clearing needs delete access; the check comes before any SQL so a user without it sees
        // only the notice.
        if (RunOption.Access.CanDelete != true)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.ClearUserLog, Messages.ErrorNotDeleteAccess, Suggestions.CheckAccess, "", "");
        }
        using (SqlOption SqlOption = new SqlOption())
        {
            // Without a Confirm value the confirmation page is shown; any Confirm value other than
            // "true", in any case, returns the cancel message.
            if (BaseDetail["Confirm"] != null)
            {
                // ToLower makes the "True" sent by the links equal to "true".
                if (BaseDetail["Confirm"].ToString().ToLower() == "true")
                {
                    // Where holds a whole clause including the word where, so it can be appended
                    // straight after the update. For Week, a row logged eight days ago is before
                    // getdate() minus 7 days and is flagged, while one logged six days ago is
                    // kept.
                    string Where = "";
                    // When ClearType matches none of the compared strings, Where stays empty and
                    // the update marks every row as deleted. The comparison is case-sensitive, so
                    // the links must send exactly "Week", "Month" or "year".
                    if (BaseDetail["ClearType"].ToString() == "Week")
                    { Where = "where (logDate < DATEADD(day,-7,getdate()))"; }
                    else if (BaseDetail["ClearType"].ToString() == "Month")
                    { Where = "where (logDate < DATEADD(day,-30,getdate()))"; }
                    else if (BaseDetail["ClearType"].ToString() == "year")
                    { Where = "where (logDate < DATEADD(day,-365,getdate()))"; }

                    // Entries are soft-deleted by setting the deleted flag, so the list and view
                    // queries, which filter on deleted=0, stop showing them. Ages are counted in
                    // days from the database server's clock.
                    if (User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, "update UserLogs set deleted=1 " + Where).ResultType == ResultType.Success)
                    {
                        // Any result other than Success falls through to the cancel message below,
                        // the same reply as a refused confirmation.
                        return new ActionResult(User.Message(Messages.SuccessSave));
                    }
                }
                return new ActionResult(User.Message(Messages.UserCancel));
            }
            else
            {
                using (AdvObjectItem Division = new AdvObjectItem("Page", ComponentType.Division))
                {
                    Division.Items = new AdvObjectItems();
                    // The confirmation page is an HTML file under the platform's default URL,
                    // opened with the Full_Memory cache option.
                    ActionResult Section = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/Logs/ClearUserLog.html", ActionCache.Full_Memory, out ActionMessage Mes);
                    Section = ShortCodes.Compile(User, RunOption, Section, null, BaseDetail, 0, false);
                    // [LogCount] is replaced after the short codes are compiled, so the file's
                    // placeholder is still present at this point.
                    Section.Replace("[LogCount]", User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, "Select Count(*) as ACount from UserLogsInfo", "ACount").ResultId.ToString());
                    // The count placed in the fragment reads UserLogsInfo with no Deleted
                    // condition, so entries already marked deleted are counted too.
                    return Section;
                }
            }
        }

    }
    /// <summary>
    /// Lists every row of UserLogTypes in id order as a grid, or returns a note when the table is
    /// empty.
    /// </summary>
    static ActionResult ShowUserLogType(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            using (SqlOption SqlOption = new SqlOption())
            {
                using (AdvData Data = Page.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * from UserLogTypes Order by UserLogTypeId"))
                {
                    if (!Page.Data.Empty())
                    {
                        using (AdvObjectItems Items = new AdvObjectItems())
                        {
                            AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                            Item.Value = new ActionResult("[inc(_Index)]");
                            Item.ItemWidth = 35;

                            Item = Items.Add("UserLogTypeId", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Code));
                            Item.ItemWidth = 50;

                            Item = Items.Add("LogTypeName", ComponentType.Label);
                            Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                            Item.ItemWidth = 200;

                            // Types are shown on one page, since the paging size equals the number
                            // of rows returned.
                            Page.AddAttribute(ItemAttribute.PagingCount, Data.Count);
                            // Order and paging get empty event URLs, unlike SearchUserLog's grid,
                            // which passes its filters back through them.
                            Page.AddEvent(ItemEvent.OnOrder, "");
                            Page.AddEvent(ItemEvent.OnPaging, "");
                            Page.Items = Items;
                            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
                        }
                    }
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.UserLog), "Log Type is empty", "", "", "");
                }
            }
        }
    }
    /// <summary>
    /// Writes one UserLogTypes row for each UserLogType enum value and returns script that reloads
    /// the type list and shows the counts; for example, with five values and one failed insert it
    /// reports 4 saved and 1 failed.
    /// </summary>
    static ActionResult InitialUserLogType(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Each pass adds one to exactly one of these, so when the method returns Ok plus Err
        // equals the number of enum values.
        int Ok = 0;
        int Err = 0;
        // Each enum value is inserted or updated on its own, and failures are counted instead of
        // stopping the loop, so a rerun refreshes every name.
        foreach (var item in Enum.GetValues(typeof(UserLogType)))
        {
            // A fresh SqlOption for each value keeps the options of one write apart from the next.
            using (SqlOption SqlOption = new SqlOption())
            {
                // Log saving is turned off for these writes, presumably so that seeding the log
                // types does not itself write log entries.
                SqlOption.LogSave = false;
                using (DetailList Det = new DetailList())
                {
                    // Det holds the column values for both the insert and the update;
                    // UserLogTypeId is also the key column named in the last argument of ProInsert
                    // and ProUpdate.
                    Det.Add("UserLogTypeId", ((int)item).ToString());
                    Det.Add("LogTypeName", item.ToString());
                    // The enum value is used as the row key, so the table's ids match UserLogType
                    // values. An empty result means the row is missing and gets inserted;
                    // otherwise its name is updated.
                    string Id = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, "Select UserLogTypeId from UserLogTypes where UserLogTypeId=" + (int)item, "UserLogTypeId").Result.ToString();
                    SqlResult Result;
                    // A found row returns its id as text, for example "3", and is sent to
                    // ProUpdate instead of ProInsert.
                    if (string.IsNullOrEmpty(Id))
                    {
                        Result = User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "UserLogTypes", Det, "UserLogTypeId");
                    }
                    else
                    {
                        Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "UserLogTypes", Det, "UserLogTypeId");
                    }
                    if (Result.ResultType == ResultType.Success)
                    { Ok += 1; }
                    else
                    { Err += 1; }
                }
            }
        }
        // Reloads the type list and reports how many types were saved and how many failed.
        return JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/Type/"), "").Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.Succussed) + ":" + Ok + User.Message(Messages.ErrorInSave) + ":" + Err + "", ""));

    }
    /// <summary>
    /// Registers the log switch and the three clear buttons on the application settings page; it
    /// runs once from Initial.
    /// </summary>
    public static void InitialLogSetting()
    {
        // Adds a Logs page named UserLog to the Control category of the application settings; the
        // items below are placed on it in the order they are added.
        ProgramSettingPage Sett = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Logs", "UserLog", "UserLog");

        // The checkbox stores the AppIsSaveUserLog application setting.
        ProgramSettingPageItem Item = Sett.Add("AppIsSaveUserLog", Titles.IsSaveUserLog, ComponentType.CheckBox);

        // Each clear button sends Confirm=True with ultra-type run, so it clears in place without
        // the confirmation page, using the same ClearType strings that ClearUserLog compares.
        Item = Sett.Add("DeleteWeek", Titles.DeleteWeek, ComponentType.Button);
        Item.AddData("ultra-action", BaseUrl + "/clear/?ClearType=Week&Confirm=True");
        Item.AddData("ultra-type", "run");
        Item.ItemClass.Append("sp-btn-clean");
        Item.AddAttribute(ItemAttribute.ColCount, "6");

        Item = Sett.Add("DeleteMonth", Titles.DeleteMonth, ComponentType.Button);
        Item.AddData("ultra-action", BaseUrl + "/clear/?ClearType=Month&Confirm=True");
        Item.AddData("ultra-type", "run");
        Item.ItemClass.Append("sp-btn-clean");
        Item.AddAttribute(ItemAttribute.ColCount, "6");

        Item = Sett.Add("DeleteYear", Titles.DeleteYear, ComponentType.Button);
        Item.AddData("ultra-action", BaseUrl + "/clear/?ClearType=year&Confirm=True");
        Item.AddData("ultra-type", "run");
        Item.ItemClass.Append("sp-btn-clean");
        Item.AddAttribute(ItemAttribute.ColCount, "6");

    }
}
