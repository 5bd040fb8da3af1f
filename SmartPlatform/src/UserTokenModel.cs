/*
 * Defines dbo.UserTokens, which holds token values saved for a user for each provider, both stored
 * as text of up to 450 characters, with the save time and a Deleted flag.
 */
using System;
class UserTokenModel : PlatformModel
{
    public UserTokenModel() 
    { 
        ModelName = "UserTokens";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;
        Add("UserTokenId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("TokenProvider", FieldType.String, 450, true);
        Add("TokenValue", FieldType.String, 450, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
