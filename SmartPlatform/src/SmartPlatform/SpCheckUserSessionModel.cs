/*
 * Holds the T-SQL text of a procedure that validates a session code for one platform, stamps the
 * session's last-update time and returns the owner's UsersInfo row. The constructor assembles the
 * script into ModelScript. The same filter on code, platform and deleted flag is repeated in each
 * of the script's three statements.
 */
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpCheckUserSessionModel : PlatformModel
    {
        public SpCheckUserSessionModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpCheckUserSession";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("CREATE PROCEDURE [dbo].[SpCheckUserSession]");
            builder.AppendLine(" @SecurityCode nvarchar(50),");
            builder.AppendLine("	@Platform int");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            builder.AppendLine("	SET NOCOUNT ON;");
            builder.AppendLine("	declare @SessionSecure bit");
            builder.AppendLine();
            // This read runs before the update, and when no session matches, @SessionSecure stays
            // null.
            builder.AppendLine("	Select @SessionSecure = SessionSecure from UserSessions");
            builder.AppendLine("	Where (SessionCode = @SecurityCode)and(SessionPlatform=@Platform)and(deleted=0)");
            builder.AppendLine();
            // Only one matching row is touched, even if several sessions share the code and
            // platform.
            builder.AppendLine("	update top(1) UserSessions set SessionUpdate = Getdate()");
            builder.AppendLine("    Where (SessionCode = @SecurityCode)and(SessionPlatform=@Platform)and(deleted=0)");
            builder.AppendLine();
            // When no session matches, the subquery yields null and no user row is returned.
            builder.AppendLine("	Select *,@SessionSecure as SessionSecure from UsersInfo ");
            builder.AppendLine("	where Userid = (Select top 1 UserId From UserSessions");
            builder.AppendLine("        Where (SessionCode = @SecurityCode)and(SessionPlatform=@Platform)and(deleted=0))");
            builder.AppendLine("END");
            builder.AppendLine("");
            ModelScript = builder.ToString();
        }
    }
}
