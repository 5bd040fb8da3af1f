/*
 * Talks to the repository web service under BaseUrl for one business: it reports the installed
 * platform, plugins and programs, fetches update tasks and saves task logs. GetData assembles the
 * installation snapshot that CheckUpdate and GetTasks post, while GetTask and SaveTaskLog send
 * only the business code and the task code. Each request is serialized as a JSON object with
 * double-quoted strings and posted through WebService with IsCompile off. The part of the reply
 * named by ResultTag becomes WebResult.Result. Failures come back as null with an ActionMessage,
 * or as an error SqlResult, and caught exceptions are written to the application log.
 */
using System;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Threading.Tasks;

public static class Repository
{
    /// <summary>
    /// Every endpoint here, such as "/check/" or "/Task/Log/Save/", is joined onto this root with
    /// UltraUrl.Combine. The root is computed once from PlatformDefault.WebSiteApp when the type is
    /// initialized.
    /// </summary>
    private static string BaseUrl = PlatformDefault.WebSiteApp + "/Services/Repository/";

    /// <summary>
    /// Builds the installation snapshot. It holds the business code, a Platform object with the
    /// application, platform and database versions, a Plugins array with one object per plugin, and
    /// a Programs array.
    /// </summary>
    private static JsonList GetData(AdvUser User, RunOption RunOption, Business Business)
    {
        JsonList JsonData = new JsonArray();
        JsonData.Add("BusinessGuid", Business.BusinessCode);

        // Add returns the new entry. Setting its Type to Object and giving it its own Items makes
        // it a nested object rather than the empty string it was created with.
        var PlatformItem = JsonData.Add("Platform", "");
        PlatformItem.Type = DataType.Object;
        PlatformItem.Items = new JsonArray();
        PlatformItem.Items.Add("ApplicationVersion", Application.ApplicationVersion);
        PlatformItem.Items.Add("PlatformVersion", Platform.PlatformVersion);
        PlatformItem.Items.Add("DataBaseVersion", Application.DataBaseVersion);

        var Plugins = JsonData.Add("Plugins", "");
        Plugins.Type = DataType.Array;
        Plugins.Items = new JsonArray();
        foreach (var Plugin in Application.Plugins)
        {
            // Append with an empty name and value adds an unnamed array element, which is then
            // turned into an object holding one plugin's fields.
            var PluginItem = Plugins.Items.Append("", "");
            PluginItem.Items = new JsonArray();
            PluginItem.Type = DataType.Object;
            PluginItem.Items.Add("PluginCode", Plugin.PluginCode);
            PluginItem.Items.Add("PluginName", Plugin.PluginName);
            PluginItem.Items.Add("PluginStatus", Plugin.PluginStatus);
            PluginItem.Items.Add("PluginVersion", Plugin.PluginVersion);
        }

        var Programs = JsonData.Add("Programs", "");
        Programs.Type = DataType.Array;
        Programs.Items = new JsonArray();
        foreach (var Program in Application.Programs)
        {
            // Programs flagged ProgramSystemic are left out of the snapshot.
            if (!Program.ProgramSystemic)
            {
                var ProgramItem = Programs.Items.Append("", "");
                ProgramItem.Items = new JsonArray();
                ProgramItem.Type = DataType.Object;
                ProgramItem.Items.Add("ProgramName", Program.ProgramName);
                ProgramItem.Items.Add("ProgramTitle", Program.ProgramTitle);
                ProgramItem.Items.Add("ProgramCode", Program.ProgramCode);
                // Version and edition keys are written only when they are set, so a program
                // without them carries just its name, title and code.
                if (Program.ProgramVersion != null)
                {
                    ProgramItem.Items.Add("ProgramVersion", Program.ProgramVersion.ToString());
                }
                if (Program.ProgramEdition != null)
                {
                    ProgramItem.Items.Add("ProgramEdition", Program.ProgramEdition.ToString());
                }
            }
        }
        return JsonData;
    }

    /// <summary>
    /// Posts the snapshot to /check/ and turns each returned element into a UserTask. If the
    /// service result is not Successful, the caller gets null and the service's own message. If an
    /// exception is thrown, the caller gets null and ErrorInProcess, and the exception is logged
    /// under Titles.Repository.
    /// </summary>
    public static UserTasks CheckUpdate(AdvUser User, RunOption RunOption, Business Business, out ActionMessage Message)
    {
        try
        {
            using (JsonList JsonData = GetData(User, RunOption, Business))
            {
                // ResultTag "Result.Items" makes WebResult.Result the items array itself, so the
                // loop below walks the tasks directly.
                WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/check/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')) { IsCompile = false, ResultTag = "Result.Items" }.Run(User, RunOption, new JsonObject());

                if (WebResult.ResultType == ResultType.Successful)
                {
                    var Tasks = new UserTasks();

                    foreach (var Item in WebResult.Result)
                    {
                        // Each element's Items holds one task's fields. An empty array gives an
                        // empty UserTasks with a success message, not null.
                        Tasks.Add(new UserTask(User, RunOption, Item.Items));
                    }
                    Message = new ActionMessage(ResultType.Successful, Messages.Success);
                    return Tasks;
                }
                Message = new ActionMessage(WebResult);
                return null;
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Repository, Messages.ErrorInProcess, RunOption.SaveToJson(User, ex.Message));
            Message = new ActionMessage(ResultType.Error, Messages.ErrorInProcess, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Fetches one task by its code. With ResultTag "Result", the whole result is handed to the
    /// UserTask constructor as that task's fields.
    /// </summary>
    public static UserTask GetTask(AdvUser User, RunOption RunOption, Business Business, string TaskCode, out ActionMessage Message)
    {
        try
        {
            using (JsonList JsonData = new JsonArray())
            {
                JsonData.Add("BusinessGuid", Business.BusinessCode);
                JsonData.Add("TaskCode", TaskCode);

                WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/task/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')) { IsCompile = false, ResultTag = "Result" }.Run(User, RunOption, new JsonObject());

                if (WebResult.ResultType == ResultType.Successful)
                {
                    Message = new ActionMessage(ResultType.Successful, Messages.Success);
                    return new UserTask(User, RunOption, WebResult.Result);
                }
                Message = new ActionMessage(WebResult);
                return null;
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Task, Messages.ErrorInProcess, RunOption.SaveToJson(User, ex.Message));
            Message = new ActionMessage(ResultType.Error, Messages.ErrorInProcess, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Lists the tasks for this installation. Like CheckUpdate, it builds the list only when the
    /// result is successful.
    /// </summary>
    public static UserTasks GetTasks(AdvUser User, RunOption RunOption, Business Business, out ActionMessage Message)
    {
        try
        {
            using (JsonList JsonData = GetData(User, RunOption, Business))
            {
                // Sends the same snapshot as CheckUpdate, but to /tasks/ and with ResultTag
                // "Result", so here the elements of Result itself are the tasks.
                WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/tasks/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')) { IsCompile = false, ResultTag = "Result" }.Run(User, RunOption, new JsonObject());
                if (WebResult != null && WebResult.ResultType == ResultType.Successful)
                {
                    var Tasks = new UserTasks();

                    foreach (var Item in WebResult.Result)
                    {
                        Tasks.Add(new UserTask(User, RunOption, Item.Items));
                    }
                    Message = new ActionMessage(ResultType.Successful, Messages.Success);
                    return Tasks;
                }
                Message = new ActionMessage(WebResult);
                return null;
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Task, Messages.ErrorInProcess, RunOption.SaveToJson(User, ex.Message));
            Message = new ActionMessage(ResultType.Error, Messages.ErrorInProcess, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Records a task's outcome on the service, with LogStatus sent as its integer value typed
    /// FieldType.Int. Any non-null reply produces a SqlResult with the reply's ResultType and a
    /// count of 1, whatever that type is. A null reply or an exception produces Error with -1 and
    /// the ErrorInParser message.
    /// </summary>
    public static SqlResult SaveTaskLog(AdvUser User, RunOption RunOption, Business Business, string TaskCode, TaskStatus LogStatus, string LogMessage)
    {
        try
        {
            using (JsonList JsonData = new JsonArray())
            {
                JsonData.Add("BusinessGuid", Business.BusinessCode);
                JsonData.Add("TaskCode", TaskCode);
                JsonData.Add("LogStatus", (int)LogStatus, FieldType.Int);
                JsonData.Add("LogMessage", LogMessage);

                WebServiceResult WebResult = new WebService(WebServiceType.JSON, UltraUrl.Combine(BaseUrl, "/Task/Log/Save/"), "", DetailCompiler.SaveToJson(JsonData, DataType.Object, '\"')) { IsCompile = false, ResultTag = "Result" }.Run(User, RunOption, new JsonObject());
                if (WebResult != null)
                {
                    return new SqlResult(WebResult.ResultType, 1, User.Message(Code.Message(WebResult.ResultType)));
                }
                return new SqlResult(ResultType.Error, -1, User.Message(Messages.ErrorInParser));
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Task, Messages.ErrorInProcess, RunOption.SaveToJson(User, ex.Message));
            return new SqlResult(ResultType.Error, -1, User.Message(Messages.ErrorInParser));
        }
    }

    /// <summary>
    /// Returns at once with a Successful message and a new TaskLog, without building or sending a
    /// request. The catch path also returns a new TaskLog, so callers get an object either way and
    /// must read the message to tell the outcomes apart.
    /// </summary>
    public static TaskLog CheckLog(AdvUser User, RunOption RunOption, Business business, string logCode, out ActionMessage message)
    {
        try
        {
            message = new ActionMessage(ResultType.Successful);
            return new TaskLog();
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Task, Messages.ErrorInProcess, RunOption.SaveToJson(User, ex.Message));
            message = new ActionMessage(ResultType.Error, Messages.Error, ex.Message);
            return new TaskLog();
        }
    }

    /// <summary>
    /// Follows the same shape as CheckLog for a collection: a Successful message and a new
    /// TaskLogs, with no request sent.
    /// </summary>
    public static TaskLogs CheckLogs(AdvUser User, RunOption RunOption, Business business, out ActionMessage message)
    {
        try
        {
            message = new ActionMessage(ResultType.Successful);
            return new TaskLogs();
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Task, Messages.ErrorInProcess, RunOption.SaveToJson(User, ex.Message));
            message = new ActionMessage(ResultType.Error, Messages.Error, ex.Message);
            return new TaskLogs();
        }
    }

    /// <summary>
    /// Reports Successful and returns a default SqlResult without sending anything.
    /// </summary>
    public static SqlResult DeleteLog(AdvUser User, RunOption RunOption, Business business, out ActionMessage message)
    {
        try
        {
            message = new ActionMessage(ResultType.Successful);
            return new SqlResult();
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Task, Messages.ErrorInProcess, RunOption.SaveToJson(User, ex.Message));
            message = new ActionMessage(ResultType.Error, Messages.Error, ex.Message);
            return new SqlResult();
        }
    }
}
