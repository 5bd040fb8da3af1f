/*
 * Defines dbo.UserTasks, which holds tasks owned by a user, each with a name, a uniqueidentifier
 * code, an integer type and status, and start and end times. UserTaskItems and logs.UserTaskLogs
 * refer to it by UserTaskId.
 */
using System;
class UserTaskModel : PlatformModel
{
    public UserTaskModel() 
    { 
        ModelName = "UserTasks";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;
        Add("UserTaskId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("TaskName", FieldType.String, 50, true);
        Add("TaskCode", FieldType.UniqueIdentifier, true);
        Add("TaskType", FieldType.Integer, true);
        Add("TaskStart", FieldType.DateTime, 15, true);
        Add("TaskEnd", FieldType.DateTime, true);
        Add("TaskStatus", FieldType.Integer, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
