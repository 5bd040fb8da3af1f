/*
 * Defines dbo.UserBusinesses, a link table that pairs a UserId with a BusinessId, with
 * BusinessOrder giving the order of a user's businesses.
 */
using System;

class UserBusinessModel : PlatformModel
{
    public UserBusinessModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserBusinesses";

        Add("UserBusinessId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("BusinessId", FieldType.Integer, true);
        Add("BusinessOrder", FieldType.Integer, true);
        Add("Version", FieldType.Timestamp, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
