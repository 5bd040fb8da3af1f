/*
 * Defines the UserGroupsInfo view as a model whose ModelScript holds the T-SQL that creates it.
 * The view lists each user-to-group link with the member's names from Users and the group's login
 * and full name from Groups.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace SmartPlatform.Models;

#region UserGroupsInfoModel

/// <summary>
/// UserGroupsInfo Model (View Model)
/// </summary>
public class UserGroupsInfoModel : PlatformModel
{
    public UserGroupsInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "UserGroupsInfo";
        var sb=new StringBuilder();

        sb.AppendLine("CREATE VIEW [dbo].[UserGroupsInfo]");
        sb.AppendLine("AS");
        sb.AppendLine("SELECT dbo.UserGroups.UserGroupId, dbo.UserGroups.UserId, dbo.UserGroups.GroupId, dbo.UserGroups.Deleted, dbo.Users.FirstName, dbo.Users.LastName, dbo.Groups.UserName AS GroupName, ");
        // Both joins are inner, so a UserGroups row with no matching Users row, or with no Groups
        // row whose UserId equals its GroupId, does not appear in the view.
        sb.AppendLine("                  dbo.Groups.FirstName + ' ' + dbo.Groups.LastName AS GroupTitle");
        sb.AppendLine("FROM     dbo.UserGroups INNER JOIN");
        sb.AppendLine("                  dbo.Users ON dbo.UserGroups.UserId = dbo.Users.UserId INNER JOIN");
        sb.AppendLine("                  dbo.Groups ON dbo.UserGroups.GroupId = dbo.Groups.UserId");

        this.ModelScript = sb.ToString();
    }
}
#endregion
