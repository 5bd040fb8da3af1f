using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes dbo.ObjectMenus, the menu entries of an object.
    /// </summary>
    class ObjectMenuModel : PlatformModel
    {
        public ObjectMenuModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectMenus";

            
            // Each menu row belongs to one object and has one code.
            Add("ObjectMenuId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی شی
            /// عمومی
            /// </summary>
            Add("ObjectId", FieldType.Integer,false);
            /// <summary>
            /// شماره شناسایی یگانه
            /// ساز و کار برنامه سازی
            /// </summary>
            Add("MenuCode", FieldType.Guid,false);
            /// <summary>
            /// نوع منوی مورد استفاده
            /// عمومی
            /// </summary>
            Add("MenuType", FieldType.Integer,true);
            /// <summary>
            /// نوع نمایش منوی مورد استفاده
            /// </summary>
            Add("MenuKind", FieldType.Integer,true);
            /// <summary>
            /// نام منو
            /// </summary>
            Add("MenuName", FieldType.String,50,true);
            /// <summary>
            /// عنوام منو
            /// </summary>
            Add("MenuTitle", FieldType.String,50,true);
            /// <summary>
            /// آدرس تصویر منو
            /// </summary>
            Add("MenuImg", FieldType.String,250,true);
            /// <summary>
            /// مقدار منو
            /// عمومی
            /// </summary>
            Add("MenuValue", FieldType.String,-1,true);
            /// <summary>
            /// ترتیب نمایش 
            /// عمومی
            /// </summary>
            Add("MenuOrder", FieldType.Integer,true);
            /// <summary>
            /// شرایط کاربرداری منو
            /// عمومی
            /// </summary>
            Add("MenuRule", FieldType.Integer,true);
            /// <summary>
            /// تنظیمات و گزینه های منو
            /// عمومی
            /// </summary>
            Add("MenuOption", FieldType.String,250,true);
            /// <summary>
            /// سکوی منو
            /// 
            /// </summary>
            Add("MenuPlatform", FieldType.Integer,true);
            /// <summary>
            /// آیکون منو
            /// 
            /// </summary>
            Add("MenuIcon", FieldType.String,150,true);
            /// <summary>
            /// وضعیت نمایش منو
            /// 
            /// </summary>
            Add("MenuVisible", FieldType.String,1000,true);
            // Timestamp column set by the server on every write.
            Add("Version", FieldType.Timestamp,true);
            Add("Deleted", FieldType.Boolean,true);

            AddIndex("ObjectId", FieldType.Integer, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectMenus_ObjectId";
            // MenuCode takes the true flag like the other code columns.
            AddIndex("MenuCode", FieldType.Guid, DataModelIndex.NonClusteredIndex,true).IndexName = "IX_ObjectMenus_MenuCode";
    }
        
    }
}
