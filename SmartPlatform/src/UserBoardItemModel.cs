/*
 * Defines dbo.UserBoardItems, the entries of a board in UserBoards, joined to it by UserBoardId.
 * ParentId lets an item refer to another item row, and ItemOrder sets their sequence.
 */
using System;
class UserBoardItemModel : PlatformModel
{
    public UserBoardItemModel() 
    { 
        ModelName = "UserBoardItems";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;
        Add("UserBoardItemId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserBoardId", FieldType.Integer, false);
        Add("ParentId", FieldType.Integer, false);
        Add("ItemCode", FieldType.UniqueIdentifier,false);
        Add("ItemType", FieldType.Integer, true);
        Add("ItemActive", FieldType.Bool, true);
        Add("ItemTitle", FieldType.String, 150, true);
        Add("ItemImg", FieldType.String, 250, true);
        Add("ItemName", FieldType.String, 50, true);
        // Width and height are stored as text of at most 5 characters, not as numbers, so any unit
        // written with the value counts toward that limit.
        Add("ItemWidth", FieldType.String, 5, true);
        Add("ItemHeight", FieldType.String, 5, true);
        Add("ItemStyle", FieldType.String, 250, true);
        Add("ItemValue", FieldType.String, -1, true);
        Add("ItemOrder", FieldType.Integer, true);
        Add("ItemClass", FieldType.String, 100, true);
        Add("ItemFooter", FieldType.String, 150, true);
        Add("ItemLoading", FieldType.Integer, true);
        Add("ItemEvent", FieldType.Integer, true);
        Add("Version", FieldType.Timestamp, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
