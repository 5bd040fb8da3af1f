/*
 * Builds the T-SQL text of a procedure that lists the program ids a user may open, each tagged
 * with the level it came from, and stores it in ModelScript. The user's own program rows are used
 * first. If there are none, the rows of the parent and of every group the user belongs to are used
 * instead, tagged 'Group'.
 */
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectUserProgramModel : PlatformModel
    {
        public SpSelectUserProgramModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectUserProgram";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("-- =============================================");
            builder.AppendLine("-- Author:		Sample Developer");
            builder.AppendLine("-- Create date: 2019/09/02");
            builder.AppendLine("-- Description: ");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("CREATE PROCEDURE [dbo].[SpSelectUserProgram] ");
            builder.AppendLine("	@UserId int,");
            builder.AppendLine("	@ParentId int");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            // ProgramOrder is carried into the table variable so the final select can sort by it.
            builder.AppendLine("    declare @Result table (ProgramId int,ProgramSource nvarchar(10),ProgramOrder int)");
            builder.AppendLine("");
            builder.AppendLine("    insert into @Result(ProgramId,ProgramSource,ProgramOrder)");
            builder.AppendLine("    Select ProgramId,'User' as ProgramSource,ProgramOrder from UserPrograms ");
            builder.AppendLine("	where (UserId=@UserId)and(Deleted=0)");
            builder.AppendLine("");
            builder.AppendLine("	declare @Count int");
            builder.AppendLine("	select @Count = Count(*) from @Result");
            builder.AppendLine("");
            // Example: a user with two own programs gets just those two 'User' rows, and any
            // assignments on the parent or groups are ignored.
            builder.AppendLine("	if(@Count=0)");
            builder.AppendLine("	begin");
            builder.AppendLine("	 insert into @Result(ProgramId,ProgramSource,ProgramOrder)");
            builder.AppendLine("     Select ProgramId,'Group' as ProgramSource,ProgramOrder from UserPrograms ");
            // A program assigned to both the parent and a group appears once for each holder.
            builder.AppendLine("	 where ((UserId=@ParentId)or(UserId in(Select GroupId from UserGroups where UserId=@UserId and Deleted=0)))and(Deleted=0)");
            builder.AppendLine("	end");
            builder.AppendLine("");
            builder.AppendLine("	select * from @Result");
            // Programs are returned by ascending ProgramOrder, whichever level they came from.
            builder.AppendLine("	order by ProgramOrder");
            builder.AppendLine("END");
            ModelScript = builder.ToString();
        }
    }
}
