/*
 * Defines dbo.UserMessageTags, the tag names each user keeps for messages, listed in TagOrder,
 * with Version and Deleted columns like the message table.
 */
using System;

class UserMessageTagModel : PlatformModel
{
    public UserMessageTagModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserMessageTags";

        Add("UserMessageTagId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("TagName", FieldType.String, 50, true);
        Add("TagOrder", FieldType.Integer, true);
        Add("Version", FieldType.Timestamp, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
