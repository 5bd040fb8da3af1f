using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes dbo.ObjectTags, tags kept per program rather than per object.
    /// </summary>
    class ObjectTagModel : PlatformModel
    {
        public ObjectTagModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectTags";

            
            // The table has no ObjectId column; objects refer to tags only through the integer
            // Objects.ObjectTag.
            Add("ObjectTagId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی برنامه
            /// عمومی
            /// </summary>
            Add("ProgramId", FieldType.Integer,true);
            /// <summary>
            /// شماره شناسایی یگانه
            /// ساز و کار برنامه سازی
            /// </summary>
            Add("TagCode", FieldType.Guid,true);
            /// <summary>
            /// نوع برچسب مورد استفاده
            /// عمومی
            /// </summary>
            Add("TagType", FieldType.Integer,true);
            /// <summary>
            /// نام برچسب
            /// عمومی
            /// </summary>
            Add("TagName", FieldType.String,150,true);
            /// <summary>
            /// عنوان برچسب
            /// عمومی
            /// </summary>
            Add("TagTitle", FieldType.String,150,true);
            /// <summary>
            /// ادرس برچسب
            /// </summary>
            Add("TagUrl", FieldType.String,150,true);
            /// <summary>
            /// یادداشت
            /// </summary>
            Add("TagNote", FieldType.String,500,true);
            /// <summary>
            /// ترتیب نمایش
            /// عمومی
            /// </summary>
            Add("TagOrder", FieldType.Integer,true);
            // Timestamp column set by the server on every write.
            Add("Version", FieldType.Timestamp,true);
            Add("Deleted", FieldType.Boolean,true);

            // Only TagCode is indexed, so looking tags up by ProgramId scans the table.
            AddIndex("TagCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ObjectTags_TagCode";
    }
        
    }
}
