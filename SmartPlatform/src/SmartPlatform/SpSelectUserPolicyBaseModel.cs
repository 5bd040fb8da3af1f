/*
 * Builds the T-SQL text of a procedure that reads the base policies for one application permission
 * on one object, and stores it in ModelScript. Its result has the same columns as
 * SpSelectUserPolicy's, so the same row shape comes back whether the policies are user-specific or
 * base ones.
 */
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectUserPolicyBaseModel : PlatformModel
    {
        public SpSelectUserPolicyBaseModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectUserPolicyBase";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(" -- =============================================");
            builder.AppendLine("--Author:		Sample Developer");
            builder.AppendLine("-- Create date: 2025 / 08 / 16");
            builder.AppendLine("-- Description:");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("CREATE PROCEDURE[dbo].[SpSelectUserPolicyBase]");
            builder.AppendLine("    @ApplicationPermissionId int,");
            builder.AppendLine("    @ObjectId int");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            builder.AppendLine("	SET NOCOUNT ON;");
            builder.AppendLine("     ");
            // The insert below never fills UserPolicyId or UserId, so both come back null in every
            // row.
            builder.AppendLine("	declare @Permissions Table(UserPolicyId int,UserId int, ProgramPermissionId int,PermissionName nvarchar(150),PermissionTitle nvarchar(150),");
            builder.AppendLine("	                           CanView bit, CanInsert bit, CanEdit bit, CanDelete bit,CanUse bit)");
            builder.AppendLine("");
            builder.AppendLine("   	--Check Application Policy");
            builder.AppendLine("	insert into @Permissions(ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse)");
            // ApplicationPermissionId is stored under ProgramPermissionId, the column name this
            // result shares with the user policy procedure.
            builder.AppendLine("    Select  ApplicationPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse From UserPolicyBasesInfo");
            // Only rows with CanView set are kept, so every returned row is viewable and the
            // CanView part of the final sort never changes the order.
            builder.AppendLine("	where (ObjectId=@ObjectId)and ApplicationPermissionId = @ApplicationPermissionId and CanView = 1 and Deleted = 0");
            builder.AppendLine("	order by CanUse desc");
            builder.AppendLine("");
            builder.AppendLine("    select * from @Permissions");
            // Rows that can be used come first.
            builder.AppendLine("	order by CanUse desc,CanView desc");
            builder.AppendLine("END");
            ModelScript = builder.ToString();
        }
    }
}
