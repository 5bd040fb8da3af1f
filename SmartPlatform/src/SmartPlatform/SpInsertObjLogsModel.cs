/*
 * Defines dbo.SpInsertObjLogs, a stored procedure that writes one row into logs.ObjectLogs, the
 * table described by ObjectLogModel. Its ten parameters have no defaults, so a caller must pass
 * every one.
 */
using System.Text;

namespace SmartPlatform
{
    class SpInsertObjLogsModel : PlatformModel
    {
        public SpInsertObjLogsModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelName = "SpInsertObjLogs";
            ModelSchema = "dbo";

            StringBuilder mBody = new StringBuilder();

            mBody.AppendLine("-- =============================================");
            mBody.AppendLine("-- Author:\t\tSam Rivera");
            mBody.AppendLine("-- Create date: 2023/07/20");
            mBody.AppendLine("-- Description:\tSave Log");
            mBody.AppendLine("-- =============================================");
            mBody.AppendLine("CREATE PROCEDURE [dbo].[SpInsertObjLogs]");
            mBody.AppendLine("    @WebLogId int,");
            mBody.AppendLine("\t@UserId int,");
            mBody.AppendLine("\t@BusinessId int,");
            mBody.AppendLine("\t@ProgramId int,");
            mBody.AppendLine("\t@ObjectId int,");
            mBody.AppendLine("\t@ObjectOptionId int,");
            mBody.AppendLine("\t@LogTime Time,");
            mBody.AppendLine("\t@LogSql int,");
            mBody.AppendLine("\t@LogAction int,");
            // LogText is nvarchar(max), matching the ObjectLogs LogText field that ObjectLogModel
            // declares with length -1.
            mBody.AppendLine("\t@LogText nvarchar(max)");
            mBody.AppendLine("AS");
            mBody.AppendLine("BEGIN");
            mBody.AppendLine("\tSET NOCOUNT ON;");
            mBody.AppendLine("");
            // ObjectLogId, the identity field in ObjectLogModel, is left out of the column list;
            // the VALUES list must stay in the same order as these twelve columns.
            mBody.AppendLine("    INSERT INTO logs.ObjectLogs(WebLogId,UserId,BusinessId,ProgramId,ObjectId,ObjectOptionId,LogDate,LogTime,LogSql,LogAction,LogText,Deleted)");
            // LogDate comes from the server clock through getdate(), not from the caller, while
            // LogTime is the caller's value; Deleted is always stored as 0.
            mBody.AppendLine("    VALUES(@WebLogId,@UserId,@BusinessId,@ProgramId,@ObjectId,@ObjectOptionId,getdate(),@LogTime,@LogSql,@LogAction,@LogText,0)");
            mBody.AppendLine("END");

            ModelScript = mBody.ToString();

        }

    }

}
