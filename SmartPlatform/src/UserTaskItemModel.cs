/*
 * Defines dbo.UserTaskItems, the items of a task in UserTasks, joined by UserTaskId, each with a
 * name, action and parameter text, an integer status, and start and end times.
 */
using System;
class UserTaskItemModel : PlatformModel
{
    public UserTaskItemModel() 
    { 
        ModelName = "UserTaskItems";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;
        Add("UserTaskItemId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserTaskId", FieldType.Integer, true);
        Add("ItemName", FieldType.String, 50, true);
        Add("ItemAction", FieldType.String, -1, true);
        Add("ItemParam", FieldType.String, -1, true);
        Add("ItemStatus", FieldType.Integer, true);
        Add("ItemStart", FieldType.DateTime, true);
        Add("ItemEnd", FieldType.DateTime, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
