/*
 * Defines dbo.UserGroups, which links a user to a group. SpSelectUserRules reads GroupId from
 * undeleted rows and matches it against UserRules.UserId, so a group's rules apply to its members.
 */
using System;

class UserGroupModel : PlatformModel
{
    public UserGroupModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserGroups";

        Add("UserGroupId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("GroupId", FieldType.Integer, true);
        Add("Version", FieldType.Timestamp, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
