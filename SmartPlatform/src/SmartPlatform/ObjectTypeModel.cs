/*
 * Describes the dbo.ObjectTypes table, a lookup of object types in which each row has a Guid code,
 * a platform number, a name, an option label and a display order.
 */
using System;

namespace SmartPlatform
{
    class ObjectTypeModel : PlatformModel
    {
        public ObjectTypeModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectTypes";

            
            Add("ObjectTypeId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره یکتا جهت کدینگ
            /// </summary>
            Add("ObjectTypeCode", FieldType.Guid,true);
            Add("ObjectPlatform", FieldType.Integer,true);
            /// <summary>
            /// نوع شیء
            /// </summary>
            Add("ObjectTypeName", FieldType.String,150,true);
            /// <summary>
            /// برچسب سمت پشتیبابی کننده است
            /// </summary>
            Add("ObjectTypeOption", FieldType.String,150,true);
            /// <summary>
            /// اولویت نمایش
            /// </summary>
            Add("ObjectTypeOrder", FieldType.Integer,true);
            Add("Version", FieldType.Timestamp,true);
            // Deleted is declared as Integer here, while every other model in these files declares
            // it Boolean, so this column holds an integer rather than a true or false value.
            Add("Deleted", FieldType.Integer,true);

            AddIndex("ObjectTypeCode", FieldType.Guid, DataModelIndex.NonClusteredIndex,true).IndexName = "IX_ObjectTypes_ObjectTypeCode";
    }
        
    }
}
