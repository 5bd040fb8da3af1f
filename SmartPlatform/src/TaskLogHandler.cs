/*
 * Reads and writes task log rows in logs.TaskLogs on the platform database, where rows are
 * soft-deleted through a Deleted flag rather than removed. Inserts go through ProInsert with
 * TaskLogId as key, Update flags every live log of one task as deleted, LoadsByTaskId returns one
 * page of a task's live logs, and CountOfTaskLogs counts all live rows. Each call opens and
 * disposes its own platform SqlOption.
 */
using System;
using System.Net.Mail;
using System.Web;
using System.Text.RegularExpressions;

public static class TaskLogHandler
{
	public static SqlResult InsertTaskLogsSp(AdvUser User, RunOption RunOption, JsonList SaveList) {
		using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            return User.Business(RunOption).Query().ProInsert(User, RunOption, sqlOption, "logs.TaskLogs", SaveList, "TaskLogId");
        }
    }
    public static SqlResult Update(AdvUser User, RunOption RunOption, JsonList BaseDetail) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // A missing or non-numeric TaskId becomes 0, so only a parsed long is joined into the
            // statement.
            long TaskId = long.TryParse(BaseDetail["TaskId"]?.ToString(), out long ParsedId) ? ParsedId : 0;
            return User.Business(RunOption).Query().RunSQL(User, RunOption, sqlOption, "update logs.TaskLogs set Deleted=1 where (TaskId=" + TaskId + ")and(Deleted=0)");
        }
    }
    public static AdvData LoadsByTaskId(AdvUser User, RunOption RunOption, JsonList BaseDetail, int PageIndex) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            using (SqlPaging SqlPaging = new SqlPaging(PageIndex, Application.MaxRowCount)) {
                // A null or rejected OrderBy falls back to newest first by TaskLogId.
                string OrderBy = BaseDetail["OrderBy"] == null ? "TaskLogId desc" : OrderByOrDefault(BaseDetail["OrderBy"].ToString(), "TaskLogId desc");
                long TaskId = long.TryParse(BaseDetail["TaskId"]?.ToString(), out long ParsedId) ? ParsedId : 0;
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, SqlPaging, "Select * from logs.TaskLogs where (Deleted=0)and(TaskId=" + TaskId + ") Order by " + OrderBy);
            }
        }
    }
    public static int CountOfTaskLogs(AdvUser User, RunOption RunOption) {
        try {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
                SqlResult SqlResult = Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "SELECT COUNT(1) as ACount  FROM Logs.TaskLogs where Deleted = 0", "ACount");
                if (SqlResult.ResultType == ResultType.Successfully) {
                    return (int)SqlResult.ResultId;
                }
                // -1 marks failure here and when the query throws, so it differs from a real count
                // of 0.
                return -1;
            }
        } catch (Exception) {
            return -1;
        }
    }
    private static string OrderByOrDefault(string OrderBy, string Default) {
        // Accepts only comma-separated names made of letters, digits, underscores, dots or
        // brackets, each optionally followed by asc or desc. For example, "Name desc, TaskLogId"
        // passes, while "Name(1)" returns Default.
        return OrderBy != null && Regex.IsMatch(OrderBy, @"^\s*[\w.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w.\[\]]+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase) ? OrderBy : Default;
    }
}
