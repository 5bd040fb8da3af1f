/*
 * Builds the T-SQL text of a save procedure for task items and stores it in ModelScript with the
 * model's type, schema and name. The script branches on the incoming id: zero or below inserts a
 * new, non-deleted row, and any positive id updates that row if it is not deleted. Either branch
 * ends by returning one row with a UserTaskItemId column, so a caller reads the id the same way
 * after an insert or an update.
 */
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SmartPlatform
{
    class SpSaveUserTaskItemModel : PlatformModel
    {
        public SpSaveUserTaskItemModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSaveUserTaskItem";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("-- =============================================");
            builder.AppendLine("-- Author:		Sample Developer");
            builder.AppendLine("-- Create date: 2023/11/13");
            builder.AppendLine("-- Description:	Save User Task Item");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("CREATE   PROCEDURE SpSaveUserTaskItem");
            builder.AppendLine("   @UserTaskItemId int,");
            builder.AppendLine("   @UserTaskId int,");
            builder.AppendLine("   @ItemName nvarchar(150),");
            builder.AppendLine("   @ItemAction nvarchar(250),");
            builder.AppendLine("   @ItemParam nvarchar(1000),");
            builder.AppendLine("   @ItemStatus int,");
            // Start and end may be left out and are then stored as null on insert and update
            // alike, so an update that omits them clears any stored times.
            builder.AppendLine("   @ItemStart datetime = Null,");
            builder.AppendLine("   @ItemEnd datetime=null");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            builder.AppendLine("	-- SET NOCOUNT ON added to prevent extra result sets from");
            builder.AppendLine("	-- interfering with SELECT statements.");
            builder.AppendLine("	SET NOCOUNT ON;");
            builder.AppendLine("");
            // For example, id 0 or -1 inserts a row and returns the new identity, while id 17
            // updates item 17.
            builder.AppendLine("  if(@UserTaskItemId<=0)");
            builder.AppendLine("   begin");
            builder.AppendLine("     insert into UserTaskItems(UserTaskId,ItemName,ItemAction,ItemParam,ItemStatus,ItemStart,ItemEnd,Deleted)");
            builder.AppendLine("	 Values(@UserTaskId,@ItemName,@ItemAction,@ItemParam,@ItemStatus,@ItemStart,@ItemEnd,0);");
            builder.AppendLine("");
            builder.AppendLine("	 Select  @@IDENTITY as UserTaskItemId");
            builder.AppendLine("   end");
            builder.AppendLine("  else");
            builder.AppendLine("   begin");
            builder.AppendLine("     update top(1) UserTaskItems set UserTaskId=@UserTaskId,ItemName=@ItemName,ItemAction=@ItemAction,");
            builder.AppendLine("	                      ItemParam=@ItemParam,ItemStatus=@ItemStatus,ItemStart=@ItemStart,ItemEnd=@ItemEnd ");
            // A deleted or missing item matches nothing, yet the next select still echoes the id
            // passed in, so a returned id does not show that a row was changed.
            builder.AppendLine("     where UserTaskItemId=@UserTaskItemId and Deleted = 0");
            builder.AppendLine("");
            builder.AppendLine("	 Select @UserTaskItemId as UserTaskItemId");
            builder.AppendLine("   end");
            builder.AppendLine("END");
            builder.AppendLine("");
            ModelScript = builder.ToString();
        }
    }
}
