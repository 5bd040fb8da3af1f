/*
 * Describes the dbo.ObjectParameters table, which holds named values tied to an object. Each row
 * links to an ObjectId and carries a Guid ParameterCode, a name, a value of up to 150 characters
 * and a type number, with Version and Deleted columns like the other object tables.
 */
using System;

namespace SmartPlatform
{
    class ObjectParameterModel : PlatformModel
    {
        public ObjectParameterModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectParameters";

            
            Add("ObjectParameterId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی شی
            /// </summary>
            Add("ObjectId", FieldType.Integer,true);
            /// <summary>
            /// کد شناسایی تخصصی برای برنامه نویسی
            /// </summary>
            Add("ParameterCode", FieldType.Guid,true);
            /// <summary>
            /// نام پارامتر
            /// </summary>
            Add("ParameterName", FieldType.String,50,true);
            /// <summary>
            /// مقدار پارامتر
            /// </summary>
            Add("ParameterValue", FieldType.String,150,true);
            /// <summary>
            /// نوع گزینه
            /// </summary>
            Add("ParameterType", FieldType.Integer,true);
            /// <summary>
            /// تاریخ ثبت 
            /// </summary>
            Add("SaveDate", FieldType.DateTime,true);
            Add("Version", FieldType.Timestamp,true);
            Add("Deleted", FieldType.Boolean,true);

            // The two indexes pass opposite final flags: true on the Guid code, as on each code
            // index in these models, and false on ObjectId, as on each ObjectId index.
            AddIndex("ParameterCode", FieldType.Guid, DataModelIndex.NonClusteredIndex,true).IndexName = "IX_ObjectParameters_ParameterCode";
            AddIndex("ObjectId", FieldType.Integer, DataModelIndex.NonClusteredIndex,false).IndexName = "IX_ObjectParameters_ObjectId";
    }
        
    }
}
