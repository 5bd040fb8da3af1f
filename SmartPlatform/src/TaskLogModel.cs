using System;
using System.Data.SqlClient;

/// <summary>
/// Describes the logs.TaskLogs table (ManageTask writes a run's outcome to it); the column order
/// and sizes here define the table's layout.
/// </summary>
internal class TaskLogModel : PlatformModel
{
    public TaskLogModel()
    {
        ModelName = "TaskLogs";
        ModelSchema = "logs";
        ModelType = DataModelType.Table;
        // TaskLogId is the only column added with false and the only one given ItemIdentity.
        Add("TaskLogId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("TaskId", FieldType.Integer, true);
        Add("LogState", FieldType.Integer, true);
        Add("LogDate", FieldType.DateTime, true);
        // LogNote holds at most 500 characters.
        Add("LogNote", FieldType.nvarchar, 500, true);
        Add("Deleted", FieldType.Boolean, true);
    }
}
