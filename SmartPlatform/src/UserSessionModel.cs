/*
 * Defines dbo.UserSessions, which holds one row for each session of a user, with its start, its
 * last update and its IP text of up to 15 characters.
 */
using System;

class UserSessionModel : PlatformModel
{
    public UserSessionModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserSessions";

        Add("UserSessionId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("SessionBase", FieldType.String, 64, true);
        // SpUpdateSession finds a row by this uniqueidentifier together with SessionPlatform and
        // Deleted 0, then sets SessionSecure.
        Add("SessionCode", FieldType.UniqueIdentifier, true);
        Add("SessionPlatform", FieldType.Integer, true);
        Add("SessionNote", FieldType.String, 100, true);
        Add("SessionStart", FieldType.DateTime, true);
        Add("SessionUpdate", FieldType.DateTime, true);
        Add("SessionIp", FieldType.String, 15, true);
        Add("SessionSecure", FieldType.Bool, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
