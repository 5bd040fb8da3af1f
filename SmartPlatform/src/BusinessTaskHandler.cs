/*
 * Reads business task rows from the BusinessTasks table and converts a task to Json.
 */
using SmartFramework;
using System;

public static class BusinessTaskHandler
{
    public static AdvData Loads(AdvUser User, RunOption RunOption, int businessId)
    {
        using SqlOption? Option = new SqlOption(SqlSource.Platform);

        return Application.Query.ExecSQL(User, RunOption, Option, "Select * From BusinessTasks where (Deleted=0)");
    }
    /// <summary>
    /// Returns null for a non-numeric id or when no live row has that id. The id is parsed to an
    /// int before it goes into the query text.
    /// </summary>
    public static BusinessTask LoadById(AdvUser User, RunOption RunOption, string BusinessTaskId)
    {
        using SqlOption? Option = new SqlOption(SqlSource.Platform);

        if (!int.TryParse(BusinessTaskId, out int taskId))
        {
            return null;
        }
        AdvData? Result = Application.Query.ExecSQL(User, RunOption, Option, "Select * From BusinessTasks where (Deleted=0) And BusinessTaskId=" + taskId);
        if (Result.Read())
        {
            return new BusinessTask(Result.RowToDetail());
        }
        return null;
    }

    /// <summary>
    /// Converts the task to Json and tags it as DataType.Json; the message is always
    /// SuccessOperation.
    /// </summary>
    public static Json SaveToJson(AdvUser user, RunOption runOption, BusinessTask businessTask, out ActionMessage message)
    {
        Json Result = businessTask.ToJson();
        Result.Type = DataType.Json;

        message = new ActionMessage(ResultType.SuccessOperation, Messages.Success);

        return Result;
    }

}
