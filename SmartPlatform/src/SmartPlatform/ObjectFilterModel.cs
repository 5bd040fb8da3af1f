using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes dbo.ObjectFilters, the filters shown for an object, each tied to exactly one
    /// object.
    /// </summary>
    class ObjectFilterModel : PlatformModel
    {
        public ObjectFilterModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectFilters";

            
            Add("ObjectFilterId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی شی
            /// عمومی
            /// </summary>
            Add("ObjectId", FieldType.Integer,false);
            /// <summary>
            /// شماره شناسایی یگانه
            /// ساز و کار برنامه سازی
            /// </summary>
            Add("FilterCode", FieldType.Guid,true);
            /// <summary>
            /// نوع فیلتر مورد استفاده
            /// عمومی
            /// </summary>
            Add("FilterType", FieldType.Integer,true);
            /// <summary>
            /// نوع نمایش فیلتر مورد استفاده
            /// </summary>
            Add("FilterKind", FieldType.Integer,true);
            /// <summary>
            /// نام فیلتر
            /// </summary>
            Add("FilterName", FieldType.String,50,true);
            /// <summary>
            /// عنوان فیلتر
            /// </summary>
            Add("FilterTitle", FieldType.String,50,true);
            /// <summary>
            /// آدرس تصویر فیلتر
            /// </summary>
            Add("FilterImg", FieldType.String,250,true);
            /// <summary>
            /// مقدار فیلتر
            /// عمومی
            /// </summary>
            Add("FilterValue", FieldType.String,-1,true);
            /// <summary>
            /// ترتیب نمایش 
            /// عمومی
            /// </summary>
            Add("FilterOrder", FieldType.Integer,true);
            /// <summary>
            /// شرایط کاربرداری فیلتر
            /// عمومی
            /// </summary>
            Add("filterRule", FieldType.Integer,true);
            /// <summary>
            /// مبنای ثابت فیلتر ها
            /// عمومی
            /// </summary>
            Add("FilterDefault", FieldType.Boolean,true);
            // Timestamp column set by the server on every write.
            Add("Version", FieldType.Timestamp,true);
            Add("Deleted", FieldType.Boolean,true);

            // Filters are read per object, so the ObjectId index has the false flag and FilterCode
            // has true.
            AddIndex("ObjectId", FieldType.Integer, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectFilters_ObjectId";
            AddIndex("FilterCode", FieldType.Guid, DataModelIndex.NonClusteredIndex,true).IndexName = "IX_ObjectFilters_FilterCode";
    }
        
    }
}
