/*
 * Defines the model for dbo.SpSaveWebLogs, which keeps hourly visit counters in WeblogStatus. Each
 * call sorts the referrer into at most one source counter, then finds the row for the current date
 * and hour and either creates it or adds this call's counts to it. SpInsertWebLogs calls it after
 * writing each web log.
 */
using System.Linq;
using System.Text;

internal class SpSaveWebLogsModel : PlatformModel {
    public SpSaveWebLogsModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSaveWebLogs";
        ModelHash = "6102796700FA289E2C109E0E88448CEB";
        StringBuilder CreateStr = new StringBuilder();
        CreateStr.AppendLine("-- =============================================");
        CreateStr.AppendLine("-- Author:\t\tSam Porter\t");
        CreateStr.AppendLine("-- update date: 2016/09/21");
        CreateStr.AppendLine("-- Description:\tSave And Update WeblogStatus");
        CreateStr.AppendLine("-- =============================================");
        CreateStr.AppendLine("CREATE PROCEDURE  [dbo].[SpSaveWebLogs]");
        CreateStr.AppendLine("    @WebLogId int,");
        CreateStr.AppendLine("\t@WebLogUrl nvarchar(250),");
        CreateStr.AppendLine("\t@WebLogReffer nvarchar(250),");
        // @WebLogStart is a bit that is added straight into UserCount when the hour's row already
        // exists: 1 counts a new user, and 0 counts a page view only.
        CreateStr.AppendLine("\t@WebLogStart bit = 0");
        CreateStr.AppendLine("AS");
        CreateStr.AppendLine("BEGIN");
        CreateStr.AppendLine("\tset NOCOUNT ON;");
        CreateStr.AppendLine("\t-- ************************ WebLogBrowerId");
        CreateStr.AppendLine("    declare @WeblogStatusId int");
        CreateStr.AppendLine("\tdeclare @RefferCount int=0;");
        CreateStr.AppendLine("\tdeclare @GoogleCount int=0;");
        CreateStr.AppendLine("\tdeclare @YahooCount int=0;");
        CreateStr.AppendLine("    declare @BingCount int=0;");
        CreateStr.AppendLine("    declare @SocialCount int=0;");
        CreateStr.AppendLine("");
        // An empty referrer leaves every source counter at 0, and a NULL referrer also skips this
        // block, since comparing NULL with '' is not true.
        CreateStr.AppendLine("\tif(@WebLogReffer<>'')");
        CreateStr.AppendLine("\t begin");
        CreateStr.AppendLine("\t   set @RefferCount = 1;");
        CreateStr.AppendLine("");
        // Lowercasing first makes the charindex searches match 'Google' or 'BING' whatever the
        // collation.
        CreateStr.AppendLine("\t   select @WebLogReffer=lower(@WebLogReffer)");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("\t   if(charindex('google',@WebLogReffer)<>0)");
        CreateStr.AppendLine("\t      set @GoogleCount = 1");
        CreateStr.AppendLine("\t\t  ");
        CreateStr.AppendLine("\t   else if(charindex('yahoo',@WebLogReffer)<>0)");
        CreateStr.AppendLine("\t      set @YahooCount = 1");
        CreateStr.AppendLine("\t\t  ");
        CreateStr.AppendLine("\t   else if(charindex('bing',@WebLogReffer)<>0)");
        CreateStr.AppendLine("\t      set @BingCount = 1");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("\t   else\tif((charindex('facebook',@WebLogReffer)<>0)or(charindex('twiter',@WebLogReffer)<>0)or");
        CreateStr.AppendLine("\t\t       (charindex('linkedin',@WebLogReffer)<>0))");
        CreateStr.AppendLine("\t      set @SocialCount = 1");
        CreateStr.AppendLine("\t end;");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("\tSelect @WeblogStatusId = WeblogStatusId from WeblogStatus");
        // This keeps one row per calendar date and hour: a call at 14:35 matches a row logged
        // anywhere from 14:00 to 14:59 today and no other.
        CreateStr.AppendLine("\twhere cast(LogDate as Date)=cast(getdate() as date) and DATEPART(HOUR,LogDate) = DATEPART(HOUR, GETDATE());");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("\tif(@WeblogStatusId is null)");
        CreateStr.AppendLine("\t  begin");
        CreateStr.AppendLine("\t    insert into WeblogStatus(LogDate,LogCount,UserCount,RefferCount,GoogleCount,YahooCount,BingCount,SocialCount) ");
        // A new hour starts with LogCount 1 and UserCount 1 whatever @WebLogStart is, plus this
        // call's referrer flags.
        CreateStr.AppendLine("\t\t                  values(GETDATE(),1,1,@RefferCount,@GoogleCount,@YahooCount,@BingCount,@SocialCount)");
        CreateStr.AppendLine("\t  end");
        CreateStr.AppendLine("    else");
        CreateStr.AppendLine("\t  begin");
        CreateStr.AppendLine("\t       update WeblogStatus set");
        // Example: an existing row with LogCount 5 and UserCount 3, hit with @WebLogStart 1 and a
        // Google referrer, becomes 6 and 4, and RefferCount and GoogleCount each go up by one.
        CreateStr.AppendLine("\t\t     LogCount = LogCount + 1,");
        CreateStr.AppendLine("\t\t\t UserCount = UserCount + @WebLogStart,");
        CreateStr.AppendLine("\t\t\t RefferCount = RefferCount + @RefferCount,");
        CreateStr.AppendLine("\t\t\t GoogleCount = GoogleCount + @GoogleCount,");
        CreateStr.AppendLine("\t\t\t YahooCount = YahooCount + @YahooCount,");
        CreateStr.AppendLine("\t\t\t BingCount = BingCount + @BingCount,");
        CreateStr.AppendLine("\t\t\t SocialCount = SocialCount + @SocialCount");
        CreateStr.AppendLine("\t\t   where  WeblogStatusId = @WeblogStatusId");
        CreateStr.AppendLine("\t   end");
        CreateStr.AppendLine("END");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("");
        ModelScript = CreateStr.ToString();
    }
}
