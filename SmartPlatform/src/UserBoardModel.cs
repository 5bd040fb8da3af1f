/*
 * Defines dbo.UserBoards, the boards a user has within a business; UserBoardItems rows point back
 * here through UserBoardId. BoardDefault flags a user's default board, and the Created and
 * Modified pairs hold a user id and a time for the first and the latest change.
 */
using System;
class UserBoardModel : PlatformModel
{
    public UserBoardModel() 
    { 
        ModelName = "UserBoards";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;
        Add("UserBoardId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        Add("UserId", FieldType.Integer, true);
        Add("BoardCode", FieldType.UniqueIdentifier, true);
        Add("BoardTitle", FieldType.String, 50, true);
        Add("BoardType", FieldType.Integer, true);
        Add("BoardModel", FieldType.Integer, true);
        Add("BoardDefault", FieldType.Bool, true);
        Add("BoardThemes", FieldType.String, 15, true);
        Add("BoardShowPage", FieldType.Bool, true);
        Add("CreatedBy", FieldType.Integer, true);
        Add("CreatedDate", FieldType.DateTime, true);
        Add("ModifiedBy", FieldType.Integer, true);
        Add("ModifiedDate", FieldType.DateTime, true);
        Add("Version", FieldType.Timestamp, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
