using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes dbo.ObjectSettings, the named settings of an object.
    /// </summary>
    class ObjectSettingModel : PlatformModel
    {
        public ObjectSettingModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectSettings";

            
            // ObjectId and SettingCode are passed false, so each setting is created with its
            // object and code set.
            Add("ObjectSettingId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی شی
            /// عمومی
            /// </summary>
            Add("ObjectId", FieldType.Integer,false);
            /// <summary>
            /// شماره شناسایی یگانه
            /// ساز و کار برنامه سازی
            /// </summary>
            Add("SettingCode", FieldType.Guid,false);
            /// <summary>
            /// نام تنظیمات
            /// عمومی
            /// </summary>
            Add("SettingName", FieldType.String,50,true);
            /// <summary>
            /// عنوام تنظیمات
            /// </summary>
            Add("SettingTitle", FieldType.String,50,true);
            /// <summary>
            /// نوع تنظیمات مورد استفاده
            /// عمومی
            /// </summary>
            Add("SettingType", FieldType.Integer,true);
            /// <summary>
            /// مقدار تنظیمات
            /// </summary>
            Add("SettingValue", FieldType.String,-1,true);
            /// <summary>
            /// یادداشت تنظیمات
            /// </summary>
            Add("SettingNote", FieldType.String,-1,true);
            /// <summary>
            /// مبنای ثابت تنظیمات
            /// </summary>
            Add("SettingDefault", FieldType.Boolean,true);
            // Timestamp column set by the server on every write.
            Add("Version", FieldType.Timestamp,true);
            Add("Deleted", FieldType.Boolean,true);

            AddIndex("ObjectId", FieldType.Integer, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectSettings_ObjectId";
            // SettingCode takes the true flag like the other code columns.
            AddIndex("SettingCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ObjectSettings_SettingCode";
    }
        
    }
}
