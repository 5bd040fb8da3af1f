/*
 * Defines the UserRolesInfo view as a model whose ModelScript holds the T-SQL that creates it. The
 * view adds each role's name, title and note to every UserRoles row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace SmartPlatform.Models;

class UserRolesInfoModel : PlatformModel
{
    public UserRolesInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "UserRolesInfo";
        StringBuilder sb=new StringBuilder();

        sb.AppendLine("CREATE   VIEW [dbo].[UserRolesInfo]");
        sb.AppendLine("AS");
        // SQL Server fixes the column list of UserRoles.* when the view is created, so columns
        // added to UserRoles later are not returned until the view is refreshed or recreated.
        sb.AppendLine("SELECT        dbo.UserRoles.*, dbo.ApplicationRoles.RoleName, dbo.ApplicationRoles.RoleTitle, dbo.ApplicationRoles.RoleNote");
        sb.AppendLine("FROM            dbo.ApplicationRoles INNER JOIN");
        sb.AppendLine("                         dbo.UserRoles ON dbo.ApplicationRoles.ApplicationRoleId = dbo.UserRoles.ApplicationRoleId");

        this.ModelScript = sb.ToString();
    }
}
