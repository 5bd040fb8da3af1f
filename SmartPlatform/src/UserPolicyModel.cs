/// <summary>
/// Table of per-user allow flags on program permissions.
/// </summary>
class UserPolicyModel : PlatformModel
{
    /// <summary>
    /// Sets the table kind, schema and name before adding fields; UserPolicyId is the table
    /// identity key and is the only field added with false as its third argument.
    /// </summary>
    public UserPolicyModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserPolicies";

        Add("UserPolicyId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("ProgramPermissionId", FieldType.Integer, true);
        Add("UserId", FieldType.Integer, true);
        Add("CanUse", FieldType.Bool, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
