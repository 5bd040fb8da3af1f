/*
 * Declares the WorkerLogs table as a model in the logs schema, unlike the dbo models beside it.
 * Each row records the user, object, web log, business, program and program version behind an
 * action, along with a typed title, text, date and note, a RowVersion field and a Deleted flag.
 */
namespace SmartPlatform.Models;

#region WorkerLog
    /// <summary>
    /// WorkerLog Data Table Model
    /// </summary>
    internal class WorkerLog : PlatformModel
    {
        public WorkerLog()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "logs";
            ModelName = "WorkerLogs";
            this.Add("WorkerLogId",     FieldType.Integer, false).ItemIdentity = 1;
            this.Add("UserId",          FieldType.Integer, true);
            this.Add("ObjectId",        FieldType.Integer, true);
            this.Add("WebLogId",        FieldType.Integer, true);
            this.Add("BusinessId",      FieldType.Integer, true);
            this.Add("ProgramId",       FieldType.Integer, true);
            this.Add("ProgramVersion",  FieldType.nvarchar, 7, true);
            this.Add("ObjectAction",    FieldType.nvarchar, 50, true);
            this.Add("LogType",         FieldType.Integer, true);
            this.Add("LogTitle",        FieldType.nvarchar, 50, true);
            // LogText and LogNote pass -1 as their size, while the other text fields pass a
            // positive length.
            this.Add("LogText",         FieldType.nvarchar, -1, true);
            this.Add("LogDate",         FieldType.DateTime, true);
            this.Add("LogNote",         FieldType.nvarchar, -1, true);
            this.Add("Version",         FieldType.RowVersion, true);
            this.Add("Deleted",         FieldType.Boolean, true);
        }
    }
#endregion
