/*
 * Builds the T-SQL text of a procedure that writes one row into the Sessions table per session id
 * and application name, and stores it in ModelScript with its type, schema and name. The script
 * deletes any existing row for the pair before inserting, so calling it twice replaces the row
 * rather than adding a second one. Each new row is created unlocked, with lock id 0, a 120-minute
 * timeout and an expiry 120 minutes after the insert time.
 */
using System;
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpInsertSessionModel : PlatformModel
    {
        public SpInsertSessionModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpInsertSession";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("-- =============================================");
            builder.AppendLine("-- Author:		<Author,,Name>");
            builder.AppendLine("-- Create date: <Create Date,,>");
            builder.AppendLine("-- Description:	<Description,,>");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("CREATE PROCEDURE [dbo].[SpInsertSession]");
            builder.AppendLine("	@SessionId nvarchar(80),");
            builder.AppendLine("	@ApplicationName nvarchar(25),");
            builder.AppendLine("	@SessionItems nvarchar(255),");
            builder.AppendLine("	@Flag int=null");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            builder.AppendLine("	-- SET NOCOUNT ON added to prevent extra result sets from");
            builder.AppendLine("	-- interfering with SELECT statements.");
            builder.AppendLine("	SET NOCOUNT ON;");
            builder.AppendLine("    ");
            // Removing the old row first keeps this procedure from leaving two rows for the same
            // SessionId and ApplicationName pair.
            builder.AppendLine("	Delete From Sessions");
            builder.AppendLine("	Where SessionId = @SessionId AND ApplicationName = @ApplicationName");
            builder.AppendLine();
            // With no @Flag, the items text is saved and Flags is 0. With a flag such as 2, the
            // items are stored as an empty string and Flags becomes 2.
            builder.AppendLine("	if(@Flag is null)");
            builder.AppendLine("	 begin");
            builder.AppendLine("       Insert Into Sessions ");
            builder.AppendLine("	        (SessionId, ApplicationName, Created, Expires,LockDate, LockId, Timeout, Locked, SessionItems, Flags) ");
            // Created and LockDate both take the current time, and a row inserted at time t
            // expires at t plus 120 minutes, matching the Timeout value of 120.
            builder.AppendLine("       Values(@SessionId, @ApplicationName, getdate(), dateadd(minute,120,getdate()), getdate(),0, 120,0,@SessionItems,0)");
            builder.AppendLine("	 end");
            builder.AppendLine("   else");
            builder.AppendLine("     begin");
            builder.AppendLine("	   Insert Into Sessions ");
            builder.AppendLine("	        (SessionId, ApplicationName, Created, Expires,LockDate, LockId, Timeout, Locked, SessionItems, Flags) ");
            builder.AppendLine("       Values(@SessionId, @ApplicationName, getdate(), dateadd(minute,120,getdate()), getdate(),0, 120,0,'',@Flag)");
            builder.AppendLine("	 end");
            builder.AppendLine("END");
            builder.AppendLine("");

            ModelScript = builder.ToString();
        }
    }
}
