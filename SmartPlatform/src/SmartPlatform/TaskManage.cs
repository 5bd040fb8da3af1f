/*
 * Provides the admin pages for scheduled tasks and the code that runs one task on demand.
 * ManageTask is the single registered action: it takes the verb after /admin/task/ and sends it to
 * the list, form, save, delete, log, reset, setting, initial or run handler. Run loads a live
 * Tasks row and passes it to RunTask under the business's task user. RunTask stamps LastDate,
 * switches to the task's program, runs the stored action and records the outcome through
 * SpInsertTaskLogs. Deletes are soft: Tasks and logs.TaskLogs rows get Deleted=1, and every query
 * here filters on Deleted=0. Initial must run at startup so the action and the "Task" setting
 * pages exist before any request.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;

namespace SmartPlatform
{
    /// <summary>
    /// Stateless static class; the only shared member is the BaseUrl field.
    /// </summary>
    public static class TaskManage
    {
        /// <summary>
        /// Registers the platform.ManageTask action, bound to ManageTask, with the admin theme,
        /// base path /admin/task/ and the Control category. It then adds the task setting pages.
        /// </summary>
        public static void Initial()
        {
            ActionItem action = Application.Add("platform.ManageTask", "ManageTask", ManageTask, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform }, SecurityType.Normal, ThemesType.AdminThemes, "/admin/task/", "task.png");
            action.ActTitle = new AdvObjectPart("language.ManageTask");
            action.ActionCategory = ActionCategory.Control;

            // These pages are what Setting shows later when it asks Application.SettingPages for
            // the "Task" group.
            InitialTaskSetting();
        }

        #region Execute

        /// <summary>
        /// Runs one task described by Data, a row already read from Tasks by Run. An empty
        /// TaskAction returns ErrorEmptyAction and writes nothing, neither the LastDate stamp nor a
        /// log row. Any other value is stamped, executed and always logged, even when it fails.
        /// </summary>
        private static ActionResult RunTask(AdvUser User, RunOption RunOption, DetailList BaseDetail, AdvData Data)
        {
            ActionResult Result = new ActionResult(ResultType.Success);
            string Action = Data["TaskAction"].ToString();
            if (!string.IsNullOrEmpty(Action))
            {
                using (SqlOption Option = new SqlOption())
                {
                    // LastDate is stamped before the action runs, so it changes even when the
                    // program lookup fails or the action throws. Reset is the only code here that
                    // sets it back to NULL.
                    User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update top(1) Tasks set LastDate = getdate() where (TaskId=" + Data["TaskId"].ToString() + ")");
                }
                // Log states used here: 1 means Application.Run returned, 2 means a failure. Every
                // path through the try/catch assigns 1 or 2, so 0 never reaches the log.
                int LogState = 0;

                try
                {
                    int ProgramId;
                    // A ProgramId that doesn't parse as an int ends with NotValid and
                    // ErrorFindProgram, without running the action.
                    if (int.TryParse(Data["ProgramId"].ToString(), out ProgramId))
                    {
                        ActionMessage FindProgram;
                        // Switches the task user into the task's program, using that user's own
                        // UserId and ParentId, so the action runs in that program's context. On
                        // failure, the lookup's message becomes the result.
                        if (User.SetProgram(RunOption, User.UserId, User.ParentId, ProgramId, out FindProgram))
                        {
                            // State 1 only records that Run returned. The returned ResultType is
                            // not inspected, so an action that reports an error is still logged as
                            // 1.
                            Result = Application.Run(User, RunOption, Action, BaseDetail);
                            LogState = 1;
                        }
                        else
                        {
                            Result = new ActionResult(FindProgram.Note.ToString());
                            LogState = 2;
                        }
                    }
                    else
                    {
                        Result = new ActionResult(ResultType.NotValid, User.Message(Messages.ErrorFindProgram));
                        LogState = 2;
                    }

                }
                catch (Exception ex)
                {
                    // An exception from SetProgram or from the action is caught here, and its
                    // message becomes the log note.
                    Result = new ActionResult(ResultType.Error, ex.Message);
                    LogState = 2;
                }

                // Before the note is stored, it is turned into plain text when it contains '<'. It
                // is then capped at 500 characters: a 620-character message keeps only its first
                // 500.
                if (!Result.IsNullOrEmpty())
                {
                    if (Result.Contains("<"))
                        Result = new ActionResult(Code.HtmlToString(Result.ToString()));
                    if (Result.Contains("\r\n"))
                        Result.Replace("\r\n", " ");
                    if (Result.Length > 500)
                        Result = new ActionResult(Result.ToString().Substring(0, 500));
                }
                // One log row per run, holding TaskId, LogState as an integer and the note.
                // TaskLog displays rows of logs.TaskLogs for the same TaskId.
                using (DetailList Log = new DetailList())
                {
                    Log.Add("TaskId", Data["TaskId"].ToString());
                    Log.Add("LogState", LogState, FieldType.Integer);
                    Log.Add("LogNote", Result.ToString());

                    using (SqlOption Option = new SqlOption())
                    {
                        User.Business(RunOption).Query().ExecPro(User, RunOption, Option, "SpInsertTaskLogs", Log);
                    }
                }
            }
            else
            {
                Result = new ActionResult(User.Message(Messages.ErrorEmptyAction));
            }
            return Result;
        }
        #endregion

        #region Main Manager

        /// <summary>
        /// Entry point for every /admin/task/ request. Code.GetActionType returns the verb that
        /// follows the base path. For a non-script request, show and search return only the grid,
        /// as a fragment. A script request with show or search, and the empty verb, fall through to
        /// build the full page. An unrecognized verb returns ErrorNotFindAction.
        /// </summary>
        public static ActionResult ManageTask(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail, "/admin/task/"))
            {
                case "show":
                case "search":
                    if (RunOption.ActType != ActType.Script)
                        return SearchTask(User, RunOption, BaseDetail);
                    break;
                case "":
                    break;
                case "insert":
                    return InsertTask(User, RunOption, BaseDetail);
                case "edit":
                    return EditTask(User, RunOption, BaseDetail);
                case "delete":
                    return DeleteTask(User, RunOption, BaseDetail);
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
                default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            }

            // Full page: the task grid, a toolbar and a compiled search form, all wrapped by
            // UltraPage.ShowPage.
            ActionResult Result = SearchTask(User, RunOption, BaseDetail);
            using (AdvObjectItem ToolBar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                ToolBar.Items = new AdvObjectItems();
                string BackUrl = "/admin/platform/setting/";
                // When a program is selected (ProgramId > 0), Back leads to the application admin
                // page; otherwise it leads to the platform settings.
                if (User.Program(RunOption).ProgramId > 0)
                    BackUrl = "/admin/application/";
                AdvObjectItem Button = ToolBar.Items.Add("object", BackUrl, User.Title(Titles.Back));
                Button.Image = new AdvObjectImage("Back.png");

                Button = ToolBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Action = User.CreateUrl(RunOption, "/admin/Task/order/"); ;
                Button.Title = new AdvObjectPart(User.Title(Titles.Order));
                Button.Image = new AdvObjectImage("Order.png");
                // This toolbar button opens its target in a 400×300 dialog instead of navigating.
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                Button.ItemWidth = 400;
                Button.ItemHeight = 300;

                Button = ToolBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Action = User.CreateUrl(RunOption, "/admin/task/insert/");
                Button.Title = new AdvObjectPart(User.Title(Titles.Insert));
                Button.Image = new AdvObjectImage("Insert.png");

                // Search panel: a form with one TaskName field that posts to /admin/task/search/.
                // It is compiled to HTML here and handed to ShowPage as a string.
                string SearchOption = "";
                using (AdvObjectItems Items = new AdvObjectItems())
                {

                    AdvObjectItem item = Items.Add("TaskName", ComponentType.Label);
                    item.Title = new AdvObjectPart(User.Title(Titles.Name));
                    item.ItemWidth = 150;

                    using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                    {
                        Form.Value = User.CreateUrl(RunOption, "/admin/task/search/");
                        Form.Items = Items;
                        SearchOption = ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail).ToString();
                    }
                }
                // BaseUrl + "setting/" is passed as the settings link, and it reaches the setting
                // case of ManageTask.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageTask), Result, "ManageTask", BaseUrl + "setting/", SearchOption, ToolBar, BaseDetail);
            }
        }



        #endregion

        #region Task Page

        /// <summary>
        /// Base path shared by the list page and the access-denied pages of InsertTask, EditTask
        /// and DeleteTask.
        /// </summary>
        private static string BaseUrl = "/admin/task/";

        #region Search

        /// <summary>
        /// Builds the grid of live tasks with an optional exact-name filter, paging and
        /// single-column descending order. When nothing matches, it returns an error note instead
        /// of an empty grid.
        /// </summary>
        private static ActionResult SearchTask(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            ActionResult Where = new ActionResult(ResultType.Success);
            ActionResult Param = new ActionResult(ResultType.Success);

            // A missing TaskName is treated as empty, and no filter is added.
            string TaskName = BaseDetail["TaskName"] == null ? "" : BaseDetail["TaskName"].ToString();
            if (!string.IsNullOrEmpty(TaskName))
            {
                // Exact match; single quotes are doubled, so O'Brien becomes 'O''Brien'. Param
                // holds the same filter for the sort event URL, so re-sorting keeps the filter.
                Where.Append("and(TaskName='" + TaskName.Replace("'", "''") + "')");
                Param.Append("&TaskName=" + TaskName);
            }

            using (AdvObjectItems Items = new AdvObjectItems())
            {
                AdvObjectItem item = Items.Add("Row", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Row));
                // Template expression evaluated for each row by the grid, giving the running row
                // number.
                item.Value = new ActionResult("[inc(_Index)]");
                item.ItemWidth = 35;
                item = Items.Add("ProgramId", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
                item.ItemMinWidth = 50;
                item.ItemWidth = 50;
                item = Items.Add("Run", ComponentType.Button, HtmlButtonType.Ultra);
                item.ItemMinWidth = 35;
                item.ItemWidth = 35;
                // [TaskId] is replaced per row with that row's TaskId. The run opens in a dialog
                // sized by the factors 0.8 for width and height.
                item.Action = User.CreateUrl(RunOption, "/admin/Task/Run/?TaskId=[TaskId]");
                item.Title = new AdvObjectPart(User.Title(Titles.Run));
                item.Image = new AdvObjectImage("execute.png");
                item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                item.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
                item.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
                item = Items.Add("StartDate", ComponentType.DatePicker);
                item.Title = new AdvObjectPart(User.Title(Titles.StartDate));
                item.ItemMinWidth = 75;
                item.ItemWidth = 100;
                item.FieldType = FieldType.Date;
                item = Items.Add("EndDate", ComponentType.DatePicker);
                item.Title = new AdvObjectPart(User.Title(Titles.EndDate));
                item.ItemMinWidth = 75;
                item.ItemWidth = 100;
                item.FieldType = FieldType.Date;
                item = Items.Add("TaskName", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Name));
                item.ItemMinWidth = 100;
                item.ItemWidth = 150;
                item = Items.Add("OccurTime", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.OccurTime));
                item.ItemMinWidth = 75;
                item.ItemWidth = 100;
                item = Items.Add("LastDate", ComponentType.DatePicker);
                item.Title = new AdvObjectPart(User.Title(Titles.LastDate));
                item.ItemMinWidth = 100;
                item.ItemWidth = 150;
                item.FieldType = FieldType.DateTime;
                item = Items.Add("Log", ComponentType.Button, HtmlButtonType.Ultra);
                item.ItemMinWidth = 35;
                item.ItemWidth = 35;
                item.Action = User.CreateUrl(RunOption, "/admin/Task/Log/?TaskId=[TaskId]");
                item.Title = new AdvObjectPart(User.Title(Titles.Log));
                item.Image = new AdvObjectImage("Log.png");

                item = Items.Add("Reset", ComponentType.Button, HtmlButtonType.Ultra);
                item.ItemMinWidth = 35;
                item.ItemWidth = 35;
                item.Action = User.CreateUrl(RunOption, "/admin/Task/Reset/?TaskId=[TaskId]");
                item.Title = new AdvObjectPart(User.Title(Titles.Reset));
                item.Image = new AdvObjectImage("Reset.png");
                item = Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
                item.ItemMinWidth = 35;
                item.ItemWidth = 35;
                item.Action = User.CreateUrl(RunOption, "/admin/Task/Edit/?TaskId=[TaskId]");
                item.Title = new AdvObjectPart(User.Title(Titles.Edit));
                item.Image = new AdvObjectImage("Edit.png");
                // Only the Edit button is limited by CanEdit here. DeleteTask checks CanDelete
                // itself when it is called.
                item.SetAccess(User, RunOption, AccessRole.CanEdit);
                item = Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                item.ItemMinWidth = 35;
                item.ItemWidth = 35;
                item.Action = User.CreateUrl(RunOption, "/admin/Task/Delete/?TaskId=[TaskId]");
                item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                item.Image = new AdvObjectImage("Delete.png");

                // Page stays 0 when it is absent, and int.TryParse also gives 0 for text that
                // isn't a number.
                int Page = 0;
                if (BaseDetail["Page"] != null)
                    int.TryParse(BaseDetail["Page"].ToString(), out Page);

                // OrderBy must be a single word of letters, digits or underscores. For example,
                // "TaskName desc" contains a space and falls back to TaskId. " desc" is always
                // appended, so ordering is always descending.
                string OrderBy = BaseDetail["OrderBy"] == null ? "TaskId" : BaseDetail["OrderBy"].ToString();
                if (!Regex.IsMatch(OrderBy, @"^\w+$"))
                    OrderBy = "TaskId";

                using (AdvObjectItem List = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    using (SqlOption Option = new SqlOption())
                    {
                        using (SqlPaging Paging = new SqlPaging(Page, Application.MaxRowCount))
                        {
                            // The query result is stored in List.Data and disposed when this using
                            // block ends.
                            using (AdvData Data = List.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, Paging, "Select * from Tasks where (Deleted=0)" + Where + " Order by " + OrderBy + " desc"))
                            {
                                // An empty page, whether because the filter matched nothing or the
                                // page is past the end, shows ErrorFindTask.
                                if (!List.Data.Empty())
                                {
                                    List.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                                    List.AddEvent(ItemEvent.OnSort, "/admin/Task/" + Param);
                                    List.AddEvent(ItemEvent.OnClick, "/admin/Task/Log/?TaskId=[TaskId]");
                                    // Offsets row numbering on later pages: page 3 with
                                    // MaxRowCount 20 starts at 40.
                                    if (Page > 1)
                                        List.AddAttribute(ItemAttribute._RowStart, Application.MaxRowCount * (Page - 1));
                                    List.Items = Items;
                                    return ElementCompiler.Compile(User, RunOption, List, RunOption.DrawOption, BaseDetail);
                                }
                                else
                                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Tasks), User.Message(Messages.ErrorFindTask));
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Insert and Edit

        /// <summary>
        /// Builds the form used by both insert and edit, and returns it compiled. Each field gets a
        /// value from BaseDetail only when that key is present. Other values come in later, when
        /// InsertTask or EditTask run the HTML through Ultra.ParserHtml.
        /// </summary>
        public static ActionResult TaskForm(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
            {
                Form.Items = new AdvObjectItems();
                Form.Action = User.CreateUrl(RunOption, "/admin/Task/");

                // Hidden key field. It stays empty unless the request carries a TaskId, which is
                // how an edit is told apart from an insert when TaskItem is built in SaveTask.
                AdvObjectItem item = Form.Items.Add("TaskId", ComponentType.Hidden);
                if (BaseDetail["TaskId"] != null)
                    item.Value = new ActionResult(BaseDetail["TaskId"].ToString());

                item = Form.Items.Add("TaskName", ComponentType.TextBox);
                item.Title = new AdvObjectPart(User.Title(Titles.Name));
                item.ItemMaxLength = 50;
                item.ItemIsRequired = true;
                if (BaseDetail["TaskName"] != null)
                    item.Value = new ActionResult(BaseDetail["TaskName"].ToString());

                item = Form.Items.Add("TaskType", ComponentType.Select);
                item.Title = new AdvObjectPart(User.Title(Titles.Type));
                if (BaseDetail["TaskType"] != null)
                    item.Value = new ActionResult(BaseDetail["TaskType"].ToString());
                // Task type can only be one of the two options, Base or Action.
                item.Data = UltraData.Create(User, RunOption, new string[] { "Base", "Action" });

                // Free text of up to 150 characters; it is not validated here.
                item = Form.Items.Add("OccurDay", ComponentType.TextBox);
                item.Title = new AdvObjectPart(User.Title(Titles.Day));
                item.ItemMaxLength = 150;
                if (BaseDetail["OccurDay"] != null)
                    item.Value = new ActionResult(BaseDetail["OccurDay"].ToString());

                item = Form.Items.Add("OccurTime", ComponentType.TimePicker);
                item.Title = new AdvObjectPart(User.Title(Titles.OccurTime));
                if (BaseDetail["OccurTime"] != null)
                    item.Value = new ActionResult(BaseDetail["OccurTime"].ToString());

                item = Form.Items.Add("StartDate", ComponentType.DatePicker);
                item.Title = new AdvObjectPart(User.Title(Titles.StartDate));
                if (BaseDetail["StartDate"] != null)
                    item.Value = new ActionResult(BaseDetail["StartDate"].ToString());

                item = Form.Items.Add("EndDate", ComponentType.DatePicker);
                item.Title = new AdvObjectPart(User.Title(Titles.EndDate));
                if (BaseDetail["EndDate"] != null)
                    item.Value = new ActionResult(BaseDetail["EndDate"].ToString());

                item = Form.Items.Add("ProgramId", ComponentType.Select);
                item.Title = new AdvObjectPart(User.Title(Titles.Program));
                if (BaseDetail["ProgramId"] != null)
                    item.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
                item.Data = User.Business(RunOption).Programs.ToData(User, RunOption, false, false);

                // Name of the action that RunTask passes to Application.Run. It is required and
                // limited to 150 characters.
                item = Form.Items.Add("TaskAction", ComponentType.TextBox);
                item.Title = new AdvObjectPart(User.Title(Titles.TaskActive));
                item.Class.Append("sp-html");
                item.ItemMaxLength = 150;
                item.ItemIsRequired = true;
                if (BaseDetail["TaskAction"] != null)
                    item.Value = new ActionResult(BaseDetail["TaskAction"].ToString());

                item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                item.Action = new ActionResult("/save/");
                item.Title = new AdvObjectPart(User.Title(Titles.Save));
                item.Class.Append("sp-btn-save");
                // The save result is written into the divMessage division below the form instead
                // of replacing the page.
                item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                item.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");

                item = Form.Items.Add("divMessage", ComponentType.Division);

                return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
            }
        }
        /// <summary>
        /// Requires CanInsert. Start and end dates are added to BaseDetail after the form is
        /// compiled, so they reach the form only through ParserHtml's substitution. They default to
        /// the first and last day of the current year in the user's calendar type.
        /// </summary>
        public static ActionResult InsertTask(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            if (!RunOption.Access.CanInsert)
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);

            ActionResult Result = TaskForm(User, RunOption, BaseDetail);

            BaseDetail.Add("StartDate", AdvDate.FirstYear(User.CalendarType(RunOption), DateTime.Now));
            BaseDetail.Add("EndDate", AdvDate.LastYear(User.CalendarType(RunOption), DateTime.Now));

            using (Ultra Parse = new Ultra(Result.ToString()))
            {
                Result = Parse.ParserHtml(User, RunOption, User.Business(RunOption).Programs.ToData(User, RunOption, false, false), BaseDetail);
            }
            Result = ShortCodes.ClearCode(Result);
            using (AdvObjectItem ToolBar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                ToolBar.Items = new AdvObjectItems();
                AdvObjectItem Button = ToolBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Action = User.CreateUrl(RunOption, "/admin/task/");
                Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                Button.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, "/admin/task/insert/", User.Title(Titles.Insert), Result, "", "", "", ToolBar, BaseDetail);
            }
        }
        /// <summary>
        /// Requires CanEdit and a TaskId. It reads the live task, with the id forced to an integer,
        /// and fills the compiled form from that database row through ParserHtml. Request values in
        /// BaseDetail still set field values first, inside TaskForm.
        /// </summary>
        public static ActionResult EditTask(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            if (!RunOption.Access.CanEdit)
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotEditAccess, BaseUrl, BaseUrl + "/edit/", BaseDetail);

            if (BaseDetail["TaskId"] == null)
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "EditTask", User.Message(Messages.ErrorNotEnoughParam));


            using (SqlOption Option = new SqlOption())
            {
                using (DetailList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Tasks where (TaskId=" + BaseDetail["TaskId"].ToString(FieldType.Integer) + ")and(Deleted = 0)").ToRowDetail())
                {
                    ActionResult Result = TaskForm(User, RunOption, BaseDetail);

                    using (Ultra Parse = new Ultra(Result.ToString()))
                    {
                        Result = Parse.ParserHtml(User, RunOption, User.Business(RunOption).Programs.ToData(User, RunOption, false, false), Detail);
                    }

                    using (AdvObjectItem ToolBar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        ToolBar.Items = new AdvObjectItems();
                        AdvObjectItem Button = ToolBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Button.Action = User.CreateUrl(RunOption, "/admin/Task/");
                        Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Button.Image = new AdvObjectImage("Back.png");

                        return UltraPage.ShowPage(User, RunOption, "/admin/task/enter/", User.Title(Titles.Edit), Result, "", "", "", ToolBar, BaseDetail);
                    }
                }
            }
        }
        /// <summary>
        /// Works in two steps. A call without Confirm returns a confirm prompt whose URL calls back
        /// with Confirm=True. "true" in any letter case soft-deletes the task; any other Confirm
        /// value returns UserCancel.
        /// </summary>
        public static ActionResult DeleteTask(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            if (!RunOption.Access.CanDelete)
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotDeleteAccess, BaseUrl, BaseUrl + "/delete/", BaseDetail);

            if (BaseDetail["Confirm"] != null)
            {
                if (BaseDetail["Confirm"].ToString().ToLower() == "true")
                {
                    using (SqlOption Option = new SqlOption())
                    {
                        // Soft delete: the row and its logs stay, but every query here filters
                        // Deleted=0, so the task drops out of the list, the edit form and Run.
                        SqlResult Delete = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update Tasks Set Deleted = 1  where TaskId=" + BaseDetail["TaskId"].ToString(FieldType.Integer));
                        if (Delete.ResultType == ResultType.Success)
                            return new ActionResult(User.Message(Messages.SuccessSave) + JavaScript.ShowPage("/admin/Task/") + JavaScript.CloseDialog());
                        return new ActionResult(User.Message(Messages.ErrorInDelete));
                    }
                }
                else
                    return new ActionResult(User.Message(Messages.UserCancel));
            }
            return JavaScript.ShowConfirm("/admin/Task/delete/?Confirm=True&TaskId=" + BaseDetail["TaskId"].ToString());
        }
        /// <summary>
        /// Builds a TaskItem from the posted fields and saves it. When any Output key is present,
        /// it returns the bare ResultId or error message for a programmatic caller. Otherwise it
        /// returns a notice script, and on success it also reloads the list.
        /// </summary>
        public static ActionResult SaveTask(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            TaskItem Task = new TaskItem(BaseDetail);
            SqlResult Save = Task.Save(User, RunOption);

            if (BaseDetail["Output"] != null)
            {
                if (Save.ResultType == ResultType.Success)
                    return new ActionResult(Save.ResultId.ToString());
                else
                    return new ActionResult(Save.ResultMessage);
            }
            if (Save.ResultType == ResultType.Success)
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave)).Append(JavaScript.ShowPage("/admin/Task/"));
            else
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
        }


        #endregion

        #region Task Log

        /// <summary>
        /// Requires TaskId. The sub-verb "clear" goes to ClearTaskLog; anything else renders that
        /// task's live log rows in a grid with a toolbar. Unlike SearchTask, an empty log still
        /// renders the grid.
        /// </summary>
        public static ActionResult TaskLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            ActionMessage Message;
            if (!Application.CheckParam(BaseDetail, new string[] { "TaskId" }, out Message))
                return JavaScript.ShowNotice(LogType.Warning, "TaskLog", User.Message(Messages.ErrorNotEnoughParam) + Message.Note.ToString());
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/task/log/");
            if (ActionType == "clear")
            {
                return ClearTaskLog(User, RunOption, BaseDetail);
            }
            ActionResult Result = new ActionResult(ResultType.Success);
            using (AdvObjectItems Items = new AdvObjectItems())
            {

                AdvObjectItem item = Items.Add("Row", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Row));
                item.Value = new ActionResult("[inc(_Index)]");
                item.ItemWidth = 35;
                item = Items.Add("LogState", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Status));
                item.ItemMinWidth = 100;
                item.ItemWidth = 100;
                item = Items.Add("LogDate", ComponentType.DatePicker);
                item.Title = new AdvObjectPart(User.Title(Titles.LogDate));
                item.ItemMinWidth = 100;
                item.ItemWidth = 100;
                item.FieldType = FieldType.Date;
                // Second view of the same LogDate column, displayed as a time.
                item = Items.Add("LogTime", ComponentType.DatePicker);
                item.Title = new AdvObjectPart(User.Title(Titles.LogTime));
                item.FieldName = "LogDate";
                item.ItemMinWidth = 100;
                item.ItemWidth = 100;
                item.FieldType = FieldType.Time;
                item = Items.Add("LogNote", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Note));
                item.ItemMinWidth = 150;
                item.ItemWidth = 150;
                int Page = 0;
                if (BaseDetail["Page"] != null)
                    int.TryParse(BaseDetail["Page"].ToString(), out Page);

                // Accepts one word, optionally followed by asc or desc in any case. "LogDate ASC"
                // is kept, while "LogDate;x" is replaced by the default, newest-first "TaskLogId
                // desc".
                string OrderBy = BaseDetail["OrderBy"] == null ? "TaskLogId desc" : BaseDetail["OrderBy"].ToString();
                if (!Regex.IsMatch(OrderBy, @"^\w+( (asc|desc))?$", RegexOptions.IgnoreCase))
                    OrderBy = "TaskLogId desc";
                using (AdvObjectItem List = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    using (SqlOption Option = new SqlOption())
                    {
                        using (SqlPaging Paging = new SqlPaging(Page, Application.MaxRowCount))
                        {
                            using (AdvData Data = List.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, Paging, "Select * from logs.TaskLogs where (Deleted=0)and(TaskId=" + BaseDetail["TaskId"]?.ToString(FieldType.Integer) + ") Order by " + OrderBy))
                            {
                                List.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                                // The paging URL carries TaskId, so moving between pages stays on
                                // the same task's log.
                                List.AddEvent(ItemEvent.OnPaging, "/admin/Task/log/?TaskId=" + BaseDetail["TaskId"]?.ToString());
                                if (Page > 1)
                                    List.AddAttribute(ItemAttribute._RowStart, Application.MaxRowCount * (Page - 1));
                                List.Items = Items;
                                Result.Append(ElementCompiler.Compile(User, RunOption, List, RunOption.DrawOption, BaseDetail));
                            }
                        }
                    }
                }
            }
            using (AdvObjectItem ToolBar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                ToolBar.Items = new AdvObjectItems();
                AdvObjectItem Button = ToolBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Action = User.CreateUrl(RunOption, "/admin/Task/");
                Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                Button.Image = new AdvObjectImage("Back.png");
                Button = ToolBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Action = User.CreateUrl(RunOption, "/admin/Task/log/Clear/?TaskId=" + BaseDetail["TaskId"]?.ToString());
                Button.Title = new AdvObjectPart(User.Title(Titles.Clear));
                Button.Image = new AdvObjectImage("Clear.png");
                // Clear runs as a script request into the Script target, with no confirmation
                // step.
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                Button.AddAttribute(ItemAttribute.Ultra_Target, "Script");
                return UltraPage.ShowPage(User, RunOption, "/admin/task/log/", User.Title(Titles.Log), Result, "", "/admin/task/log/", "", ToolBar, BaseDetail);
            }
        }
        /// <summary>
        /// Soft-deletes every live log row of the task in one statement. The result notice reuses
        /// the save messages.
        /// </summary>
        public static ActionResult ClearTaskLog(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption Option = new SqlOption())
            {
                SqlResult Delete = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "update logs.TaskLogs set Deleted=1 where (TaskId=" + BaseDetail["TaskId"]?.ToString(FieldType.Integer) + ")and(Deleted=0)");
                if (Delete.ResultType == ResultType.Success)
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
                else
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
            }
        }

        #endregion

        #region Task Reset

        /// <summary>
        /// Requires TaskId. It sets LastDate back to NULL on the live task, so the task looks as if
        /// it never ran, and then reloads the list. RunTask sets LastDate again on the next run.
        /// </summary>
        public static ActionResult Reset(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            ActionMessage Message;
            if (!Application.CheckParam(BaseDetail, new string[] { "TaskId" }, out Message))
                return JavaScript.ShowNotice(LogType.Warning, "Reset", User.Message(Messages.ErrorNotEnoughParam) + Message.Note.ToString());
            using (SqlOption Option = new SqlOption())
            {
                SqlResult Delete = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update top(1) Tasks set LastDate=NULL where (Deleted=0)and(TaskId=" + BaseDetail["TaskId"]?.ToString(FieldType.Integer) + ")");
                if (Delete.ResultType == ResultType.Success)
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave)).Append(JavaScript.ShowPage("/admin/task/"));
                else
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
            }
        }

        #endregion

        #region Task Run

        /// <summary>
        /// Manual run from the grid's Run button. It loads the live task by integer id and runs it
        /// as the business's TaskUser, not as the requesting admin. A new RunOption("Task",
        /// ActType.Action) is used for the run and disposed afterwards. The admin's BaseDetail is
        /// passed through to the action.
        /// </summary>
        public static ActionResult Run(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            ActionMessage Message;
            if (!Application.CheckParam(BaseDetail, new string[] { "TaskId" }, out Message))
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam), Message.Note.ToString());
            using (SqlOption Option = new SqlOption())
            {
                using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from Tasks where (TaskId=" + BaseDetail["TaskId"].ToString(FieldType.Integer) + ")and(Deleted=0)"))
                {
                    if (Data.Read())
                    {
                        // If no task user is set, or its CheckLogin fails, a warning is returned
                        // and nothing is stamped or logged.
                        if (User.Business(RunOption).TaskUser != null && User.Business(RunOption).TaskUser.CheckLogin())
                        {
                            using (RunOption Option1 = new RunOption("Task", ActType.Action))
                            {
                                return RunTask(User.Business(RunOption).TaskUser, Option1, BaseDetail, Data);
                            }
                        }
                        else
                            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorFindUser));
                    }
                    else
                        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorFindTask));
                }
            }
        }

        #endregion

        #region Setting Task

        /// <summary>
        /// Shows the "Task" setting group registered by InitialTaskSetting.
        /// User.Business(...).InitialThread is called on every request to this page, after ShowPage
        /// has processed it.
        /// </summary>
        public static ActionResult Setting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            ActionResult Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Task");
            User.Business(RunOption).InitialThread(User, RunOption);
            using (AdvObjectItem ToolBar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                ToolBar.Items = new AdvObjectItems();
                AdvObjectItem Button = ToolBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Action = User.CreateUrl(RunOption, "/admin/Task/");
                Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                Button.Image = new AdvObjectImage("Back.png");
                Button = ToolBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Action = User.CreateUrl(RunOption, "/admin/Task/initial/");
                Button.Title = new AdvObjectPart(User.Title(Titles.Initial));
                Button.Image = new AdvObjectImage("Initial.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/task/setting/", User.Title(Titles.Setting), Result, "", "", "", ToolBar, BaseDetail);
            }
        }
        /// <summary>
        /// Creates or updates the default system user as a confirmed, active member of the default
        /// admin group. Both users are looked up by lowercased user name among live rows.
        /// </summary>
        public static ActionResult Initial(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption Option = new SqlOption())
            {
                using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from Users where (lower(UserName)=" + Code.Quote(Application.DefaultSystemUser) + ")and(Deleted=0)"))
                {
                    using (UltraUser Create = new UltraUser())
                    {
                        string GroupId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select UserId from Users where (lower(UserName)=" + Code.Quote(Application.DefaultAdminGroup) + ")and(Deleted=0)", "UserId").Result.ToString();
                        // If the admin group's UserId doesn't parse as an int, it returns
                        // NoDataFound and saves nothing.
                        if (!int.TryParse(GroupId, out Create.ParentId))
                            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.NoDataFound));
                        if (Data.Read())
                        {
                            // When the system user already exists, its UserId is carried over so
                            // SaveUser acts on that row. Otherwise UserId keeps its default, and a
                            // failed parse also gives 0.
                            long.TryParse(Data["UserId"].ToString(), out Create.UserId);
                        }
                        Create.Confirm = true;
                        Create.Active = true;
                        Create.UserName = Application.DefaultSystemUser;
                        SqlResult Save = Create.SaveUser(User, RunOption, BaseDetail);
                        if (Save.ResultType == ResultType.Success)
                            return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
                        else
                            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
                    }
                }
            }
        }

        /// <summary>
        /// Adds two setting pages to the "Task" group. Thread holds an on/off flag, an interval and
        /// the action text; Task holds an on/off flag, an accuracy flag and an interval.
        /// </summary>
        public static void InitialTaskSetting()
        {

            SettingPage Thread = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Task", "Thread", "ThreadSetting");

            Thread.Add("AppThreadActive", Titles.ThreadActive, ComponentType.CheckBox);
            // Intervals are in milliseconds, as the note states: 60000 means one minute.
            Thread.Add("AppThreadTime", Titles.ThreadTime, ComponentType.TextBox).AddNote("1000 = 1sec");
            Thread.Add("AppThreadAction", Titles.ThreadAction, ComponentType.TextArea).AddNote("");

            SettingPage Task = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Task", "Task", "TaskSetting");
            Task.Add("AppTaskActive", Titles.TaskActive, ComponentType.CheckBox);
            Task.Add("AppTaskkAccurate", Titles.TaskkAccurate, ComponentType.CheckBox);
            Task.Add("AppTaskTime", Titles.TaskTime, ComponentType.TextBox).AddNote("1000 = 1sec");

        }

        #endregion

        #endregion
    }
}
