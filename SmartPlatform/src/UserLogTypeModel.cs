/*
 * Defines logs.UserLogTypes, the lookup table whose UserLogTypeId values name the kinds that
 * logs.UserLogs refers to through LogTypeId.
 */
using System;

public class UserLogTypeModel : PlatformModel
{
    public UserLogTypeModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "logs";
        ModelName = "UserLogTypes";

        Add("UserLogTypeId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("LogTypeName", FieldType.String, 50, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
