/*
 * Reads and maintains web request logs. Deletes, counts and aggregations use the WebLogs table,
 * while single-row and paged reads use WebLogsInfo. Besides listing, the class builds chart series
 * by day, month and hour, passes date ranges to status and total procedures, and can run a
 * caller's full statement or a named procedure. Caller query fragments are spliced into the SQL as
 * given, and sort text is checked by OrderByOrDefault.
 */
using System;
using System.IO.Compression;
using System.Text.RegularExpressions;

public static class WebLogHandler
{
    /// <summary>
    /// Unlike the other log handlers, this removes rows outright. Week, Month and Year cut off at 7
    /// days, 30 days and one year, and any other ClearType deletes every row.
    /// </summary>
    public static SqlResult Clear(AdvUser User, RunOption RunOption, ClearType ClearType) {
        string Query = "";
        if (ClearType == ClearType.Week) {
            Query = "where (logDate < DATEADD(day,-7,getdate()))";
        } else if (ClearType == ClearType.Month) {
            Query = "where (logDate < DATEADD(day,-30,getdate()))";
        } else if (ClearType == ClearType.Year) {
            Query = "where (logDate < DATEADD(year,-1,getdate()))";
        }
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            return Application.Query.RunSQL(User, RunOption, sqlOption, "Delete From WebLogs " + Query);
        }
    }
    
	public static string Count(AdvUser User, RunOption RunOption) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            SqlResult SqlResult = Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "Select count(1) as ACount From WebLogsInfo", "ACount");
            if (SqlResult.ResultType == ResultType.Successfully) {
                // Success returns the string form of the SqlResult itself; failure returns "-1".
                return SqlResult.ToString();
            }
            return "-1";
        }
        
	}
    public static AdvData Load(AdvUser User, RunOption RunOption, string WebLogId) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            long Id = long.TryParse(WebLogId, out long ParsedId) ? ParsedId : 0;
            return Application.Query.ExecSQL(User, RunOption, sqlOption, "Select top 1 * From WebLogsInfo where WebLogId=" + Id);
        }
    }
    
    public static AdvData SelectStatus(AdvUser User, RunOption RunOption, string FromDate, string ToDate) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            using (JsonList List = new JsonArray()) {
                // Both dates are passed to the procedure as strings, without parsing.
                List.Add("StartDate", FromDate);
                List.Add("EndDate", ToDate);
                return Application.Query.ExecPro(User, RunOption, sqlOption, "SpSelectWebLogStatus", List);
            }
        }
    }
    public static AdvData SelectTotal(AdvUser User, RunOption RunOption, string FromDate, string ToDate) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            using (JsonList List = new JsonArray()) {
                List.Add("StartDate", FromDate);
                List.Add("EndDate", ToDate);
                return Application.Query.ExecPro(User, RunOption, sqlOption, "SpSelectWebLogTotal", List);
            }
        }
    }
    
    public static AdvData Loads(AdvUser User, RunOption RunOption, int PageIndex, JsonList BaseDetail, System.Text.StringBuilder Query) {
		// A missing or rejected OrderBy falls back to WebLogId.
		string OrderBy = BaseDetail["OrderBy"] == null ? "WebLogId" : OrderByOrDefault(BaseDetail["OrderBy"].ToString(), "WebLogId");
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
	        using (SqlPaging SqlPaging = new SqlPaging(PageIndex, Application.MaxRowCount)) {
                // A direction is added only when the sort text does not already end in asc or
                // desc. "logDate" becomes "logDate desc" and "logDate asc" is kept, but only the
                // last column is checked, so "A asc, B" becomes "A asc, B desc". Each row also
                // gets a Location from dbo.GetCountryName on the host address.
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, SqlPaging, "Select *,dbo.GetCountryName(UserHostAddress) as Location from WebLogsInfo " + Query + " order by " + OrderBy + (Regex.IsMatch(OrderBy, @"\s(asc|desc)\s*$", RegexOptions.IgnoreCase) ? "" : " desc"));
	        }
        }
    }
	
	public static AdvData LoadsTop120(AdvUser User, RunOption RunOption, System.Text.StringBuilder Query) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
	        // The dateadd over datediff from day 0 truncates logDate to midnight, so requests are
	        // grouped per day. With ascending order, Top 120 keeps the earliest 120 days that
	        // match Query.
	        return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, "Select Top 120 dateadd(DAY,0,datediff(day,0, logDate)) as ADate,count(*)as Acount from  WebLogs " + Query + " Group by dateadd(DAY,0,datediff(day,0,logDate)) order by ADate");
        }
    }
    
    public static AdvData Loads(AdvUser User, RunOption RunOption, System.Text.StringBuilder Query) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // datepart(month) ignores the year, so requests from the same month in different years
            // fall into one of at most 12 groups.
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, "Select datepart(month,logDate) as ADate,count(*)as Acount from WebLogs " + Query + " Group by datepart(month,logDate) order by ADate");
        }
    }  
    public static AdvData Loads(AdvUser User, RunOption RunOption, string Query) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
	        // Query is run as a complete statement.
	        return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, Query);
        }
    }
    
	public static SqlResult ExecuteStoredProcedure(AdvUser User, RunOption RunOption, JsonList detailList, string ProcedureName) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
	        // Runs the named procedure through the business's LogQuery object rather than Query
	        // and returns a scalar result.
	        return User.Business(RunOption).LogQuery().ExecProScaler(User, RunOption, sqlOption, ProcedureName, detailList);
        }
    }
    
	public static AdvData LoadsTop30(AdvUser User, RunOption RunOption, System.Text.StringBuilder Query) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
	        // Groups by hour of day, which gives at most 24 rows, so Top 30 never trims the
	        // result.
	        return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, "Select Top 30 datepart(hour,logDate) as ADate,count(1)as Acount from WebLogs " + Query + " Group by datepart(hour,logDate) order by ADate");
        }
    }

    /// <summary>
    /// Counts the WebLogs table rather than WebLogsInfo and reads the count from ResultId. Returns
    /// -1 on a failed query or any exception.
    /// </summary>
    public static int CountOfWbLogs(AdvUser User, RunOption RunOption) {
        try {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
                SqlResult SqlResult = Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "Select count(1) as ACount From WebLogs", "ACount");
                if (SqlResult.ResultType == ResultType.Successfully) {
                    return (int)SqlResult.ResultId;
                }
                return -1;
            }
        } catch (Exception) {
            return -1;
        }
    }
    /// <summary>
    /// Accepts comma-separated names made of word characters, dots and brackets, each optionally
    /// followed by asc or desc. Null or any other text returns Default.
    /// </summary>
    private static string OrderByOrDefault(string OrderBy, string Default) {
        return OrderBy != null && Regex.IsMatch(OrderBy, @"^\s*[\w.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w.\[\]]+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase) ? OrderBy : Default;
    }
}
