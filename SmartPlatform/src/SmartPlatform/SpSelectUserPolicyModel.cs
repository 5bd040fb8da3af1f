/*
 * Builds the T-SQL text of a procedure that returns the permissions applying to a user on one
 * object, and stores it in ModelScript. Policies held by the user directly take precedence. Only
 * when the user has none at all for the object are the policies of the parent and of the user's
 * non-deleted groups loaded instead. The result never mixes the two levels.
 */
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectUserPolicyModel : PlatformModel
    {
        public SpSelectUserPolicyModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectUserPolicy";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("-- =============================================");
            builder.AppendLine("--Author:		Sample Developer");
            builder.AppendLine("-- Create date: 2023 / 12 / 13");
            builder.AppendLine("-- Description:");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("CREATE   PROCEDURE[dbo].[SpSelectUserPolicy]");
            builder.AppendLine("    @UserId int,");
            builder.AppendLine("    @ParentId int,");
            builder.AppendLine("    @ObjectId int");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            builder.AppendLine("	SET NOCOUNT ON;");
            builder.AppendLine("	declare @Permissions Table(UserPolicyId int,UserId int, ProgramPermissionId int,PermissionName nvarchar(150),PermissionTitle nvarchar(150),");
            builder.AppendLine("	                           CanView bit, CanInsert bit, CanEdit bit, CanDelete bit,CanUse bit)");
            builder.AppendLine("");
            builder.AppendLine("   	--Check User Poilcy");
            builder.AppendLine("	insert into @Permissions(UserPolicyId,UserId,ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse)");
            builder.AppendLine("	Select UserPolicyId,UserId,ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse From UserPoliciesInfo");
            // Any single own policy on the object, even one without view rights, is enough to skip
            // the fallback below.
            builder.AppendLine("	where (ObjectId=@ObjectId)and(UserId = @UserId)and(Deleted = 0)");
            builder.AppendLine("	order by CanUse desc,CanView desc");
            builder.AppendLine("");
            // Example: the user has no rows for object 10, while the parent has one and a group
            // has two, so all three rows are returned together.
            builder.AppendLine("	if not EXISTS(select 1 from @Permissions)");
            builder.AppendLine("	begin");
            builder.AppendLine("   	  --Check Program Access");
            builder.AppendLine("	  insert into @Permissions(UserPolicyId,UserId,ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse)");
            builder.AppendLine("	  Select UserPolicyId,UserId,ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse From UserPoliciesInfo");
            builder.AppendLine("	  where (ObjectId=@ObjectId)and((UserId = @ParentId)or(UserId in (Select GroupId from UserGroups where UserId = @UserId and Deleted = 0)))and Deleted = 0 ");
            builder.AppendLine("      order by CanUse desc,CanView desc");
            builder.AppendLine("	end");
            builder.AppendLine("  ");
            // This final sort fixes the output order, by CanUse then CanView, both descending; the
            // Order by on the inserts does not.
            builder.AppendLine("    select * from @Permissions");
            builder.AppendLine("	order by CanUse desc,CanView desc");
            builder.AppendLine(" END");
            ModelScript = builder.ToString();
        }
    }
}
