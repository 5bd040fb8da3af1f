/*
 * Serves the administrator pages for the user log: a landing page, a filtered and paged log grid,
 * a single-entry view, a settings panel, a list of log types, seeding of those types and bulk
 * clearing. Initial registers Draw with the platform and adds a settings section. Draw then takes
 * a sub-page name from the request and hands off to one private builder. Each builder assembles a
 * tree of AdvObjectItem elements and turns it into an ActionResult through ElementCompiler,
 * UltraPage or JavaScript helpers. Filter values travel between the search form, the grid's paging
 * events and SearchUserLog as request parameters, so the paging URLs carry the same keys the form
 * posts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using System.Linq;
using System.Web;
using SmartPlatform;
using SmartPlatform.Security;

/// <summary>
/// Holds no state apart from BaseUrl. Every method takes the caller's user, run options and request
/// parameters and returns a rendered result.
/// </summary>
internal static class ManageUserLog
{
    /// <summary>
    /// Root path for the links built here. It is also passed to Code.GetActionType, together with
    /// the request parameters, to work out the sub-page name.
    /// </summary>
    private static string BaseUrl = "/admin/userlog/";
    /// <summary>
    /// Registers ManageUserLog under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registers the page with the View and Delete action types, a login requirement and the
        // admin theme. Draw is the callback that renders every request under BaseUrl.
        ActionItem itm = Application.Add("platform.ManageUserLog", "ManageUserLog", Draw, new ActionType[] { ActionType.View, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/userlog.png");
        itm.ActTitle = new AdvObjectPart("language.ManageUserLog");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.LogManager;
        // The settings section is registered here, alongside the action, so its clear buttons use
        // the same BaseUrl.
        InitialLogSetting();
    }
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // ActName is the sub-page keyword. An empty string means the root URL and selects the
        // landing page in the last case.
        string ActName = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActName)
        {
            case "summary":
                return ManageUserLog.ShowLog(User, RunOption, BaseDetail);

            case "show":
            case "search":
                // show and search run the query only when the request carries an action type. A
                // plain navigation with ActType.None jumps to the landing page through goto.
                if (RunOption.ActType != ActType.None) return ManageUserLog.SearchUserLog(User, RunOption, BaseDetail);
                goto case "";

            case "clear":
                return ManageUserLog.ClearUserLog(User, RunOption, BaseDetail);

            case "view":
                return ManageUserLog.ViewUserLog(User, RunOption, BaseDetail);

            case "setting":
                return ManageUserLog.SettingUserLog(User, RunOption, BaseDetail);

            case "type":
                return ManageUserLog.ShowUserLogType(User, RunOption, BaseDetail);

            case "initial":
                return ManageUserLog.InitialUserLogType(User, RunOption, BaseDetail);

            // Any keyword not listed gets a plain not-defined message instead of a page.
            default:
                return new ActionResult(User.Message(Messages.Action_is_not_defined));

            case "":
                // Landing page with two layout pages: a report page that links to the summary, and
                // a settings page with three clear buttons.
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Plane))
                {
                    Page.Items = new AdvObjectItems();

                    //Show Report
                    AdvObjectItem Report = Page.Items.Add("Report", LayoutElementType.Page);
                    Report.Items = new AdvObjectItems();
                    AdvObjectItem Title = Report.Items.Add("Title", ComponentType.Title);
                    Title.Title = new AdvObjectPart(User.Title(Titles.Log));
                    Title.Value = new ActionResult("User log Report");
                    Title.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));
                    AdvObjectItem Body = Report.Items.Add("Body", ComponentType.Plane);
                    Body.Items = new AdvObjectItems();
                    AdvObjectItem Command = Body.Items.Add("summary", SystemElementType.NavigateButton);
                    Command.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/");
                    Command.Title = new AdvObjectPart(User.Title(Titles.Summary));
                    Command.Image = User.CreateIcon(RunOption, "/object/summary.png");
                    Command.AddAttribute(ItemAttribute.Type, Ultra_Type.Replace);

                    //Show Setting
                    AdvObjectItem Setting = Page.Items.Add("Setting", LayoutElementType.Page);
                    Setting.Items = new AdvObjectItems();
                    Title = Setting.Items.Add("Title", ComponentType.Title);
                    Title.Title = new AdvObjectPart(User.Title(Titles.Setting));
                    Title.Value = new ActionResult("User log Setting");
                    Title.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));

                    Body = Setting.Items.Add("Body", ComponentType.Plane);
                    Body.Items = new AdvObjectItems();

                    Command = Body.Items.Add("DeleteWeek", SystemElementType.NavigateButton);
                    Command.Title = new AdvObjectPart(User.Title(Titles.Delete_Week));
                    // These links already set Confirm=True, so ClearUserLog deletes at once
                    // without showing its confirmation page. ClearType picks the period to remove.
                    Command.Action = User.CreateUrl(RunOption, "/admin/userLog/clear/?ClearType=Week&Confirm=True");
                    Command.AddAttribute(ItemAttribute.Type, Ultra_Type.Replace);

                    Command = Body.Items.Add("DeleteMonth", SystemElementType.NavigateButton);
                    Command.Title = new AdvObjectPart(User.Title(Titles.Delete_Month));
                    Command.Action = User.CreateUrl(RunOption, "/admin/userLog/clear/?ClearType=Month&Confirm=True");
                    Command.AddAttribute(ItemAttribute.Type, Ultra_Type.Replace);

                    Command = Body.Items.Add("DeleteYear", SystemElementType.NavigateButton);
                    Command.Title = new AdvObjectPart(User.Title(Titles.Delete_Year));
                    Command.Action = User.CreateUrl(RunOption, "/admin/userLog/clear/?ClearType=year&Confirm=True");
                    Command.AddAttribute(ItemAttribute.Type, Ultra_Type.Replace);



                    // Links is a separate footer element handed to ShowPage; it is not part of the
                    // compiled Page tree.
                    using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links))
                    {
                        Links.Items = new AdvObjectItems();
                        Command = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        Command.Action = User.CreateUrl(RunOption, "/admin/application/");
                        Command.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Command.Image = User.CreateIcon(RunOption, "/object/back.png");

                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.User_Log), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "ManageUserLog", "", "", Links, BaseDetail);
                    }
                }
        }
    }
    /// <summary>
    /// Builds the summary page: a search form at the top and, below it, the result grid that
    /// SearchUserLog produces from the same request parameters.
    /// </summary>
    private static ActionResult ShowLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Plane))
        {
            Page.Items = new AdvObjectItems();

            //Search Form
            AdvObjectItem F = Page.Items.Add("Form", ComponentType.Form);
            F.Action = User.CreateUrl(RunOption, BaseUrl);
            F.Items = new AdvObjectItems();
            F.Class.Append(PlatformClass.PaddingBuffer);
            AdvObjectItem I = F.Items.Add("FromDate", ComponentType.Date);
            I.Title = new AdvObjectPart(User.Title(Titles.From_Date));
            I.AddAttribute(ItemAttribute.Option, "6");
            // The default range starts seven days before now and ends one day after. It is
            // formatted in the user's zone and with the same calendar type that SearchUserLog uses
            // to parse the posted value.
            I.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), System.DateTime.Now.AddDays(-7)));

            I = F.Items.Add("ToDate", ComponentType.Date);
            I.Title = new AdvObjectPart(User.Title(Titles.To_Date));
            I.AddAttribute(ItemAttribute.Option, "6");
            I.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), System.DateTime.Now.AddDays(1)));

            I = F.Items.Add("LogTypeId", ComponentType.AutoComplete);
            I.Title = new AdvObjectPart(User.Title(Titles.Type));
            I.AddAttribute(ItemAttribute.Required, true);
            I.AddAttribute(ItemAttribute.ValidateFunction, "");
            I.AddAttribute(ItemAttribute.ValidatorFunction, "");
            // The type and user pickers are filled from the handlers. The selected Id is the value
            // SearchUserLog filters on.
            I.Data = UserLogHandler.LoadTypes(User, RunOption);
            I.AddAttribute(ItemAttribute.Option, "6");

            I = F.Items.Add("UserId", ComponentType.AutoComplete);
            I.Title = new AdvObjectPart(User.Title(Titles.User_Name));
            I.AddAttribute(ItemAttribute.Required, true);
            I.AddAttribute(ItemAttribute.ValidateFunction, "");
            I.AddAttribute(ItemAttribute.ValidatorFunction, "");
            I.Data = UserHandler.Loads(User, RunOption);
            I.AddAttribute(ItemAttribute.Option, "6");

            I = F.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            I.Title = new AdvObjectPart(User.Title(Titles.Search));
            // Submit posts to the search action, and the grid it returns replaces the main section
            // rather than the whole page.
            I.Action = new ActionResult("/search/");
            I.Class.Append(PlatformClass.Buttons);
            I.Class.Append(PlatformClass.PaddingButton);
            I.AddAttribute(ItemAttribute.Type, Ultra_Type.Replace.ToString());
            I.AddAttribute(ItemAttribute.TargetId, JavaScript.SectionMain);
            

            AdvObjectItem Element = Page.Items.Add("SearchResult", ComponentType.Plane);
            // When the request has no filter parameters, only the Deleted=0 condition applies, so
            // this embeds the first page of non-deleted entries. An empty result embeds the Log is
            // empty note instead of a grid.
            Element.Value = ManageUserLog.SearchUserLog(User, RunOption, BaseDetail);

            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                Links.Items = new AdvObjectItems();
                I = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                I.Action = User.CreateUrl(RunOption, BaseUrl);
                I.Title = new AdvObjectPart(User.Title(Titles.Back));
                I.Image = User.CreateIcon(RunOption,"/object/back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.User_Log), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "ManageUserLog", "", "", Links, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Turns request parameters into a SQL where clause and a matching query string, loads one page
    /// of entries and renders them as a grid. Query collects the SQL conditions and paging holds
    /// the same filters as URL parameters, so a page change repeats the same search.
    /// </summary>
    private static ActionResult SearchUserLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        StringBuilder Query = new StringBuilder();
        StringBuilder paging = new StringBuilder();
        //Check log type:
        string LogTypeId = BaseDetail["LogTypeId"] == null ? "" : BaseDetail["LogTypeId"].ToString();
        // Only a value that parses as a long is put into the SQL text; anything else drops that
        // filter instead of failing. Example: LogTypeId=3 adds and(LogTypeId =3) to Query and
        // &LogTypeId=3 to paging.
        if (LogTypeId != "" && long.TryParse(LogTypeId, out _))
        {
            Query.Append("and(LogTypeId =" + LogTypeId + ")");
            paging.Append("&LogTypeId=" + LogTypeId);
        }


        //Check UserId:
        string UserId = BaseDetail["UserId"] == null ? "" : BaseDetail["UserId"].ToString();
        if (UserId != "" && long.TryParse(UserId, out _))
        {
            Query.Append("and(UserId=" + UserId + ")");
            paging.Append("&UserId=" + UserId);
        }


        //Check Date

        string FromDate = BaseDetail["FromDate"] == null ? "" : BaseDetail["FromDate"].ToString();
        string ToDate = BaseDetail["ToDate"] == null ? "" : BaseDetail["ToDate"].ToString();
        // The date filter applies only when both ends are given. A single FromDate or ToDate is
        // ignored. Both are parsed with the user's calendar, then written as yyyyMMdd strings
        // between quotes.
        if (FromDate != "" && ToDate != "")
        {
            DateTime MyFromDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), FromDate, out ActionMessage NoteFromDate);
            DateTime MyToDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), ToDate, out ActionMessage NoteToDate);
            // The upper bound is exclusive and moved on by one day, so the whole ToDate day is
            // included: a ToDate of day D becomes LogDate < D+1, written in yyyyMMdd form.
            Query.Append("and(LogDate >= " + Code.Quote(MyFromDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture), "'") + " and LogDate < " + Code.Quote(MyToDate.AddDays(1).ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture), "'") + ")");
            // The raw posted strings, not the parsed dates, go into the paging URL, so the next
            // page parses them again with the same calendar.
            paging.Append("&FromDate=" + FromDate + "&ToDate=" + ToDate);
        }

        int pageIndex = Code.GetPageIndex(BaseDetail.GetList());
        string OrderBy = BaseDetail["OrderBy"] == null ? "UserLogId desc" : BaseDetail["OrderBy"].ToString();
        // OrderBy goes into the query text, so only a single word with an optional asc or desc is
        // kept. Example: LogDate desc passes, while a value with commas or extra words falls back
        // to UserLogId desc.
        if (!Regex.IsMatch(OrderBy, @"^\w+(\s+(asc|desc))?$", RegexOptions.IgnoreCase)) OrderBy = "UserLogId desc";
        // The where clause is always built, so deleted entries stay hidden even with no filters.
        {
            // Example with both ids given: " where (Deleted=0)and(LogTypeId =3)and(UserId=12)".
            Query = new StringBuilder(" where (Deleted=0)" + Query.ToString());
        }

        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            // Grid.Data is disposed at the end of this block, after the grid has already been
            // compiled into the returned result.
            using (Grid.Data = UserLogHandler.Loads(User, RunOption, Query.ToString(), OrderBy, pageIndex))
            {
                if (!Grid.Data.Empty())
                {
                    using (AdvObjectItems rowitems = new AdvObjectItems())
                    {

                        AdvObjectItem Item = rowitems.Add("Row", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                        // The Row column takes a placeholder expression instead of a data field,
                        // so it shows computed text rather than a stored value.
                        Item.Value = new ActionResult("[inc(_Index)]");
                        Item.ItemWidth = 35;
                        
                        

                        Item = rowitems.Add("UserLogId", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Number));
                        Item.ItemWidth = 50;
                        

                        Item = rowitems.Add("LogTypeName", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Type));
                        Item.ItemWidth = 75;
                        

                        Item = rowitems.Add("LastName", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Last_Name));
                        Item.ItemWidth = 100;
                        

                        // Declared as a DateTime field, so the log time is shown along with the
                        // date.
                        Item = rowitems.Add("LogDate", ComponentType.Date);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Date));
                        Item.ItemWidth = 150;
                        Item.FieldType = FieldType.DateTime;
                        

                        Item = rowitems.Add("LogNote", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Text));
                        Item.ItemWidth = 200;
                        
                        

                        Item = rowitems.Add("Detail", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        // [UserLogId] is filled from each row, so the Detail button opens
                        // ViewUserLog for that entry in a popup.
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/view/?UserLogId=[UserLogId]");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Detail));
                        Item.Image = new AdvObjectImage("Show.png");
                        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Popup.ToString());
                        Item.AddAttribute(ItemAttribute.Left, 0.60);
                        Item.AddAttribute(ItemAttribute.Top, 0.60);
                        

                        Item = rowitems.Add("Viewer", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 50;
                        // Points to the web log viewer under /admin/webLog/, keyed by the row's
                        // WebLogId column.
                        Item.Action = User.CreateUrl(RunOption, "/admin/webLog/view/?WebLogId=[WebLogId]");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Viewer));
                        Item.Image = new AdvObjectImage("Viewer.png");
                        Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Popup.ToString());
                        Item.AddAttribute(ItemAttribute.Left, 0.60);
                        Item.AddAttribute(ItemAttribute.Top, 0.60);
                        

                        // Rows per page come from Application.MaxRowCount, the same figure used
                        // below to work out the row offset.
                        Grid.AddAttribute(ItemAttribute.PagingRowCount, Application.MaxRowCount);

                        // Both paging events post back to the search action under BaseUrl with the
                        // filter string, which is where the grid refresh is handled.
                        Grid.AddEvent(ItemEvent.PagingRowCount, BaseUrl + "search/?" + paging);
                        Grid.AddEvent(ItemEvent.PagingPageIndex, BaseUrl + "search/?" + paging);

                        // RowStartIndex shifts row numbering on later pages. Example: with
                        // MaxRowCount 20 and pageIndex 3 the offset is 20 * 2 = 40. For page 1 or
                        // lower it is left unset.
                        if (pageIndex > 1) Grid.AddAttribute(ItemAttribute.RowStartIndex, Application.MaxRowCount * (pageIndex - 1));

                        Grid.Items = rowitems;

                        // Only the compiled grid is returned, with no page frame, so the search
                        // button can drop it into the target section.
                        return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
                else
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), "Log is empty", "", "", "");
            }
        }
    }
    /// <summary>
    /// اطلاعات لاگ را می دهد
    /// </summary> 

    private static ActionResult ViewUserLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A missing or empty UserLogId skips the lookup and returns the invalid-parameter warning
        // at the end.
        if (BaseDetail["UserLogId"] != null && BaseDetail["UserLogId"].ToString() != "")
        {
            using (AdvData data= UserLogHandler.Load(User, RunOption, BaseDetail["UserLogId"].ToString()))
            {
                // Renders the single record as a table of label and value rows. A null column
                // leaves its row without a value.
                using (AdvObjectItem Parent = new AdvObjectItem("Page", ComponentType.Table))
                {
                    Parent.Items = new AdvObjectItems();

                    //-------------------------------------------------------
                    AdvObjectItem Item = Parent.Items.Add("UserName", ComponentType.Text);
                    Item.Title = new AdvObjectPart(User.Title(Titles.User));
                    if (data["UserName"] != null) Item.Value = new ActionResult(data["UserName"].ToString());
                    Item.ItemIsCompiled = false;

                    //-------------------------------------------------------
                    Item = Parent.Items.Add("ProgramName", ComponentType.Text);
                    Item.Title = new AdvObjectPart(User.Title(Titles.User));
                    if (data["ProgramName"] != null) Item.Value = new ActionResult(data["ProgramName"].ToString());
                    Item.ItemIsCompiled = false;

                    //-------------------------------------------------------
                    Item = Parent.Items.Add("LogDate", ComponentType.Text);
                    Item.Title = new AdvObjectPart(User.Title(Titles.User));
                    if (data["LogDate"] != null) Item.Value = new ActionResult(data["LogDate"].ToString());
                    Item.ItemIsCompiled = false;

                    //-------------------------------------------------------
                    Item = Parent.Items.Add("LogTypeName", ComponentType.Text);
                    if (data["LogTypeName"] != null) Item.Value = new ActionResult(data["LogTypeName"].ToString());
                    // The type name and its id are joined into one value; ModelName and TableTitle
                    // below are joined the same way.
                    if (data["LogTypeId"] != null) Item.Value.Append(new ActionResult(data["LogTypeId"].ToString()));
                    Item.ItemIsCompiled = false;


                    //-------------------------------------------------------
                    Item = Parent.Items.Add("ModelName", ComponentType.Text);
                    if (data["ModelName"] != null) Item.Value = new ActionResult(data["ModelName"].ToString());
                    if (data["TableTitle"] != null) Item.Value.Append(new ActionResult(data["TableTitle"].ToString()));
                    Item.ItemIsCompiled = false;
                    //-------------------------------------------------------
                    Item = Parent.Items.Add("TableField", ComponentType.Text);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Field));
                    if (data["TableField"] != null) Item.Value = new ActionResult(data["TableField"].ToString());
                    Item.ItemIsCompiled = false;

                    //-------------------------------------------------------
                    Item = Parent.Items.Add("LogNote", ComponentType.Text);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Text));
                    if (data["LogNote"] != null) Item.Value = new ActionResult(data["LogNote"].ToString());
                    Item.ItemIsCompiled = false;

                    return ElementCompiler.Compile(User, RunOption, Parent, RunOption.DrawOption, null, BaseDetail.GetList());
                }
            }
        }
        return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Invalid, User.Title(Titles.Warning), User.Message(Messages.The_parameter_is_wrong), "");

    }


    /// <summary>
    /// Settings panel with links to the Initial, Type and Clear sub-pages. The Clear link carries
    /// no Confirm parameter, so ClearUserLog answers it with the confirmation page in a popup
    /// instead of deleting.
    /// </summary>
    private static ActionResult SettingUserLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        using (AdvObjectItem Parent = new AdvObjectItem("Page", ComponentType.Table))
        {
            Parent.Items = new AdvObjectItems();

            AdvObjectItem Buttons = Parent.Items.Add("Buttons", ComponentType.Group);
            Buttons.Title = new AdvObjectPart(User.Title(Titles.Details));
            Buttons.Items = new AdvObjectItems();

            AdvObjectItem Item = Buttons.Items.Add("Initial", SystemElementType.NavigateButton);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Initial/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Initial));
            Item.Image = new AdvObjectImage("initial.png");
            Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Run);

            Item = Buttons.Items.Add("Type", SystemElementType.NavigateButton);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Type/");
            Item.Title = new AdvObjectPart(User.Title(Titles.List));
            Item.Image = new AdvObjectImage("Type.png");
            Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Run);

            Item = Buttons.Items.Add("Clear", SystemElementType.NavigateButton);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Clear/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Clear_File));
            Item.Image = new AdvObjectImage("Clear.png");
            Item.AddAttribute(ItemAttribute.Type, Ultra_Type.Popup.ToString());
            Item.AddAttribute(ItemAttribute.Left, 0.80);
            Item.AddAttribute(ItemAttribute.Top, 0.60);
            //---------------------Footer--------------------
            using (AdvObjectItem Footer = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                Footer.Items = new AdvObjectItems();
                Item = Footer.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Item.Action = User.CreateUrl(RunOption, BaseUrl);
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = User.CreateIcon(RunOption,"/object/back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.User_Log), ElementCompiler.Compile(User, RunOption, Parent, RunOption.DrawOption, null, BaseDetail.GetList()), "ManageUserLog", BaseUrl + "/setting/", "", Footer, BaseDetail);
            }
        }
    }
    /// <summary>
    /// The Replace access role is checked before anything else. Without it an access-denied note is
    /// returned and nothing is deleted.
    /// </summary>
    private static ActionResult ClearUserLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (RunOption.CheckAccess(User, AccessRole.Replace) == false) return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Clear_File, Messages.Access_Denied, new Enum[] { Suggestions.You_Have_Not_Permission_To_Access_For_This_Action }, "", "");
        // Two-step flow: a request without Confirm gets the confirmation page, and only
        // Confirm=true, in any letter case, deletes. Any other Confirm value, or a delete that
        // does not succeed, gets the not-successful message.
        if (BaseDetail["Confirm"] != null)
        {
            if (string.Equals(BaseDetail["Confirm"].ToString(), "true", StringComparison.OrdinalIgnoreCase))
            {
                ClearType cT = ClearType.All;
                // A missing ClearType clears with ClearType.All. ClearType.All is also the
                // fallback handed to ToEnum when the value cannot be mapped.
                if (BaseDetail.IsNullOrEmpty("ClearType") == false) cT = Code.ToEnum<ClearType>(BaseDetail["ClearType"].ToString(), ClearType.All);
                SqlResult r = UserLogHandler.Clear(User, RunOption, cT);

                if (r.ResultType == ResultType.Successful) return new ActionResult(User.Message(Messages.The_operation_was_successfully_performed));
            }
            return new ActionResult(User.Message(Messages.The_operation_was_not_successfully_performed));
        }
        else
        {
            using (AdvObjectItem PageItem = new AdvObjectItem("Page", ComponentType.Plane))
            {
                PageItem.Items = new AdvObjectItems();
                // The confirmation page is an HTML template from the platform files. It is run
                // through ShortCodes with the request parameters, and its [LogCount] marker then
                // gets the current entry count.
                var Wwbpage = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/Logs/ClearUserLog.html", ActionCache.Copy, out ActionMessage Note);
                Wwbpage = ShortCodes.Compile(User, RunOption, Wwbpage, null, BaseDetail.GetList());
                Wwbpage.Replace("[LogCount]",UserLogHandler.Count(User, RunOption).ToString());
                return Wwbpage;

            }

        }
    }
    /// <summary>
    /// Lists every log type in one grid. PagingRowCount is set to the number of rows and both
    /// paging events are empty, so all types fit on a single page.
    /// </summary>
    private static ActionResult ShowUserLogType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            using (Grid.Data = UserLogHandler.LoadTypes(User, RunOption))
            {
                if (!Grid.Data.Empty())
                {
                    using (AdvObjectItems rowitems = new AdvObjectItems())
                    {

                        AdvObjectItem Item = rowitems.Add("Row", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                        Item.Value = new ActionResult("[inc(_Index)]");
                        Item.ItemWidth = 35;


                        Item = rowitems.Add("UserLogTypeId", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Number));
                        Item.ItemWidth = 50;


                        Item = rowitems.Add("LogTypeName", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Title));
                        Item.ItemWidth = 200;

                        Grid.AddAttribute(ItemAttribute.PagingRowCount, Grid.Data.Count);
                        Grid.AddEvent(ItemEvent.PagingRowCount, "");
                        Grid.AddEvent(ItemEvent.PagingPageIndex, "");
                        Grid.Items = rowitems;

                        return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
                else
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), "Log Type is empty", "", "", "");
            }
        }
    }

    /// <summary>
    /// Saves one record per UserLogType enum member and counts the outcomes; a failed save does not
    /// stop the loop. Example: ten members with two failures report 8 and 2.
    /// </summary>
    private static ActionResult InitialUserLogType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int success = 0, fail = 0;
        foreach (var item in Enum.GetValues(typeof(UserLogType)))
        {
            var r = UserLogHandler.Save(User, RunOption, (UserLogType)item);
            if (r.ResultType == ResultType.Successful) success++;
            else
                fail++;
        }
        // Reloads the Type list first, then shows a notice with the success and failure counts.
        return JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/Type/"), "")
          .Append(JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Create), User.Message(Messages.Successful) + ":" + success + User.Message(Messages.and) + ":" + fail, ""));
    }
    /// <summary>User Log Setting</summary>
    public static void InitialLogSetting()
    {
        // Adds a UserLog section under the Admin Logs settings, with a checkbox bound to
        // AppIsSaveUserLog and three delete buttons.
        var Section = Application.SettingPages.Add(SettingType.Package, ActionCategory.Admin, "Logs", "UserLog", "UserLog");

        Section.Add("AppIsSaveUserLog", Titles.Log_Available, ComponentType.CheckBox);

        var Item = Section.Add("DeleteWeek", Titles.Delete_Week, ComponentType.Button);
        // Each button's data attributes carry the clear URL with Confirm=True and the run type, so
        // a click removes the chosen period without the confirmation page.
        Item.AddData("ultra-action", BaseUrl+"/clear/?ClearType=Week&Confirm=True");
        Item.AddData("ultra-type", "run");
        Item.ItemClass.Append(PlatformClass.Buttons);
        Item.ItemClass.Append(PlatformClass.Buttons);
        Item.ItemClass.Append(PlatformClass.Notice);
        Item.AddAttribute(ItemAttribute.Option, "6");


        Item = Section.Add("DeleteMonth", Titles.Delete_Month, ComponentType.Button);
        Item.AddData("ultra-action", BaseUrl + "/clear/?ClearType=Month&Confirm=True");
        Item.AddData("ultra-type", "run");
        Item.ItemClass.Append(PlatformClass.Buttons);
        Item.ItemClass.Append(PlatformClass.Buttons);
        Item.ItemClass.Append(PlatformClass.Notice);
        Item.AddAttribute(ItemAttribute.Option, "6");


        Item = Section.Add("DeleteYear", Titles.Delete_Year, ComponentType.Button);
        Item.AddData("ultra-action",  BaseUrl + "/clear/?ClearType=year&Confirm=True");
        Item.AddData("ultra-type", "run");
        Item.ItemClass.Append(PlatformClass.Buttons);
        Item.ItemClass.Append(PlatformClass.Buttons);
        Item.ItemClass.Append(PlatformClass.Notice);
        Item.AddAttribute(ItemAttribute.Option, "6");
    }

}
