/*
 * Static data-access helpers for the user activity log and its log-type table, run on the Platform
 * SQL source. Clear soft-deletes old rows by setting deleted=1 instead of removing them. Load,
 * Loads and Count read from logs.UserLogsInfo. SaveUserLog builds a detail list from the calling
 * user and an optional BaseDetail and passes it to SpInsertUserLogs through the user's business
 * query object. Save keeps one row in logs.UserLogTypes for each UserLogType enum value, keyed by
 * the value's integer.
 */
using Smart;

namespace SmartPlatform
{
    public static class UserLogHandler
    {
        public static SqlResult Clear(AdvUser User, RunOption RunOption, ClearType ClearType)
        {
            string Query = string.Empty;
            // Each branch builds a WHERE clause against the database server's getdate(). Week and
            // Month count back 7 and 30 days, and Year counts back one calendar year. For example,
            // a Week clear run at noon marks every row logged before noon seven days earlier. Any
            // other ClearType leaves Query empty.
            if (ClearType == ClearType.Week)
            {
                Query = "where (logDate < DATEADD(day,-7,getdate()))";
            }
            else if (ClearType == ClearType.Month)
            {
                Query = "where (logDate < DATEADD(day,-30,getdate()))";
            }
            else if (ClearType == ClearType.Year)
            {
                Query = "where (logDate < DATEADD(year,-1,getdate()))";
            }

            // Query is appended straight after 'set deleted=1 ', so an empty Query makes this
            // update mark every row in logs.UserLogs as deleted.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) return Application.Query.RunSQL(User, RunOption, SqlOption, "update logs.UserLogs set deleted=1 " + Query);
        }

        public static int Count(AdvUser User, RunOption RunOption)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                SqlResult AResult = Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select Count(*) as ACount from logs.UserLogsInfo", "ACount");
                // The count comes back in ResultId. -1 means the query did not succeed, which
                // callers can tell apart from a genuine count of 0.
                if (AResult.ResultType == ResultType.Successful) return (int)AResult.ResultId;
                return -1;
            }
        }

        public static AdvData Load(AdvUser User, RunOption RunOption, string UserLogId)
        {
            long AUserLogId;
            // An id that does not parse leaves AUserLogId at 0, so the query asks for UserLogId=0
            // instead of failing. Rows flagged deleted are never returned.
            long.TryParse(UserLogId, out AUserLogId);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * From logs.UserLogsInfo where (UserLogId=" + AUserLogId.ToString() + ")and(deleted=0)");
        }

        public static AdvData Loads(AdvUser User, RunOption RunOption, string Query, string OrderBy, int PageIndex)
        {
            // Query is concatenated directly before 'Order by', so a non-empty Query must start
            // with 'where' and end with a space. PageIndex and Application.MaxRowCount decide
            // which slice of rows is fetched.
            using (SqlPaging Paging = new SqlPaging(PageIndex, Application.MaxRowCount))
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) return Application.Query.ExecSQL(User, RunOption, SqlOption, Paging, "Select * from logs.UserLogsInfo " + Query + "Order by " + OrderBy);
        }

        public static AdvData LoadTypes(AdvUser User, RunOption RunOption)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from logs.UserLogTypes Order by UserLogTypeId");
        }

        public static SqlResult Save(AdvUser User, RunOption RunOption, UserLogType Value)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                SqlOption.LogSave = false;
                using (JsonList ADetail = new JsonObject())
                {
                    ADetail.Append("UserLogTypeId", ((int)Value).ToString(), FieldType.Number);
                    ADetail.Add("LogTypeName", Value.ToString());
                    // Checks whether a row already exists for this enum value. The scalar comes
                    // back empty when it does not.
                    object AId = Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select UserLogTypeId from logs.UserLogTypes where UserLogTypeId=" + ((int)Value).ToString(), "UserLogTypeId").Result;
                    if (string.IsNullOrEmpty(AId.ToString()))
                    {
                        // Each type is stored under its own value, which the log rows' LogTypeId hold.
                        return Application.Query.RunSQL(User, RunOption, SqlOption, "SET IDENTITY_INSERT logs.UserLogTypes ON; insert into logs.UserLogTypes (UserLogTypeId,LogTypeName) Values(" + SqlOption.AddParameter((int)Value) + "," + SqlOption.AddParameter(Value.ToString()) + "); SET IDENTITY_INSERT logs.UserLogTypes OFF");
                    }
                    else
                    {
                        // The row already exists, so ProUpdate matches it by UserLogTypeId and
                        // rewrites LogTypeName from the current enum name.
                        return Application.Query.ProUpdate(User, RunOption, SqlOption, "logs.UserLogTypes", ADetail, "UserLogTypeId");
                    }
                }
            }
        }

        /// <summary>
        /// LogTypeId defaults to "0" when BaseDetail has none, and UserId defaults to the calling
        /// user. A UserId in BaseDetail that fails to parse makes TryParse set AUserId to 0, which
        /// sends the call to the failure branch below.
        /// </summary>
        public static SqlResult SaveUserLog(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            string ALogTypeId = "0";
            if (BaseDetail["LogTypeId"] != null) ALogTypeId = BaseDetail["LogTypeId"].ToString();
            long AUserId = User.UserId;
            if (BaseDetail["UserId"] != null) long.TryParse(BaseDetail["UserId"].ToString(), out AUserId);

            if (AUserId > 0)
            {
                using (JsonList ADetail = new JsonObject())
                {
                    ADetail.Append("UserId", AUserId.ToString(), FieldType.Number);
                    // ProgramId falls back to 0 when the user has no program for this RunOption.
                    if (User.Program(RunOption) != null) ADetail.Append("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Number);
                    else ADetail.Append("ProgramId", "0", FieldType.Number);
                    ADetail.Append("WebLogId", User.WebLogId.ToString(), FieldType.Number);
                    if (BaseDetail["ObjectName"] != null) ADetail.Append("ObjectName", BaseDetail["ObjectName"].ToString());
                    if (BaseDetail["TableName"] != null) ADetail.Append("TableName", BaseDetail["TableName"].ToString());
                    if (BaseDetail["TableField"] != null) ADetail.Append("TableField", BaseDetail["TableField"].ToString());
                    if (BaseDetail["LogNote"] != null) ADetail.Append("LogNote", BaseDetail["LogNote"].ToString());
                    ADetail.Append("LogTypeId", ALogTypeId, FieldType.Number);
                    using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                    {
                        SqlOption.LogMode = LogMode.NoSave;
                        // The insert runs through the business-specific query object. When the
                        // user has no business for this RunOption, nothing is inserted: a system
                        // entry records the action name, user and type, and SaveFault with -1 is
                        // returned.
                        if(User.Business(RunOption)!=null) return User.Business(RunOption).Query().ExecProScaler(User, RunOption, SqlOption, "SpInsertUserLogs", ADetail);
                        else
                        {
                            Application.ApplicationLog.Append(LogType.System, "SaveUserLog", RunOption.ActionName + ":UserId:" + AUserId.ToString() + ":LogTypeId=" + ALogTypeId);
                            return new SqlResult(ResultType.SaveFault, -1, User.Message(Messages.ErrorFindBusiness));
                        }                        
                    }
                }
            }
            else
            {
                // A non-positive UserId is recorded as a warning, including the requested log
                // type, and reported as SaveFault with -1. No row is inserted.
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.None, "SaveUserLog", User.Message(Messages.ErrorFindItem) + "UserId", User.Message(Messages.ErrorFindItem) + "UserId Save LogType:" + ALogTypeId);
                return new SqlResult(ResultType.SaveFault, -1, User.Message(Messages.ErrorFindItem));
            }
        }

        public static AdvData GetLogsByUserId(AdvUser User, RunOption RunOption, string UserId, AdvDataRow ParentData, JsonList BaseDetail)
        {
            long AUserId;
            // An unparsable UserId becomes 0. The SQL text goes through ShortCodes.Compile with
            // ParentData and BaseDetail before it runs. The result has one row per LogTypeId with
            // its count for that user.
            long.TryParse(UserId, out AUserId);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, ShortCodes.Compile(User, RunOption, "Select LogTypeId,Count(*) as LogTypeCount from logs.UserLogsInfo where (UserId=" + AUserId.ToString() + ") Group by LogTypeId", ParentData, BaseDetail));
       }
    }
}
