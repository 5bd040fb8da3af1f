/*
 * Builds the SQL definition of a view that links each application policy to its permission and
 * role, adds program constitution rights where they exist, and stores it with the view's schema,
 * name and kind on the inherited model properties.
 */
using System.Text;

namespace SmartPlatform;

internal class ApplicationPoliciesInfoModel : PlatformModel
{
    public ApplicationPoliciesInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "ApplicationPoliciesInfo";

        var script = new StringBuilder();
        script.AppendLine("");
        script.AppendLine("CREATE   VIEW [dbo].[ApplicationPoliciesInfo]");
        script.AppendLine("AS");
        script.AppendLine("SELECT        dbo.ApplicationPolicies.ApplicationPolicyId, dbo.ApplicationPolicies.ApplicationPermissionId, dbo.ApplicationPolicies.ApplicationRoleId, dbo.ApplicationPolicies.CanUse, dbo.ApplicationPolicies.Deleted, dbo.ProgramConstitutions.ObjectId, ");
        script.AppendLine("                         dbo.ProgramConstitutions.CanView, dbo.ProgramConstitutions.CanInsert, dbo.ProgramConstitutions.CanEdit, dbo.ProgramConstitutions.CanDelete, dbo.ApplicationRoles.RoleName, ");
        script.AppendLine("                         dbo.ApplicationRoles.RoleTitle, dbo.ApplicationPermissions.PermissionName, dbo.ApplicationPermissions.PermissionTitle");
        // The inner joins drop policies whose permission or role row is missing, while the left
        // outer join keeps policies with no constitution and leaves ObjectId and the Can columns
        // null.
        script.AppendLine("FROM            dbo.ApplicationPolicies INNER JOIN");
        script.AppendLine("                         dbo.ApplicationPermissions ON dbo.ApplicationPolicies.ApplicationPermissionId = dbo.ApplicationPermissions.ApplicationPermissionId INNER JOIN");
        script.AppendLine("                         dbo.ApplicationRoles ON dbo.ApplicationPolicies.ApplicationRoleId = dbo.ApplicationRoles.ApplicationRoleId LEFT OUTER JOIN");
        // A permission with several constitution rows yields one view row per constitution for the
        // same policy.
        script.AppendLine("                         dbo.ProgramConstitutions ON dbo.ApplicationPermissions.ApplicationPermissionId = dbo.ProgramConstitutions.ApplicationPermissionId");
        script.AppendLine("");

        ModelScript = script.ToString();
    }
}
