/*
 * Maintains service log rows: writes go to logs.ServiceLogs, while single and paged reads come
 * from logs.ServiceLogsInfo. Rows can be flagged through LogSelect, marked deleted by age and
 * counted. Caller sort text is checked by OrderByOrDefault before use.
 */
using System;
using System.Text.RegularExpressions;

public static class ServiceLogHandler
{
    public static SqlResult Active(AdvUser User, RunOption RunOption, string ServiceLogId) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            long Id = long.TryParse(ServiceLogId, out long ParsedId) ? ParsedId : 0;
            // A non-numeric id becomes 0, and top(1) limits the update to a single row.
            return Application.Query.RunSQL(User, RunOption, sqlOption, "update top(1) logs.ServiceLogs Set LogSelect=1 where ServiceLogId=" + Id);
        }
    }
    /// <summary>
    /// Week and Month mark rows deleted when their logDate is older than 7 or 30 days. Any other
    /// ClearType marks every row.
    /// </summary>
    public static SqlResult Clear(AdvUser User, RunOption RunOption, ClearType ClearType) {
        string Query = "";
        if (ClearType == ClearType.Week) {
            Query = "where (logDate < DATEADD(day,-7,getdate()))";
        } else if (ClearType == ClearType.Month) {
            Query = "where (logDate < DATEADD(day,-30,getdate()))";
        }
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            return Application.Query.RunSQL(User, RunOption, sqlOption, "update logs.ServiceLogs set deleted=1 " + Query);
        }
    }
    
    public static int Count(AdvUser User, RunOption RunOption) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            SqlResult SqlResult = Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "Select Count(1) as ACount from logs.ServiceLogs", "ACount");
            if (SqlResult.ResultType == ResultType.Successfully) {
                // The count is read from ResultId and narrowed to int. A failed query returns -1.
                return (int)SqlResult.ResultId;
            }
            return -1;
        }
    }
    
    public static AdvData Load(AdvUser User, RunOption RunOption, string ServiceLogId) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            long Id = long.TryParse(ServiceLogId, out long ParsedId) ? ParsedId : 0;
            return Application.Query.ExecSQL(User, RunOption, sqlOption, "Select top 1 * From logs.ServiceLogsInfo where ServiceLogId=" + Id);
        }
    }
    
    public static AdvData Loads(AdvUser User, RunOption RunOption, string Query, string OrderBy, int PageIndex) {
        // PageIndex selects the page, and Application.MaxRowCount sets its size.
        using (SqlPaging SqlPaging = new SqlPaging(PageIndex, Application.MaxRowCount)) {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
                // Query follows (Deleted=0) directly, so it must be empty or start with and. The
                // default order is newest id first.
                return Application.Query.ExecSQL(User, RunOption, sqlOption, SqlPaging, "Select * from logs.ServiceLogsInfo where (Deleted=0)" + Query + " Order by " + OrderByOrDefault(OrderBy, "ServiceLogId desc"));
            }
        }
    }
    
    public static SqlResult UpdateSelect(AdvUser User, RunOption RunOption, string ServiceLogId, bool Select) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {            
            using (JsonList List = new JsonArray()) {
                // The id string is passed unparsed as the key. Select sets LogSelect to true or
                // false, whereas Active only ever sets it to 1.
                List.Add("ServiceLogId",ServiceLogId, FieldType.Key);
                List.Add("LogSelect", Select, FieldType.Boolean);    
                return Application.Query.ProUpdate(User, RunOption, sqlOption, "logs.ServiceLogs", List, "ServiceLogId");
            }          
        }
    }
    private static string OrderByOrDefault(string OrderBy, string Default) {
        return OrderBy != null && Regex.IsMatch(OrderBy, @"^\s*[\w.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w.\[\]]+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase) ? OrderBy : Default;
    }             
}
