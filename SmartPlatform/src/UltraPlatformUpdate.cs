
/*
 * Runs a stored user task named by the [TASKCODE] tag. The code is compiled when
 * Code.CheckShortCode accepts it, looked up for the current business, and passed to
 * PlatformUpdate.RunTask. Each non-success path writes an error log that includes the RunOption
 * JSON before returning.
 */
#pragma warning disable 0219

/*
*******************************************************************************
* UltraPlatformUpdate
*******************************************************************************
*/

public static class UltraPlatformUpdate
{
    /// <summary>
    /// Дуудагдах төлөв байгаа. Action гэдэг Command нь төлөв чиг үүрэгтэй үйлдлийг хэлнэ
    /// </summary>
    public static FunctionResult Draw(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string TaskCode = Code.GetTagBetween(UltraCode, "[TASKCODE]", "[/TASKCODE]");

        if (Code.CheckShortCode(TaskCode)) TaskCode = ShortCodes.Compile(User, RunOption, TaskCode, DataRow, BaseDetail);
        // An empty code, whether the tag was missing or compiled to nothing, skips the lookup and
        // falls to the final warning.
        if (!string.IsNullOrEmpty(TaskCode))
        {
            UserTask Task = Repository.GetTask(User, RunOption, User.Business(RunOption), TaskCode, out ActionMessage Action);
            if (Task != null)
            {
                FunctionResult Result = new FunctionResult(PlatformUpdate.RunTask(User, RunOption, Task));
                if (Result.ResultType != ResultType.Success)
                {
                    // A failed run is logged with the empty-data message, but the run's own result
                    // is still what the caller gets.
                    Application.Savelog(User, RunOption, LogType.Error, Result.ResultType, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
                }

                return Result;
            }

            // An unknown task code produces the same log entry and warning as an empty code.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Warning, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
            return new FunctionResult(ResultType.Warning, User.Message(Messages.ErrorEmptyData));
        }

        Application.Savelog(User, RunOption, LogType.Error, ResultType.Warning, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
        return new FunctionResult(ResultType.Warning, User.Message(Messages.ErrorEmptyData));
    }
}
