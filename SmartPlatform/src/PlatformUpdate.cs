using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

/// <summary>
/// Runs the platform's update tasks. Initial registers one handler per task type (the
/// PlatformUpdate* classes); a task runs each of its items through the handler of the item's
/// type, and a task without items runs as one item.
/// </summary>
public static class PlatformUpdate
{
    static Dictionary<TaskType, BaseOnTask> Actions = new Dictionary<TaskType, BaseOnTask>();

    public static void Initial()
    {
        Add(TaskType.DataBase, PlatformUpdateDataBase.Run);
        Add(TaskType.Program, PlatformUpdateProgram.Run);
        Add(TaskType.Plugin, PlatformUpdatePlugin.Run);
        Add(TaskType.Static, PlatformUpdateStatic.Run);
        Add(TaskType.Object, PlatformUpdateObject.Run);
        Add(TaskType.Command, PlatformUpdateCommand.Run);
        Add(TaskType.ActionButton, PlatformUpdateCommand.Run);
    }

    /// <summary>
    /// The first handler registered for a task type wins.
    /// </summary>
    public static void Add(TaskType Type, BaseOnTask Action)
    {
        if (!Actions.ContainsKey(Type))
            Actions.Add(Type, Action);
    }

    /// <summary>
    /// Runs one task item through the handler of its type.
    /// </summary>
    public static TaskResult RunItem(AdvUser User, RunOption RunOption, BaseTaskInfo Item, JsonList BaseDetail)
    {
        if (Item == null)
            return new TaskResult().Finish(TaskStatus.Faulted, Messages.ErrorEmptyData);
        if (!Actions.TryGetValue(Item.TaskType, out BaseOnTask Action))
        {
            Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorNotFindAction, RunOption.SaveToJson(User, Item.TaskType.ToString()));
            return new TaskResult().Finish(TaskStatus.Faulted, Messages.ErrorNotFindAction, Item.TaskType.ToString());
        }
        try
        {
            return Action(User, RunOption, Item, BaseDetail) ?? new TaskResult().Finish(TaskStatus.Faulted, Messages.ErrorEmptyData);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorInternal, Titles.Task, Messages.ErrorInParser, RunOption.SaveToJson(User, ex.Message));
            return new TaskResult().Finish(TaskStatus.Faulted, Messages.ErrorInParser, ex.Message);
        }
    }

    /// <summary>
    /// Runs the task's items in order and stops at the first one that does not run to
    /// completion; that item's result is the task's result. A task without items runs as one
    /// item.
    /// </summary>
    public static TaskResult Run(AdvUser User, RunOption RunOption, BaseTask Task)
    {
        if (Task == null)
        {
            Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
            return new TaskResult().Finish(TaskStatus.Faulted, Messages.ErrorEmptyData);
        }
        using JsonObject BaseDetail = new JsonObject();
        BaseDetail.Add("TaskCode", Task.TaskCode);
        BaseDetail.Add("TaskName", Task.TaskName);
        if (Task.Count == 0)
            return RunItem(User, RunOption, Task, BaseDetail);

        TaskResult Result = null;
        var Items = Task.GetEnumerator();
        while (Items.MoveNext())
        {
            Result = RunItem(User, RunOption, Items.Current, BaseDetail);
            if (Result.TaskStatus != TaskStatus.RanToCompletion)
                return Result;
        }
        return Result ?? new TaskResult().Finish(TaskStatus.RanToCompletion, Messages.Succussed);
    }

    /// <summary>
    /// Runs a task and reports it as an ActionResult: Success with the task's message when it ran
    /// to completion, Error otherwise.
    /// </summary>
    public static ActionResult RunTask(AdvUser User, RunOption RunOption, BaseTask Task)
    {
        TaskResult Result = Run(User, RunOption, Task);
        string Text = (Result.Message != null ? User.Message(Result.Message) : Result.TaskStatus.ToString());
        if (!string.IsNullOrEmpty(Result.Note))
            Text += " " + Result.Note;
        if (Result.TaskStatus == TaskStatus.RanToCompletion)
            return new ActionResult(ResultType.Success, Text);
        return new ActionResult(ResultType.Error, Text);
    }

    /// <summary>
    /// Runs a SQL script against the query target: the script is cut into its batches at the "GO"
    /// lines, as SQL Server scripts are written, and each batch runs in turn.
    /// </summary>
    public static SqlResults RunSql(AdvUser User, RunOption RunOption, AdvQueryBase Query, string FileName, string Sql)
    {
        if (Query == null || string.IsNullOrWhiteSpace(Sql))
        {
            SqlResults Empty = new SqlResults();
            Empty.Add(string.IsNullOrEmpty(FileName) ? "Script" : FileName, new SqlResult(ResultType.Empty, User.Message(Messages.ErrorEmptyData)));
            return Empty;
        }
        string[] Batches = Regex.Split(Sql, @"^\s*GO\s*(?:--.*)?$", RegexOptions.Multiline | RegexOptions.IgnoreCase)
            .Where(B => !string.IsNullOrWhiteSpace(B))
            .ToArray();
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Query.RunSQLs(User, RunOption, Option, Batches);
        }
    }

    /// <summary>
    /// Unpacks a zip package into the platform folder Desc. Source is a platform file, or a web
    /// address that is downloaded first.
    /// </summary>
    public static TaskResult DeCompress(AdvUser User, RunOption RunOption, string Source, string Desc)
    {
        TaskResult Result = new TaskResult();
        if (string.IsNullOrEmpty(Source) || string.IsNullOrEmpty(Desc))
        {
            Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
            return Result.Finish(TaskStatus.Faulted, Messages.ErrorEmptyData);
        }
        try
        {
            byte[] Package;
            if (Uri.TryCreate(Source, UriKind.Absolute, out Uri Url) && (Url.Scheme == Uri.UriSchemeHttp || Url.Scheme == Uri.UriSchemeHttps))
            {
                using HttpClient Client = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
                Package = Client.GetByteArrayAsync(Url).GetAwaiter().GetResult();
            }
            else
            {
                if (!Platform.PlatformFiles.Exists(User, RunOption, Source))
                    return Result.Finish(TaskStatus.Faulted, Messages.ErrorFindFile, Source);
                Package = Platform.PlatformFiles.ReadBytes(User, RunOption, Source);
            }
            int Count = 0;
            using (MemoryStream Stream = new MemoryStream(Package))
            using (ZipArchive Zip = new ZipArchive(Stream, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry Entry in Zip.Entries)
                {
                    string Name = Entry.FullName.Replace('\\', '/');
                    // Folder entries and names that climb out of the target are skipped.
                    if (string.IsNullOrEmpty(Entry.Name) || Name.Split('/').Contains(".."))
                        continue;
                    using MemoryStream Content = new MemoryStream();
                    using (Stream EntryStream = Entry.Open())
                        EntryStream.CopyTo(Content);
                    string Target = UltraUrl.Combine(Desc, Name);
                    string Directory = Target.Contains('/') ? Target.Substring(0, Target.LastIndexOf('/') + 1) : Desc;
                    if (!Platform.PlatformFiles.DirectoryExists(User, RunOption, Directory))
                        Platform.PlatformFiles.CreateDirectory(User, RunOption, Directory);
                    AdvResult Write = Platform.PlatformFiles.Write(User, RunOption, Target, Content.ToArray(), false);
                    if (Write != null && Write.ResultType != ResultType.OK && Write.ResultType != ResultType.Success)
                        return Result.Finish(TaskStatus.Faulted, Messages.ErrorInSaveFile, Target);
                    Count++;
                }
            }
            return Result.Finish(TaskStatus.RanToCompletion, Messages.Succussed, Count.ToString());
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorInternal, Titles.Task, Messages.ErrorInParser, RunOption.SaveToJson(User, ex.Message));
            return Result.Finish(TaskStatus.Faulted, Messages.ErrorInParser, ex.Message);
        }
    }
}
