/*
 * Defines logs.UserTaskLogs, which holds state entries for a task in UserTasks, joined by
 * UserTaskId, each with a date and a note of up to 500 characters.
 */
using System;
class UserTaskLogModel : PlatformModel
{
    public UserTaskLogModel() 
    { 
        ModelName = "UserTaskLogs";
        ModelSchema = "logs";
        ModelType = DataModelType.Table;
        Add("UserTaskLogId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserTaskId", FieldType.Integer, true);
        Add("LogState", FieldType.Integer, true);
        Add("LogDate", FieldType.DateTime, true);
        Add("LogNote", FieldType.String, 500, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
