/*
 * Defines the UsersInfo view as a model whose ModelScript holds the T-SQL that creates it. The
 * view returns each Users row's columns, including TwoFactorEnabled, together with the login and
 * full name of the Groups row matched by its ParentId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace SmartPlatform.Models
{
	#region UsersInfo
		/// <summary>
		/// UsersInfo Model (View Model)
	/// </summary>
    public class UsersInfoModel : PlatformModel
    {
        public UsersInfoModel()
        {
            ModelType = DataModelType.View;
            ModelSchema = "dbo";
            ModelName = "UsersInfo";
            var sb=new StringBuilder();
     		// The leading line starts with --, so it is a T-SQL comment; CREATE VIEW is still the
     		// only statement the script runs.
     		sb.AppendLine("--Add TwoFactorEnabled to UsersInfo view");
			sb.AppendLine("");

			sb.AppendLine("CREATE VIEW [dbo].[UsersInfo]");
            sb.AppendLine("AS");
            sb.AppendLine("SELECT        dbo.Users.UserId, dbo.Users.ParentId, dbo.Users.BusinessId, dbo.Users.UserModel, dbo.Users.UserName, dbo.Users.UserActive, dbo.Users.UserPass, dbo.Users.FirstName, dbo.Users.LastName, dbo.Users.UserEmail, ");
            sb.AppendLine("                         dbo.Users.UserMobile, dbo.Users.UserNote, dbo.Users.UserImg, dbo.Users.SecurityCode, dbo.Users.UpdatePass, dbo.Users.UserConfirm, dbo.Users.UserConfirmMobile, dbo.Users.UserConfirmEmail, dbo.Users.LoginCount, ");
            sb.AppendLine("                         dbo.Users.LoginDate, dbo.Users.LoginAddress, dbo.Users.LoginStatus, dbo.Users.LoginMax, dbo.Users.UserOnline, dbo.Users.UserZone, dbo.Users.UserCalendarType, dbo.Users.UserCountry, dbo.Users.UserCurrency, ");
            sb.AppendLine("                         dbo.Users.UserSessionTime, dbo.Users.UserKeyActive, dbo.Users.UserKey, dbo.Users.Deleted, dbo.Users.UserLanguage, dbo.Users.UserProgram, dbo.Users.UserMobileCode, dbo.Users.ProgramDefault, ");
            // ParentTitle is built with +, so under SQL Server's default null handling it is NULL
            // whenever either Groups name part is NULL. For example, FirstName 'A' and LastName
            // NULL gives NULL, not 'A '.
            sb.AppendLine("                         dbo.Users.UserClass, dbo.Groups.UserName AS ParentName, dbo.Groups.FirstName + N' ' + dbo.Groups.LastName AS ParentTitle, dbo.Users.TwoFactorEnabled");
            // The outer join keeps users whose ParentId is NULL or matches no Groups row; for them
            // ParentName and ParentTitle are NULL.
            sb.AppendLine("FROM            dbo.Users LEFT OUTER JOIN");
            sb.AppendLine("                         dbo.Groups ON dbo.Users.ParentId = dbo.Groups.UserId");
        	sb.AppendLine("");
            this.ModelScript = sb.ToString();

        }
    }
	#endregion
}
