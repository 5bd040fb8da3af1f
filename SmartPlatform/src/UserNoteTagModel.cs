/*
 * Defines dbo.UserNoteTags, each user's named note tags listed in TagOrder; unlike
 * UserMessageTags, it has no Version column.
 */
using System;

class UserNoteTagModel : PlatformModel
{
    public UserNoteTagModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserNoteTags";

        Add("UserNoteTagId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("TagName", FieldType.String, 50, true);
        Add("TagOrder", FieldType.Integer, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
