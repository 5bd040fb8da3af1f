/*
 * Adds the admin backup section under /admin/backup/, where backups are taken, listed, scheduled
 * and deleted. Draw reads the sub-path and hands it to one handler, or builds a menu page when
 * there is none. Backups are taken by UltraPlatformBackup.CreateDataBase, and each one is recorded
 * in the BusinessBackups table, which LogBackUp shows and Delete marks. A schedule is just a Tasks
 * row whose TaskAction is BaseUrl + "create/". ScheduleInsert writes such rows through the tasks
 * page, ScheduleList reads them, and ScheduleCheck runs the ones that are due.
 */
using System.IO.Compression;

internal static class ManageBackup
{
    /// <summary>
    /// BaseUrl is used to register the action, as the routing base, and to build the TaskAction
    /// string "/admin/backup/create/". Task rows store that string, so changing BaseUrl makes
    /// ScheduleList and ScheduleCheck stop finding existing schedules.
    /// </summary>
    private static string BaseUrl = "/admin/backup/";
    /// <summary>
    /// Registers ManageBackup under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registers the section: its id and name, Draw as the handler, the View, Edit and Delete
        // actions, login required, the admin theme, BaseUrl as its address and its icon.
        ActionItem itm = Application.Add("platform.ManageBackup", "ManageBackup", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/backup.png");
        itm.ActTitle = new AdvObjectPart("language.ManageBackup");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.System;
        InitialBackupSetting();
    }

    //Entry Point 
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The menu links below point to /admin/backup/list/, insert/, log/ and schedule/..., and
        // the cases match those segments. An empty value falls through and draws the menu; any
        // other value returns a parameter error.
        string C = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (C)
        {
            case "insert": return Insert(User, RunOption, BaseDetail);
            // Two paths reach "create": the submit button of the Insert form (Action "/create/")
            // and a scheduled task whose TaskAction is BaseUrl + "create/".
            case "create": return Create(User, RunOption, BaseDetail);
            case "delete": return Delete(User, RunOption, BaseDetail);
            case "list": return ListBackUp(User, RunOption, BaseDetail);
            // Anything under schedule/ goes to a second dispatcher, which reads the next segment.
            case "schedule": return ScheduleBackUp(User, RunOption, BaseDetail);
            case "log": return LogBackUp(User, RunOption, BaseDetail);
            case "": break;
            default: return new(User.Message(Messages.ErrorParameters));
        }
        //Form Object
        using (AdvObjectItem Form = new("Page", ComponentType.Division))
        {
            // The menu has three PageSplit sections: backups, schedules and logs. Each holds a
            // title label and an ItemBox of menu buttons.
            Form.Items = [];
            AdvObjectItem F = Form.Items.Add("Split", LayoutElementType.PageSplit);
            F.Items = [];
            // Button and Buttons are reused for each element. Each Add returns a new child that
            // stays in its parent's Items, so reassigning these locals never removes earlier
            // elements.
            AdvObjectItem Button, Buttons;
            Button = F.Items.Add("Title", ComponentType.Lable);
            Button.Title = new AdvObjectPart(User.Title(Titles.BackupFiles));
            Button.Value = new ActionResult("Backup Database and Files");
            Buttons = F.Items.Add("Buttons", ComponentType.ItemBox);
            Buttons.Items = [];
            Button = Buttons.Items.Add("update", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.Backups));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/list/");
            Button = Buttons.Items.Add("Insert", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/insert/");
            //
            F = Form.Items.Add("Schedule", LayoutElementType.PageSplit);
            F.Items = [];
            Button = F.Items.Add("Schedule", ComponentType.Lable);
            Button.Title = new AdvObjectPart(User.Title(Titles.BackupSchedules));
            Button.Value = new ActionResult("Backup Schedule List");
            Buttons = F.Items.Add("Buttons", ComponentType.ItemBox);
            Buttons.Items = [];
            Button = Buttons.Items.Add("list", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.List));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/schedule/list/");
            Button = Buttons.Items.Add("insert", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/schedule/insert/");
            Button = Buttons.Items.Add("check", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.Check));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/schedule/check/");
            //
            F = Form.Items.Add("Log", LayoutElementType.PageSplit);
            F.Items = [];
            Button = F.Items.Add("Title", ComponentType.Lable);
            Button.Title = new AdvObjectPart(User.Title(Titles.Logs));
            Buttons = F.Items.Add("Buttons", ComponentType.ItemBox);
            Buttons.Items = [];
            Button = Buttons.Items.Add("log", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.List));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/log/");
            //
            using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
            Page_Links.Items = [];
            AdvObjectItem Link = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
            Link.Action = User.CreateUrl(RunOption, "/admin/application/");
            Link.Title = new AdvObjectPart(User.Title(Titles.Back));
            Link.Image = User.CreateIcon(RunOption, "/object/back.png");
            //
            ActionResult Result = UltraPage.ShowPage(User, RunOption, "/admin/backup/",
                User.Title(Titles.Backup), ElementCompiler.Compile(User, RunOption, Form,
                RunOption.DrawOption, null, BaseDetail.GetList()), "",
                "Backup", "", Page_Links, BaseDetail);
            return Result;
        }
    }

    //Form Object
    public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Taking a backup needs Insert access. Without it, an access page is shown that carries
        // this page's address.
        if (!RunOption.CheckAccess(User, AccessRole.Insert))
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.Backup, Titles.BackupManagement, Messages.AccessRestricted, BaseUrl, BaseUrl + "insert/", BaseDetail);
        using (AdvObjectItem Form = new("Form", ComponentType.Form))
        {
            Form.Items = [];
            // The form posts to BaseUrl, and the button's "/create/" action selects the create
            // case in Draw.
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.Lite);
            //
            AdvObjectItem IsFile = Form.Items.Add("IsFiles", ComponentType.CheckBox);
            IsFile.Title = new AdvObjectPart(User.Title(Titles.Files));
            AdvObjectItem IsDatabase = Form.Items.Add("IsDataBase", ComponentType.CheckBox);
            IsDatabase.Title = new AdvObjectPart(User.Title(Titles.Database));
            //
            AdvObjectItem Name = Form.Items.Add("Name", ComponentType.Text);
            Name.Title = new AdvObjectPart(User.Title(Titles.Name));
            AdvObjectItem Comment = Form.Items.Add("Comment", ComponentType.Text);
            Comment.Title = new AdvObjectPart(User.Title(Titles.Comment));
            //
            AdvObjectItem Button = Form.Items.Add("Backup", ComponentType.LinkButton, HtmlButtonType.Submit);
            Button.Title = new AdvObjectPart(User.Title(Titles.NewBackup));
            Button.Action = new ActionResult("/create/");
            Button.Class.Append(PlatformClass.Main);
            Button.AddAttribute(ItemAttribute.AddMode, Ultra_Type.Result);
            Button.AddAttribute(ItemAttribute.Dest, "divBackupMessage");
            //
            AdvObjectItem divBackupMessage = Form.Items.Add("divBackupMessage", ComponentType.Division);
            divBackupMessage.AddAttribute(ItemAttribute.Type, HtmlDivisionType.MiddleEnd.ToString());
            //
            using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
            Page_Links.Items = [];
            AdvObjectItem Link = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
            Link.Action = User.CreateUrl(RunOption, "/admin/backup/");
            Link.Title = new AdvObjectPart(User.Title(Titles.Back));
            Link.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/backup/", User.Title(Titles.Backup),
                ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()),
                "", "backup", "", Page_Links, BaseDetail);
        }
    }

    public static ActionResult Create(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A backup task (TaskAction /admin/backup/create/) runs as the business's task user, the system user.
        if (!User.IsSystemUser && !RunOption.CheckAccess(User, AccessRole.Insert))
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.Backup, Titles.BackupManagement, Messages.AccessRestricted, BaseUrl, BaseUrl + "create/", BaseDetail);
        // The FunctionResult of CreateDataBase becomes the whole response. When the request comes
        // from the Insert form, it lands in divBackupMessage.
        return new(UltraPlatformBackup.CreateDataBase(User, RunOption, User.Business(RunOption)));
    }

    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Deleting needs Delete access and shows DeleteRestricted when it is missing.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.Backup, Titles.BackupManagement, Messages.DeleteRestricted, BaseUrl, BaseUrl + "delete/", BaseDetail);
        // A backup of the log (BusinessBackupId) loses its file and is marked deleted.
        long.TryParse(BaseDetail.Get("BusinessBackupId"), out long BusinessBackupId);
        using AdvSql Sql = new(SqlSource.Platform, "BusinessBackups");
        Sql.Append("BusinessBackupId", BusinessBackupId, FieldType.Integer);
        // Only rows with Deleted false match. A second delete of the same backup therefore stops
        // at the Read check with RecordNotDetail.
        Sql.Append("Deleted", false, FieldType.NotDelete);
        using AdvData Backup = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        if (!Backup.Read())
            return new(User.Message(Messages.RecordNotDetail));
        // Backslashes become forward slashes before the files API is called. For example,
        // "files\backup\a.zip" becomes "files/backup/a.zip".
        string Address = Backup["BackupAddress"].ToString().Replace('\\', '/');
        // A file that is already gone does not stop the row from being marked deleted below.
        if (Application.Files.Exists(User, RunOption, Address))
            Application.Files.Delete(User, RunOption, Address);
        using AdvSql Update = new(SqlSource.Platform, "BusinessBackups");
        Update.AddField("Deleted", true, FieldType.Boolean);
        Update.Append("BusinessBackupId", BusinessBackupId, FieldType.Integer);
        if (Application.Query.RunSQL(User, RunOption, Update.SqlOption, Update.CreateUpdate()).ResultType != ResultType.Success)
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.DeleteFailed));
        // On success the notice is followed by a script that opens the log page again, so the
        // deleted row drops out of the list that holds the delete link.
        return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Delete), User.Message(Messages.DeletedSuccessfully)).Append(JavaScript.ShowPage(BaseUrl + "log/", ""));
    }

    public static ActionResult ListBackUp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using AdvFiles Files = Application.Files.Files(User, RunOption, "/files/backup/", "*.*", System.IO.SearchOption.AllDirectories);
        using AdvObjectItem Grid = new("Grid", ComponentType.DataGrid);
        Grid.Items = [];
        // The column names FileName, FileLength and FileLastWriteTime must match the fields of the
        // rows built by BusinessFileHandler.ToData.
        Grid.Items.Add("FileName", ComponentType.Column).Title = new AdvObjectPart(User.Title(Titles.Name));
        Grid.Items.Add("FileLength", ComponentType.Column).Title = new AdvObjectPart(User.Title(Titles.Size));
        Grid.Items.Add("FileLastWriteTime", ComponentType.Column).Title = new AdvObjectPart(User.Title(Titles.Date));
        Grid.Data = BusinessFileHandler.ToData(User, RunOption, Files);
        using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
        Page_Links.Items = [];
        AdvObjectItem Link = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
        Link.Action = User.CreateUrl(RunOption, "/admin/backup/");
        Link.Title = new AdvObjectPart(User.Title(Titles.Back));
        Link.Image = User.CreateIcon(RunOption, "/object/back.png");
        return UltraPage.ShowPage(User, RunOption, BaseUrl +"list/", User.Title(Titles.Backup),
            ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "", "backup", "", Page_Links, BaseDetail);
    }
    
    public static ActionResult ScheduleBackUp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Reads the segment after backup/schedule/, the same way Draw reads the segment after
        // BaseUrl.
        string C = Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultAdminUrl + "backup/schedule/");
        switch (C)
        {
            // "list" returns ScheduleList's compiled grid without a page around it. Only the empty
            // case below wraps that grid in a full page.
            case "list": return ScheduleList(User, RunOption, BaseDetail);
            case "insert": return ScheduleInsert(User, RunOption, BaseDetail);
            case "check": return ScheduleCheck(User, RunOption, BaseDetail);
            case "": break;
            default: return new(User.Message(Messages.ErrorParameters));
        }
        using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
        Page_Links.Items = [];
        AdvObjectItem Link = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
        Link.Action = User.CreateUrl(RunOption, "/admin/backup/");
        Link.Title = new AdvObjectPart(User.Title(Titles.Back));
        Link.Image = User.CreateIcon(RunOption, "/object/back.png");
        return UltraPage.ShowPage(User, RunOption, "/admin/backup/", User.Title(Titles.Backup),
            ScheduleList(User, RunOption, BaseDetail), "", "backup", "", Page_Links, BaseDetail);
    }

    /// <summary>
    /// The backup schedules are the task scheduler's tasks whose action is this page's create.
    /// </summary>
    public static ActionResult ScheduleList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using AdvSql Sql = new(SqlSource.Platform, "Tasks");
        // Schedules are found by an exact TaskAction value. ScheduleCheck, in contrast, compares
        // TaskAction without regard to case.
        Sql.Append("TaskAction", BaseUrl + "create/", FieldType.Text);
        Sql.Append("Deleted", false, FieldType.NotDelete);
        using AdvObjectItem Grid = new("Grid", ComponentType.DataGrid);
        Grid.Items = [];
        // The tasks are read through the business's own query object, while Delete uses
        // Application.Query.
        Grid.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        AdvObjectItem Item = Grid.Items.Add("Row", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.No));
        // Bracketed values are filled for each row: [inc(_Index)] numbers the rows, and [TaskId]
        // in the button URLs below passes this row's task to the task log and edit pages.
        Item.Value = new("[inc(_Index)]");
        Item = Grid.Items.Add("TaskName", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.Title));
        Item = Grid.Items.Add("OccurTime", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.StartTime));
        Item = Grid.Items.Add("StartDate", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.StartDate));
        Item = Grid.Items.Add("EndDate", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.EndDate));
        Item = Grid.Items.Add("LastDate", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.LastRun));
        Item = Grid.Items.Add("Log", ComponentType.Button, HtmlButtonType.Button);
        Item.Title = new AdvObjectPart(User.Title(Titles.Log));
        Item.Action = User.CreateUrl(RunOption, "/admin/task/log/?TaskId=[TaskId]");
        Item = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
        Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
        Item.Action = User.CreateUrl(RunOption, "/admin/task/edit/?TaskId=[TaskId]");
        return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
    }

    /// <summary>
    /// A new task that runs this page's create, saved by the tasks page (/admin/task/save/).
    /// </summary>
    public static ActionResult ScheduleInsert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Insert))
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.Backup, Titles.BackupManagement, Messages.AccessRestricted, BaseUrl, BaseUrl + "schedule/insert/", BaseDetail);
        using (AdvObjectItem Form = new("Form", ComponentType.Form))
        {
            Form.Items = [];
            // The form posts to /admin/task/, and the button's "/save/" action makes the tasks
            // page save the row. The hidden TaskAction is what ties the new task to Create and
            // lets ScheduleList find it.
            Form.Action = User.CreateUrl(RunOption, "/admin/task/");
            Form.Class.Append(PlatformClass.Lite);
            //
            AdvObjectItem Field = Form.Items.Add("TaskAction", ComponentType.Hidden);
            Field.Value = new ActionResult(BaseUrl + "create/");
            Field = Form.Items.Add("TaskName", ComponentType.Text);
            Field.Title = new AdvObjectPart(User.Title(Titles.Name));
            Field.Value = new ActionResult(User.Title(Titles.Backup));
            Field = Form.Items.Add("OccurTime", ComponentType.Text);
            Field.Title = new AdvObjectPart(User.Title(Titles.StartTime));
            // The defaults are a start time of 00:00 and a date range from AdvDate.FirstYear to
            // AdvDate.LastYear of the current date. Both dates are shown in the user's zone and
            // calendar.
            Field.Value = new ActionResult("00:00");
            Field = Form.Items.Add("StartDate", ComponentType.Text);
            Field.Title = new AdvObjectPart(User.Title(Titles.StartDate));
            Field.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), AdvDate.FirstYear(User.CalendarType(RunOption), DateTime.Now), false));
            Field = Form.Items.Add("EndDate", ComponentType.Text);
            Field.Title = new AdvObjectPart(User.Title(Titles.EndDate));
            Field.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), AdvDate.LastYear(User.CalendarType(RunOption), DateTime.Now), false));
            //
            AdvObjectItem Button = Form.Items.Add("Save", ComponentType.LinkButton, HtmlButtonType.Submit);
            Button.Title = new AdvObjectPart(User.Title(Titles.Save));
            Button.Action = new ActionResult("/save/");
            Button.Class.Append(PlatformClass.Main);
            Button.AddAttribute(ItemAttribute.AddMode, Ultra_Type.Result);
            Button.AddAttribute(ItemAttribute.Dest, "divScheduleMessage");
            // This division receives the result of the save, as named by the Dest attribute above.
            Form.Items.Add("divScheduleMessage", ComponentType.Division);
            //
            using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
            Page_Links.Items = [];
            AdvObjectItem Link = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
            Link.Action = User.CreateUrl(RunOption, "/admin/backup/");
            Link.Title = new AdvObjectPart(User.Title(Titles.Back));
            Link.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "schedule/insert/", User.Title(Titles.BackupSchedules),
                ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "", "backup", "", Page_Links, BaseDetail);
        }
    }

    /// <summary>
    /// Takes now the backups whose schedules are due (SpSelectTask), and notes each as run in its
    /// task and its task log, as the task scheduler does.
    /// </summary>
    public static ActionResult ScheduleCheck(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Result starts as a success with no text, and each backup that runs adds a line to it.
        ActionResult Result = new(ResultType.Success);
        using (SqlOption SQLO = new(SqlSource.Platform))
        using (JsonList Detail = new JsonArray())
        using (AdvData Items = User.Business(RunOption).Query().ExecPro(User, RunOption, SQLO, "SpSelectTask", Detail))
        {
            while (Items.Read())
            {
                // Tasks with any other action are skipped here and left to the task scheduler.
                if (!string.Equals(Items["TaskAction"].ToString(), BaseUrl + "create/", StringComparison.OrdinalIgnoreCase))
                    continue;
                // The task is updated before the backup runs. The order of steps is: update the
                // task, take the backup, then write the log row.
                ProgramTaskHandler.Update(User, RunOption, Items["TaskId"].ToString());
                using FunctionResult Backup = UltraPlatformBackup.CreateDataBase(User, RunOption, User.Business(RunOption));
                using JsonList TaskLog = new JsonArray();
                TaskLog.Add("TaskId", Items["TaskId"].ToString());
                TaskLog.Add("LogState", 1);
                // LogDate is passed unquoted as getdate(), so the database sets the time. LogState
                // is always 1, and the backup's text goes into LogNote.
                TaskLog.Add("LogDate", "getdate()", FieldType.NoQuote);
                TaskLog.Add("LogNote", Backup.ToString());
                TaskLog.Add("Deleted", false, FieldType.Number);
                TaskLogHandler.InsertTaskLogsSp(User, RunOption, TaskLog);
                // For example, a task named "Nightly" adds the line "Nightly: " + the backup text
                // + "<br/>".
                Result.Append(Items["TaskName"] + ": " + Backup.ToString() + "<br/>");
            }
        }
        // If no due task matched, nothing was appended, and the user gets RecordNotDetail instead
        // of an empty success.
        if (Result.IsNullOrEmpty())
            return new(User.Message(Messages.RecordNotDetail));
        return Result;
    }

    /// <summary>
    /// The backups taken (BusinessBackups), each with its state and a delete link.
    /// </summary>
    public static ActionResult LogBackUp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using AdvObjectItem Grid = new("Grid", ComponentType.DataGrid);
        Grid.Items = [];
        // The grid columns below must match the field names in the rows from
        // BusinessBackupHandler.Loads.
        Grid.Data = BusinessBackupHandler.Loads(User, RunOption);
        AdvObjectItem Item = Grid.Items.Add("Row", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.No));
        Item.Value = new("[inc(_Index)]");
        Item = Grid.Items.Add("BackupName", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
        Item = Grid.Items.Add("BackupAddress", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.Address));
        Item = Grid.Items.Add("BackupDate", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.Date));
        Item = Grid.Items.Add("BackupStatus", ComponentType.ComboBox);
        Item.Title = new AdvObjectPart(User.Title(Titles.State));
        // The combo box gets its choices from the BackupStatus enum, so the stored status is shown
        // by its name.
        Item.Data = Code.ToData(User, RunOption, typeof(BackupStatus));
        Item = Grid.Items.Add("BackupSize", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.Size));
        // The raw BackupSize value is passed through the DigitalStorage converter with the 'auto'
        // option before display.
        Item.Value = new("[Converter(DigitalStorage,'auto',BackupSize)]");
        Item = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
        // Each row's BusinessBackupId goes into the query string, where Delete reads it with
        // TryParse.
        Item.Action = User.CreateUrl(RunOption, BaseUrl + "delete/?BusinessBackupId=[BusinessBackupId]");
        using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
        Page_Links.Items = [];
        AdvObjectItem Link = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
        Link.Action = User.CreateUrl(RunOption, "/admin/backup/");
        Link.Title = new AdvObjectPart(User.Title(Titles.Back));
        Link.Image = User.CreateIcon(RunOption, "/object/back.png");
        return UltraPage.ShowPage(User, RunOption, BaseUrl + "log/", User.Title(Titles.Logs),
            ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "", "backup", "", Page_Links, BaseDetail);
    }
    
    /// <summary>
    /// Initial calls this method. Its body is empty, so the call does nothing at present.
    /// </summary>
    public static void InitialBackupSetting()
    {
        //Nothing
    }
}
