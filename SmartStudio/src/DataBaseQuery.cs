/*
 * Builds an admin page for typing SQL against the platform database or a chosen program's
 * database, and answers the page's Ajax actions. ShowQuery is the entry point. After a SuperAdmin
 * check it reads the action type: with no action it returns the form that Form builds; "hint"
 * returns table and field names as JSON from TablesToJson; other actions run the query and return
 * a tabbed Results/Messages/Statistics fragment. A query containing an Ultra code is compiled
 * through UltraData. For plain SQL, "run" goes to RunQuery, "field" goes to ShowField, and other
 * actions go to ViewTable, which renders either HTML grids or an Excel file.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Holds no per-request state; every method works only from its parameters, and the one static
/// field is the form's post-back URL.
/// </summary>
internal static class DataBaseQuery
{
    /// <summary>
    /// Builds the query editor page as an item tree rooted at Page and compiles it to a result. The
    /// using declaration disposes the tree when the method returns, after ElementCompiler.Compile
    /// has produced the output.
    /// </summary>
    public static ActionResult Form(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        using AdvObjectItem Page = new("Page", ComponentType.Division);
        Page.Items = [];

        AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
        Form.Items = [];
        // BaseUrl is declared at the bottom of the class, but as a static field initializer it is
        // assigned before this first read.
        Form.Action = User.CreateUrl(RunOption, BaseUrl);
        Form.Class.Append(PlatformClass.Form);

        AdvObjectItem Header = Form.Items.Add("Header", ComponentType.Frame);
        Header.Items = [];
        Header.Class.Append("sp-frame-flat");

        AdvObjectItem ProgramId = Header.Items.Add("ProgramId", ComponentType.DropDown);
        ProgramId.Title = new(User.Title(Titles.Program));
        // The dropdown preselects the program passed in by the caller, so a re-rendered form keeps
        // the user's choice.
        ProgramId.Value = new(SelectProgram.ProgramId.ToString());
        ProgramId.Data = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.Default, ProgramVisible.All);
        ProgramId.AddAttribute(ItemAttribute.RecordSize, 3);
        ProgramId.AddAttribute(ItemAttribute.Class, "sp-f-flat");

        AdvObjectItem QuerySplit = Header.Items.Add("QuerySplit", ComponentType.CheckBox);
        QuerySplit.Title = new(User.Title(Titles.Action_SplitByComment));
        QuerySplit.AddAttribute(ItemAttribute.RecordSize, 1);
        QuerySplit.AddAttribute(ItemAttribute.Class, "sp-f-flat");

        AdvObjectItem QueryTimeout = Header.Items.Add("QueryTimeout", ComponentType.TextBox);
        QueryTimeout.Title = new(User.Title(Titles.Action_Timeout));
        // The default of 120 matches the floor that ShowQuery applies to the posted timeout, so
        // the box starts at the smallest value that takes effect.
        QueryTimeout.Value = new("120");
        QueryTimeout.AddAttribute(ItemAttribute.RecordSize, 2);
        QueryTimeout.AddAttribute(ItemAttribute.Class, "sp-f-flat");

        AdvObjectItem Buttons = Header.Items.Add("Buttons", ComponentType.ButtonGroup);
        Buttons.Items = [];
        Buttons.AddAttribute(ItemAttribute.RecordSize, 6);
        // Each button posts via Ajax to its own route and puts the response into divQueryResult;
        // the route names run, show, field and save match case labels in ShowQuery, while export
        // reaches its default branch.
        AdvObjectItem Run = Buttons.Items.Add("Run", ComponentType.Button, HtmlButtonType.Ajax);
        Run.Title = new(User.Title(Titles.Run));
        Run.Action = new("/Run/");
        Run.Class.Append(PlatformClass.Button);
        Run.AddAttribute(ItemAttribute.Target, Ultra_Type.Ajax);
        Run.AddAttribute(ItemAttribute.AjaxResultId, "divQueryResult");

        AdvObjectItem Show = Buttons.Items.Add("Show", ComponentType.Button, HtmlButtonType.Ajax);
        Show.Title = new(User.Title(Titles.Prewiew));
        Show.Action = new("/show/");
        Show.Class.Append(PlatformClass.Button);
        Show.Class.Append("sp-btn-show");
        Show.AddAttribute(ItemAttribute.Target, Ultra_Type.Ajax);
        Show.AddAttribute(ItemAttribute.AjaxResultId, "divQueryResult");

        AdvObjectItem Fields = Buttons.Items.Add("Fields", ComponentType.Button, HtmlButtonType.Ajax);
        Fields.Title = new(User.Title(Titles.Field));
        Fields.Action = new("/field/");
        Fields.Class.Append(PlatformClass.Button);
        Fields.AddAttribute(ItemAttribute.Target, Ultra_Type.Ajax);
        Fields.AddAttribute(ItemAttribute.AjaxResultId, "divQueryResult");

        AdvObjectItem Export = Buttons.Items.Add("Export", ComponentType.Button, HtmlButtonType.Ajax);
        Export.Title = new(User.Title(Titles.Export));
        Export.Action = new("/export/");
        Export.Class.Append(PlatformClass.Button);
        Export.Class.Append("sp-btn-export");
        Export.AddAttribute(ItemAttribute.Target, Ultra_Type.Ajax);
        Export.AddAttribute(ItemAttribute.AjaxResultId, "divQueryResult");

        AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Ajax);
        Save.Title = new(User.Title(Titles.Save));
        Save.Action = new("/save/");
        Save.Class.Append(PlatformClass.Button);
        Save.Class.Append("sp-btn-save");
        Save.AddAttribute(ItemAttribute.Target, Ultra_Type.Ajax);
        Save.AddAttribute(ItemAttribute.AjaxResultId, "divQueryResult");

        AdvObjectItem QuerySection = Form.Items.Add("QuerySection", ComponentType.Division, HtmlDivisionType.Ajax);
        QuerySection.Items = [];
        QuerySection.Class.Append("sp-section");
        AdvObjectItem Query;
        // The rich HTML editor is used only when the user's business exists and has HtmlEditor
        // enabled; in every other case, including a null business, a plain text area is used,
        // under the same "Query" name.
        if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
            Query = QuerySection.Items.Add("Query", ComponentType.HtmlEditor, HtmlEditorType.Super);
        else
            Query = QuerySection.Items.Add("Query", ComponentType.TextArea);
        // The posted query text is written back into the editor, so the text survives when the
        // form is drawn again.
        if (BaseDetail["Query"] != null)
            Query.Value = new(BaseDetail["Query"].ToString());
        Query.Class.Append("sp-ht-3");
        Query.Class.Append("sp-html");

        // Stays empty when first drawn; its name matches the AjaxResultId of every button, so each
        // button's response lands here.
        AdvObjectItem divQueryResult = Form.Items.Add("divQueryResult", ComponentType.Division, HtmlDivisionType.Ajax);
        divQueryResult.Class.Append("sp-section");

        // The request parameters go to the compiler with the tree, so values in BaseDetail can
        // fill the named items.
        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
    }

    /// <summary>
    /// Dispatches one request on the query page: access check, action selection, then either the
    /// form, JSON hints, or an executed query wrapped in a tabbed fragment.
    /// </summary>
    public static ActionResult ShowQuery(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // Only SuperAdmin callers get past this point; all others receive a not-access note.
        if (!RunOption.CheckAccess(User, AccessRole.SuperAdmin))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), User.Title(Titles.Query), User.Message(Messages.NotAccess));

        // The action type is taken from the request relative to the query page URL; an empty value
        // means the page itself was requested, not a button.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultAdminUrl + "studio/database/query/");
        switch (ActionType)
        {
            // Save and load return an empty result without doing anything.
            case "save":
                return new ActionResult(string.Empty);
            case "load":
                return new ActionResult(string.Empty);
            // "hint" returns before the result tabs are built, and its answer is JSON, not HTML.
            case "hint":
                return TablesToJson(User, RunOption, BaseDetail, SelectProgram);
            default:
                // Taken before any work, so the elapsed time in the Statistics tab covers access
                // checks, history saving and execution, including runs that throw.
                DateTime StartTime = DateTime.Now;
                // The tab tree is built up front for every remaining path; the paths that return
                // early (form, missing query, access note) leave it unused, and the using block
                // disposes it.
                using (AdvObjectItem Page = new("Page", ComponentType.Division, HtmlDivisionType.Ajax))
                {
                    Page.Items = [];
                    Page.Class.Append("sp-section");
                    AdvObjectItem TabList = Page.Items.Add("TabList", ComponentType.TabList);
                    TabList.Items = [];
                    TabList.Class.Append("sp-tab-simple");
                    AdvObjectItem Results = TabList.Items.Add("Results", ComponentType.Tab);
                    Results.Title = new("Results");
                    Results.Items = [];
                    AdvObjectItem ResultScroll = Results.Items.Add("ResultScroll", ComponentType.Scroll);
                    ResultScroll.Items = [];
                    ResultScroll.Class.Append("sp-hn-10");
                    ResultScroll.Class.Append("sp-hm-10");
                    AdvObjectItem MessageTab = TabList.Items.Add("Messages", ComponentType.Tab);
                    MessageTab.Title = new("Messages");
                    MessageTab.Items = [];
                    AdvObjectItem MessageScroll = MessageTab.Items.Add("MessageScroll", ComponentType.Scroll);
                    MessageScroll.Items = [];
                    MessageScroll.Class.Append("sp-hn-10");
                    AdvObjectItem Statistics = TabList.Items.Add("Statistics", ComponentType.Tab);
                    Statistics.Title = new("Statistics");
                    Statistics.Items = [];
                    AdvObjectItem StatisticScroll = Statistics.Items.Add("StatisticScroll", ComponentType.Scroll);
                    StatisticScroll.Items = [];
                    StatisticScroll.Class.Append("sp-hn-10");

                    // Collects access and timeout lines; these are shown in the Statistics tab,
                    // not in the Messages tab.
                    ActionResult MessageSection = new(ResultType.OK);
                    // An empty action means the initial page load, so the form is returned instead
                    // of running anything.
                    if (string.IsNullOrEmpty(ActionType))
                    {
                        // Adds the selected program id to the parameters when the request has
                        // none, so the parameter list passed to the form's compile carries it.
                        if (BaseDetail["ProgramId"] == null)
                            BaseDetail.Add("ProgramId", SelectProgram.ProgramId.ToString());
                        // A full-page request wraps the form in the database management page with
                        // a Back link; other request types get the bare form.
                        if (RunOption.ActType == ActType.Page)
                        {
                            using AdvObjectItem Page2 = new("PageLinks", ComponentType.PageLinks);
                            Page2.Items = [];
                            AdvObjectItem Back = Page2.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                            Back.Action = User.CreateUrl(RunOption, "/admin/studio/database/");
                            Back.Title = new(User.Title(Titles.Back));
                            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                            return UltraPage.ShowPage(User, RunOption, "/admin/studio/database/", "ManageDataBase", Form(User, RunOption, BaseDetail, SelectProgram), "", "ManageDataBase", "", Page2, BaseDetail);
                        }
                        return Form(User, RunOption, BaseDetail, SelectProgram);
                    }
                    // A missing Query key and an empty Query value give different messages; both
                    // are returned as HTML fragments into the result division.
                    if (BaseDetail["Query"] == null)
                        return new ActionResult("<div class=\"sp-alert sp-bg-danger\">Can not find Query</div>");
                    if (BaseDetail.IsNullOrEmpty("Query"))
                        return new ActionResult("<div class=\"sp-alert sp-bg-danger\">Query is Empty</div>");
                    // A missing QuerySplit value counts as true; only the text "true" in any
                    // letter case counts as true when it is present.
                    bool QuerySplit = BaseDetail["QuerySplit"] is null || BaseDetail["QuerySplit"].ToString().ToLower() == "true";
                    try
                    {
                        // int.TryParse writes 0 when parsing fails, so the floor below also
                        // catches bad input: "abc" gives 0 and then 120, "60" gives 120, and "300"
                        // stays 300.
                        int Timeout = 120;
                        if (BaseDetail["QueryTimeOut"] != null)
                            int.TryParse(BaseDetail["QueryTimeOut"].ToString(), out Timeout);
                        if (Timeout < 120)
                            Timeout = 120;
                        // Program id 0 stands for the platform database, which only admin-group
                        // users may query; -1 is resolved to the user's current program; any other
                        // id must appear in the user's program list.
                        if (SelectProgram.ProgramId == 0)
                        {
                            if (!User.IsAdminGroup)
                                return UltraPage.ShowNote(User, RunOption, ResultType.Error, "Query", "Can not Find Access platform");
                            MessageSection.Append("<div><label class=\"sp-blue\">" + User.Title(Titles.Access) + ":</label>Platform</div>");
                        }
                        else
                        {
                            if (SelectProgram.ProgramId != -1 && User.Programs(RunOption)[SelectProgram.ProgramId] != null)
                                MessageSection.Append("<div><label class=\"sp-blue\">" + User.Title(Titles.Access) + ":</label>" + User.Programs(RunOption)[SelectProgram.ProgramId].ProgramTitle + "</div>");
                            else if (SelectProgram.ProgramId == -1 && User.Programs(RunOption)[User.Program(RunOption).ProgramId] != null)
                                MessageSection.Append("<div><label class=\"sp-blue\">" + User.Title(Titles.Access) + ":</label>" + User.Programs(RunOption)[User.Program(RunOption).ProgramId].ProgramTitle + "</div>");
                            else
                                return UltraPage.ShowNote(User, RunOption, ResultType.Error, "Query", User.Message(Messages.NotFindSelectedProgram));
                        }
                        // The timeout is reported only when it is above the 120 floor, matching
                        // the branches below that set TimeOut only in that case.
                        if (Timeout > 120)
                            MessageSection.Append("<div><label class=\"sp-blue\">Timeout:</label>" + Timeout.ToString() + "</div>");
                        string QueryStr = BaseDetail["Query"].ToString();

                        // Each execution is recorded in object history before it runs. If saving
                        // fails, the error goes to the Messages scroll and the query still runs.
                        using (AdvObjectAction AdvObjectAction = new AdvObjectAction(0, "Query", QueryStr, AdvObjectActionType.Run, ActionType.ToLower(), 0, User.Program(RunOption).ProgramId))
                        using (Json Json = new(AdvObjectAction))
                        using (SqlResult SaveResult = ObjectHandler.SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.Query, 0, "", Json))
                        {
                            if (SaveResult.ResultType != ResultType.OK)
                                MessageScroll.Value = new("<div class=\"sp-red\">History Error:" + SaveResult.Note + "</div>");
                        }
                        int Position = 0;
                        // A query containing an Ultra code is compiled through UltraData with a
                        // fresh SqlOption. No ProgramId or timeout is set on that option, whatever
                        // was selected above. Position is filled but not read here.
                        UltraCode Code = UltraCodes.FirstUltraType(QueryStr, 0, out Position);
                        if (Code != null)
                        {
                            using SqlOption SqlOption2 = new();
                            // In this branch only "field" gives a column listing; every other
                            // action, "run" and "export" included, goes to ViewTable with Show
                            // false and so produces the Excel export.
                            switch (ActionType.ToLower())
                            {
                                case "field":
                                    using (AdvData Field = UltraData.Compile(User, RunOption, SqlOption2, QueryStr, null, BaseDetail.GetList()))
                                        ResultScroll.Value = ShowField(User, RunOption, Field);
                                    break;
                                default:
                                    using (AdvData Data = UltraData.Compile(User, RunOption, SqlOption2, QueryStr, null, BaseDetail.GetList()))
                                        ResultScroll.Value = ViewTable(User, RunOption, Data, BaseDetail, ActionType.ToLower() == "show", false);
                                    break;
                            }
                        }
                        else
                        {
                            // Plain SQL: the action decides between executing statements, listing
                            // fields, and building a grid or export.
                            switch (ActionType.ToLower())
                            {
                                case "run":
                                    // Statement results go into the Messages tab, not the Results
                                    // tab.
                                    MessageTab.Value = RunQuery(User, RunOption, SelectProgram, QueryStr, Timeout);
                                    break;
                                case "field":
                                    // Field listing reads through the platform query object for id
                                    // 0 and through the selected program's own query object
                                    // otherwise, -1 included.
                                    switch (SelectProgram.ProgramId)
                                    {
                                        case 0:
                                            using (SqlOption ResultField0 = new SqlOption())
                                            {
                                                if (Timeout > 120)
                                                    ResultField0.TimeOut = Timeout;
                                                // With the platform selected, field listing runs
                                                // directly on Application.Query, as preview and
                                                // export do.
                                                using (AdvData Field = Application.Query.ExecSQL(User, RunOption, ResultField0, QueryStr))
                                                    ResultScroll.Value = ShowField(User, RunOption, Field);
                                                // The break sits inside the using block, so the
                                                // option is disposed as control leaves the switch.
                                                break;
                                            }
                                        default:
                                            using (SqlOption ResultField = new SqlOption())
                                            using (AdvQueryBase Study = SelectProgram.Query(User, RunOption))
                                            {
                                                if (Timeout > 120)
                                                    ResultField.TimeOut = Timeout;
                                                using (AdvData Field = Study.ExecSQL(User, RunOption, ResultField, QueryStr))
                                                    ResultScroll.Value = ShowField(User, RunOption, Field);
                                                break;
                                            }
                                    }
                                    break;
                                default:
                                    // For id 0 the SQL goes straight to the platform query object.
                                    // For any other id, -1 included, it goes through
                                    // UltraData.Compile with the program id and the request
                                    // parameters.
                                    switch (SelectProgram.ProgramId)
                                    {
                                        case 0:
                                            using (SqlOption ResultData0 = new SqlOption())
                                            {
                                                if (Timeout > 120)
                                                    ResultData0.TimeOut = Timeout;
                                                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, ResultData0, QueryStr))
                                                    ResultScroll.Value = ViewTable(User, RunOption, Data, BaseDetail, ActionType.ToLower() == "show", false);
                                                break;
                                            }
                                        default:
                                            using (SqlOption ResultData = new SqlOption())
                                            {
                                                // Carrying the program id in the option is what
                                                // makes the compile step run against the selected
                                                // program rather than the platform.
                                                ResultData.ProgramId = SelectProgram.ProgramId;
                                                if (Timeout > 120)
                                                    ResultData.TimeOut = Timeout;
                                                using (AdvData Data = UltraData.Compile(User, RunOption, ResultData, QueryStr, null, BaseDetail.GetList()))
                                                    ResultScroll.Value = ViewTable(User, RunOption, Data, BaseDetail, ActionType.ToLower() == "show", false);
                                                break;
                                            }
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception inside the try ends up here as a Messages-tab alert. The
                        // method then still builds Statistics and returns the whole page rather
                        // than failing the request.
                        MessageTab.Value = new("<div class=\"sp-alert sp-bg-danger\">" + ex.Message + "</div>");
                    }
                    ActionResult Statistic = new(ResultType.OK);
                    Statistic.Append(MessageSection);
                    // Elapsed time is wall-clock seconds from DateTime.Now, shown with full
                    // fractional precision.
                    Statistic.Append("<div> <label class=\"sp-blue\">Time:</label> " + (DateTime.Now - StartTime).TotalSeconds.ToString() + "</div>");
                    StatisticScroll.Value = Statistic;
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
        }
    }

    /// <summary>
    /// Splits the text into statements at comments and runs them one after another on a single
    /// connection, returning one status line per statement.
    /// </summary>
    private static ActionResult RunQuery(AdvUser User, RunOption RunOption, ProgramBase SelectProgram, string QueryStr, int Timeout)
    {
        // A null or empty list means nothing could be split off, and the parser's message is shown
        // as an error page.
        List<string> Queries = SqlParser2.ParseByComment(QueryStr, out ActionMessage Message);
        if (Queries == null || Queries.Count == 0)
            return UltraPage.ShowError(User, RunOption, Message);

        ActionResult Result = new ActionResult(ResultType.OK);
        if (SelectProgram.ProgramId == 0)
        {
            System.Text.StringBuilder StringError = new();
            using (Microsoft.Data.SqlClient.SqlConnection PlatformConnection = Application.Query.GetConnection(StringError))
            {
                // Statements run in order, and a failed one does not stop the ones after it;
                // numbering starts at 0, so the second statement reports as Query1.
                for (int i = 0; i < Queries.Count; i++)
                {
                    using SqlOption QueryOption = new();
                    // A new option is made for each statement, so the raised timeout has to be set
                    // again every time.
                    if (Timeout > 120)
                        QueryOption.TimeOut = Timeout;
                    SqlResult SqlResult = Application.Query.Run(User, RunOption, PlatformConnection, QueryOption, Queries[i]);
                    if (SqlResult.ResultType == ResultType.OK)
                    {
                        Result.Append("<label class=\"sp-green\">Query" + i.ToString() + ":OK</label>");
                        // ResultId is shown as the changed-row count only when positive; a
                        // statement with no row count still reports OK.
                        if (SqlResult.ResultId > 0)
                            Result.Append("<label class=\"sp-blue\">Change Row:</label>" + SqlResult.ResultId.ToString());
                        Result.Append("<label class=\"sp-blue\">" + SqlResult.Note + "</label>");
                    }
                    else if (SqlResult.ResultType == ResultType.None)
                    {
                        // ResultType.None is reported as success, with its note but no row count.
                        Result.Append("<label class=\"sp-green\">Query" + i.ToString() + ":OK</label>");
                        Result.Append("<label class=\"sp-blue\">" + SqlResult.Note + "</label>");
                    }
                    else
                    {
                        // Platform failures show the ResultType name before the note.
                        Result.Append("<label class=\"sp-red\">Query " + i.ToString() + ":" + SqlResult.ResultType.ToString() + ":" + SqlResult.Note + "</label>");
                    }
                }
            }
        }
        else
        {
            System.Text.StringBuilder StringError2 = new();
            // The program's query object supplies both the connection and the Run method; the two
            // using statements dispose the connection before the query object.
            using (AdvQueryBase StudyQuery = SelectProgram.Query(User, RunOption))
            using (Microsoft.Data.SqlClient.SqlConnection StudyConnection = StudyQuery.GetConnection(StringError2))
            {
                for (int i = 0; i < Queries.Count; i++)
                {
                    using SqlOption QueryOption = new();
                    if (Timeout > 120)
                        QueryOption.TimeOut = Timeout;
                    SqlResult SqlResult2 = StudyQuery.Run(User, RunOption, StudyConnection, QueryOption, Queries[i]);
                    if (SqlResult2.ResultType == ResultType.OK)
                    {
                        Result.Append("<label class=\"sp-green\">Query" + i.ToString() + ":OK</label>");
                        if (SqlResult2.ResultId > 0)
                            Result.Append("<label class=\"sp-blue\">Change Row:</label>" + SqlResult2.ResultId.ToString());
                        Result.Append("<label class=\"sp-blue\">" + SqlResult2.Note + "</label>");
                    }
                    else if (SqlResult2.ResultType == ResultType.None)
                    {
                        Result.Append("<label class=\"sp-green\">Query" + i.ToString() + ":OK</label>");
                        Result.Append("<label class=\"sp-blue\">" + SqlResult2.Note + "</label>");
                    }
                    else
                    {
                        // Failures here show the fixed word Error instead of the ResultType name,
                        // unlike the platform branch.
                        Result.Append("<label class=\"sp-red\">Query " + i.ToString() + ":Error" + SqlResult2.Note + " </label>");
                    }
                }
            }
        }
        // One trailing line break is added after all statement lines.
        return new ActionResult(Result.ToString() + "<br/>");
    }

    /// <summary>
    /// 以表格显示查询结果
    /// </summary>
    /// <param name="User">用户</param>
    /// <param name="RunOption">运行参数</param>
    /// <param name="Data">目标</param>
    /// <param name="BaseDetail">明细</param>
    /// <param name="Show">是否用网页样式显示</param>
    /// <param name="Edit">是否允许编辑</param>
    /// <returns>处理结果</returns>
    public static ActionResult ViewTable(AdvUser User, RunOption RunOption, AdvData Data, Parameters BaseDetail, bool Show, bool Edit)
    {
        // Accumulates the HTML for all tables; at the end it is either returned as is or handed to
        // the Excel writer.
        ActionResult Result = new(ResultType.OK);
        // A null result and a failed result give separate errors; the failure note is HTML-encoded
        // before it is shown.
        if (Data is null || Data.SqlResult.ResultType != ResultType.OK)
        {
            if (Data is null)
                return new ActionResult("<div class=\"sp-error\" >Error In query:Null Data</div>");
            return new ActionResult("<div class=\"sp-error\" >Error In query:" + System.Net.WebUtility.HtmlEncode(Data.SqlResult.Note) + "</div>");
        }
        // A successful result with no tables gives a warning rather than an empty grid.
        if (Data.Tables is null || Data.Tables.Count == 0)
            return new ActionResult("<div class=\"sp-warning\">Empty Table Data</div>");

        // Each table gets its own heading, using the table's Index, followed by its own grid or a
        // no-data message.
        foreach (AdvDataTable Table in Data.Tables)
        {
            Result.Append("<div>Table" + Table.Index.ToString() + "</div>");
            using AdvObjectItems Items = new();
            decimal TotalWidth = 0.0m;
            if (Table.Columns != null)
            {
                // Base widths are 50 for Boolean, 75 for the integer types and DateTime, and 150
                // for any other type; a name longer than the width allows widens the column to ten
                // units per character. An Int32 column named "CustomerNumber" (14 characters)
                // grows from 75 to 140, while a text column named "Description" (11 characters,
                // 110) keeps 150.
                for (int k = 0; k < Table.Columns.Count; k++)
                {
                    AdvObjectItem Column = Items.Add(Table.Columns[k]);
                    Column.Title = new(Table.Columns[k]);
                    Column.ItemWidth = 75.0m;
                    switch (Table.GetColumnType(k))
                    {
                        case "Boolean":
                            Column.FieldType = FieldType.Checkbox;
                            Column.ElementId = (int)ComponentType.CheckBox;
                            Column.ItemWidth = 50.0m;
                            break;
                        case "Int16":
                        case "Int32":
                        case "Int64":
                            Column.FieldType = FieldType.Number;
                            Column.ItemWidth = 75.0m;
                            break;
                        case "DateTime":
                            Column.FieldType = FieldType.DateTime;
                            Column.ItemWidth = 75.0m;
                            break;
                        default:
                            Column.ItemWidth = 150.0m;
                            break;
                    }
                    if ((decimal)(Table.Columns[k].Length * 10) > Column.ItemWidth)
                        Column.ItemWidth = Table.Columns[k].Length * 10;
                    // The column widths are summed so the grid's minimum width can be set to hold
                    // every column side by side.
                    TotalWidth += Column.ItemWidth;
                }
            }
            // The edit column appears only when Show and Edit are both true; every call in this
            // file passes Edit as false.
            if (Show & Edit)
            {
                AdvObjectItem Edit2 = Items.Add("Edit", ComponentType.Button, HtmlButtonType.Normal);
                Edit2.Title = new(User.Title(Titles.Edit));
                if (Table != null && Table.Columns != null)
                    Edit2.Action = new("<a onclick=\"EditData('[" + Table.Columns[0] + "]');\" href=\"javascript:void(0);\">Edit</a>");
                Edit2.ItemWidth = 75.0m;
                TotalWidth += Edit2.ItemWidth;
            }
            using AdvUser User2 = new AdvUser();
            // A table with no rows still gets its heading, followed by the no-data message instead
            // of a grid.
            if (Table.Empty())
                Result.Append(User.Message(Messages.NoData));
            else
            {
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    // For export the grid gets table, tr and td tag attributes, so the compiled
                    // output is table markup that the Excel step can take in.
                    if (!Show)
                    {
                        Grid.AddAttribute(ItemAttribute.Table, "table");
                        Grid.AddAttribute(ItemAttribute.TR, "tr");
                        Grid.AddAttribute(ItemAttribute.TD, "td");
                    }
                    // The minimum width is the column total plus 5; three text columns give 455px.
                    Grid.Style.Append("min-width:" + (TotalWidth + 5.0m).ToString() + "px");
                    Grid.Items = Items;
                    // Each grid gets just its own table, but keeps the status of the whole query
                    // result.
                    Grid.Data = new AdvData(Table)
                    {
                        SqlResult = Data.SqlResult
                    };
                    Result.Append(ElementCompiler.Compile(User2, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));
                }
            }
        }
        // Any call with Show false returns a file named Export.xls built from all tables' HTML
        // instead of the HTML itself.
        if (!Show)
        {
            using AdvExcel Excel = new AdvExcel();
            Excel.Add("Export", Result.ToString());
            return Excel.Create(User, RunOption, "Export.xls");
        }
        return Result;
    }

    /// <summary>
    /// 显示字段信息
    /// </summary>
    /// <param name="User">用户</param>
    /// <param name="RunOption">运行参数</param>
    /// <param name="Data">目标</param>
    /// <returns>处理结果</returns>
    private static ActionResult ShowField(AdvUser User, RunOption RunOption, AdvData Data)
    {
        // Only the first row is read. If one exists, its value is shown next to each column's name
        // and type; with no rows, only names and types are listed.
        bool HaveData = Data.Read();
        // The inline style gives every label a fixed 150px bordered box, so names, types and
        // values line up in columns.
        ActionResult Result = new("<style>label{display: inline-block;width: 150px;border: 1px solid;}</style><ul>");
        for (int i = 0; i < Data.Columns.Count; i++)
        {
            Result.Append("<li><label>" + System.Net.WebUtility.HtmlEncode(Data.Columns[i]) + "</label><label>" + System.Net.WebUtility.HtmlEncode(Data.Table.GetColumnType(i)) + "</label>");
            if (HaveData)
                Result.Append("<label>" + System.Net.WebUtility.HtmlEncode(Data[i].ToString()) + "</label>");
            Result.Append("</li>");
        }
        Result.Append("</ul>");
        return Result;
    }

    /// <summary>
    /// 获取所有表明细 Json格式
    /// </summary>
    /// <param name="User">用户</param>
    /// <param name="RunOption">运行参数</param>
    /// <param name="BaseDetail">参数明细</param>
    private static ActionResult TablesToJson(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // Builds the JSON by string appends in the shape
        // {"tables":{"schema.table":["field",...]}}. For example, dbo.Orders with fields Id and
        // Total gives {"tables":{"dbo.Orders":["Id","Total"]}}.
        ActionResult Result = new("{\"tables\":{");
        using SqlOption SqlSetting = new();
        // The tables are read for the selected program within its database's default schema.
        SqlSetting.ProgramId = SelectProgram.ProgramId;
        using (BaseModels Tables = SelectProgram.Query(User, RunOption).Tables(User, RunOption, SqlSetting, SelectProgram.DatabaseSetting.DefaultSchema, ""))
        {
            // A null table list still gives well-formed JSON, {"tables":{}}, because the closing
            // braces are written outside this check.
            if (Tables != null)
            {
                bool FirstTable = true;
                foreach (BaseModel Table in Tables)
                {
                    // A comma is written between table entries but not before the first one.
                    if (!FirstTable)
                        Result.Append(",");
                    FirstTable = false;
                    Result.Append("\"" + Table.ModelSchema + "." + Table.ModelName + "\":[");
                    using BaseModelItems Items = SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlSetting, Table.ModelSchema, Table.ModelName);
                    if (Items != null)
                    {
                        foreach (BaseModelItem Item in Items)
                        {
                            Result.Append("\"" + Item.ItemName + "\"");
                            // The comma goes after every field except the one the collection
                            // reports as last.
                            if (!Items.End(Item))
                                Result.Append(",");
                        }
                    }
                    Result.Append("]");
                }
            }
            Result.Append("}}");
            return Result;
        }
    }
    /// <summary>
    /// The route the query form posts back to; Form turns it into the form's action URL through
    /// User.CreateUrl.
    /// </summary>
    private static string BaseUrl = "/admin/studio/database/query/";
}
