/*
 * Defines the UserSessionsInfo view as a model whose ModelScript holds the T-SQL that creates it.
 * The view returns every UserSessions column plus the user's first and last name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace SmartPlatform.Models;

#region UserSessionsInfo
	/// <summary>
	/// UserSessionsInfo Model (View Model)
	/// </summary>
    public class UserSessionsInfoModel : PlatformModel
    {
        public UserSessionsInfoModel()
        {
            ModelType = DataModelType.View;
            ModelSchema = "dbo";
            ModelName = "UserSessionsInfo";
            var sb=new StringBuilder();

            sb.AppendLine("CREATE VIEW [dbo].[UserSessionsInfo]");
            sb.AppendLine("AS");
            // The view lists only sessions whose UserId matches a Users row, because the join is
            // inner, and the * column list is fixed when the view is created.
            sb.AppendLine("SELECT dbo.UserSessions.*, dbo.Users.FirstName, dbo.Users.LastName");
            sb.AppendLine("FROM     dbo.UserSessions INNER JOIN");
            sb.AppendLine("                  dbo.Users ON dbo.UserSessions.UserId = dbo.Users.UserId");

            this.ModelScript = sb.ToString();
        }
    }
#endregion
