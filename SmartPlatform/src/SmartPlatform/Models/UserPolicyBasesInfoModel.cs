/*
 * Defines the UserPolicyBasesInfo view as a model whose ModelScript holds the T-SQL that creates
 * it. Each UserPolicyBases row is joined through its ApplicationPermissionId to
 * ApplicationPermissions and ProgramConstitutions, and to Users, giving per-object
 * CanView/CanInsert/CanEdit/CanDelete flags next to the user's names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace SmartPlatform.Models;

internal class UserPolicyBasesInfoModel : PlatformModel
{
    public UserPolicyBasesInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "UserPolicyBasesInfo";
        var sb = new StringBuilder();

        sb.AppendLine("CREATE   VIEW [dbo].[UserPolicyBasesInfo]");
        sb.AppendLine("AS");
        sb.AppendLine("SELECT        dbo.UserPolicyBases.UserPolicyBaseId, dbo.UserPolicyBases.ApplicationPermissionId, dbo.UserPolicyBases.UserId, dbo.UserPolicyBases.CanUse, dbo.UserPolicyBases.Deleted, dbo.ProgramConstitutions.ObjectId, ");
        sb.AppendLine("                         dbo.ProgramConstitutions.CanView, dbo.ProgramConstitutions.CanInsert, dbo.ProgramConstitutions.CanEdit, dbo.ProgramConstitutions.CanDelete, dbo.Users.UserName, dbo.Users.FirstName, ");
        sb.AppendLine("                         dbo.Users.LastName, dbo.ApplicationPermissions.PermissionName, dbo.ApplicationPermissions.PermissionTitle");
        sb.AppendLine("FROM            dbo.UserPolicyBases INNER JOIN");
        sb.AppendLine("                         dbo.ApplicationPermissions ON dbo.UserPolicyBases.ApplicationPermissionId = dbo.ApplicationPermissions.ApplicationPermissionId INNER JOIN");
        // ProgramConstitutions is matched on the permission id, so a permission with two
        // constitution rows yields two view rows for the same UserPolicyBaseId. A permission with
        // none drops the row, because every join is inner.
        sb.AppendLine("                         dbo.ProgramConstitutions ON dbo.ApplicationPermissions.ApplicationPermissionId = dbo.ProgramConstitutions.ApplicationPermissionId INNER JOIN");
        sb.AppendLine("                         dbo.Users ON dbo.UserPolicyBases.UserId = dbo.Users.UserId");

        this.ModelScript = sb.ToString();
    }
}
