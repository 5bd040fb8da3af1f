/*
 * Installs a plugin through PluginHandler.Install, reopens the installed object by the returned id
 * and serializes it. Success is reported with an MD5 of the JSON text. TaskValue must be non-empty
 * for the install to run, but Install itself is passed an empty string. A failed install is logged
 * and Faulted with the localized result type. A null serialization is Faulted with the
 * ActionMessage's message and note.
 */
using System.Threading.Tasks;

using Smart;

/// <summary>
/// 
/// </summary>
static class PlatformUpdatePlugin
{
    /// <summary>
    /// Run
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Task"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static TaskResult Run(AdvUser User, RunOption RunOption, BaseTaskInfo Task, JsonList BaseDetail) {
        TaskResult ret = new TaskResult();
        if (Task != null && !string.IsNullOrEmpty(Task.TaskValue)) {
            // The empty string is what reaches Install; TaskValue is only checked, never passed.
            SqlResult tResult = PluginHandler.Install(User, RunOption, "");
            if ((tResult.ResultType == ResultType.True)) {
                using (AdvObject res = ObjectHandler.Open(User, RunOption, (int)tResult.ResultId, false, false)) {
                    using (Json Value = ObjectHandler.SaveToJson(User, RunOption, res, out ActionMessage action)) {
                        if (Value != null) {
                            // The note is "OK:" followed by Code.Md5 of the serialized JSON text,
                            // so two runs producing identical JSON give identical notes.
                            return ret.Finish(TaskStatus.RanToCompletion, Messages.SuccessSave, "OK:" + Code.Md5(Value.SaveToJson()));
                        }
                        else {
                            // This branch reads action, the out value SaveToJson filled, to
                            // explain why no JSON came back.
                            return ret.Finish(TaskStatus.Faulted, action.Message, action.Note.ToString());
                        }
                    }
                }
            }
            else {
                Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
                return ret.Finish(TaskStatus.Faulted, Code.Message(tResult.ResultType), "Error:" + User.Message(Code.Message(tResult.ResultType)) + ":" + tResult.Note);
            }
        }
        else {
            Application.Savelog(User, RunOption, LogType.NotWork, ResultType.Parameter, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
            return ret.Finish(TaskStatus.Faulted, Messages.ErrorEmptyData);
        }
    }
}
