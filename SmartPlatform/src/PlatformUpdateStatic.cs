/*
 * Test-use task handler that finishes Faulted in both cases. With a non-empty TaskValue it
 * finishes with no message; without one it logs and finishes with ErrorEmptyData. Copy returns a
 * True ActionResult without reading its arguments.
 */
using System.Threading.Tasks;

using Smart;

/// <summary>
/// 測試用
/// </summary>
static class PlatformUpdateStatic
{

    public static TaskResult Run(AdvUser User, RunOption RunOption, BaseTaskInfo Task, JsonList BaseDetail) {
        TaskResult ret = new TaskResult();
        if (Task != null && !string.IsNullOrEmpty(Task.TaskValue)) {
            return ret.Finish(TaskStatus.Faulted);
        }
        else {
            Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
            return ret.Finish(TaskStatus.Faulted, Messages.ErrorEmptyData);
        }
    }

    public static ActionResult Copy(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        return new ActionResult(ResultType.True);
    }
}
