/*
 * Runs a stored task named in the command. Draw reads [TASKCODE], compiles it when
 * Code.CheckShortCode accepts it, looks the task up for the current business through
 * Repository.GetTask and passes it to PlatformUpdate.RunTask. An empty code and an unknown task
 * both log a warning and return EmptyData with the ErrorEmptyData message.
 */
using System.Net.Http.Headers;

public static class UltraUpdate
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string newTaskCode = Code.GetTagBetween(UltraCode, "[TASKCODE]", "[/TASKCODE]");
        if (Code.CheckShortCode(newTaskCode))
        {
            newTaskCode = ShortCodes.Compile(User, RunOption, newTaskCode, DataRow, BaseDetail);
        }        

        if (!string.IsNullOrEmpty(newTaskCode))
        {
            UserTask item = Repository.GetTask(User, RunOption, User.Business(RunOption), newTaskCode, out ActionMessage actionMessage);
            if (item != null)
            {
                ActionResult Result = PlatformUpdate.RunTask(User, RunOption, item);
                // A failed run is logged as a warning with RunOption serialised to JSON, but the
                // task's own result is still returned to the caller.
                if (Result.ResultType != ResultType.Success)
                {
                    Application.Savelog(User, RunOption, LogType.Warning, Result.ResultType, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
                }
                return Result;
            }

            Application.Savelog(User, RunOption, LogType.Warning, ResultType.EmptyData, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
            return new ActionResult(ResultType.EmptyData, User.Message(Messages.ErrorEmptyData)); 
        }
        Application.Savelog(User, RunOption, LogType.Warning, ResultType.EmptyData, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
        return new ActionResult(ResultType.EmptyData, User.Message(Messages.ErrorEmptyData));
    }
}
