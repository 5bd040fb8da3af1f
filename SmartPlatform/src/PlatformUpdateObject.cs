/*
 * Imports an object definition carried in a task's TaskValue into the current program, with
 * Replace set to Auto. On success it reopens the imported object by the id the import returned and
 * serializes it to JSON, then finishes RanToCompletion with no message. A failed import is logged
 * and finishes Faulted with the localized result type and note. A null task or empty TaskValue is
 * logged and Faulted before any import.
 */
using System.Threading.Tasks;
using Smart;

/// <summary>
/// 實做PlatformUpdateObject
/// </summary>
public class PlatformUpdateObject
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
            using (ImportOption option = new ImportOption())
            {
                // Replace is set on the option before it is handed to ImportObject, so the import
                // sees it.
                option.Replace = ReplaceType.Auto;
                //取出Program物件
                ProgramInfo tParent = User.Program(RunOption);
                //將檔案中的Sql指令匯入上層
                SqlResult tResult = PlatformTransfer.ImportObject(User, RunOption, tParent, option, Task.TaskValue);
                if ((tResult.ResultType == ResultType.True))
                {
                    // The object is opened by the id the import reported in ResultId, cast to int.
                    using (AdvObject res = ObjectHandler.Open(User, RunOption, (int)tResult.ResultId, false, false))
                    {
                        // The opened object and its JSON are both disposed as these using blocks
                        // exit, after the result has been built.
                        using (Json Value = ObjectHandler.SaveToJson(User, RunOption, res, out ActionMessage action))
                        {
                            return ret.Finish(TaskStatus.RanToCompletion);
                        }
                    }
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
                    // The note has the form "Error:" + localized result-type text + ":" + the
                    // import's note.
                    return ret.Finish(TaskStatus.Faulted, Messages.ErrorEmptyData, "Error:" + User.Message(Code.Message(tResult.ResultType)) + ":" + tResult.Note);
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
