/*
 * Defines dbo.UserNotes, the notes owned by a UserId, each with a type, name, date, category and
 * integer NoteTag; NoteText is the one column passed -1 instead of a length.
 */
using System;

class UserNoteModel : PlatformModel
{
    public UserNoteModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserNotes";

        Add("UserNoteId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("NoteType", FieldType.String, 15, true);
        Add("NoteName", FieldType.String, 50, true);
        Add("NoteDate", FieldType.DateTime, true);
        Add("NoteText", FieldType.String, -1, true);
        Add("NoteCategory", FieldType.String, 100, true);
        Add("NoteTag", FieldType.Integer, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
