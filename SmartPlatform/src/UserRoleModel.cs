/// <summary>
/// Table linking users to application roles.
/// </summary>
class UserRoleModel : PlatformModel
{
    public UserRoleModel() 
    { 
        ModelName = "UserRoles";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;
        // UserRoleId is the table identity key; UserRoleHandler inserts and updates UserRoles rows
        // but reads them through UserRolesInfo, filtering on Deleted.
        Add("UserRoleId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("ApplicationRoleId", FieldType.Integer, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
