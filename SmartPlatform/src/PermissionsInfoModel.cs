using System.Text;

/// <summary>
/// View models for the permission page (PermissionManage), which reads a program's permissions and
/// each group's use of them by PermissionId and UserPermissionId: the ProgramPermissions and
/// UserPolicies rows under those names.
/// </summary>
public class PermissionsInfoModel : PlatformModel
{
    public PermissionsInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "PermissionsInfo";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[PermissionsInfo]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        ProgramPermissionId AS PermissionId, dbo.ProgramPermissionsInfo.*");
        builder.AppendLine("FROM            dbo.ProgramPermissionsInfo");

        ModelScript = builder.ToString();
    }
}

/// <summary>
/// A group's (or user's) use of a permission, written and read by UserPermissionControl and
/// PermissionControl.
/// </summary>
public class UserPermissionsModel : PlatformModel
{
    public UserPermissionsModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "UserPermissions";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[UserPermissions]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        UserPolicyId AS UserPermissionId, ProgramPermissionId AS PermissionId, UserId, CanUse, Deleted");
        builder.AppendLine("FROM            dbo.UserPolicies");

        ModelScript = builder.ToString();
    }
}

public class UserPermissionsInfoModel : PlatformModel
{
    public UserPermissionsInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "UserPermissionsInfo";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[UserPermissionsInfo]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        dbo.UserPolicies.UserPolicyId AS UserPermissionId, dbo.UserPolicies.ProgramPermissionId AS PermissionId, dbo.UserPolicies.UserId, dbo.UserPolicies.CanUse,");
        builder.AppendLine("                         dbo.UserPolicies.Deleted, dbo.Users.UserName, dbo.Users.FirstName, dbo.Users.LastName");
        builder.AppendLine("FROM            dbo.UserPolicies LEFT OUTER JOIN");
        builder.AppendLine("                         dbo.Users ON dbo.UserPolicies.UserId = dbo.Users.UserId");

        ModelScript = builder.ToString();
    }
}
