/*
 * Runs the SQL text carried in a task's TaskValue against the current program's query through
 * PlatformUpdate.RunSql and maps the outcome to a TaskResult. True and Empty both finish
 * RanToCompletion, the Empty case with the note "OK:Empty". Any other result is logged, stored as
 * a message on RunOption and finishes Faulted. A null task or empty TaskValue is logged and
 * Faulted before anything runs.
 */
using System.Threading.Tasks;
using Smart;

/// <summary>
/// 更新上層DataModel
/// </summary>
static class PlatformUpdateDataBase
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
        TaskResult ret = new TaskResult();
        if (Task != null && !string.IsNullOrEmpty(Task.TaskValue))
        {
            // The Platform SqlOption stays open for the whole run and is disposed when any branch
            // returns.
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                SqlResults tResult = PlatformUpdate.RunSql(User, RunOption, User.Program(RunOption).Query(User, RunOption), "", Task.TaskValue);
                if ((tResult.ResultType == ResultType.True))
                {
                    return ret.Finish(TaskStatus.RanToCompletion, Messages.Succussed, tResult.Note);
                }
                else if (tResult.ResultType == ResultType.Empty)
                {
                    // An empty result still counts as completion, so a script that affects nothing
                    // does not fault the task.
                    return ret.Finish(TaskStatus.RanToCompletion, Code.Message(tResult.ResultType), "OK:Empty");
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
                    // Besides the returned note, the failure text is kept on RunOption under
                    // "Message" as a memo field, for code that reads RunOption afterwards.
                    RunOption.AddVariable("Message", User.Message(Messages.ErrorInSave) + ":" + tResult.Note.ToString(), FieldType.Memo);
                    return ret.Finish(TaskStatus.Faulted, Messages.ErrorEmptyData, "Error:" + User.Message(Messages.ErrorInParser) + ":" + tResult.Note);
                }
            }
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
            return ret.Finish(TaskStatus.Faulted, Messages.ErrorEmptyData);
        }
    }
}
