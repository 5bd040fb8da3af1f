/*
 * Defines the dbo.SpSelectPolicy stored-procedure model. Its script resolves one program
 * permission for one user by trying three sources in turn, collecting rows in a table variable and
 * returning what the first step with results found.
 */
using EnumsNET;
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectPolicyModel : PlatformModel
    {
        public SpSelectPolicyModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectPolicy";
            var sb = new StringBuilder();
            sb.AppendLine("-- =============================================");
            sb.AppendLine("-- Author:		Sample Author");
            sb.AppendLine("-- Create date: 2025/07/09");
            sb.AppendLine("-- Description:	Select Policy");
            sb.AppendLine("-- =============================================");
            // All four parameters are int, and @ParentId and @ApplicationRoleId are read only by
            // the fallback steps.
            sb.AppendLine("CREATE   PROCEDURE [dbo].[SpSelectPolicy]");
            sb.AppendLine("	@UserId int,");
            sb.AppendLine("	@ParentId int,");
            sb.AppendLine("	@ApplicationRoleId int,");
            sb.AppendLine("	@ProgramPermissionId int");
            sb.AppendLine("AS");
            sb.AppendLine("BEGIN");
            sb.AppendLine("	-- SET NOCOUNT ON added to prevent extra result sets from");
            sb.AppendLine("	-- interfering with SELECT statements.");
            sb.AppendLine("	SET NOCOUNT ON;");
            // Each step writes into this one table variable, so all three inserts list the same
            // eight columns in the same order.
            sb.AppendLine("	declare @Permissions Table(ProgramPermissionId int,PermissionName nvarchar(150),PermissionTitle nvarchar(150),");
            sb.AppendLine("	                          CanView bit, CanInsert bit, CanEdit bit, CanDelete bit,CanUse bit)");
            sb.AppendLine("");
            sb.AppendLine("	insert into @Permissions(ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse)");
            // First step: the user's own rows for this permission from UserPoliciesInfo, with no
            // CanView condition.
            sb.AppendLine("	Select ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse From UserPoliciesInfo");
            sb.AppendLine("	where (ProgramPermissionId=@ProgramPermissionId)and(UserId = @UserId)and(Deleted = 0)");
            sb.AppendLine("	order by CanUse desc");
            sb.AppendLine("");
            // Second step runs only when the first found nothing. It takes rows stored under
            // @ParentId or under any GroupId the user has in UserGroups, and here only rows with
            // CanView set.
            sb.AppendLine("	if not EXISTS(select 1 from @Permissions)");
            sb.AppendLine("	begin");
            sb.AppendLine("	  insert into @Permissions(ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse)");
            sb.AppendLine("      Select  ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse From UserPoliciesInfo");
            sb.AppendLine("	  where (ProgramPermissionId=@ProgramPermissionId)and((UserId = @ParentId)or(UserId in (Select GroupId from UserGroups where UserId = @UserId)))and(Canview = 1)and Deleted = 0");
            sb.AppendLine("	  order by CanUse desc");
            sb.AppendLine("	end");
            // Third step runs only when both earlier steps came back empty, and it takes role-wide
            // rows from ProgramPoliciesInfo for @ApplicationRoleId. For example, a user with no
            // own rows but a group row with CanView 1 gets that row from step two, so step three
            // is skipped.
            sb.AppendLine("	if not EXISTS(select 1 from @Permissions)");
            sb.AppendLine("	begin");
            sb.AppendLine("	   insert into @Permissions(ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse)");
            sb.AppendLine("       Select  ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse From ProgramPoliciesInfo");
            sb.AppendLine("	   where (ApplicationRoleId=@ApplicationRoleId)and (ProgramPermissionId=@ProgramPermissionId)and Deleted = 0");
            sb.AppendLine("	   order by CanUse desc");
            sb.AppendLine("	end");
            sb.AppendLine("");
            // The ORDER BY inside each insert does not order the table variable. Only this final
            // sort decides the order, putting CanUse rows first and then CanView rows.
            sb.AppendLine("	Select * from @Permissions ");
            sb.AppendLine("	order by CanUse desc,CanView desc");
            sb.AppendLine("END");
            ModelScript=sb.ToString();
        }
    }
}
