/*
 * Builds the T-SQL text of a procedure that records a new, non-deleted user session and returns
 * the new row's identity. The session's start and last-update times are both set to the insert
 * time. The constructor sets the model's type, schema, name and script.
 */
using System.Text;

namespace SmartPlatform
{
    class SpInsertUserSessionModel : PlatformModel
    {
        public SpInsertUserSessionModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpInsertUserSession";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Create PROCEDURE [dbo].[SpInsertUserSession]");
            builder.AppendLine("    @UserId int,");
            builder.AppendLine("	@SessionBase nvarchar(64),");
            builder.AppendLine("	@SessionCode nvarchar(64),");
            builder.AppendLine("	@SessionPlatform int,");
            builder.AppendLine("	@SessionNote nvarchar(100),");
            // Fifteen characters is the length of the longest dotted IPv4 address, such as
            // 255.255.255.255.
            builder.AppendLine("	@SessionIp nvarchar(15)");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            builder.AppendLine("	SET NOCOUNT ON;");
            builder.AppendLine("");
            builder.AppendLine("     insert into UserSessions(UserId,SessionBase,SessionCode,SessionPlatform,SessionNote,SessionStart,SessionUpdate,SessionIp,Deleted)");
            builder.AppendLine("	 values(@UserId,@SessionBase,@SessionCode,@SessionPlatform,@SessionNote,getdate(),getdate(),@SessionIp,0)");
            builder.AppendLine("");
            // @@Identity gives the last identity value made in the session, returned as a
            // single-column result named UserSessionId.
            builder.AppendLine("    select @@Identity as UserSessionId        ");
            builder.AppendLine("END");
            ModelScript = builder.ToString();
        }
    }
}
