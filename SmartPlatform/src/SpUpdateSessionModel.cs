/*
 * Holds the CREATE script for dbo.SpUpdateSession, which sets SessionSecure on a UserSessions row
 * found by SessionCode, SessionPlatform and Deleted 0. Items describes only the @SecurityCode
 * parameter.
 */
using System;
using System.Text;


internal class SpUpdateSessionModel : PlatformModel
{
    public SpUpdateSessionModel() 
    { 
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpUpdateSession"; 
        Items = new PlatformModelItems();
        Items.Add(new ProgramModelItem("SecurityCode", FieldType.String, 50, true));
        System.Text.StringBuilder SqlText = new System.Text.StringBuilder();
        SqlText.AppendLine("CREATE PROCEDURE [dbo].[SpUpdateSession]");
        SqlText.AppendLine("    @SecurityCode nvarchar(50),");
        SqlText.AppendLine("	@Platform int,");
        SqlText.AppendLine("	@SessionSecure bit");
        SqlText.AppendLine("AS");
        SqlText.AppendLine("BEGIN");
        SqlText.AppendLine("	SET NOCOUNT ON;");
        // TOP(1) without ORDER BY changes at most one row, and which row is not fixed when several
        // match. SessionCode is a uniqueidentifier, so @SecurityCode must be GUID text or the
        // comparison raises a conversion error.
        SqlText.AppendLine("	update top(1) UserSessions set SessionSecure = @SessionSecure");
        SqlText.AppendLine("    Where (SessionCode = @SecurityCode)and(SessionPlatform=@Platform)and(deleted=0)");
        SqlText.AppendLine("");
        SqlText.AppendLine("END");
        ModelScript = SqlText.ToString();
 
    }
}
