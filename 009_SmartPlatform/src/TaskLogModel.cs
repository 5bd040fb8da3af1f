using System;
using System.Data.SqlClient;

/// <summary>
/// Describes the TaskLogs table; the column order and sizes here define the table's layout.
/// </summary>
internal class TaskLogModel : DataModel
{
    public TaskLogModel()
    {
        ModelName = "TaskLogs";
        // TaskLogId is the only column added with false and the only one given ItemIdentity.
        DataModelItem T = Add("TaskLogId", FieldType.Integer, false); T.ItemIdentity = 1;
        Add("TaskId", FieldType.Integer, true);
        Add("LogState", FieldType.Integer, true);
        Add("LogDate", FieldType.DateTime, true);
        // LogNote holds at most 500 characters.
        Add("LogNote", FieldType.nvarchar, 500, true);
        Add("Deleted", FieldType.Boolean, true);
    }
}
