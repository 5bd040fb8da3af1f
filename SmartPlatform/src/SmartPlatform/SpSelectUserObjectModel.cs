/*
 * Builds the T-SQL text of a procedure that lists the visible objects a user may view in one
 * category, on one platform and for one program, and stores it in ModelScript. The script first
 * collects the application roles held by the user, by the user's parent and by the user's groups.
 * It then keeps only the objects for which a program access entry grants view rights through any
 * of those roles.
 */
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectUserObjectModel : PlatformModel
    {
        public SpSelectUserObjectModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectUserObject";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("-- =============================================");
            builder.AppendLine("-- Author:		Sample Developer");
            builder.AppendLine("-- Create date: 2019/09/05");
            builder.AppendLine("-- Description:	update 2020/07/05");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("CREATE PROCEDURE [dbo].[SpSelectUserObject]");
            builder.AppendLine("  @UserId int,");
            builder.AppendLine("  @Platform int,");
            builder.AppendLine("  @ProgramId int,");
            builder.AppendLine("  @ObjectCategoryId int ");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            builder.AppendLine("	SET NOCOUNT ON;");
            builder.AppendLine("	  declare @ApplicationRoles table(ApplicationRoleId int)");
            builder.AppendLine("");
            builder.AppendLine("	  insert into @ApplicationRoles");
            builder.AppendLine("	  select ApplicationRoleId from UserRoles");
            // The parent is read from the user's Users row, so a user with no such row, or a
            // parent with no roles, adds nothing from that branch.
            builder.AppendLine("	  where ((UserId = @UserId) or (UserId = (Select ParentId from Users where UserId = @UserId)) or");
            builder.AppendLine("	        (UserId in (Select GroupId from UserGroups where userId = @UserId))) and deleted = 0");
            builder.AppendLine("");
            builder.AppendLine("	  select * from ObjectsInfo");
            // ProgramId 0 matches every program, both on the object and on its access entry.
            // Hidden objects and those with ObjectType 0 or below are left out.
            builder.AppendLine("	  where (ObjectPlatform=@Platform)and(ObjectHidden=0)and(ObjectType>0)and((ProgramId=@ProgramId)or(ProgramId=0))and(ObjectCategory = @ObjectCategoryId)and(Deleted=0)and");
            builder.AppendLine("	        (ObjectId in (select ObjectId From ProgramAccessInfo ");
            builder.AppendLine("	         where ((ProgramId=@ProgramId)or(ProgramId=0))and(ApplicationRoleId in(select ApplicationRoleId from @ApplicationRoles))and(canview=1))) ");
            // Results follow ObjectOrder ascending.
            builder.AppendLine("       order by ObjectOrder");
            builder.AppendLine("END");
            ModelScript = builder.ToString();
        }
    }
}
