using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes logs.ObjectHistories, which records one value per change, stored under the column
    /// or table name it came from.
    /// </summary>
    class ObjectHistoryModel : PlatformModel
    {
        public ObjectHistoryModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "logs";
            ModelName = "ObjectHistories";

            
            // HistoryDataId holds the id of the changed record; HistoryName and HistoryValue hold
            // what was changed.
            Add("ObjectHistoryId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی شی
            /// </summary>
            Add("ObjectId", FieldType.Integer,true);
            /// <summary>
            /// شماره شناسایی برنامه
            /// </summary>
            Add("ProgramId", FieldType.Integer,true);
            /// <summary>
            /// شماره شناسایی کاربر
            /// </summary>
            Add("UserId", FieldType.Integer,true);
            /// <summary>
            /// شماره شناسایی لاگ سایت
            /// </summary>
            Add("WeblogId", FieldType.Integer,true);
            /// <summary>
            /// نوع سابقه
            /// </summary>
            Add("HistoryType", FieldType.Integer,true);
            /// <summary>
            /// شماره شناسایی رکورد مقدار تاریخچه
            /// </summary>
            Add("HistoryDataId", FieldType.Integer,true);
            /// <summary>
            /// تاریخ ثبت سابقه
            /// </summary>
            Add("HistoryDate", FieldType.DateTime,true);
            /// <summary>
            /// نام داده سابقه
            /// نام ستون داده یا جدول ایجاد کننده تاریخچه
            /// </summary>
            Add("HistoryName", FieldType.String,50,true);
            /// <summary>
            /// مقدار داده سابقه
            /// </summary>
            Add("HistoryValue", FieldType.String,-1,true);
            // Timestamp column set by the server on every write.
            Add("Version", FieldType.Timestamp,true);
            Add("Deleted", FieldType.Boolean,true);

            // History is read per object, so only ObjectId is indexed.
            AddIndex("ObjectId", FieldType.Integer, DataModelIndex.NonClusteredIndex,false).IndexName = "IX_ObjectHistories_ObjectId";
    }
        
    }
}
