/*
 * Defines the model for dbo.SpInsertUserLogs, whose CREATE text is assembled line by line into
 * ModelScript. The procedure resolves optional object and table names to ids, updates the user's
 * online state for log types 1 and 2, writes one Logs.UserLogs row stamped with the current time
 * and returns its identity as UserLogId.
 */
using System.Linq;
using System.Text;

internal class SpInsertUserLogsModel : PlatformModel {
    public SpInsertUserLogsModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpInsertUserLogs";
        ModelHash = "A9B2079CC97841316C2A2D0EF3DA03B4";
        StringBuilder CreateStr = new StringBuilder();
        CreateStr.AppendLine("");
        CreateStr.AppendLine("CREATE PROCEDURE [dbo].[SpInsertUserLogs]");
        CreateStr.AppendLine("    @LogTypeId int,");
        CreateStr.AppendLine("\t@UserId int,");
        CreateStr.AppendLine("\t@ProgramId int,");
        CreateStr.AppendLine("\t@WebLogId int,");
        CreateStr.AppendLine("\t@ObjectName nvarchar(25) = Null,");
        CreateStr.AppendLine("\t@TableName nvarchar(25) = Null,");
        CreateStr.AppendLine("\t@TableField int= Null,");
        CreateStr.AppendLine("\t@LogNote nvarchar(50)= Null");
        CreateStr.AppendLine("AS");
        CreateStr.AppendLine("BEGIN");
        CreateStr.AppendLine("\tset NOCOUNT ON;");
        CreateStr.AppendLine("    declare @ObjectId int");
        // Starting at 0 means an omitted @ObjectName stores ObjectId 0 rather than NULL, and a
        // name with no Objects match also leaves 0.
        CreateStr.AppendLine("    set @ObjectId=0;");
        CreateStr.AppendLine("    if(@ObjectName is not null)");
        CreateStr.AppendLine("      \tselect @ObjectId = ObjectId from Objects where ObjectName = @ObjectName");
        CreateStr.AppendLine("    ");
        CreateStr.AppendLine("    declare @TableId int");
        CreateStr.AppendLine("    set @TableId=0;");
        CreateStr.AppendLine(" \tif (@TableName is not Null) ");
        // The table name is looked up in ProgramModels by ModelName, so @TableId holds a
        // ProgramModelId, or 0 when the name is omitted or unknown.
        CreateStr.AppendLine("         select @TableId = ProgramModelId from ProgramModels where ModelName=@TableName");
        CreateStr.AppendLine("    ");
        CreateStr.AppendLine("");
        // Type 1 stamps LoginDate with the current time and sets UserOnline to 1, type 2 sets
        // UserOnline to 0, and any other type only writes the log row.
        CreateStr.AppendLine("\tif(@LogTypeId=1)");
        CreateStr.AppendLine("\t  Update Users set LoginDate = getdate(),UserOnline=1 where UserId=@UserId");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("\tif(@LogTypeId=2)");
        CreateStr.AppendLine("\t  Update Users set UserOnline=0 where UserId=@UserId");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("    INSERT INTO Logs.UserLogs(UserId,ProgramId,WebLogId,ObjectId,TableId,TableField,LogTypeId,LogNote,LogDate,Deleted)");
        CreateStr.AppendLine("    VALUES(@UserId,@ProgramId,@WebLogId,@ObjectId,@TableId,@TableField,@LogTypeId,@LogNote,getdate(),0)");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("     Select @@IDENTITY as UserLogId");
        CreateStr.AppendLine("END");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("");
        ModelScript = CreateStr.ToString();
    }
}
