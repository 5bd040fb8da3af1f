/*
 * Describes the logs.UserLogsInfo view as a platform model. The constructor marks it as a View,
 * sets its schema and name, and builds the CREATE VIEW text that becomes ModelScript.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace SmartPlatform.Models;

#region UserLogsInfo
	/// <summary>
	/// UserLogsInfo Model (View Model): each user log row with its type name, user, program and
	/// data model names.
	/// </summary>
    public class UserLogsInfoModel : PlatformModel
    {
        public UserLogsInfoModel()
        {
            ModelType = DataModelType.View;
            ModelSchema = "logs";
            ModelName = "UserLogsInfo";
            var sb = new StringBuilder();
            sb.AppendLine("CREATE VIEW [logs].[UserLogsInfo]");
            sb.AppendLine("AS");
            // All UserLogs columns come first, followed by the names looked up from each joined
            // table. ModelTitle is returned under the name TableTitle.
            sb.AppendLine("SELECT        logs.UserLogs.*, logs.UserLogTypes.LogTypeName, dbo.Users.UserName, dbo.Users.FirstName, dbo.Users.LastName, dbo.Programs.ProgramName,");
            sb.AppendLine("                         dbo.ProgramModels.ModelName, dbo.ProgramModels.ModelTitle AS TableTitle");
            // Every join is a left outer join, so a log row is kept even when its type, user,
            // program or table id has no match. The looked-up columns are then null.
            sb.AppendLine("FROM            logs.UserLogs LEFT OUTER JOIN");
            sb.AppendLine("                         logs.UserLogTypes ON logs.UserLogs.LogTypeId = logs.UserLogTypes.UserLogTypeId LEFT OUTER JOIN");
            sb.AppendLine("                         dbo.Users ON logs.UserLogs.UserId = dbo.Users.UserId LEFT OUTER JOIN");
            sb.AppendLine("                         dbo.Programs ON logs.UserLogs.ProgramId = dbo.Programs.ProgramId LEFT OUTER JOIN");
            // TableId is matched against ProgramModelId.
            sb.AppendLine("                         dbo.ProgramModels ON logs.UserLogs.TableId = dbo.ProgramModels.ProgramModelId");
            ModelScript = sb.ToString();
        }
    }
#endregion
