/*
 * Stores and queries SMS send records in logs.SmsLogs. Records are saved with the sending user's
 * id, marked deleted singly or by age, counted, read singly, listed with paging, selected when due
 * and unsent, and summarised per day. Each method opens its own platform SqlOption. The paged list
 * reads its page index and optional sort from a Parameters object.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

public static class SmsLogHandler
{
    /// <summary>
    /// Week and Month mark rows deleted when their SendDate is older than 7 or 30 days. Any other
    /// ClearType marks every row.
    /// </summary>
    public static SqlResult Clear(AdvUser User, RunOption RunOption, ClearType ClearType) {
        string Query = "";
        if (ClearType == ClearType.Week) {
            Query = "where (SendDate < DATEADD(day,-7,getdate()))";
        } else if (ClearType == ClearType.Month) {
            Query = "where (SendDate < DATEADD(day,-30,getdate()))";
        }
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            return Application.Query.RunSQL(User, RunOption, sqlOption, "Update logs.SmsLogs set Deleted = 1 " + Query);
        }
    }
    public static string Count(AdvUser User, RunOption RunOption) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            return Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "Select Count(1) as ACount from logs.SmsLogs", "ACount").Result.ToString();
        }
    }
    public static SqlResult Delete(AdvUser User, RunOption RunOption, string SmsLogId) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // A non-numeric id becomes 0, so the update targets SmsLogId 0.
            long Id = long.TryParse(SmsLogId, out long ParsedId) ? ParsedId : 0;
            return Application.Query.RunSQL(User, RunOption, sqlOption, "Update logs.SmsLogs Set Deleted = 1 where SmsLogId=" + Id);
        }
    }
    public static AdvData Load(AdvUser User, RunOption RunOption, int SmsLogId) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // The id arrives as an int, so no parsing step is needed here.
            return Application.Query.ExecSQL(User, RunOption, sqlOption, "Select top 1 * from logs.SmsLogs where SmsLogId=" + SmsLogId.ToString());
       }
    }
    
    public static SqlResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
       using (JsonList List = new JsonArray()) {
            // SmsPhone and SmsText are read from BaseDetail by name and stored as their string
            // form.
            List.Add("SmsPhone", BaseDetail["SmsPhone"].ToString());
            List.Add("SmsText", BaseDetail["SmsText"].ToString());
            // SendDate is given as the getdate() expression with FieldType.Custom instead of a
            // formatted date value.
            List.Add("SendDate", "getdate()", FieldType.Custom);
            List.Add("UserId", User.UserId.ToString(), FieldType.BigInt);
            List.Add("Deleted", "false", FieldType.Boolean); 
            using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
                return Application.Query.ProInsert(User, RunOption, sqlOption, "logs.SmsLogs", List, "SmsLogId");
            }
        }
    }    

    public static AdvData Loads(AdvUser User, RunOption RunOption, Parameters BaseDetail, StringBuilder Query) {
        // A missing OrderBy uses newest id first, and a value that fails the pattern check falls
        // back to the same default.
        string OrderBy = BaseDetail["OrderBy"] == null ? "SmsLogId desc" : OrderByOrDefault(BaseDetail["OrderBy"].ToString(), "SmsLogId desc");
        // The page index comes from Code.GetPageIndex over the parameters, and the page size from
        // Application.MaxRowCount.
        using (SqlPaging SqlPaging = new SqlPaging(Code.GetPageIndex(BaseDetail.GetList()), Application.MaxRowCount)) {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
                // Query follows the table name, so it must be empty or begin with where.
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, SqlPaging, "Select SmsLogId,SmsPhone,SmsText,SaveDate,SendDate,ReceiveDate,Sended From logs.SmsLogs " + Query.ToString() + " order by " + OrderBy);
            }
        }
    }
    public static AdvData Loads(AdvUser User, RunOption RunOption, int Top) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // Returns up to Top rows whose SendDate has passed and whose Sended is still null.
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, $"Select top {Top} * from logs.SmsLogs where (SendDate < getdate())and(Sended is null)");
        }
    }
    public static AdvData Loads(AdvUser User, RunOption RunOption) {
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform)) {
            // Counts messages per calendar day for today and the 29 days before it, because the
            // comparison is strictly greater than the date 30 days ago.
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, "Select cast(SendDate as date) as SmsDate,Count(*) as SmsCount from logs.SmsLogs where cast(SendDate as date)>cast(dateadd(day,-30,getdate()) as date) Group by cast(SendDate as date) order by SmsDate");
        }
    }
    /// <summary>
    /// Accepts comma-separated names made of word characters, dots and brackets, each with an
    /// optional asc or desc. Null or any other text returns Default.
    /// </summary>
    private static string OrderByOrDefault(string OrderBy, string Default) {
        return OrderBy != null && Regex.IsMatch(OrderBy, @"^\s*[\w.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w.\[\]]+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase) ? OrderBy : Default;
    }
}
