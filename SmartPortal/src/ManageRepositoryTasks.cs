/*
 * Builds the admin pages for repository update tasks and runs those tasks. Draw reads the action
 * segment after BaseUrl and hands the request to one page builder, falling back to Refresh.
 * Refresh lists the tasks that Repository.CheckUpdate reports for the user's business in a grid.
 * Each row's Run button and the header's RunAll button point back at paths under BaseUrl. Run
 * executes one task looked up by TaskCode through PlatformUpdate.RunTask, and RunAll does this for
 * each listed task in turn. The log actions read or delete logs through Repository and show its
 * ActionMessage as a note when nothing usable comes back.
 */
using SmartPlatform;

static class ManageRepositoryTasks
{
    /// <summary>
    /// Route prefix for this class: Draw passes it to Code.GetActionType to find the action
    /// segment, and the task pages build their button URLs and ShowPage paths from it.
    /// </summary>
    static string BaseUrl = "/admin/repository/task/";
    /// <summary>
    /// Chooses the page by exact match on the action string returned for BaseUrl, with the case
    /// labels compared exactly as written here; any action not listed, an empty one included, shows
    /// the task list through Refresh.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "run":
                return Run(User, RunOption, BaseDetail);
            case "runall":
                return RunAll(User, RunOption, BaseDetail);
            case "refresh":
                return Refresh(User, RunOption, BaseDetail);
            case "logs":
                return Showlogs(User, RunOption, BaseDetail);
            case "Log":
                return Showlog(User, RunOption, BaseDetail);
            case "deletelog":
                return DeleteLog(User, RunOption, BaseDetail);
            default:
                return Refresh(User, RunOption, BaseDetail);
        }
    }

    /// <summary>
    /// Asks the repository which update tasks apply to the user's business. With at least one task
    /// it builds a page with a RunAll header button and a grid bound to the tasks. With none it
    /// shows the message that CheckUpdate returned as a note. Both branches add the same Back link
    /// to /admin/repository/.
    /// </summary>
    public static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionMessage ActionMessage;
        // The using scope encloses the ShowPage call, so UserTasks is still alive while ToData and
        // the compile step read it; it is disposed only after the page result is produced.
        using (UserTasks UserTasks = Repository.CheckUpdate(User, RunOption, User.Business(RunOption), out ActionMessage))
        {
            // A null result and an empty list take the same branch, so the user sees CheckUpdate's
            // message instead of an empty grid.
            if (UserTasks != null && UserTasks.Count > 0)
            {
                using (AdvObjectItem Page = new("Page", ComponentType.PLATFORM_PAGE))
                {
                    Page.Items = new AdvObjectItems();
                    Page.Class.Append("sp-page");

                    // Header
                    AdvObjectItem Header = Page.Items.Add("Header", ComponentType.PLATFORM_PAGE);
                    Header.Items = new AdvObjectItems();
                    Header.Class.Append("sp-header");
                    Header.Class.Append("sp-center");

                    // ButtonTarget names "RunResult", the container added just below, as the
                    // element this call button is aimed at; renaming either side breaks that link.
                    AdvObjectItem RunAllButton = Header.Items.Add("RunAll", ComponentType.PLATFORM_BUTTON, HtmlButtonType.IMAGE_CIRCLE);
                    RunAllButton.Title = new AdvObjectPart("RunAll");
                    RunAllButton.Action = User.CreateUrl(RunOption, BaseUrl, "/runAll/");
                    RunAllButton.Class.Append(PlatformClass.SYSTEM_BASE_64_RUN_BUILD);
                    RunAllButton.Class.Append("sp-btn-run");
                    RunAllButton.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.ButtonUltraCall);
                    RunAllButton.AddAttribute(ItemAttribute.ButtonTarget, "RunResult");

                    // RunResult exists only to wrap the grid, giving the RunAll button a named
                    // target on the page.
                    AdvObjectItem RunResult = Page.Items.Add("RunResult", ComponentType.PLATFORM_PAGE);
                    RunResult.Items = new AdvObjectItems();

                    AdvObjectItem Grid = RunResult.Items.Add("Grid", ComponentType.PLATFORM_GRID);
                    Grid.Items = new AdvObjectItems();
                    // The grid's rows come from UserTasks.ToData. Each column below is added under
                    // an item name such as TaskCode or TaskTitle, which the Run button's
                    // [TaskCode] placeholder also uses.
                    Grid.Data = UserTasks.ToData(User, RunOption);

                    AdvObjectItem RowColumn = Grid.Items.Add("Row", ComponentType.PLATFORM_LABEL);
                    RowColumn.Title = new AdvObjectPart(User.Title(Titles.NO));
                    // The No column's value is the expression [inc(_index)] rather than a task
                    // field, so it is computed per row instead of read from the task data.
                    RowColumn.Value = new ActionResult("[inc(_index)]");
                    RowColumn.Class.Append("sp-center");
                    RowColumn.ItemWidth = 35;

                    AdvObjectItem TaskCodeColumn = Grid.Items.Add("TaskCode", ComponentType.PLATFORM_LABEL);
                    TaskCodeColumn.Title = new AdvObjectPart(User.Title(Titles.TASK_CODE));
                    TaskCodeColumn.ItemWidth = 120;
                    // The data columns set ItemIsCompiled to false, unlike the Row column above,
                    // whose value is an expression.
                    TaskCodeColumn.ItemIsCompiled = false;

                    AdvObjectItem TaskTitleColumn = Grid.Items.Add("TaskTitle", ComponentType.PLATFORM_LABEL);
                    TaskTitleColumn.Title = new AdvObjectPart(User.Title(Titles.TASK_TITLE));
                    TaskTitleColumn.ItemWidth = 150;
                    TaskTitleColumn.ItemIsCompiled = false;

                    AdvObjectItem TaskTypeColumn = Grid.Items.Add("TaskType", ComponentType.PLATFORM_LABEL);
                    TaskTypeColumn.Title = new AdvObjectPart(User.Title(Titles.TASK_TYPE));
                    TaskTypeColumn.ItemWidth = 70;
                    TaskTypeColumn.ItemIsCompiled = false;

                    AdvObjectItem TaskProgramColumn = Grid.Items.Add("TaskProgram", ComponentType.PLATFORM_LABEL);
                    TaskProgramColumn.Title = new AdvObjectPart(User.Title(Titles.PROGRAM));
                    TaskProgramColumn.ItemWidth = 70;
                    TaskProgramColumn.ItemIsCompiled = false;

                    AdvObjectItem TaskOptionColumn = Grid.Items.Add("TaskOption", ComponentType.PLATFORM_LABEL);
                    TaskOptionColumn.Title = new AdvObjectPart(User.Title(Titles.OPTION));
                    TaskOptionColumn.ItemWidth = 70;
                    TaskOptionColumn.ItemIsCompiled = false;

                    AdvObjectItem TaskActionColumn = Grid.Items.Add("TaskAction", ComponentType.PLATFORM_LABEL);
                    TaskActionColumn.Title = new AdvObjectPart(User.Title(Titles.ACTION));
                    TaskActionColumn.ItemWidth = 150;
                    TaskActionColumn.ItemIsCompiled = false;

                    AdvObjectItem TaskUrlColumn = Grid.Items.Add("TaskUrl", ComponentType.PLATFORM_LABEL);
                    TaskUrlColumn.Title = new AdvObjectPart(User.Title(Titles.URL));
                    TaskUrlColumn.ItemWidth = 150;
                    TaskUrlColumn.ItemIsCompiled = false;

                    AdvObjectItem RunButton = Grid.Items.Add("Run", ComponentType.PLATFORM_BUTTON);
                    RunButton.Title = new AdvObjectPart(User.Title(Titles.RUN));
                    // The [TaskCode] placeholder is filled per row, so each row's button carries
                    // its own task code, which Run reads back through BaseDetail.Get("TaskCode").
                    RunButton.Action = User.CreateUrl(RunOption, BaseUrl, "/run/?TaskCode=[TaskCode]");
                    RunButton.ItemWidth = 35;
                    // Run's response is handled as a notification-type call, with 0.8 passed as
                    // both show and hide duration.
                    RunButton.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.ButtonUltraNotification);
                    RunButton.AddAttribute(ItemAttribute.ButtonUltraShowDuration, 0.8);
                    RunButton.AddAttribute(ItemAttribute.ButtonUltraHideDuration, 0.8);

                    using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PLATFORM_PAGE_LINKS))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem ItemBack = PageLinks.Items.Add("Back", ComponentType.PLATFORM_BUTTON, HtmlButtonType.IMAGE_CIRCLE);
                        ItemBack.Action = User.CreateUrl(RunOption, "/admin/repository/");
                        ItemBack.Title = new AdvObjectPart(User.Title(Titles.BACK));
                        ItemBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                        // The compiled page becomes the body of the updater shell, and PageLinks
                        // supplies the Back button. Both objects are still inside their using
                        // blocks while ShowPage runs and are disposed after it returns.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.REPOSITORY_UPDATER), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "", "Repository", "", PageLinks, BaseDetail);
                    }
                }
            }
            else
            {
                using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PLATFORM_PAGE_LINKS))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem ItemBack = PageLinks.Items.Add("Back", ComponentType.PLATFORM_BUTTON, HtmlButtonType.IMAGE_CIRCLE);
                    ItemBack.Action = User.CreateUrl(RunOption, "/admin/repository/");
                    ItemBack.Title = new AdvObjectPart(User.Title(Titles.BACK));
                    ItemBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // ActionMessage was filled by CheckUpdate through its out parameter. Its
                    // ResultType and its Message, passed through User.Message, are given to
                    // ShowNote together with the note text.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.REPOSITORY_UPDATER), UltraPage.ShowNote(User, RunOption, ActionMessage.ResultType, User.Message(ActionMessage.Message), ActionMessage.Note.ToString()), "", "Repository", "", PageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Runs the single task named by the TaskCode request parameter and shows its name, title and
    /// the status that PlatformUpdate.RunTask returns. The Back button calls
    /// ClickCloseDialog("all") instead of linking to a URL.
    /// </summary>
    public static ActionResult Run(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new("Page", ComponentType.PLATFORM_PAGE))
        {
            Page.Items = new AdvObjectItems();

            string TaskCode = BaseDetail.Get("TaskCode");
            // An unknown or missing TaskCode, or no answer from the repository, gives no task: its
            // message is shown.
            using (UserTask UserTask = Repository.GetTask(User, RunOption, User.Business(RunOption), TaskCode, out ActionMessage ActionMessage))
            {
                if (UserTask == null)
                {
                    // Returns a warning notice script instead of a page. The early return still
                    // disposes Page and the null-checked UserTask through their using blocks.
                    return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Error, ActionMessage);
                }
                AdvObjectItem ResultPage = Page.Items.Add("ResultPage", ComponentType.PLATFORM_RESULT_PAGE);
                ResultPage.Items = new AdvObjectItems();
                ResultPage.Class.Append("sp-page");

                AdvObjectItem ItemName = ResultPage.Items.Add("TaskName", ComponentType.PLATFORM_LABEL);
                ItemName.Title = new AdvObjectPart(User.Title(Titles.FILE_NAME));
                ItemName.Value = new ActionResult(UserTask.TaskName);

                AdvObjectItem ItemTitle = ResultPage.Items.Add("TaskTitle", ComponentType.PLATFORM_LABEL);
                ItemTitle.Title = new AdvObjectPart(User.Title(Titles.TASK_TITLE));
                ItemTitle.Value = new ActionResult(UserTask.TaskTitle);

                AdvObjectItem ItemMessage = ResultPage.Items.Add("TaskStatus", ComponentType.PLATFORM_LABEL);
                ItemMessage.Title = new AdvObjectPart(User.Title(Titles.STATUS));
                // The task executes here, while the page is being built, and its ActionResult
                // becomes the Status label's value; a failing task still produces this page, with
                // its result shown as the status.
                ItemMessage.Value = PlatformUpdate.RunTask(User, RunOption, UserTask);

                using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PLATFORM_PAGE_LINKS))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem ItemBack = PageLinks.Items.Add("Back", ComponentType.PLATFORM_BUTTON, HtmlButtonType.IMAGE_CIRCLE);
                    ItemBack.Ultra = ElementUltra.ClickCloseDialog("all");
                    ItemBack.Title = new AdvObjectPart(User.Title(Titles.BACK));
                    ItemBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.REPOSITORY_UPDATER), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "", "Repository", "", PageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Runs the tasks listed by CheckUpdate in list order and shows one grid row per task that
    /// GetTask could fetch. The listed entry supplies only the code and title shown in the row; the
    /// task is fetched again by code before it runs, and a code GetTask cannot resolve is skipped
    /// without a row. The first Error result ends the loop.
    /// </summary>
    public static ActionResult RunAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Data is built row by row in this method and disposed when it ends, after ShowPage has
        // produced the result.
        using (AdvData Data = new())
        {
            using (AdvObjectItem Page = new("Page", ComponentType.PLATFORM_PAGE))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-page");
                ActionMessage ActionMessage;
                using (UserTasks UserTasks = Repository.CheckUpdate(User, RunOption, User.Business(RunOption), out ActionMessage))
                {
                    if (UserTasks != null && UserTasks.Count > 0)
                    {
                        foreach (UserTask UserTaskBase in UserTasks)
                        {
                            // This assignment reuses the outer ActionMessage, so after the loop it
                            // holds the last GetTask message rather than CheckUpdate's; nothing
                            // below reads it.
                            UserTask UserTask = Repository.GetTask(User, RunOption, User.Business(RunOption), UserTaskBase.TaskCode, out ActionMessage);
                            if (UserTask != null)
                            {
                                AdvDataRow Row = new();
                                // The keys added to each row (TaskCode, TaskTitle, TaskStatus,
                                // TaskMessage) are the same names as the grid columns added below.
                                // TaskStatus holds the ResultType and TaskMessage holds the
                                // result's text.
                                Row.Add("TaskCode", UserTaskBase.TaskCode);
                                Row.Add("TaskTitle", UserTaskBase.TaskTitle);
                                ActionResult Result = PlatformUpdate.RunTask(User, RunOption, UserTask);
                                Row.Add("TaskStatus", Result.ResultType);
                                Row.Add("TaskMessage", Result.ToString());
                                Data.Table.Add(Row);
                                // With three listed tasks where the second returns Error, rows are
                                // added for the first two and the third is never run or listed.
                                if (Result.ResultType == ResultType.Error)
                                    break;
                            }
                        }
                        // This marks the data as Ok only when CheckUpdate returned tasks, even if
                        // every GetTask failed and no row was added; with no tasks this line is
                        // skipped.
                        Data.SqlResult.ResultType = ResultType.Ok;
                    }

                    // Grid
                    AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.PLATFORM_GRID);
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = Data;

                    AdvObjectItem RowColumn = Grid.Items.Add("Row", ComponentType.PLATFORM_LABEL);
                    RowColumn.Title = new AdvObjectPart(User.Title(Titles.NO));
                    RowColumn.Value = new ActionResult("[inc(_index)]");
                    RowColumn.Class.Append("sp-center");
                    RowColumn.ItemWidth = 35;

                    AdvObjectItem TaskCodeColumn = Grid.Items.Add("TaskCode", ComponentType.PLATFORM_LABEL);
                    TaskCodeColumn.Title = new AdvObjectPart(User.Title(Titles.TASK_CODE));
                    TaskCodeColumn.ItemWidth = 120;
                    TaskCodeColumn.ItemIsCompiled = false;

                    AdvObjectItem TaskTitleColumn = Grid.Items.Add("TaskTitle", ComponentType.PLATFORM_LABEL);
                    TaskTitleColumn.Title = new AdvObjectPart(User.Title(Titles.TASK_TITLE));
                    TaskTitleColumn.ItemWidth = 150;
                    TaskTitleColumn.ItemIsCompiled = false;

                    AdvObjectItem TaskStatusColumn = Grid.Items.Add("TaskStatus", ComponentType.PLATFORM_LABEL);
                    TaskStatusColumn.Title = new AdvObjectPart(User.Title(Titles.STATUS));
                    TaskStatusColumn.ItemWidth = 150;
                    TaskStatusColumn.ItemIsCompiled = false;

                    AdvObjectItem TaskMessageColumn = Grid.Items.Add("TaskMessage", ComponentType.PLATFORM_LABEL);
                    TaskMessageColumn.Title = new AdvObjectPart(User.Title(Titles.MESSAGE));
                    TaskMessageColumn.ItemWidth = 250;
                    TaskMessageColumn.ItemIsCompiled = false;

                    using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.PLATFORM_PAGE_LINKS))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem ItemBack = PageLinks.Items.Add("Back", ComponentType.PLATFORM_BUTTON, HtmlButtonType.IMAGE_CIRCLE);
                        ItemBack.Ultra = ElementUltra.ClickCloseDialog("all");
                        ItemBack.Title = new AdvObjectPart(User.Title(Titles.BACK));
                        ItemBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.REPOSITORY_UPDATER), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "", "Repository", "", PageLinks, BaseDetail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Asks Repository.CheckLogs for the business's task logs. A non-empty result leads to a
    /// compiled page; null or empty shows CheckLogs' message as a note. The result is returned
    /// without the ShowPage shell or Back link used by the task pages.
    /// </summary>
    public static ActionResult Showlogs(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionMessage ActionMessage;
        using (TaskLogs TaskLogs = Repository.CheckLogs(User, RunOption, User.Business(RunOption), out ActionMessage))
        {
            if (TaskLogs != null && TaskLogs.Count > 0)
            {
                using (AdvObjectItem Page = new("Page", ComponentType.PLATFORM_PAGE))
                {
                    Page.Items = new AdvObjectItems();
                    Page.Class.Append("sp-page");
                    // This Compile call passes the parameter list straight after DrawOption,
                    // without the null argument the task pages pass.
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            else
            {
                return UltraPage.ShowNote(User, RunOption, ActionMessage.ResultType, User.Message(ActionMessage.Message), ActionMessage.Note.ToString());
            }
        }
    }

    /// <summary>
    /// Looks up one log by the LogCode request parameter. When CheckLog returns null, whether the
    /// code is missing or unknown, its message is shown as a note instead.
    /// </summary>
    public static ActionResult Showlog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string LogCode = BaseDetail.Get("LogCode");
        ActionMessage ActionMessage;
        using (TaskLog TaskLog = Repository.CheckLog(User, RunOption, User.Business(RunOption), LogCode, out ActionMessage))
        {
            if (TaskLog != null)
            {
                using (AdvObjectItem Page = new("Page", ComponentType.PLATFORM_PAGE))
                {
                    Page.Items = new AdvObjectItems();
                    Page.Class.Append("sp-page");
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            else
            {
                return UltraPage.ShowNote(User, RunOption, ActionMessage.ResultType, User.Message(ActionMessage.Message), ActionMessage.Note.ToString());
            }
        }
    }

    /// <summary>
    /// Deletes through Repository.DeleteLog and branches on the returned ResultType: only Ok leads
    /// to the compiled page, and any other type shows the ActionMessage that DeleteLog set.
    /// </summary>
    public static ActionResult DeleteLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // SqlResult is read without a null check, so this path relies on DeleteLog returning an
        // object in every case.
        using (SqlResult SqlResult = Repository.DeleteLog(User, RunOption, User.Business(RunOption), out ActionMessage ActionMessage))
        {
            if (SqlResult.ResultType == ResultType.Ok)
            {
                using (AdvObjectItem Page = new("Page", ComponentType.PLATFORM_PAGE))
                {
                    Page.Items = new AdvObjectItems();
                    Page.Class.Append("sp-page");
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            else
            {
                return UltraPage.ShowNote(User, RunOption, ActionMessage.ResultType, User.Message(ActionMessage.Message), ActionMessage.Note.ToString());
            }
        }
    }
}
