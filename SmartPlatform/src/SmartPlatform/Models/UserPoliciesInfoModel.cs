/*
 * Defines the UserPoliciesInfo view as a model whose ModelScript holds the T-SQL that creates it.
 * The view joins each user policy to its program permission, that permission's items and the user,
 * so one row carries the policy, the item's CanView/CanInsert/CanEdit/CanDelete flags and the
 * user's names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace SmartPlatform.Models;

#region UserPoliciesInfo
	/// <summary>
	/// UserPoliciesInfo Model (View Model)
	/// </summary>
    public class UserPoliciesInfoModel : PlatformModel
    {
        public UserPoliciesInfoModel()
        {
            ModelType = DataModelType.View;
            ModelSchema = "dbo";
            ModelName = "UserPoliciesInfo";
            var sb=new StringBuilder();

            sb.AppendLine("CREATE   VIEW [dbo].[UserPoliciesInfo]");
            sb.AppendLine("AS");
            sb.AppendLine("SELECT        dbo.UserPolicies.UserPolicyId, dbo.UserPolicies.ProgramPermissionId, dbo.UserPolicies.UserId, dbo.UserPolicies.CanUse, dbo.UserPolicies.Deleted, dbo.ProgramPermissionItems.ObjectId, ");
            sb.AppendLine("                         dbo.ProgramPermissionItems.CanView, dbo.ProgramPermissionItems.CanInsert, dbo.ProgramPermissionItems.CanEdit, dbo.ProgramPermissionItems.CanDelete, dbo.Users.UserName, dbo.Users.FirstName, ");
            sb.AppendLine("                         dbo.Users.LastName, dbo.ProgramPermissions.PermissionName, dbo.ProgramPermissions.PermissionTitle");
            sb.AppendLine("FROM            dbo.UserPolicies INNER JOIN");
            sb.AppendLine("                         dbo.ProgramPermissions ON dbo.UserPolicies.ProgramPermissionId = dbo.ProgramPermissions.ProgramPermissionId INNER JOIN");
            // The join to ProgramPermissionItems yields one view row per item. For example, a
            // policy whose permission has three items gives three rows that differ only in
            // ObjectId and the item flags, and a permission with no items drops the policy from
            // the view.
            sb.AppendLine("                         dbo.ProgramPermissionItems ON dbo.ProgramPermissions.ProgramPermissionId = dbo.ProgramPermissionItems.ProgramPermissionId INNER JOIN");
            sb.AppendLine("                         dbo.Users ON dbo.UserPolicies.UserId = dbo.Users.UserId");

            this.ModelScript = sb.ToString();
        }
    }

#endregion
