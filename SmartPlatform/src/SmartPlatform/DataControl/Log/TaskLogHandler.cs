/*
 * Inserts, soft-deletes and pages rows of the logs.TaskLogs table. Each method opens its own
 * platform SqlOption in a using block and runs through User.Business(RunOption).Query(). The
 * TaskId and OrderBy values from the DetailList are normalised before they are joined into SQL
 * text.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SmartPlatform.DataControl.Log
{
    public static class TaskLogHandler
    {
        /// <summary>
        /// Matches only comma-separated column names, each optionally followed by asc or desc, such
        /// as "SaveDate desc, TaskLogId".
        /// </summary>
        private static readonly Regex OrderByPattern = new Regex(@"^\s*\w+(\s+(asc|desc))?(\s*,\s*\w+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase);

        private static string TaskIdOf(DetailList BaseDetail)
        {
            // A missing or non-numeric TaskId, such as "12x", becomes "0".
            return long.TryParse(BaseDetail["TaskId"]?.ToString(), out long TaskId) ? TaskId.ToString(CultureInfo.InvariantCulture) : "0";
        }

        public static SqlResult InsertTaskLogsSp(AdvUser User, RunOption RunOption, DetailList SaveList)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "logs.TaskLogs", SaveList, "TaskLogId");
            }
        }

        public static SqlResult Update(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Sets Deleted=1 on the task's live rows rather than removing them.
                return User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, "update logs.TaskLogs set Deleted=1 where (TaskId=" + TaskIdOf(BaseDetail) + ")and(Deleted=0)");
            }
        }

        public static AdvData LoadsByTaskId(AdvUser User, RunOption RunOption, DetailList BaseDetail, int PageIndex)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // The page size is Application.MaxRowCount.
                using (SqlPaging SqlPaging = new SqlPaging(PageIndex, Application.MaxRowCount))
                {
                    // An absent or non-matching OrderBy falls back to the newest TaskLogId first.
                    var OrderBy = (BaseDetail["OrderBy"] == null || !OrderByPattern.IsMatch(BaseDetail["OrderBy"].ToString())) ? "TaskLogId desc" : BaseDetail["OrderBy"].ToString();
                    return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, SqlPaging, "Select * from logs.TaskLogs where (Deleted=0)and(TaskId=" + TaskIdOf(BaseDetail) + ") Order by " + OrderBy);
                }
            }
        }

    }
}
