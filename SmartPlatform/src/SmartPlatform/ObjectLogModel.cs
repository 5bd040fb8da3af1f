using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes logs.ObjectLogs, which is filled by SpInsertObjLogs.
    /// </summary>
    class ObjectLogModel : PlatformModel
    {
        public ObjectLogModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "logs";
            ModelName = "ObjectLogs";

            
            // Identity key; SpInsertObjLogs does not list it in its insert, so the server assigns
            // it.
            Add("ObjectLogId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی کاربر
            /// </summary>
            Add("UserId", FieldType.Integer,true);
            /// <summary>
            /// ایدی برنامه
            /// </summary>
            Add("ProgramId", FieldType.Integer,true);
            /// <summary>
            /// ایدی 
            /// </summary>
            Add("ObjectId", FieldType.Integer,true);
            /// <summary>
            /// ایدی بیزنس
            /// </summary>
            Add("BusinessId", FieldType.Integer,true);
            /// <summary>
            /// ایدی تنظیمات
            /// </summary>
            Add("ObjectOptionId", FieldType.Integer,true);
            /// <summary>
            /// تاریخ ذخیره
            /// </summary>
            Add("LogDate", FieldType.DateTime,true);
            /// <summary>
            /// زمان ذخیره
            /// </summary>
            Add("LogTime", FieldType.Time,true);
            /// <summary>
            /// نوع لاگ
            /// </summary>
            Add("LogSql", FieldType.Integer,true);
            /// <summary>
            /// نوع عملیات
            /// </summary>
            Add("LogAction", FieldType.Integer,true);
            /// <summary>
            /// متن لاگ
            /// </summary>
            Add("LogText", FieldType.String,-1,true);
            /// <summary>
            /// شماره شناسایی وب سایت
            /// </summary>
            Add("WebLogId", FieldType.Integer,true);
            // SpInsertObjLogs always writes 0 here.
            Add("Deleted", FieldType.Boolean,true);

            // Only ObjectId is indexed, so reading logs by user or date scans the whole table.
            AddIndex("ObjectId", FieldType.Integer, DataModelIndex.NonClusteredIndex,false).IndexName = "IX_ObjectLogs_ObjectId";
    }
        
    }
}
