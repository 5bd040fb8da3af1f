/// <summary>
/// Defines dbo.UserPolicyBases, which holds a CanUse flag for one user and one
/// ApplicationPermissionId. Besides the identity column, it declares a non-clustered index,
/// IX_UserPolicyBases_UserPolicyBaseId, on UserPolicyBaseId itself.
/// </summary>
class UserPolicyBaseModel : PlatformModel
{
    public UserPolicyBaseModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserPolicyBases";

        Add("UserPolicyBaseId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("ApplicationPermissionId", FieldType.Integer, true);
        Add("UserId", FieldType.Integer, true);
        Add("CanUse", FieldType.Bool, true);
        Add("Deleted", FieldType.Bool, true);
        AddIndex("UserPolicyBaseId", FieldType.Integer, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_UserPolicyBases_UserPolicyBaseId";
    }
}
