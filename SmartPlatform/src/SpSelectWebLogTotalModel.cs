/*
 * Defines dbo.SpSelectWebLogTotal, a stored procedure that returns daily visit totals from
 * WebLogStatus between two dates, one row per day.
 */
using System.Linq;
using System.Text;

class SpSelectWebLogTotalModel : PlatformModel
{
    public SpSelectWebLogTotalModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectWebLogTotal";

        ModelHash = "E4C57987CA96968F4609BFDBDF330265";
        StringBuilder mBody = new StringBuilder();
        mBody.AppendLine("-- =============================================");
        mBody.AppendLine("-- Author:\t\t<Author,,Name>");
        mBody.AppendLine("-- Create date: <Create Date,,>");
        mBody.AppendLine("-- Description:\t<Description,,>");
        mBody.AppendLine("-- =============================================");
        mBody.AppendLine("Create PROCEDURE [dbo].[SpSelectWebLogTotal] ");
        mBody.AppendLine("\t@StartDate Date,");
        mBody.AppendLine("\t@EndDate Date");
        mBody.AppendLine("AS");
        mBody.AppendLine("BEGIN");
        mBody.AppendLine("\t-- SET NOCOUNT ON added to prevent extra result sets from");
        mBody.AppendLine("\t-- interfering with SELECT statements.");
        mBody.AppendLine("\tSET NOCOUNT ON;");
        mBody.AppendLine("");
        // Each day's row sums LogCount, UserCount, RefferCount and the search and social counters
        // across all WebLogStatus rows of that date.
        mBody.AppendLine("   Select cast(logDate as date) as logDate,sum(LogCount) as LogCount,");
        mBody.AppendLine("          sum(UserCount) as UserCount,sum(RefferCount) as RefferCount,sum(GoogleCount) as GoogleCount,");
        mBody.AppendLine("\t\t  sum(yahooCount) as yahooCount,sum(bingCount) as bingCount,sum(SocialCount) as SocialCount from  WebLogStatus");
        // Casting logDate to date makes both bounds inclusive whole days: with StartDate and
        // EndDate set to the same day, every row logged at any time that day is counted, and a day
        // with no rows gives no output row.
        mBody.AppendLine("    where cast(logDate as date) >= @StartDate and cast(logDate as date)  <= @EndDate");
        mBody.AppendLine("\tGroup by cast(logDate as date)");
        // The newest day comes first.
        mBody.AppendLine("\tOrder by cast(logDate as date) desc");
        mBody.AppendLine("");
        mBody.AppendLine("END");
        mBody.AppendLine("");
        ModelScript = mBody.ToString();

    }

}
