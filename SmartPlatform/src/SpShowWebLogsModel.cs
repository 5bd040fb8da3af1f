/*
 * Defines dbo.SpShowWebLogs, a stored procedure with no parameters that reads WeblogStatus several
 * times and returns one row of visit figures: online users, totals for the rolling day, the
 * previous day, the week, the month and all time, plus the busiest date. Each figure is stored in
 * a local variable, and all of them are selected together at the end.
 */
using System.Linq;
using System.Text;

class SpShowWebLogsModel : PlatformModel
{
    public SpShowWebLogsModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpShowWebLogs";

        ModelHash = "14B2A4DAE292A247306DAAA8E6F4E21D";
        StringBuilder mBody = new StringBuilder();
        mBody.AppendLine("-- =============================================");
        mBody.AppendLine("-- Author:\t\t<Author,,Name>");
        mBody.AppendLine("-- Create date: <Create Date,,>");
        mBody.AppendLine("-- Description:\t<Description,,>");
        mBody.AppendLine("-- =============================================");
        mBody.AppendLine("CREATE PROCEDURE [dbo].[SpShowWebLogs]");
        mBody.AppendLine("AS");
        mBody.AppendLine("BEGIN");
        mBody.AppendLine(" \tdeclare @OnlineUser int");
        mBody.AppendLine(" \tdeclare @TodayVisite int");
        mBody.AppendLine(" \tdeclare @YesterdayVisite int");
        mBody.AppendLine(" \tdeclare @beforeWeekVisite int");
        mBody.AppendLine(" \tdeclare @beforeMonthVisite int");
        mBody.AppendLine(" \tdeclare @TotalVisite int");
        // Ten characters fit a date in year-month-day form, which is what the busiest-day query
        // assigns here.
        mBody.AppendLine(" \tdeclare @MaxDayVisite nvarchar(10)");
        mBody.AppendLine("\t");
        // SUM over no rows gives NULL, so if no log row falls in the last 20 seconds, OnlineUser
        // comes back NULL rather than 0; the same holds for each total below.
        mBody.AppendLine("\tSELECT @OnlineUser = sum(LogCount) from WeblogStatus where LogDate > dateadd(second,-20,GETDATE())");
        mBody.AppendLine("");
        mBody.AppendLine("\tSELECT @TodayVisite = sum(LogCount) from WeblogStatus where LogDate > dateadd(HOUR,-24,GETDATE())");
        // The windows roll back from the current time: TodayVisite covers the last 24 hours and
        // YesterdayVisite the 24 hours before that, from 48 up to 24 hours ago, not calendar days.
        mBody.AppendLine("\tSELECT @YesterdayVisite = sum(LogCount) from WeblogStatus where (LogDate > dateadd(DAY,-2,GETDATE())) and (LogDate <= dateadd(DAY,-1,GETDATE()))");
        mBody.AppendLine("\tSELECT @beforeWeekVisite = sum(LogCount) from WeblogStatus where LogDate > dateadd(WEEK,-1,GETDATE())");
        mBody.AppendLine("\tSELECT @beforeMonthVisite = sum(LogCount) from WeblogStatus where LogDate > dateadd(MONTH,-1,GETDATE())");
        mBody.AppendLine("\tSELECT @TotalVisite = sum(LogCount) from WeblogStatus");
        mBody.AppendLine("\tSELECT @MaxDayVisite = LogDate from");
        mBody.AppendLine("\t(");
        // Rows are grouped by calendar date and TOP 1 keeps the day with the largest sum; if
        // several days tie, this ORDER BY does not fix which one is kept.
        mBody.AppendLine("        SELECT top 1 cast(LogDate as date) as LogDate,sum(LogCount) as totalCount");
        mBody.AppendLine("        FROM  WeblogStatus ");
        mBody.AppendLine("        GROUP BY cast(LogDate as date)");
        mBody.AppendLine("        order by totalCount desc");
        mBody.AppendLine("    ) s");
        mBody.AppendLine("\t");
        mBody.AppendLine("\tselect @OnlineUser as OnlineUser,");
        mBody.AppendLine("\t       @TodayVisite as TodayVisite,");
        mBody.AppendLine(" \t       @YesterdayVisite as YesterdayVisite,");
        mBody.AppendLine(" \t       @BeforeWeekVisite as BeforeWeekVisite,");
        mBody.AppendLine(" \t       @BeforeMonthVisite as BeforeMonthVisite,");
        mBody.AppendLine(" \t       @TotalVisite as TotalVisite,");
        mBody.AppendLine(" \t       @MaxDayVisite as\tMaxDayVisite");
        mBody.AppendLine("END");
        mBody.AppendLine("");
        mBody.AppendLine("GO");
        mBody.AppendLine("");
        ModelScript = mBody.ToString();

    }

}
