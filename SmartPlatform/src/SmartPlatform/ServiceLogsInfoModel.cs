/*
 * Defines logs.ServiceLogsInfo as a view model: ModelType is View, and instead of a field list,
 * ModelScript carries the CREATE VIEW text, built line by line in a StringBuilder.
 */
using System.Text;

namespace SmartPlatform
{
    public class ServiceLogsInfoModel : PlatformModel
    {
        public ServiceLogsInfoModel()
        {
            ModelType = DataModelType.View;
            ModelSchema = "logs";
            ModelName = "ServiceLogsInfo";

            ModelHash = "B3F887C5381BB7E47529BE6B542F0663";
            StringBuilder mBody = new StringBuilder();
            mBody.AppendLine("");
            mBody.AppendLine("CREATE   VIEW [logs].[ServiceLogsInfo]");
            mBody.AppendLine("AS");
            mBody.AppendLine("SELECT logs.ServiceLogs.ServiceLogId, logs.ServiceLogs.ProgramId, logs.ServiceLogs.WebLogId, logs.ServiceLogs.UserId, logs.ServiceLogs.ObjectId,");
            mBody.AppendLine("       logs.ServiceLogs.LogTitle, logs.ServiceLogs.LogQuery, logs.ServiceLogs.LogText, logs.ServiceLogs.LogDate, logs.ServiceLogs.Deleted,logs.ServiceLogs.LogSelect,");
            mBody.AppendLine("       logs.ServiceLogs.UserKey,logs.ServiceLogs.LanguageId, dbo.Programs.ProgramName, dbo.Users.FirstName, dbo.Users.LastName");
            // Both joins are LEFT OUTER, so a log row whose UserId or ProgramId is null or has no
            // match still appears, with null FirstName, LastName or ProgramName; BusinessId from
            // ServiceLogs is not selected.
            mBody.AppendLine("FROM     logs.ServiceLogs LEFT OUTER JOIN");
            mBody.AppendLine("                  dbo.Users ON logs.ServiceLogs.UserId = dbo.Users.UserId LEFT OUTER JOIN");
            mBody.AppendLine("                  dbo.Programs ON logs.ServiceLogs.ProgramId = dbo.Programs.ProgramId");
            mBody.AppendLine("");
            ModelScript = mBody.ToString();

        }

    }

}
