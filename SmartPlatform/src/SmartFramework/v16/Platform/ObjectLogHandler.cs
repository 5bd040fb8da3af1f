/*
 * Reads, adds and deletes entries of the object log. Reads go to the logs.ObjectLogsInfo view,
 * SaveLog writes through the SpInsertObjLogs procedure, and Delete removes rows from
 * logs.ObjectLogs. Some calls use Application.Query and others the current business's Query(), so
 * User.Business(RunOption) must return a business for those.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
namespace SmartFramework.v16.Platform
{
    /// <summary>
    /// ObjectLogs
    /// </summary>
    public static class ObjectLogHandler
    {
        /// <summary>
        /// Returns -1 both when Application.ReadyQuery is false and when the query fails; on
        /// success the count is taken from ResultId.
        /// </summary>
        public static int Count(AdvUser User, RunOption RunOption)
        {
            if (Application.ReadyQuery(User, RunOption))
            {
                using (SqlOption Sql = new SqlOption(SqlSource.Platform))
                {


                    SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql, "Select Count(1) as Acount From logs.ObjectLogsInfo where Deleted=0", "Acount");
                    if (Result.ResultType == ResultType.Success)
                    {
                        return (int)Result.ResultId;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            else
            {
                return -1;
            }
        }

        public static AdvData Load(AdvUser User, RunOption RunOption, string ObjectLogId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "Select top 1 * From Logs.ObjectLogsInfo where ObjectLogId=N'" + ObjectLogId?.Replace("'", "''") + "'");
            }
        }
        public static AdvData LoadByWebLog(AdvUser User, RunOption RunOption, string WebLogId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                // Returns every log row written under this web log id, and a null id becomes N''.
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, "Select * From logs.ObjectLogsInfo where WebLogId=N'" + WebLogId?.Replace("'", "''") + "'");
            }
        }

        /// <summary>
        /// Query is text placed right after the view name, so it must start with a where clause or
        /// be empty for all rows. The page index comes from BaseDetail and the page size from
        /// Application.MaxRowCount.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, StringBuilder Query, JsonList BaseDetail)
        {

            SqlPaging Paging = new SqlPaging(Code.GetPageIndex(BaseDetail), Application.MaxRowCount);
            string OrderBy = BaseDetail["OrderBy"] == null ? "ObjectLogId desc" : BaseDetail["OrderBy"].ToString();
            // OrderBy may hold only word characters, spaces, commas, dots and square brackets. For
            // example, LogTime desc, UserId passes, while any value with a quote, semicolon or
            // parenthesis falls back to ObjectLogId desc.
            if (!Regex.IsMatch(OrderBy, @"^[\w\s,\.\[\]]+$"))
            {
                OrderBy = "ObjectLogId desc";
            }
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {

                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, Paging, "Select * from logs.ObjectLogsInfo " + Query?.ToString() + " Order by " + OrderBy);
            }
        }

        /// <summary>
        /// Adds one row to logs.ObjectLogs for the running object through SpInsertObjLogs.
        /// </summary>
        public static SqlResult SaveLog(AdvUser User, RunOption RunOption, int ObjectOptionId, string LogText)
        {
            using (DetailList Detail = new DetailList())
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                Detail.Add("WebLogId", User.WebLogId, FieldType.Number);
                Detail.Add("UserId", User.UserId, FieldType.Number);
                Detail.Add("BusinessId", User.BusinessId, FieldType.Number);
                Detail.Add("ProgramId", RunOption.ProgramId, FieldType.Number);
                // ObjectId is 0 when no object is running.
                Detail.Add("ObjectId", RunOption.Object != null ? RunOption.Object.ObjectId : 0, FieldType.Number);
                Detail.Add("ObjectOptionId", ObjectOptionId, FieldType.Number);
                // Only the local time of day is stored, e.g. 14:05:09, and LogSql and LogAction
                // are always 0 here.
                Detail.Add("LogTime", DateTime.Now.ToString("HH:mm:ss"), FieldType.nvarchar);
                Detail.Add("LogSql", 0, FieldType.Number);
                Detail.Add("LogAction", 0, FieldType.Number);
                Detail.Add("LogText", LogText, FieldType.nvarchar);
                return Application.Query.ExecProScaler(User, RunOption, Sql, "SpInsertObjLogs", Detail);
            }
        }

        /// <summary>
        /// Query is appended as the where clause of a delete on logs.ObjectLogs. A null or empty
        /// Query leaves no where clause, so every row in the table is deleted.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, StringBuilder Query)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {

                return User.Business(RunOption).Query().RunSQL(User, RunOption, Sql, "Delete From logs.ObjectLogs " + Query?.ToString());
            }
        }
    }

}
