/*
 * Defines dbo.UserRequests, which holds requests tied to a user. Each request has a phone, an
 * email and a provider, a request code, a value of up to 450 characters, and the request and save
 * dates.
 */
using System;

class UserRequestModel : PlatformModel
{
    public UserRequestModel() 
    { 
        ModelName = "UserRequests";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;
        Add("UserRequestId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("RequestPhone", FieldType.String, 15, true);
        Add("RequestEmail", FieldType.String, 150, true);
        Add("RequestProvider", FieldType.String, 50, true);
        Add("RequestCode", FieldType.String, 50, true);
        Add("RequestValue", FieldType.String, 450, true);
        Add("RequestDate", FieldType.DateTime, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
