/*
 * Defines the logs.ObjectLogsInfo view, kept in ModelScript as a CREATE VIEW statement assembled
 * with a StringBuilder. The view sits in the logs schema but joins each logs.ObjectLogs row to
 * dbo.ObjectOptions and dbo.Objects. This lets a log row be read together with its option name and
 * object name, title and image.
 */
using System.Runtime.CompilerServices;
using System.Text;

public class ObjectLogsInfoModel : PlatformModel
{
    public ObjectLogsInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "logs";
        ModelName = "ObjectLogsInfo";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [logs].[ObjectLogsInfo]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        logs.ObjectLogs.ObjectLogId, logs.ObjectLogs.UserId, logs.ObjectLogs.ProgramId, logs.ObjectLogs.ObjectId, logs.ObjectLogs.ObjectOptionId, logs.ObjectLogs.LogDate, logs.ObjectLogs.LogTime, logs.ObjectLogs.LogSql, ");
        builder.AppendLine("                         logs.ObjectLogs.LogAction, logs.ObjectLogs.Deleted, logs.ObjectLogs.BusinessId, logs.ObjectLogs.LogText, logs.ObjectLogs.WebLogId, dbo.Objects.ObjectName, dbo.Objects.ObjectTitle, dbo.Objects.ObjectImg, ");
        builder.AppendLine("                         dbo.ObjectOptions.OptionName");
        // Both joins are LEFT OUTER, so a log row still appears when its ObjectOptionId or
        // ObjectId has no match. In that case OptionName, or ObjectName, ObjectTitle and
        // ObjectImg, come back NULL.
        builder.AppendLine("FROM            logs.ObjectLogs LEFT OUTER JOIN");
        builder.AppendLine("                         dbo.ObjectOptions ON logs.ObjectLogs.ObjectOptionId = dbo.ObjectOptions.ObjectOptionId LEFT OUTER JOIN");
        builder.AppendLine("                         dbo.Objects ON logs.ObjectLogs.ObjectId = dbo.Objects.ObjectId");

        ModelScript = builder.ToString();
    }
}
