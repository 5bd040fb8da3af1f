/*
 * Provides the admin pages for scheduled tasks and the code that runs them. Initial registers the
 * page under BaseUrl, registers the task settings pages and sets Application.OnTask to RunTasks.
 * On each tick, RunTasks reads the rows returned by SpSelectTask and hands each one to RunTask.
 * RunTask switches the user to the task's program, runs its TaskAction path through
 * Application.Run and writes one log row with a state and a shortened note. Every admin request
 * goes through Draw, which maps the URL action to the list, form, save, delete, log, reset, manual
 * run or settings handler. The manual Run handler also ends in RunTask, using the business
 * TaskUser and its own RunOption.
 */
using SmartPlatform;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds no instance state. The only field is the route prefix, and every page handler takes the
/// user, run options and request parameters as arguments.
/// </summary>
public static class ManageTask
{
    /// <summary>
    /// Used both for registration and for reading the action in Draw and TaskLog. Many links below
    /// hard-code "/admin/Task/" instead, so changing this prefix also means changing those strings.
    /// </summary>
    private static string BaseUrl = "/admin/task/";
    /// <summary>
    /// Registers ManageTask under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // The page is registered with four action types, login security and the admin theme. The
        // returned ActionItem is then given a title, help, a category and other settings.
        ActionItem itm = Application.Add("platform.ManageTask", "ManageTask", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/task.png");
        itm.ActTitle = new AdvObjectPart("language.ManageTask");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.System;
        // Settings groups are registered at startup so that the Setting page can later find the
        // "Task" group by name.
        InitialTaskSetting();
        // Points the platform's task tick at RunTasks, so from here on scheduled runs enter this
        // class without any web request.
        Application.OnTask = RunTasks;
    }

    /// <summary>
    /// The business task timer's tick (Application.OnTask): runs each task that SpSelectTask finds due.
    /// </summary>
    private static ActionResult RunTasks(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The procedure gets an empty parameter list. The connection option, the list and the
        // reader are all disposed once the loop finishes.
        using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
        using (JsonList Detail = new JsonArray())
        using (AdvData Items = User.Business(RunOption).Query().ExecPro(User, RunOption, SQLO, "SpSelectTask", Detail))
        {
            // Each row read is one task to run. The ActionResult from RunTask is discarded here,
            // so a task's outcome survives only in the log row that RunTask writes.
            while (Items.Read())
            {
                RunTask(User, RunOption, BaseDetail, Items);
            }
        }
        // Returns success whatever the individual tasks returned.
        return new ActionResult(ResultType.Success);
    }

    #region :: RunTask ::

    /// <summary>
    /// Used both by the timer (RunTasks) and by the manual Run page. Data must already be
    /// positioned on a row by Read. If TaskAction is empty, nothing is updated or logged and only a
    /// message is returned.
    /// </summary>
    private static ActionResult RunTask(AdvUser User, RunOption RunOption, Parameters BaseDetail, AdvData Data)
    {
        var Response = new ActionResult(ResultType.Success);

        var TaskAction = Data["TaskAction"].ToString();

        if (string.IsNullOrEmpty(TaskAction) == false)
        {
            // Called before the action runs and outside the try block, so it happens even when the
            // action later fails or throws.
            ProgramTaskHandler.Update(User, RunOption, Data["TaskId"].ToString());

            // Log state is 1 after a successful Application.Run and 2 on every failure path,
            // including exceptions caught below. Because every path inside the try or catch
            // overwrites it, the initial 0 is never written to the log.
            var LogState = 0;
            try
            {
                // ProgramId must parse as an int. For example, "12" makes the task run under
                // program 12, while an empty value or "abc" gives a NotEnoughData result with
                // state 2.
                if (int.TryParse(Data["ProgramId"].ToString(), out int ProgramId))
                {
                    ActionMessage Message = null;
                    // Scopes the user to the task's program before the action runs. When this
                    // fails, the note from the returned message becomes the log note.
                    if (User.SetProgram(RunOption, User.UserId, User.ParentId, ProgramId, out Message))
                    {
                        // A task runs without a web request; the page it runs reads its path from the run's page (Code.GetActionType).
                        RunOption.Page ??= new AdvPage(null);
                        // Runs the task's action path as if it had been requested, with the
                        // caller's parameters. Its result becomes the log note.
                        Response = Application.Run(User, RunOption, TaskAction, BaseDetail);
                        LogState = 1;
                    }
                    else
                    {
                        Response = new ActionResult(Message.Note.ToString());
                        LogState = 2;
                    }
                }
                else
                {
                    Response = new ActionResult(ResultType.NotEnoughData, User.Message(Messages.ProgramIdMustBeDetail));
                    LogState = 2;
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown. Only its message is kept, so one failing task
                // still gets a log row and returns normally.
                Response = new ActionResult(ResultType.Error, ex.Message);
                LogState = 2;
            }
           
            // The note is cleaned before logging: markup is converted to text when a '<' appears,
            // line breaks are handled, and the result is capped. For example, a 620-character note
            // is cut to its first 500 characters.
            if (Response.IsNullOrEmpty() == false)
            {
                if (Response.Contains("<"))
                {
                    Response = new ActionResult(Code.HtmlToString(Response.ToString()));
                }
                if (Response.Contains("\r\n"))
                {
                    Response.Replace("\r\n", " ");
                }

                // Substring(0, 500) keeps characters 0 through 499, so the stored note is never
                // longer than 500 characters.
                if (Response.Length > 500)
                {
                    Response = new ActionResult(Response.ToString().Substring(0, 500));
                }
            }

            using (JsonList TaskLog = new JsonArray())
            {
                TaskLog.Add("TaskId", Data["TaskId"].ToString());
                TaskLog.Add("LogState", LogState);
                // NoQuote passes getdate() through as an expression rather than a string. The
                // database server therefore stamps the time, not the application.
                TaskLog.Add("LogDate", "getdate()", FieldType.NoQuote);
                TaskLog.Add("LogNote", Response.ToString());
                // Each new log row starts as not deleted. The value is sent as a number, not a
                // quoted string.
                TaskLog.Add("Deleted", false, FieldType.Number);

                TaskLogHandler.InsertTaskLogsSp(User, RunOption, TaskLog);
            }
        }
        else
        {
            // No log row is written and the task row is not touched in this branch.
            Response = new ActionResult(User.Message(Messages.TaskActionNotDetail));
        }

        return Response;
    }

    #endregion

    #region :: Draw ::

    /// <summary>
    /// Routes the request by the action that Code.GetActionType reads after BaseUrl. An empty
    /// action means the bare list page.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var RowAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (RowAction)
        {
            case "":
                return Show(User, RunOption, BaseDetail);

            case "show":
            case "search":
                // Show and search are answered only when the run has a non-default ActType.
                // Otherwise control falls through to the TaskId check below, which ends in
                // TheURLIsNotCorrect unless the action is delete.
                if (RunOption.ActType != default(ActType))
                {
                    return SearchTask(User, RunOption, BaseDetail);
                }
                break;

            case "insert":
                return InsertTask(User, RunOption, BaseDetail);

            case "edit":
                return EditTask(User, RunOption, BaseDetail);

            case "save":
                return SaveTask(User, RunOption, BaseDetail);

            case "log":
                return TaskLog(User, RunOption, BaseDetail);

            case "reset":
                return Reset(User, RunOption, BaseDetail);

            case "setting":
                return Setting(User, RunOption, BaseDetail);

            case "initial":
                return Initial(User, RunOption, BaseDetail);

            case "run":
                return Run(User, RunOption, BaseDetail);
        }

        // Delete is reachable only here and needs an integer TaskId. For example, TaskId=7 with
        // action delete calls DeleteTask with 7, while TaskId=abc, or any other action, returns
        // TheURLIsNotCorrect.
        if (BaseDetail.IsNull("TaskId") == false && int.TryParse(BaseDetail["TaskId"].ToString(), out int ProgramTaskId))
        {
            var Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (Action)
            {                
                case "delete":
                    return DeleteTask(User, RunOption, BaseDetail, ProgramTaskId);
            }
            return new ActionResult(User.Message(Messages.TheURLIsNotCorrect));
        }
        else
        {
            return new ActionResult(User.Message(Messages.TheURLIsNotCorrect));
        }
    }

    #endregion

    #region :: Show ::

    /// <summary>
    /// Builds the full list page: the grid (or a note) from SearchTask, a row of page buttons, and
    /// a search form that posts back to search/.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The grid is built first, so the search filter in BaseDetail applies to this first render
        // as well.
        ActionResult SearchPart = SearchTask(User, RunOption, BaseDetail);

        using (AdvObjectItem PageButtons = new AdvObjectItem("PageLinks", ComponentType.Panel_Links))
        {
            PageButtons.Items = new AdvObjectItems();

            // The Back target depends on whether the user's current program has an id above zero.
            var PageBack = "/admin/platform/setting/";
            if (User.Program(RunOption).ProgramId > 0)
            {
                PageBack = "/admin/application/";
            }
            var PageButton = PageButtons.Items.Add("object", ComponentType.Panel_Link, HtmlButtonType.Link);
            PageButton.Action = new ActionResult(PageBack);
            PageButton.Title = new AdvObjectPart(User.Title(Titles.Back));
            PageButton.Image = User.CreateIcon(RunOption, "/object/back.png");

            PageButton = PageButtons.Items.Add("Back", ComponentType.Panel_Link, HtmlButtonType.Link);
            PageButton.Action = User.CreateUrl(RunOption, "/admin/Task/order/");
            PageButton.Title = new AdvObjectPart(User.Title(Titles.Ordering));
            PageButton.Image = new AdvObjectImage("Order.png");
            // The ordering link opens in an order-type dialog sized 400 by 300.
            PageButton.AddAttribute(ItemAttribute.DialogType, Ultra_Type.Order.ToString());
            PageButton.ItemWidth = 400;
            PageButton.ItemHeight = 300;

            PageButton = PageButtons.Items.Add("Back", ComponentType.Panel_Link, HtmlButtonType.Link);
            PageButton.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
            PageButton.Title = new AdvObjectPart(User.Title(Titles.Insert));
            PageButton.Image = new AdvObjectImage("Insert.png");

            // Part holds the compiled search form. ShowPage receives it separately from the grid,
            // along with the settings link.
            var Part = "";
            using (AdvObjectItems SearchFormItems = new AdvObjectItems())
            {
                var SearchFormItem = SearchFormItems.Add("TaskName", ComponentType.Cell);
                SearchFormItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                SearchFormItem.ItemWidth = 150;

                using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                {
                    // Posting this form reaches Draw with the search action, and Draw hands it to
                    // SearchTask when ActType is set.
                    Form.Value = User.CreateUrl(RunOption, BaseUrl + "search/");
                    Form.Items = SearchFormItems;

                    Part = ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()).ToString();
                }
            }

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Tasks), SearchPart, "ManageTask", "/admin/task/setting/", Part, PageButtons, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the task grid, applying an optional TaskName filter, paging and sorting. When no rows
    /// come back it returns an error note instead of the grid.
    /// </summary>
    private static ActionResult SearchTask(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var SearchData = new ActionResult(ResultType.Success);
        var OrderData = new ActionResult(ResultType.Success);

        var TaskName = BaseDetail["TaskName"] == null ? "" : BaseDetail["TaskName"].ToString();

        if (string.IsNullOrEmpty(TaskName) == false)
        {
            // SearchData is a condition fragment passed to ProgramTaskHandler.Loads. Doubling
            // single quotes keeps the name inside the N'...' literal; for example, a'b becomes
            // N'a''b'.
            SearchData.Append("and(TaskName=N'" + TaskName.Replace("'", "''") + "')");
            // The same filter is carried as a query suffix so that page-change links keep
            // searching the same name.
            OrderData.Append("&TaskName=" + TaskName);
        }

        using (AdvObjectItems RowParts = new AdvObjectItems())
        {
            var RowPart = RowParts.Add("Row", ComponentType.Cell);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Row));
            // This template numbers the rows; DataIndex below shifts the numbering on later pages.
            RowPart.Value = new ActionResult("[inc(_Index)]");
            RowPart.ItemWidth = 35;

            RowPart = RowParts.Add("ProgramId", ComponentType.Cell);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Application));
            RowPart.ItemMinWidth = 50;
            RowPart.ItemWidth = 50;

            RowPart = RowParts.Add("Run", ComponentType.Panel_Link, HtmlButtonType.Link);
            RowPart.ItemMinWidth = 35;
            RowPart.ItemWidth = 35;
            // [TaskId] is filled from each row, so every Run link targets its own task and opens
            // in an order-type dialog.
            RowPart.Action = User.CreateUrl(RunOption, "/admin/Task/Run/?TaskId=[TaskId]");
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Execute));
            RowPart.Image = new AdvObjectImage("execute.png");
            RowPart.AddAttribute(ItemAttribute.DialogType, Ultra_Type.Order.ToString());
            RowPart.AddAttribute(ItemAttribute.HotKey, 0.8);
            RowPart.AddAttribute(ItemAttribute.HelpKey, 0.8);

            RowPart = RowParts.Add("StartDate", ComponentType.Cell_DateTime);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.StartDate));
            RowPart.ItemMinWidth = 75;
            RowPart.ItemWidth = 100;
            RowPart.FieldType = FieldType.Date;

            RowPart = RowParts.Add("EndDate", ComponentType.Cell_DateTime);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.EndDate));
            RowPart.ItemMinWidth = 75;
            RowPart.ItemWidth = 100;
            RowPart.FieldType = FieldType.Date;

            RowPart = RowParts.Add("TaskName", ComponentType.Cell);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Title));
            RowPart.ItemMinWidth = 100;
            RowPart.ItemWidth = 150;

            RowPart = RowParts.Add("OccurTime", ComponentType.Cell);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.StartTime));
            RowPart.ItemMinWidth = 75;
            RowPart.ItemWidth = 100;

            RowPart = RowParts.Add("LastDate", ComponentType.Cell_DateTime);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.LastRun));
            RowPart.ItemMinWidth = 100;
            RowPart.ItemWidth = 150;
            RowPart.FieldType = FieldType.DateTime;

            RowPart = RowParts.Add("Log", ComponentType.Panel_Link, HtmlButtonType.Link);
            RowPart.ItemMinWidth = 35;
            RowPart.ItemWidth = 35;
            RowPart.Action = User.CreateUrl(RunOption, "/admin/Task/Log/?TaskId=[TaskId]");
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Log));
            RowPart.Image = new AdvObjectImage("Log.png");

            RowPart = RowParts.Add("Reset", ComponentType.Panel_Link, HtmlButtonType.Link);
            RowPart.ItemMinWidth = 35;
            RowPart.ItemWidth = 35;
            RowPart.Action = User.CreateUrl(RunOption, "/admin/Task/Reset/?TaskId=[TaskId]");
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Reset));
            RowPart.Image = new AdvObjectImage("Reset.png");

            RowPart = RowParts.Add("Edit", ComponentType.Panel_Link, HtmlButtonType.Link);
            RowPart.ItemMinWidth = 35;
            RowPart.ItemWidth = 35;
            RowPart.Action = User.CreateUrl(RunOption, "/admin/Task/Edit/?TaskId=[TaskId]");
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Edit));
            RowPart.Image = new AdvObjectImage("Edit.png");
            // Only the Edit link is limited by edit access here. The other row links are not given
            // access checks in this method.
            RowPart.SetAccess(User, RunOption, AccessRole.Edit);

            RowPart = RowParts.Add("Delete", ComponentType.Panel_Link, HtmlButtonType.Link);
            RowPart.ItemMinWidth = 35;
            RowPart.ItemWidth = 35;
            RowPart.Action = User.CreateUrl(RunOption, "/admin/Task/Delete/?TaskId=[TaskId]");
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Delete));
            RowPart.Image = User.CreateIcon(RunOption, "/object/Delete.png");

            // PageNumber stays 0 when Page is missing and becomes 0 when Page is not numeric,
            // because TryParse writes 0 on failure.
            var PageNumber = 0;
            if (BaseDetail["Page"] != null)
            {
                int.TryParse(BaseDetail["Page"].ToString(), out PageNumber);
            }

            // Defaults the sort to TaskId when no OrderBy is posted.
            var OrderBy = BaseDetail["OrderBy"] == null ? "TaskId" : BaseDetail["OrderBy"].ToString();

            using (AdvObjectItem List = new AdvObjectItem("Grid", ComponentType.List_Sortable))
            {
                // The loaded rows are disposed when this block ends, after the grid has been
                // compiled into the result.
                using (List.Data = ProgramTaskHandler.Loads(User, RunOption, BaseDetail, PageNumber, SearchData, OrderBy))
                {
                    if (List.Data.Empty() == false)
                    {
                        List.AddAttribute(ItemAttribute.PageSize, Application.MaxRowCount);
                        List.AddEvent(ItemEvent.PageChange, "/admin/Task/" + OrderData);
                        List.AddEvent(ItemEvent.RowClick, "/admin/Task/Log/?TaskId=[TaskId]");

                        // Offsets the row counter for later pages. For example, if MaxRowCount is
                        // 20, page 3 starts numbering at 40.
                        if (PageNumber > 1)
                        {
                            List.AddAttribute(ItemAttribute.DataIndex, Application.MaxRowCount * (PageNumber - 1));
                        }

                        List.Items = RowParts;

                        return ElementCompiler.Compile(User, RunOption, List, RunOption.DrawOption, BaseDetail.GetList());
                    }
                    else
                    {
                        // An empty result, including one caused by a filter with no match, shows a
                        // RecordNotDetail notice in place of the grid.
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Notice), User.Message(Messages.RecordNotDetail), "", "", "");
                    }
                }
            }
        }
    }

    #endregion

    #region :: Forms ::

    /// <summary>
    /// Builds the task form shared by insert and edit. Each field is prefilled from BaseDetail only
    /// when its key is present, so insert passes defaults and edit passes the loaded row.
    /// </summary>
    public static ActionResult TaskForm(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.Ultra);
            // The hidden TaskId carries the id on edit. On insert the key is absent, so the field
            // has no value.
            var Item = Form.Items.Add("TaskId", ComponentType.ControlHidden);
            if (BaseDetail["TaskId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["TaskId"].ToString());
            }
            Item = Form.Items.Add("TaskName", ComponentType.Text_Box);
            Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            Item.ItemMaxLength = 50;
            Item.ItemIsRequired = true;
            if (BaseDetail["TaskName"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["TaskName"].ToString());
            }
            // The stored type number selects an entry in the list.
            Item = Form.Items.Add("TaskType", ComponentType.List);
            Item.Title = new AdvObjectPart(User.Title(Titles.Type));
            if (BaseDetail["TaskType"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["TaskType"].ToString());
            }
            // The type is kept as its number (the Tasks column and the save): Base 0, Action 1.
            using (JsonList Types = new JsonArray())
            {
                Types.Add("0", "Base");
                Types.Add("1", "Action");
                Item.Data = UltraData.Create(User, RunOption, Types);
            }

            Item = Form.Items.Add("OccurDay", ComponentType.Text_Box);
            Item.Title = new AdvObjectPart(User.Title(Titles.Day));
            Item.ItemMaxLength = 150;
            if (BaseDetail["OccurDay"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["OccurDay"].ToString());
            }
            
            Item = Form.Items.Add("OccurTime", ComponentType.Time);
            Item.Title = new AdvObjectPart(User.Title(Titles.StartTime));
            if (BaseDetail["OccurTime"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["OccurTime"].ToString());
            }

            // A stored date shows as the user's calendar writes it, as the save reads it.
            string ShownDate(string Name) => DateTime.TryParse(BaseDetail[Name].ToString(), out DateTime Value) ? AdvDate.ToString(User.Zone, User.CalendarType(RunOption), Value, false) : BaseDetail[Name].ToString();

            Item = Form.Items.Add("StartDate", ComponentType.Cell_DateTime);
            Item.Title = new AdvObjectPart(User.Title(Titles.StartDate));
            if (BaseDetail["StartDate"] != null)
            {
                Item.Value = new ActionResult(ShownDate("StartDate"));
            }

            Item = Form.Items.Add("EndDate", ComponentType.Cell_DateTime);
            Item.Title = new AdvObjectPart(User.Title(Titles.EndDate));
            if (BaseDetail["EndDate"] != null)
            {
                Item.Value = new ActionResult(ShownDate("EndDate"));
            }

            Item = Form.Items.Add("ProgramId", ComponentType.List);
            Item.Title = new AdvObjectPart(User.Title(Titles.Program));
            if (BaseDetail["ProgramId"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
            }
            // Offers only member programs that are visible as the program choice.
            Item.Data = User.Business(RunOption).Programs.ToData(User, RunOption, ProgramChoice.Member, ProgramVisible.Visible);

            Item = Form.Items.Add("TaskAction", ComponentType.Text_Box);
            Item.Title = new AdvObjectPart(User.Title(Titles.TaskActive));
            Item.Class.Append("sp-html");
            Item.ItemMaxLength = 150;
            Item.ItemIsRequired = true;
            if (BaseDetail["TaskAction"] != null)
            {
                Item.Value = new ActionResult(BaseDetail["TaskAction"].ToString());
            }

            Item = Form.Items.Add("Save", ComponentType.Panel_Link, HtmlButtonType.Button);
            // The Save button sends "/save/" through a script dialog, which reaches SaveTask via
            // Draw. The response is shown in the divMessage element added below.
            Item.Action = new ActionResult("/save/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            Item.Class.Append(PlatformClass.Button);
            Item.Class.Append(PlatformClass.Primary);
            Item.AddAttribute(ItemAttribute.DialogType, Ultra_Type.Script);
            Item.AddAttribute(ItemAttribute.DivMessage, "divMessage");

            Item = Form.Items.Add("divMessage", ComponentType.DivMessage);

            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    #endregion

    #region :: Insert ::

    /// <summary>
    /// Shows the form for a new task after checking New access. StartDate and EndDate are seeded
    /// from AdvDate.FirstYear and LastYear for the current date in the user's calendar.
    /// </summary>
    public static ActionResult InsertTask(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (RunOption.CheckAccess(User, AccessRole.New) == false)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.TaskInsert, Titles.Task, Messages.UserAccessNew, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        }

        BaseDetail.Add("StartDate", AdvDate.FirstYear(User.CalendarType(RunOption), DateTime.Now));
        BaseDetail.Add("EndDate", AdvDate.LastYear(User.CalendarType(RunOption), DateTime.Now));        
        var Detail = TaskForm(User, RunOption, BaseDetail);
        // The compiled form markup is compiled again by Ultra with the program list and the
        // request parameters, and ShortCodes.ClearCode is applied before the markup goes into the
        // page.
        using (SmartPlatform.Ultra UItem = new SmartPlatform.Ultra(Detail.ToString()))
        {
            using (var ProgramData = User.Business(RunOption).Programs.ToData(User, RunOption, ProgramChoice.None, ProgramVisible.Both))
            {
                Detail = UItem.Compile(User, RunOption, ProgramData, null, BaseDetail.GetList());
            }
        }
        Detail = ShortCodes.ClearCode(Detail, false);

        using (AdvObjectItem PageButtons = new AdvObjectItem("PageLinks", ComponentType.Panel_Links))
        {
            PageButtons.Items = new AdvObjectItems();
            var PageButton = PageButtons.Items.Add("Back", ComponentType.Panel_Link, HtmlButtonType.Link);
            PageButton.Action = User.CreateUrl(RunOption, BaseUrl);
            PageButton.Title = new AdvObjectPart(User.Title(Titles.Back));
            PageButton.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl + "insert/", User.Title(Titles.Insert), Detail, "", "", "", PageButtons, BaseDetail);
        }
    }

    #endregion

    #region :: Edit ::

    /// <summary>
    /// Shows the form for an existing task after checking Edit access. A missing TaskId is logged
    /// as a warning and returns InputDataUnavailable.
    /// </summary>
    public static ActionResult EditTask(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (RunOption.CheckAccess(User, AccessRole.Edit) == false)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.TaskInsert, Titles.Task, Messages.UserAccessEdit, BaseUrl, BaseUrl + "/edit/", BaseDetail);
        }

        if (BaseDetail["TaskId"] == null)
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.InvalidData, "EditTask", User.Message(Messages.InputDataUnavailable), "");
        }

        // The loaded task row becomes the parameters for TaskForm, so every field is prefilled
        // from stored values rather than from the request.
        using (JsonList TaskData = ProgramTaskHandler.Load(User, RunOption, BaseDetail).ToDetailByRead())
        {
            var Detail = TaskForm(User, RunOption, new Parameters(TaskData));
            using (SmartPlatform.Ultra UItem = new SmartPlatform.Ultra(Detail.ToString()))
            {
                using (var ProgramData = User.Business(RunOption).Programs.ToData(User, RunOption, ProgramChoice.None, ProgramVisible.Both))
                {
                    // Unlike InsertTask, the second compile uses the loaded row, not the request
                    // parameters.
                    Detail = UItem.Compile(User, RunOption, ProgramData, null, TaskData);
                }
            }

            using (AdvObjectItem PageButtons = new AdvObjectItem("PageLinks", ComponentType.Panel_Links))
            {
                PageButtons.Items = new AdvObjectItems();
                var PageButton = PageButtons.Items.Add("Back", ComponentType.Panel_Link, HtmlButtonType.Link);
                PageButton.Action = User.CreateUrl(RunOption, "/admin/Task/");
                PageButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                PageButton.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl + "enter/", User.Title(Titles.Edit), Detail, "", "", "", PageButtons, BaseDetail);
            }
        }
    }

    #endregion

    #region :: Delete ::

    /// <summary>
    /// Deletes in two steps. The first call, without Confirm, returns a form holding hidden
    /// Confirm=true and TaskId. Posting that form comes back through Draw's delete branch and, with
    /// Confirm equal to "true" in any letter case, deletes the task.
    /// </summary>
    public static ActionResult DeleteTask(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramTaskId)
    {
        if (RunOption.CheckAccess(User, AccessRole.CanDelete) == false)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.TaskInsert, Titles.Task, Messages.UserAccessDelete, BaseUrl, BaseUrl + "/delete/", BaseDetail);
        }

        if (BaseDetail["Confirm"] != null)
        {
            if (string.Equals(BaseDetail["Confirm"].ToString(), "true", StringComparison.OrdinalIgnoreCase))
            {
                // The whole parameter set goes to the handler, which takes the id from BaseDetail
                // rather than from ProgramTaskId.
                var Result = ProgramTaskHandler.Delete(User, RunOption, BaseDetail);
                if (Result.ResultType == ResultType.Success)
                {
                    // On success, the message is followed by scripts that reload the list and
                    // close the dialog. The null-conditional calls drop either script if it comes
                    // back null.
                    return new ActionResult(User.Message(Messages.RecordUpdated) + JavaScript.ShowPage("/admin/Task/", "")?.ToString() + JavaScript.CloseDialog("-1")?.ToString());
                }
                else
                {
                    return new ActionResult(User.Message(Messages.RecordNotDeleted));
                }
            }
            else
            {
                // Any Confirm value other than "true" only asks for confirmation again.
                return new ActionResult(User.Message(Messages.ConfirmToDelete));
            }
        }
        else
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.DivMessage))
            {
                Page.Items = new AdvObjectItems();
                var Form = Page.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                Form.Action = User.CreateUrl(RunOption, BaseUrl);

                var Confirm = Form.Items.Add("Confirm", ComponentType.ControlHidden);
                Confirm.Value = new ActionResult("true");

                var UserId = Form.Items.Add("TaskId", ComponentType.ControlHidden);
                UserId.Value = new ActionResult(ProgramTaskId.ToString());

                var Accept = Form.Items.Add("Delete", ComponentType.Panel_Link, HtmlButtonType.Button);
                Accept.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Accept.Action = new ActionResult("/delete/");
                Accept.AddAttribute(ItemAttribute.DialogType, Ultra_Type.Script);
                Accept.AddAttribute(ItemAttribute.DivMessage, "Message");
                var Message = Page.Items.Add("Message", ComponentType.DivMessage);

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    #endregion

    #region :: Save ::

    /// <summary>
    /// Builds a ProgramTask from all posted fields and saves it. When an Output parameter is
    /// present, the reply is plain text (the new id on success, the handler's note on failure)
    /// instead of notice scripts.
    /// </summary>
    public static ActionResult SaveTask(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var TaskSaveItem = new ProgramTask(BaseDetail.GetList());

        var Result = ProgramTaskHandler.Save(User, RunOption, TaskSaveItem);

        if (BaseDetail["Output"] != null)
        {
            if (Result.ResultType == ResultType.Success)
            {
                return new ActionResult(Result.ResultId.ToString());
            }
            else
            {
                return new ActionResult(Result.Note);
            }
        }
        else if (Result.ResultType == ResultType.Success)
        {
            // On success, the notice is followed by a script that reloads the task list.
            return JavaScript.ShowNotice(User, LogType.Information, Titles.Saved, Messages.RecordUpdated, "", "").Append(JavaScript.ShowPage("/admin/Task/", ""));
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.RecordNotUpdated), "");
        }
    }

    #endregion

    #region :: Log ::

    /// <summary>
    /// Shows one task's log and requires TaskId. The clear subaction under log/ is passed on to
    /// ClearTaskLog before any grid is built.
    /// </summary>
    public static ActionResult TaskLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (Application.CheckParam(BaseDetail.GetList(), new string[] { "TaskId" }, out ActionMessage Message) == false)
        {
            return JavaScript.ShowNotice(LogType.Warning, "TaskLog", User.Message(Messages.InputDataUnavailable) + Message.Note.ToString(), "");
        }

        var RowAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "log/");
        switch (RowAction)
        {
            case "clear":
                return ClearTaskLog(User, RunOption, BaseDetail);
        }
        var Detail = new ActionResult(ResultType.Success);
        using (AdvObjectItems RowParts = new AdvObjectItems())
        {
            var RowPart = RowParts.Add("Row", ComponentType.Cell);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Row));
            RowPart.Value = new ActionResult("[inc(_Index)]");
            RowPart.ItemWidth = 35;

            // The state is shown as stored. RunTask writes 1 for success and 2 for failure.
            RowPart = RowParts.Add("LogState", ComponentType.Cell);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.State));
            RowPart.ItemMinWidth = 100;
            RowPart.ItemWidth = 100;

            RowPart = RowParts.Add("LogDate", ComponentType.Cell_DateTime);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Date));
            RowPart.ItemMinWidth = 100;
            RowPart.ItemWidth = 100;
            RowPart.FieldType = FieldType.Date;

            RowPart = RowParts.Add("LogTime", ComponentType.Cell_DateTime);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Time));
            // Reads the same LogDate column as the date cell but formats it as a time, so one
            // stored timestamp fills two columns.
            RowPart.FieldName = "LogDate";
            RowPart.ItemMinWidth = 100;
            RowPart.ItemWidth = 100;
            RowPart.FieldType = FieldType.Time;

            RowPart = RowParts.Add("LogNote", ComponentType.Cell);
            RowPart.Title = new AdvObjectPart(User.Title(Titles.Note));
            RowPart.ItemMinWidth = 150;
            RowPart.ItemWidth = 150;

            var PageNumber = 0;
            if (BaseDetail["Page"] != null)
            {
                int.TryParse(BaseDetail["Page"].ToString(), out PageNumber);
            }

            using (AdvObjectItem List = new AdvObjectItem("Grid", ComponentType.List_Sortable))
            {
                // Unlike SearchTask, an empty log still renders the grid here rather than a
                // notice.
                using (List.Data = TaskLogHandler.LoadsByTaskId(User, RunOption, BaseDetail.GetList(), PageNumber))
                {
                    List.AddAttribute(ItemAttribute.PageSize, Application.MaxRowCount);
                    // Page-change links keep the TaskId, so paging stays on the same task's log.
                    List.AddEvent(ItemEvent.PageChange, "/admin/Task/log/?TaskId=" + BaseDetail["TaskId"]);

                    if (PageNumber > 1)
                    {
                        List.AddAttribute(ItemAttribute.DataIndex, Application.MaxRowCount * (PageNumber - 1));
                    }

                    List.Items = RowParts;

                    Detail.Append(ElementCompiler.Compile(User, RunOption, List, RunOption.DrawOption, BaseDetail.GetList()));
                }
            }
        }

        using (AdvObjectItem PageButtons = new AdvObjectItem("PageLinks", ComponentType.Panel_Links))
        {
            PageButtons.Items = new AdvObjectItems();
            var PageButton = PageButtons.Items.Add("Back", ComponentType.Panel_Link, HtmlButtonType.Link);
            PageButton.Action = User.CreateUrl(RunOption, "/admin/Task/");
            PageButton.Title = new AdvObjectPart(User.Title(Titles.Back));
            PageButton.Image = User.CreateIcon(RunOption, "/object/back.png");

            PageButton = PageButtons.Items.Add("Back", ComponentType.Panel_Link, HtmlButtonType.Link);
            // The Clear link runs as a script, and its response is shown in the "Script" element.
            PageButton.Action = User.CreateUrl(RunOption, "/admin/Task/log/Clear/?TaskId=" + BaseDetail["TaskId"]);
            PageButton.Title = new AdvObjectPart(User.Title(Titles.Clear));
            PageButton.Image = new AdvObjectImage("Clear.png");
            PageButton.AddAttribute(ItemAttribute.DialogType, Ultra_Type.Script);
            PageButton.AddAttribute(ItemAttribute.DivMessage, "Script");

            return UltraPage.ShowPage(User, RunOption, BaseUrl + "log/", User.Title(Titles.Log), Detail, "", BaseUrl + "log/", "", PageButtons, BaseDetail);
        }
    }

    /// <summary>
    /// Clears log entries through TaskLogHandler.Update with all request parameters. It is reached
    /// only from TaskLog, after TaskLog's TaskId check.
    /// </summary>
    public static ActionResult ClearTaskLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var Result = TaskLogHandler.Update(User, RunOption, BaseDetail.GetList());

        if (Result.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(User, LogType.Information, Titles.Saved, Messages.RecordUpdated, "", "");
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.RecordNotUpdated), "");
        }
    }

    #endregion

    #region :: Reset ::

    /// <summary>
    /// Requires TaskId, then calls the Parameters overload of ProgramTaskHandler.Update, the same
    /// handler that RunTask calls by id before running a task. On success, the list page is
    /// reloaded.
    /// </summary>
    public static ActionResult Reset(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (Application.CheckParam(BaseDetail.GetList(), new string[] { "TaskId" }, out ActionMessage Message) == false)
        {
            return JavaScript.ShowNotice(LogType.Warning, "Reset", User.Message(Messages.InputDataUnavailable) + Message.Note.ToString(), "");
        }

        var Result = ProgramTaskHandler.Update(User, RunOption, BaseDetail);

        if (Result.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(User, LogType.Information, Titles.Saved, Messages.RecordUpdated, "", "").Append(JavaScript.ShowPage(BaseUrl, ""));
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.RecordNotUpdated), "");
        }
    }

    #endregion

    #region :: Run ::

    /// <summary>
    /// Runs one task immediately from the list's Run link. The task executes as the business
    /// TaskUser, so it fails with InvalidLogin when that user is missing or not logged in.
    /// </summary>
    public static ActionResult Run(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (Application.CheckParam(BaseDetail.GetList(), new string[] { "TaskId" }, out ActionMessage Message) == false)
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Run), User.Message(Messages.InputDataUnavailable), Message.Note.ToString());
        }

        // The task row is loaded by the request parameters. Only the first row read is run.
        using (AdvData Item = ProgramTaskHandler.Loads(User, RunOption, BaseDetail))
        {
            if (Item.Read() == true)
            {
                if (User.Business(RunOption).TaskUser != null && User.Business(RunOption).TaskUser.CheckLogin(RunOption))
                {
                    // A separate thread-type RunOption is used because RunTask sets the program
                    // and page on the options it receives. The admin request's options stay
                    // untouched, and the new ones are disposed after the run.
                    using (var TaskRunOption = new RunOption("Task", ActType.Thread))
                    {
                        // What the browser receives is RunTask's result: the cleaned note of at
                        // most 500 characters, or the missing-action message.
                        return RunTask(User.Business(RunOption).TaskUser, TaskRunOption, BaseDetail, Item);
                    }
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Run), User.Message(Messages.InvalidLogin), "");
                }
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Run), User.Message(Messages.RecordNotDetail), "");
            }
        }
    }

    #endregion

    #region :: Setting ::

    /// <summary>
    /// Shows the "Task" settings group that InitialTaskSetting registers. InitialThread is called
    /// on every visit, whether or not anything was saved.
    /// </summary>
    public static ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Task");

        User.Business(RunOption).InitialThread(User, RunOption);

        using (AdvObjectItem PageButtons = new AdvObjectItem("PageLinks", ComponentType.Panel_Links))
        {
            PageButtons.Items = new AdvObjectItems();
            var PageButton = PageButtons.Items.Add("Back", ComponentType.Panel_Link, HtmlButtonType.Link);
            PageButton.Action = User.CreateUrl(RunOption, "/admin/Task/");
            PageButton.Title = new AdvObjectPart(User.Title(Titles.Back));
            PageButton.Image = User.CreateIcon(RunOption, "/object/back.png");

            PageButton = PageButtons.Items.Add("Back", ComponentType.Panel_Link, HtmlButtonType.Link);
            PageButton.Action = User.CreateUrl(RunOption, "/admin/Task/initial/");
            PageButton.Title = new AdvObjectPart(User.Title(Titles.Initial));
            PageButton.Image = new AdvObjectImage("Initial.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl + "setting/", User.Title(Titles.Setting), Result, "", "", "", PageButtons, BaseDetail);
        }
    }

    /// <summary>
    /// Creates or updates the default system user. The parent comes from GetUserId, and when
    /// LoadsUsersByUsername returns a row, that row's UserId is copied in so the save targets the
    /// same user.
    /// </summary>
    public static ActionResult Initial(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvData UserData = UserHandler.LoadsUsersByUsername(User, RunOption))
        {
            using (UserInfo NewAdmin = new UserInfo())
            {
                var UserId = UserHandler.GetUserId(User, RunOption).Result.ToString();
                // A parent id that is not a number stops the method with TheUserIsNotCorrect
                // before anything is saved.
                if (long.TryParse(UserId, out long ParentId) == false)
                {
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.TheUserIsNotCorrect), "");
                }
                else
                {
                    NewAdmin.ParentId = ParentId;
                    // When no row comes back, or UserId does not parse, NewAdmin keeps whatever
                    // UserId UserInfo starts with.
                    if (UserData.Read())
                    {
                        if (long.TryParse(UserData["UserId"].ToString(), out long UserId2))
                        {
                            NewAdmin.UserId = UserId2;
                        }
                    }
                    NewAdmin.UserConfirm = true;
                    NewAdmin.UserActive = true;
                    // The user name and first name are both set to Application.DefaultSystemUser,
                    // and the account is marked confirmed and active.
                    NewAdmin.UserName = Application.DefaultSystemUser;
                    NewAdmin.FirstName = Application.DefaultSystemUser;
                    var Result = UserHandler.SaveUser(User, RunOption, NewAdmin);
                    if (Result.ResultType == ResultType.Success)
                    {
                        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Saved), User.Message(Messages.RecordUpdated), "");
                    }
                    else
                    {
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.RecordNotUpdated), "");
                    }
                }
            }
        }
    }

    #endregion

    #region :: Initial Setting ::

    /// <summary>
    /// Registers two XML settings groups under the "Task" page: thread settings and task settings.
    /// Interval values are in milliseconds, as the notes state, so 1000 means one second.
    /// </summary>
    public static void InitialTaskSetting()
    {
        var PannelSetting = Application.SettingPages.Add(SettingType.XML, ActionCategory.Application, "Task", "Thread", "ThreadSetting");
        PannelSetting.Add("AppThreadActive", Titles.ThreadActive, ComponentType.Check_Box);
        PannelSetting.Add("AppThreadTime", Titles.ThreadInterval, ComponentType.Text_Box).AddNote("1000 = 1sec");
        PannelSetting.Add("AppThreadAction", Titles.ThreadAction, ComponentType.Text_Area).AddNote("");

        var TaskSetting = Application.SettingPages.Add(SettingType.XML, ActionCategory.Application, "Task", "Task", "TaskSetting");
        TaskSetting.Add("AppTaskActive", Titles.TaskActive, ComponentType.Check_Box);
        // The keys are used exactly as written, including AppTaskkAccurate, so they must match
        // wherever these settings are read.
        TaskSetting.Add("AppTaskkAccurate", Titles.TaskSecondAccurate, ComponentType.Check_Box);
        TaskSetting.Add("AppTaskTime", Titles.TaskInterval, ComponentType.Text_Box).AddNote("1000 = 1sec");
    }

    #endregion
}
