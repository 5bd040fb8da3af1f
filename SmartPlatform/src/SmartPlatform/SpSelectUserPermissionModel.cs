/*
 * Builds the T-SQL text of a procedure that returns at most one policy row for a given program
 * permission, taken from the user's parent or groups, and stores it in ModelScript.
 */
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectUserPermissionModel : PlatformModel
    {
        public SpSelectUserPermissionModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectUserPermission";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("--Author:		Sample Developer");
            builder.AppendLine("-- Create date: 2023 / 12 / 13");
            builder.AppendLine("-- Description:");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("CREATE PROCEDURE[dbo].[SpSelectUserPermission]");
            builder.AppendLine("    @UserId int,");
            builder.AppendLine("    @ParentId int,");
            builder.AppendLine("    @ProgramPermissionId int");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            builder.AppendLine("	SET NOCOUNT ON;");
            builder.AppendLine("  ");
            // Top 1 with the ordering below makes the result either a single chosen row or an
            // empty set when nothing matches.
            builder.AppendLine("    Select top 1 * From UserPolicies");
            // Only parent and group policies are checked here, not policies held by the user
            // directly; when several match, the parent's policy is taken first, then the
            // lowest group id.
            builder.AppendLine("	where (ProgramPermissionId=@ProgramPermissionId)and((UserId = @ParentId)or(UserId in (Select GroupId from UserGroups where UserId = @UserId and Deleted = 0)))and Deleted = 0");
            // Example: parent 7 and groups 3 and 12 all hold the permission, and the case
            // expression ranks parent 7 first, so its row is returned. Without a parent row, group
            // 3 wins through the ascending UserId tie-break.
            builder.AppendLine("	order by case when UserId = @ParentId then 0 else 1 end, UserId");
            builder.AppendLine("END");
            builder.AppendLine();
            builder.AppendLine();
            ModelScript = builder.ToString();
        }
    }
}
