/*
 * Defines the model for dbo.SpSelectWebLogStatus, a report over the hourly WebLogStatus counters
 * between two dates.
 */
using System.Linq;
using System.Text;

internal class SpSelectWebLogStatusModel : PlatformModel {
    public SpSelectWebLogStatusModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectWebLogStatus";
        ModelHash = "BD86703176549339408F4135CEC1C5E0";
        // AppendLine adds Environment.NewLine after each piece of the script.
        StringBuilder CreateStr = new StringBuilder();
        CreateStr.AppendLine("-- =============================================");
        CreateStr.AppendLine("-- Author:\t\t<Author,,Name>");
        CreateStr.AppendLine("-- Create date: <Create Date,,>");
        CreateStr.AppendLine("-- Description:\t<Description,,>");
        CreateStr.AppendLine("-- =============================================");
        CreateStr.AppendLine("Create PROCEDURE [dbo].[SpSelectWebLogStatus] ");
        CreateStr.AppendLine("\t@StartDate Date,");
        CreateStr.AppendLine("\t@EndDate Date");
        CreateStr.AppendLine("AS");
        CreateStr.AppendLine("BEGIN");
        CreateStr.AppendLine("\t-- SET NOCOUNT ON added to prevent extra result sets from");
        CreateStr.AppendLine("\t-- interfering with SELECT statements.");
        CreateStr.AppendLine("\tSET NOCOUNT ON;");
        CreateStr.AppendLine("");
        // Rows are grouped by hour of day only, so the output column named logDate holds 0 to 23,
        // and the counts for 14:00 on different days in the range are summed into one row. Hours
        // come out latest first.
        CreateStr.AppendLine("   Select datepart(hour,logDate) as logDate,sum(LogCount) as LogCount,");
        CreateStr.AppendLine("          sum(UserCount) as UserCount,sum(RefferCount) as RefferCount,sum(GoogleCount) as GoogleCount,");
        CreateStr.AppendLine("\t\t  sum(yahooCount) as yahooCount,sum(bingCount) as bingCount,sum(SocialCount) as SocialCount from  WebLogStatus");
        // Both bounds are inclusive whole days because logDate is cast to date, so the same day
        // given as @StartDate and @EndDate returns all of that day's hours.
        CreateStr.AppendLine("    where cast(logDate as date) >= @StartDate and cast(logDate as date)  <= @EndDate");
        CreateStr.AppendLine("\tGroup by datepart(hour,logDate) ");
        CreateStr.AppendLine("\tOrder by datepart(hour,logDate) desc");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("END");
        ModelScript = CreateStr.ToString();
    }
}
