/*
 * Builds, in its constructor, the T-SQL script for a stored procedure that inserts one row into
 * Logs.ProgramLogs and returns that row's identity. It also sets the model's type, schema, name
 * and hash. The script is appended line by line to a StringBuilder and copied into ModelScript at
 * the end.
 */
using System.Linq;
using System.Text;


/// <summary>
/// Writes one program log row and returns its new id.
/// </summary>
internal class SpInsertProLogsModel : PlatformModel {
    public SpInsertProLogsModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpInsertProLogs";
        ModelSchema = "dbo";
        // ModelHash is a fixed string set beside the script and is not computed from it here.
        ModelHash = "9D560620B8D120449FD6F20F1862377D";
        StringBuilder CreateStr = new StringBuilder();
        CreateStr.AppendLine("");
        CreateStr.AppendLine("-- =============================================");
        CreateStr.AppendLine("-- Author:\t\tSam Porter\t");
        CreateStr.AppendLine("-- Create date: 2018/06/16 - 2023/07/27");
        CreateStr.AppendLine("-- Description:\tInsert Into Program log");
        CreateStr.AppendLine("-- =============================================");
        CreateStr.AppendLine("CREATE PROCEDURE [dbo].[SpInsertProLogs]\t");
        // Only @userId and @LogNote have defaults (null), so callers may omit them; every other
        // parameter must be passed.
        CreateStr.AppendLine("    @userId int = null,");
        CreateStr.AppendLine("    @BusinessId int,");
        CreateStr.AppendLine("\t@ProgramId int,");
        CreateStr.AppendLine("\t@ProgramVersion nvarchar(5),");
        CreateStr.AppendLine("\t@WebLogId int,");
        CreateStr.AppendLine("\t@ObjectName nvarchar(50),");
        CreateStr.AppendLine("\t@ObjectAction nvarchar(50),");
        CreateStr.AppendLine("\t@LogTypeId int,");
        CreateStr.AppendLine("\t@LogTitle nvarchar(50),");
        CreateStr.AppendLine("\t@LogText nvarchar(max),");
        CreateStr.AppendLine("\t@LogNote nvarchar(max) = null");
        CreateStr.AppendLine("AS");
        CreateStr.AppendLine("BEGIN");
        // NOCOUNT suppresses row-count messages, so the final select is the only thing the caller
        // reads back.
        CreateStr.AppendLine("\tSET NOCOUNT ON;");
        CreateStr.AppendLine("");
        // If several Objects rows share the name, the variable keeps the ObjectId of one of them.
        CreateStr.AppendLine("\tdeclare @ObjectId int");
        CreateStr.AppendLine("\tSelect @ObjectId = ObjectId from Objects");
        CreateStr.AppendLine("\twhere ObjectName = @ObjectName");
        CreateStr.AppendLine("");
        // ObjectId is found by ObjectName. It stays null when no object has that name, and the log
        // row is written anyway.
        CreateStr.AppendLine("    Insert into Logs.ProgramLogs(UserId,BusinessId,ProgramId,ProgramVersion,WebLogId,LogType,LogTitle,LogText,LogNote,ObjectId,ObjectAction,Deleted)");
        // @LogTypeId is stored in the LogType column, and Deleted is always written as 0.
        CreateStr.AppendLine("\tValues (@userId,@BusinessId,@ProgramId,@ProgramVersion,@WebLogId,@LogTypeId,@LogTitle,@LogText,@LogNote,@ObjectId,@ObjectAction,0)");
        CreateStr.AppendLine("");
        // The returned id is named ProLogId. Callers read the result by that name.
        CreateStr.AppendLine("    Select @@IDENTITY as ProLogId");
        CreateStr.AppendLine("end");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("");
        // Each AppendLine ends its text with a line terminator, so the script keeps the line
        // breaks it was built with.
        ModelScript = CreateStr.ToString();
    }
}
