/*
 * Reads and maintains the logs.EmailLogs table. It records sent mail, marks rows deleted singly or
 * by age, counts rows, fetches one row, lists rows with caller filters and paging, picks due
 * unsent mail, and builds a per-day send count. Every method opens its own platform SqlOption and
 * hands finished SQL to a query object, so the class keeps no state and its calls need no order.
 * Caller sort text passes through OrderByOrDefault before it reaches an ORDER BY clause.
 */
using System;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

public static class EmailLogHandler
{
    /// <summary>
    /// Rows are marked deleted, not removed. Week cuts off at 7 days and Month at 30 days before
    /// the database's current time. Any other ClearType leaves the filter empty, so every row is
    /// marked.
    /// </summary>
    public static SqlResult Clear(AdvUser User, RunOption RunOption, ClearType ClearType) {
        string Query = "";
        if (ClearType == ClearType.Week) {
            Query = "where (SendDate < DATEADD(day,-7,getdate()))";
        } else if (ClearType == ClearType.Month) {
            Query = "where (SendDate < DATEADD(day,-30,getdate()))";
        }
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            return Application.Query.RunSQL(User, RunOption, sqlOption, "Update logs.EmailLogs set Deleted = 1 " + Query);
        }
    }

	public static string Count(AdvUser User, RunOption RunOption) {
		using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            return Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "Select Count(1) as ACount from logs.EmailLogs", "ACount").Result.ToString();
        }
    }

    public static SqlResult Delete(AdvUser User, RunOption RunOption, string EmailLogId) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // An id that does not parse as a long becomes 0, so the update targets EmailLogId 0
            // instead of failing.
            long Id = long.TryParse(EmailLogId, out long ParsedId) ? ParsedId : 0;
            return Application.Query.RunSQL(User, RunOption, sqlOption, "Update logs.EmailLogs Set Deleted = 1 where EmailLogId=" + Id);
        }
    }

    public static AdvData Load(AdvUser User, RunOption RunOption, string EmailLogId) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            long Id = long.TryParse(EmailLogId, out long ParsedId) ? ParsedId : 0;
            return Application.Query.ExecSQL(User, RunOption, sqlOption, "Select top 1 * from logs.EmailLogs where (EmailLogId=" + Id + ")and(Deleted=0)");
        }
    }

    public static SqlResult Save(AdvUser User, RunOption RunOption, string EmailAddress, string EmailTitle, string EmailText) {
        using (JsonList List = new JsonArray()) {
            List.Add("EmailAddress", EmailAddress);
            List.Add("EmailTitle", EmailTitle);
            List.Add("EmailText", EmailText);
            List.Add("EmailFile", "");
            // SendDate is the application's current time, formatted through AdvDate with the
            // user's zone, not the database's getdate().
            List.Add("SendDate", AdvDate.ToString(User.Zone, CalendarType.YMD_hms, DateTime.Now, true), FieldType.DateTime);
            List.Add("Deleted", "false", FieldType.Boolean);
            using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
                return Application.Query.ProInsert(User, RunOption, sqlOption, "EmailLogs", List, "EmailLogId");
            }
        }
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // Counts mail per calendar day. The strict greater-than keeps today and the 29 days
            // before it: on the 31st, the 1st is excluded and the 2nd is the first day shown.
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, "Select cast(SendDate as date) as EmailDate,Count(*) as EmailCount from logs.EmailLogs where cast(SendDate as date)>cast(dateadd(day,-30,getdate()) as date) Group by cast(SendDate as date) order by EmailDate");
        }
    }
    
    public static AdvData LoadsByQuery(AdvUser User, RunOption RunOption, StringBuilder Query, string OrderBy, SqlPaging SqlPaging) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // Query is placed right after the table name, so it must be empty or begin with a
            // where clause. Sorting falls back to newest id first.
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, SqlPaging, "Select EmailLogId,EmailSender,EmailAddress,EmailTitle,SendDate,ReceiveDate,Sended,EmailVisited From logs.EmailLogs " + Query + " order by " + OrderByOrDefault(OrderBy, "EmailLogId desc"));
        }
    }
    
    public static AdvData Loads(AdvUser User, RunOption RunOption, int Top) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // Returns up to Top rows whose SendDate has already passed and whose Sended is still
            // null.
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, $"Select top {Top} * from logs.EmailLogs where (SendDate < getdate())and(Sended is null)");
        }
    }
    /// <summary>
    /// Accepts only a comma-separated list of names made of word characters, dots and square
    /// brackets, each optionally followed by asc or desc. "[SendDate] desc, EmailLogId" passes.
    /// Null, or text with quotes, parentheses or semicolons, yields Default.
    /// </summary>
    private static string OrderByOrDefault(string OrderBy, string Default) {
        return OrderBy != null && Regex.IsMatch(OrderBy, @"^\s*[\w.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w.\[\]]+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase) ? OrderBy : Default;
    }
}
