/*
 * Holds the text of a T-SQL stored procedure that resolves a security code to a user's UsersInfo
 * row, along with the procedure's type, schema and name. The constructor builds the script line by
 * line into ModelScript. The code is first matched against non-deleted child users (ParentId not
 * 0). Only when none match is it looked up as a session code in UserSessions.
 */
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpCheckUserSecurityModel : PlatformModel
    {
        public SpCheckUserSecurityModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpCheckUserSecurity";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("");
            builder.AppendLine("CREATE PROCEDURE [dbo].[SpCheckUserSecurity]");
            builder.AppendLine("    @SecurityCode nvarchar(50)");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            builder.AppendLine("	 SET NOCOUNT ON;");
            builder.AppendLine("	 ");
            builder.AppendLine("	 declare @UserId int");
            builder.AppendLine("	 declare @Count int");
            builder.AppendLine("	 ");
            // The count is kept apart from the id so the fallback can tell "no user" from a real
            // id. With two matching users, ids 5 and 9, @UserId becomes 9 and @Count becomes 2, so
            // the session lookup is skipped.
            builder.AppendLine("     Select top 1 @UserId = max(UserId),@Count = Count(1) From Users");
            builder.AppendLine("     Where (ParentId<>0)and(SecurityCode = @SecurityCode)and(deleted=0)");
            builder.AppendLine();
            builder.AppendLine("	 if(@Count = 0)");
            builder.AppendLine("	 begin");
            builder.AppendLine("	   Select top 1 @UserId = UserId From UserSessions");
            builder.AppendLine("       Where (SessionCode = @SecurityCode)and(deleted=0)");
            builder.AppendLine("	 end");
            builder.AppendLine();
            // If neither lookup found a row, @UserId stays null, the equality never holds and the
            // result set is empty.
            builder.AppendLine("	 select * from UsersInfo");
            builder.AppendLine("	 where UserId = @UserId and Deleted = 0");
            builder.AppendLine("END");

            ModelScript = builder.ToString();
        }
    }
}
