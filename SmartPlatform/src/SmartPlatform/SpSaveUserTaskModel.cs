/*
 * Builds the T-SQL text of a save procedure for user tasks and stores it in ModelScript. An id of
 * zero or less adds a non-deleted UserTasks row and returns its identity. A positive id overwrites
 * every editable column of that task when it is not deleted, and returns the same id. Either way
 * the result is a single UserTaskId column.
 */
using System.Text;
using System.Threading.Tasks;

namespace SmartPlatform
{
    class SpSaveUserTaskModel : PlatformModel
    {
        public SpSaveUserTaskModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSaveUserTask";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("-- =============================================");
            builder.AppendLine("-- Author:		Sample Developer	");
            builder.AppendLine("-- Create date: 2023/11/13");
            builder.AppendLine("-- Description:	Save User Task");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("CREATE   PROCEDURE [dbo].[SpSaveUserTask] ");
            builder.AppendLine("	@UserTaskId int,");
            builder.AppendLine("	@UserId int,");
            builder.AppendLine("	@TaskCode nvarchar(50),");
            builder.AppendLine("	@TaskName nvarchar(150),");
            builder.AppendLine("	@TaskType int,");
            // Omitted start and end become null, and on an update they overwrite any stored dates
            // with null.
            builder.AppendLine("	@TaskStart datetime = null,");
            builder.AppendLine("	@TaskEnd datetime = null");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            // Example: id 0 inserts a row and returns its identity, say 42, and a later call with
            // 42 updates that row and returns 42 again.
            builder.AppendLine("	if(@UserTaskId <= 0)");
            builder.AppendLine("	 begin");
            builder.AppendLine("       insert into UserTasks(UserId,TaskCode,TaskName,TaskType,TaskStart,TaskEnd,Deleted)");
            builder.AppendLine("	   values(@UserId,@TaskCode,@TaskName,@TaskType,@TaskStart,@TaskEnd,0)");
            builder.AppendLine("");
            builder.AppendLine("	   Select @@IDENTITY as UserTaskId");
            builder.AppendLine("     end");
            builder.AppendLine("    else");
            builder.AppendLine("	 begin");
            builder.AppendLine("	  update top(1) UserTasks set UserId = @UserId,TaskCode=@TaskCode,TaskName=@TaskName,");
            builder.AppendLine("	                              TaskType=@TaskType,TaskStart=@TaskStart,TaskEnd=@TaskEnd");
            // If task 42 has been deleted, no row is updated but 42 is still returned.
            builder.AppendLine("      where UserTaskId = @UserTaskId and Deleted = 0");
            builder.AppendLine("");
            builder.AppendLine("	  Select @UserTaskId as UserTaskId");
            builder.AppendLine("	 end");
            builder.AppendLine("END");
            ModelScript = builder.ToString();
        }
    }
}
