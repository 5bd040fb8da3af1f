/*
 * Dispatches a program-update task by its TaskAction to one of three steps. "check" asks
 * RepositoryProgram.SyncRelease about the selected program and succeeds when it returns anything.
 * "checkdata" loads the data models for the current business and program version, then finishes
 * Faulted with ErrorNotFindData. "rundata" decompresses a package from TaskUrl into TaskValue,
 * reloads programs and businesses, and runs every extracted file as SQL against each business's
 * program. Unknown actions and a null task are logged and Faulted.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.DirectoryServices;

using Smart;

/// <summary>
/// 實做PlatformUpdateProgram
/// </summary>
static class PlatformUpdateProgram
{
    /// <summary>
    /// 執行工作
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Task"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static TaskResult Run(AdvUser User, RunOption RunOption, BaseTaskInfo Task, JsonList BaseDetail)
    {
        if (Task != null)
        {
            // The selected program is read once here and passed to check and checkdata; rundata
            // looks up each business's own program instead.
            ProgramInfo SelectProgram = User.Program(RunOption);
            // Matching lowercases the action first, so "CheckData" and "CHECKDATA" both reach
            // CheckData.
            switch (Task.TaskAction.ToLower())
            {
                case "check":
                    return Check(User, RunOption, Task, BaseDetail, SelectProgram);
                case "checkdata":
                    return CheckData(User, RunOption, Task, BaseDetail, SelectProgram);
                case "rundata":
                    return RunData(User, RunOption, Task, BaseDetail);
                default:
                    Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorNotFindAction, RunOption.SaveToJson(User));
                    return new TaskResult().Finish(TaskStatus.Faulted, Messages.ErrorNotFindAction);
            }
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
            return new TaskResult().Finish(TaskStatus.Faulted, Messages.ErrorEmptyData);
        }
    }

    /// <summary>
    /// 執行工作
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Task"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static TaskResult Check(AdvUser User, RunOption RunOption, BaseTaskInfo Task, JsonList BaseDetail, ProgramInfo SelectProgram)
    {
        TaskResult ret = new TaskResult();
        // Only a null return counts as failure; the contents of a non-null Syncs are not inspected
        // here.
        Syncs Value = RepositoryProgram.SyncRelease(User, RunOption, SelectProgram);
        if (Value != null)
        {
            return ret.Finish(TaskStatus.RanToCompletion);
        }
        else
        {
            // Value is null on this branch, so Value?.Note yields null and the logged and returned
            // messages end with a bare colon.
            Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorNotEqualKey, Value?.Note);
            RunOption.AddVariable("Message", User.Message(Messages.ErrorNotEqualKey) + ":" + Value?.Note, FieldType.Memo);
            return ret.Finish(TaskStatus.Faulted, Messages.ErrorNotEqualKey, User.Message(Messages.ErrorNotEqualKey) + ":" + Value?.Note);
        }
    }

    /// <summary>
    /// 檢查DataModel語法正確
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Task"></param>
    /// <param name="BaseDetail"></param>
    /// <param name="SelectProgram"></param>
    /// <returns></returns>
    public static TaskResult CheckData(AdvUser User, RunOption RunOption, BaseTaskInfo Task, JsonList BaseDetail, ProgramInfo SelectProgram)
    {
        TaskResult ret = new TaskResult();
        // Without a selected program there is no program code or version to query, so it faults
        // before calling the repository.
        if (SelectProgram == null)
        {
            return ret.Finish(TaskStatus.Faulted, Messages.Error, "Error:" + User.Message(Messages.Error) + ":Not get Program Task");
        }

        // The version is passed as text, taken from ProgramVersion.ToString().
        RepositoryProgram.GetDataModels(User, RunOption, User.Business(RunOption).BusinessCode, SelectProgram.ProgramCode, SelectProgram.ProgramVersion.ToString());
        return ret.Finish(TaskStatus.Faulted, Messages.ErrorNotFindData, User.Message(Messages.ErrorNotFindData));
    }

    /// <summary>
    /// 執行DataModel語法
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Task"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static TaskResult RunData(AdvUser User, RunOption RunOption, BaseTaskInfo Task, JsonList BaseDetail)
    {
        // Empty TaskUrl or TaskValue leave these as empty strings, so DeCompress always receives
        // non-null text.
        string tSource = "";
        string tDesc = "";
        if (!string.IsNullOrEmpty(Task.TaskUrl))
        {
            tSource = Task.TaskUrl;
        }
        if (!string.IsNullOrEmpty(Task.TaskValue))
        {
            tDesc = Task.TaskValue;
        }
        // A DeCompress result that is not RanToCompletion is returned unchanged; a completed one
        // may later be downgraded.
        TaskResult ret = PlatformUpdate.DeCompress(User, RunOption, tSource, tDesc);
        if (ret.TaskStatus == TaskStatus.RanToCompletion)
        {
            //重新讀取Application
            ApplicationInitial.InitialProgram(User, RunOption);
            // Programs are reinitialized before businesses are loaded. Each business not yet
            // initialized is initialized with the true flag before its program is read.
            Businesses tBusiness = BusinessHandler.Loads(User, RunOption);
            // Files are listed once, recursively and with every name, under the extraction folder,
            // and the same list is replayed for every business.
            using (AdvFiles tFiles = Platform.PlatformFiles.Files(User, RunOption, tDesc, "*.*", SearchOption.AllDirectories))
            {
                SqlResults tSqlResults = new SqlResults();
                bool tFailed = false;
                foreach (Business sItem in tBusiness)
                {
                    if (!sItem.IsInitial)
                    {
                        sItem.Initial(User, RunOption, true);
                    }
                    // A business with no program is skipped entirely, so none of its files are
                    // run.
                    if (sItem.Program(User, RunOption) != null)
                    {
                        // Every file runs for every business with a program: two such businesses
                        // and three files make six RunSql calls, and one non-True result among
                        // them faults the task.
                        foreach (AdvFile sItem2 in tFiles)
                        {
                            //更新DataModel
                            ActionResult vBase = Platform.PlatformFiles.OpenFile(User, RunOption, sItem2.FileAddress, ActionCache.None, out ActionMessage sMessage);
                            // Each call replaces tSqlResults; any non-True result is remembered
                            // in tFailed.
                            tSqlResults = PlatformUpdate.RunSql(User, RunOption, sItem.Program(User, RunOption).Query(User,RunOption), sItem2.FileName, vBase.ToString());
                            if (tSqlResults.ResultType != ResultType.True)
                            {
                                tFailed = true;
                            }
                        }
                    }
                }
                // Any failed file for any business downgrades ret to Faulted.
                if (tFailed)
                {
                    ret.TaskStatus = TaskStatus.Faulted;
                }
                else if (tSqlResults.ResultType == ResultType.True)
                {
                    // Reached only when nothing failed and the last run returned True. If no file
                    // ran at all, ret keeps the RanToCompletion it already had from DeCompress.
                    ret.TaskStatus = TaskStatus.RanToCompletion;
                }
            }
            return ret;
        }
        else
        {
            return ret;
        }
    }
}
