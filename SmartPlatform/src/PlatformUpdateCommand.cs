using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// Runs the steps of the install, upgrade and repair pages (the Command and ActionButton tasks) by
/// their action. ReadData reads what the step's name says: the settings file, the platform's
/// models, the install data (InstallFile) that the application and the program start from, or the
/// upgrade's task list.
/// </summary>
static class PlatformUpdateCommand
{
    /// <summary>
    /// The first rows of a new database, read by InstallApplication and InstallProgram.
    /// </summary>
    public static string InstallFile = "/platform/install.json";
    public static string UpgradeFile = "/upgrade/upgrade.json";

    public static TaskResult Run(AdvUser User, RunOption RunOption, BaseTaskInfo Task, JsonList BaseDetail)
    {
        TaskResult Result = new TaskResult();
        switch (Task.TaskAction)
        {
            case "Start":
            case "Readiness":
                if (Application.ReadyQuery(User, RunOption))
                    return Result.Finish(TaskStatus.RanToCompletion, Messages.Succussed);
                return Result.Finish(TaskStatus.Faulted, Messages.ErrorDatabase);
            case "Verification":
                return PlatformVerificaion.Verify(User, RunOption);
            case "Save":
                return Finish(Result, PlatformHandler.Save(User, RunOption, Platform.Information()));
            case "Restart":
                // The host stops; its start command brings it up again on the database as it is now.
                if (Application.OnRestart == null)
                    return Result.Finish(TaskStatus.Faulted, Messages.ErrorNotFindAction, Task.TaskAction);
                Application.OnRestart(User, RunOption, new Parameters());
                return Result.Finish(TaskStatus.RanToCompletion, Messages.Succussed);
            case "Backup":
                string DataName = BusinessHandler.DatabaseName(User, RunOption).Result?.ToString();
                return Finish(Result, DatabaseHandler.Backup(User, RunOption, Application.Query, DataName,
                    Platform.PlatformFiles.MapPath(User, "/backup/" + DataName + "-" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak")));
            case "ReadData":
                switch (Task.TaskName)
                {
                    case "InstallSetting":
                        return ReadSetting(User, RunOption, Result);
                    case "InstallPlatform":
                        TaskResult Verify = PlatformVerificaion.Verify(User, RunOption);
                        if (Verify.TaskStatus != TaskStatus.RanToCompletion)
                            return Verify;
                        return Finish(Result, PlatformHandler.Save(User, RunOption, Platform.Information()));
                    case "InstallApplication":
                    case "InstallProgram":
                        using (JsonList Data = Read(User, RunOption, InstallFile, out ActionMessage Message))
                        {
                            if (Data == null)
                                return Result.Finish(TaskStatus.Faulted, Messages.ErrorFindFile, InstallFile + " " + Message?.Note);
                            return Task.TaskName == "InstallApplication" ? InstallApplication(User, RunOption, Data, Result) : InstallProgram(User, RunOption, Data, Result);
                        }
                    default:
                        return ReadUpgrade(User, RunOption, Result);
                }
        }
        return Result.Finish(TaskStatus.Faulted, Messages.ErrorNotFindAction, Task.TaskAction);
    }

    static JsonList Read(AdvUser User, RunOption RunOption, string FileName, out ActionMessage Message)
    {
        Message = null;
        if (!Platform.PlatformFiles.Exists(User, RunOption, FileName))
            return null;
        return JsonParser.Parser(Platform.PlatformFiles.ReadText(User, RunOption, FileName), out Message);
    }

    static TaskResult Finish(TaskResult Result, SqlResult Sql)
    {
        if (Sql.ResultType == ResultType.Success)
            return Result.Finish(TaskStatus.RanToCompletion, Messages.Succussed, Sql.Note);
        return Result.Finish(TaskStatus.Faulted, Messages.ErrorInSave, Sql.Note);
    }

    static TaskResult Finish(TaskResult Result, SqlResults Results)
    {
        foreach (SqlResult Item in Results)
        {
            if (Item.ResultType != ResultType.Success)
                return Result.Finish(TaskStatus.Faulted, Messages.ErrorInSave, Results.Note);
        }
        return Result.Finish(TaskStatus.RanToCompletion, Messages.Succussed, Results.Note);
    }

    /// <summary>
    /// Reads the settings file again and opens the database that its ConnectionString names; the
    /// page stays in the mode it started in until the host is started again.
    /// </summary>
    static TaskResult ReadSetting(AdvUser User, RunOption RunOption, TaskResult Result)
    {
        ApplicationMode Mode = Application.ApplicationMode;
        bool Read = Application.Start(User, RunOption, Application.PhysicalPath) && Application.InitialAppConnection(User, RunOption, Application.ConnectionName, out _);
        Application.ApplicationMode = Mode;
        if (Read && Application.ReadyQuery(User, RunOption))
            return Result.Finish(TaskStatus.RanToCompletion, Messages.Succussed);
        return Result.Finish(TaskStatus.Faulted, Messages.ErrorDatabase, Application.ConnectionName);
    }

    /// <summary>
    /// The application, its classes, roles and settings, as ApplicationInfo writes them out; a
    /// database that has its application keeps it.
    /// </summary>
    static TaskResult InstallApplication(AdvUser User, RunOption RunOption, JsonList Data, TaskResult Result)
    {
        if (ApplicationHandler.Open(User, RunOption) != null)
            return Result.Finish(TaskStatus.RanToCompletion, Messages.ErrorExist, "Application");
        using (ApplicationInfo Info = new ApplicationInfo(Data["Application"]?.Items))
        {
            SqlResults Results = new SqlResults();
            Results.Add("Application", ApplicationHandler.Save(User, RunOption, Info));
            Info.Load(User, RunOption, Data);
            Results.Add("Items", ApplicationHandler.Saves(User, RunOption, Info));
            return Finish(Result, Results);
        }
    }

    /// <summary>
    /// The programs, the businesses that hold them, the groups (of a class, by its name) and their
    /// users (of a group, by its name, with their first password); a database that has a business
    /// keeps it.
    /// </summary>
    static TaskResult InstallProgram(AdvUser User, RunOption RunOption, JsonList Data, TaskResult Result)
    {
        if (BusinessHandler.Count(User, RunOption) > 0)
            return Result.Finish(TaskStatus.RanToCompletion, Messages.ErrorExist, "Businesses");
        SqlResults Results = new SqlResults();
        List<ProgramInfo> Programs = new List<ProgramInfo>();
        Dictionary<string, UserGroup> Groups = new Dictionary<string, UserGroup>(System.StringComparer.OrdinalIgnoreCase);
        int BusinessId = 0;
        foreach (JsonItem Item in Data["Programs"].Items)
        {
            ProgramInfo Program = new ProgramInfo(Item.Items);
            Program.ProgramId = (int)Results.Add("Program " + Program.ProgramName, ProgramHandler.Save(User, RunOption, Program)).ResultId;
            Programs.Add(Program);
        }
        foreach (JsonItem Item in Data["Businesses"].Items)
        {
            using BusinessInfo Business = new BusinessInfo(Item.Items) { BusinessId = -1 };
            BusinessId = (int)Results.Add("Business " + Business.BusinessName, BusinessHandler.Save(User, RunOption, Business)).ResultId;
            foreach (ProgramInfo Program in Programs)
                Results.Add("Business " + Business.BusinessName + " " + Program.ProgramName, BusinessProgramHandler.Save(User, RunOption, BusinessId, Program));
        }
        foreach (JsonItem Item in Data["Groups"].Items)
        {
            UserGroup Group = new UserGroup(Item.Items) { BusinessId = BusinessId, ParentId = 0 };
            Group.GroupClass = ApplicationClassHandler.GetByName(User, RunOption, Item.Items["ClassName"]?.ToString());
            Group.GroupId = Results.Add("Group " + Group.GroupName, GroupHandler.Save(User, RunOption, Group)).ResultId;
            Groups[Group.GroupName] = Group;
        }
        foreach (JsonItem Item in Data["Users"].Items)
        {
            using UserInfo Person = new UserInfo(Item.Items) { UserId = -1 };
            Groups.TryGetValue(Item.Items["ParentName"]?.ToString() ?? "", out UserGroup Group);
            Person.ParentId = Group?.GroupId ?? 0;
            Person.UserClass = Group?.GroupClass?.ApplicationClassId;
            Results.Add("User " + Person.UserName, UserHandler.Save(User, RunOption, Person));
            Results.Add("Password " + Person.UserName, UserHandler.UpdatePassword(User, RunOption, Person.UserId.ToString(), Item.Items["UserPass"]?.ToString()));
        }
        return Finish(Result, Results);
    }

    /// <summary>
    /// The upgrade's steps: the tasks listed in UpgradeFile join the page's task list after this
    /// one, each run by the handler of its type.
    /// </summary>
    static TaskResult ReadUpgrade(AdvUser User, RunOption RunOption, TaskResult Result)
    {
        using (JsonList Data = Read(User, RunOption, UpgradeFile, out ActionMessage Message))
        {
            if (Data == null)
                return Result.Finish(TaskStatus.Faulted, Messages.ErrorFindFile, UpgradeFile + " " + Message?.Note);
            foreach (JsonItem Item in Data)
                Application.Tasks.Add(new ApplicationTask(Item.Items));
            return Result.Finish(TaskStatus.RanToCompletion, Messages.Succussed, Data.Count.ToString());
        }
    }
}
