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
            // Lives in the logs schema, unlike the dbo web log tables.
            this.Add("WorkerLogId",     (FieldType)1, false).ItemIdentity = 1;
            this.Add("UserId",          (FieldType)1, true);
            this.Add("ObjectId",        (FieldType)1, true);
            this.Add("WebLogId",        (FieldType)1, true);
            this.Add("BusinessId",      (FieldType)1, true);
            this.Add("ProgramId",       (FieldType)1, true);
            // ProgramVersion holds at most 7 characters.
            this.Add("ProgramVersion",  (FieldType)9, 7, true);
            this.Add("ObjectAction",    (FieldType)9, 50, true);
            this.Add("LogType",         (FieldType)1, true);
            this.Add("LogTitle",        (FieldType)9, 50, true);
            // A size of -1 is used for LogText and LogNote, the long text columns, while the other
            // text fields get fixed lengths.
            this.Add("LogText",         (FieldType)9, -1, true);
            this.Add("LogDate",         (FieldType)7, true);
            this.Add("LogNote",         (FieldType)9, -1, true);
            this.Add("Version",         (FieldType)26, true);
            this.Add("Deleted",         (FieldType)3, true);
        }
    }
#endregion
