using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes dbo.ObjectCategories, a tree of categories per program linked through ParentId.
    /// </summary>
    public class ObjectCategoryModel : PlatformModel
    {
        public ObjectCategoryModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectCategories";

            
            // ParentId in other rows points at this identity key to form the tree.
            Add("ObjectCategoryId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی برنامه
            /// عمومی
            /// </summary>
            Add("ProgramId", FieldType.Integer,true);
            /// <summary>
            /// شناسه رکورد ارتباط دهنده
            /// عمومی
            /// </summary>
            Add("ParentId", FieldType.Integer,true);
            /// <summary>
            /// شماره یگانه ناظر
            /// ساز و کار برنامه سازی
            /// </summary>
            Add("CategoryCode", FieldType.Guid,true);
            /// <summary>
            /// نام گروه
            /// عمومی
            /// </summary>
            Add("CategoryName", FieldType.String,150,true);
            /// <summary>
            /// عنوان
            /// عمومی
            /// </summary>
            Add("CategoryTitle", FieldType.String,150,true);
            /// <summary>
            /// ترتیب نمایش
            /// عمومی
            /// </summary>
            Add("CategoryOrder", FieldType.Integer,true);
            // Timestamp column set by the server on every write, used to detect a changed row.
            Add("Version", FieldType.Timestamp,true);
            Add("Deleted", FieldType.Boolean,true);

            // CategoryCode is the only indexed column here and gets the true flag, like the other
            // Guid code columns.
            AddIndex("CategoryCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ObjectCategories_CategoryCode";
    }
        
    }
}
