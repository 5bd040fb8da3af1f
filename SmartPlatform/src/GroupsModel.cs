/*
 * Describes the dbo.Groups view, which returns the undeleted dbo.Users rows with ParentId 0, so a
 * group is a user row without a parent. The constructor sets the kind, schema and name and stores
 * the CREATE VIEW script in ModelScript.
 */
using System.Text;

public class GroupsModel : PlatformModel
{
    public GroupsModel()
    { 
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "Groups"; 
        System.Text.StringBuilder SqlText = new System.Text.StringBuilder();
        SqlText.AppendLine("Create   VIEW [dbo].[Groups]");
        SqlText.AppendLine("AS");
        // Columns are listed by name, so Users columns such as LoginType, TwoFactorEnabled and
        // Version do not reach the view unless they are added here.
        SqlText.AppendLine("SELECT        UserId, ParentId, UserModel, UserName, UserActive, UserPass, FirstName, LastName, UserEmail, UserMobile, UserNote, UserImg, SecurityCode, UpdatePass, UserConfirm, UserConfirmMobile, UserConfirmEmail, LoginCount, ");
        SqlText.AppendLine("                         LoginDate, LoginAddress, LoginStatus, LoginMax, UserOnline, UserZone, UserCalendarType, UserCountry, UserCurrency, UserSessionTime, UserKeyActive, UserKey, Deleted, UserLanguage, UserProgram, UserMobileCode, ");
        SqlText.AppendLine("                         ProgramDefault, BusinessId, UserClass");
        SqlText.AppendLine("FROM            dbo.Users");
        SqlText.AppendLine("WHERE        (ParentId = 0) AND (Deleted = 0)");
        ModelScript = SqlText.ToString();
    }
}
