/*
 * Defines dbo.UserMessages, which holds messages addressed to UserId and sent by SenderId, with
 * media, text and title parts and flags for showing and activity. MessageTag is an integer, while
 * each user's named tags live in UserMessageTags.
 */
using System;

class UserMessageModel : PlatformModel
{
    public UserMessageModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserMessages";

        Add("UserMessageId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("SenderId", FieldType.Integer, true);
        Add("MessageType", FieldType.Integer, true);
        Add("MessageMedia", FieldType.String, 150, true);
        Add("MessageText", FieldType.String, 500, true);
        Add("MessageDate", FieldType.DateTime, true);
        Add("MessageShow", FieldType.Bool, true);
        Add("MessageActive", FieldType.Bool, true);
        Add("MessageTag", FieldType.Integer, true);
        // The admin's messages (ManageMessage) are written and listed with these.
        Add("Message", FieldType.Integer, true);
        Add("MessageTitle", FieldType.String, 150, true);
        // MessageTime is a separate Time column, kept apart from the MessageDate DateTime.
        Add("MessageTime", FieldType.Time, true);
        Add("Version", FieldType.Timestamp, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
