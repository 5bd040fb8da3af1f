class SpSelectUserRulesModel : PlatformModel
{
    public SpSelectUserRulesModel() 
    { 
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectUserRules"; 
        // The script starts with a blank line, so the CREATE PROCEDURE text begins on the second
        // line of ModelScript.
        System.Text.StringBuilder SqlText = new System.Text.StringBuilder();
        SqlText.AppendLine("");
        SqlText.AppendLine("-- =============================================");
        SqlText.AppendLine("-- Author:		Ixravia Melberio");
        SqlText.AppendLine("-- Create date: 2019/04/09");
        SqlText.AppendLine("-- Description:	<Description,,>");
        SqlText.AppendLine("-- =============================================");
        SqlText.AppendLine("CREATE PROCEDURE [dbo].[SpSelectUserRules]");
        SqlText.AppendLine("  @UserId int,");
        SqlText.AppendLine("  @ProgramId int,");
        SqlText.AppendLine("  @ObjectId int");
        SqlText.AppendLine("AS");
        SqlText.AppendLine("BEGIN");
        SqlText.AppendLine("	SET NOCOUNT ON;");
        SqlText.AppendLine("");
        SqlText.AppendLine("	declare @ParentId int");
        // If no user has @UserId, @ParentId stays null and the parent branch of the filter matches
        // nothing.
        SqlText.AppendLine("	Select @ParentId = ParentId from Users");
        SqlText.AppendLine("	where UserId = @UserId");
        SqlText.AppendLine("");
        // A rule row matches when it is set on the user, on the user's parent, or on any group the
        // user belongs to. So one call can return several rows for the same ObjectRuleId.
        SqlText.AppendLine("    Select * from UserRules");
        SqlText.AppendLine("	where (ObjectRuleId in (Select ObjectRuleId from ObjectRules where ObjectId = @ObjectId))and(ProgramId=@ProgramId)and");
        SqlText.AppendLine("          ((UserId=@UserId)or(UserId=@ParentId)or(UserId in(Select GroupId from UserGroups where UserId=@UserId and Deleted=0)))");
        SqlText.AppendLine("END");
        SqlText.AppendLine("");
        SqlText.AppendLine("");
        ModelScript = SqlText.ToString();
 
    }
}
