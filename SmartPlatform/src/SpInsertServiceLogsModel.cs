/*
 * Defines the platform's model entry for the dbo.SpInsertServiceLogs stored procedure. The
 * constructor sets the inherited type, schema, name and hash fields, then builds the procedure's
 * CREATE text into ModelScript. When run, the procedure turns @LogAction into an object id,
 * inserts one row into logs.ServiceLogs and returns that row's identity.
 */
using System.Linq;
using System.Text;


internal class SpInsertServiceLogsModel : PlatformModel {
    public SpInsertServiceLogsModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpInsertServiceLogs";
        ModelHash = "61C45BAC9A8DE7CA99D706BB9123ED78";
        // AppendLine ends every piece with Environment.NewLine, so the script's line breaks depend
        // on the host, unlike the models that embed \r\n directly in one literal.
        StringBuilder CreateStr = new StringBuilder();
        CreateStr.AppendLine("");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("-- =============================================");
        CreateStr.AppendLine("-- Author:\t\tSam Porter\t");
        CreateStr.AppendLine("-- Create date: 2019/04/22");
        CreateStr.AppendLine("-- Description:\tInsert Into Program log");
        CreateStr.AppendLine("-- =============================================");
        CreateStr.AppendLine("CREATE PROCEDURE [dbo].[SpInsertServiceLogs]");
        CreateStr.AppendLine("\t@ProgramId int,");
        CreateStr.AppendLine("\t@WebLogId int,");
        CreateStr.AppendLine("\t@UserId int,");
        CreateStr.AppendLine("\t@LogAction nvarchar(50),");
        CreateStr.AppendLine("\t@LogTitle nvarchar(50),");
        CreateStr.AppendLine("\t@LogQuery nvarchar(max),");
        CreateStr.AppendLine("\t@LogText nvarchar(max),");
        // These two parameters have defaults, so a caller may omit them and the row gets an empty
        // UserKey and a LanguageId of 0.
        CreateStr.AppendLine("\t@UserKey nvarchar(64)='',");
        CreateStr.AppendLine("\t@LanguageId int=0");
        CreateStr.AppendLine("\tAS");
        CreateStr.AppendLine("BEGIN");
        CreateStr.AppendLine("\tSET NOCOUNT ON;");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("\tdeclare @ObjectId int");
        // The action text is matched against ObjectUrl; with no match @ObjectId stays NULL and the
        // log row is still inserted, with a NULL ObjectId.
        CreateStr.AppendLine("\tSelect @ObjectId = ObjectId from Objects");
        CreateStr.AppendLine("\twhere ObjectUrl = @LogAction");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("    Insert into logs.ServiceLogs(ProgramId,UserId,WebLogId,ObjectId,LogTitle,LogQuery,LogText,UserKey,LanguageId,Deleted)");
        CreateStr.AppendLine("\tValues (@ProgramId,@UserId,@WebLogId,@ObjectId,@LogTitle,@LogQuery,@LogText,@UserKey,@LanguageId,0)");
        CreateStr.AppendLine("");
        // @@IDENTITY gives the last identity value made in the session, here the new ServiceLogs
        // row, and it is returned to the caller as the single column ProLogId.
        CreateStr.AppendLine("    Select @@IDENTITY as ProLogId");
        CreateStr.AppendLine("end");
        CreateStr.AppendLine("");
        CreateStr.AppendLine("");
        ModelScript = CreateStr.ToString();
    }
}
