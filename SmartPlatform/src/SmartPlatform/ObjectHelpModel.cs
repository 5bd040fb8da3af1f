using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes dbo.ObjectHelps, the help entries attached to an object.
    /// </summary>
    class ObjectHelpModel : PlatformModel
    {
        public ObjectHelpModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectHelps";

            
            // An object can have several help rows; HelpType tells them apart.
            Add("ObjectHelpId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی شی
            /// </summary>
            Add("ObjectId", FieldType.Integer,true);
            /// <summary>
            /// کد شناسایی تخصصی برای برنامه نویسی
            /// </summary>
            Add("HelpCode", FieldType.Guid,true);
            /// <summary>
            /// نوع راهنما
            /// </summary>
            Add("HelpType", FieldType.Integer,true);
            /// <summary>
            /// عنوان راهنما
            /// </summary>
            Add("HelpTitle", FieldType.String,150,true);
            /// <summary>
            /// متن و محتوای راهنما
            /// </summary>
            Add("HelpNote", FieldType.String,-1,true);
            /// <summary>
            /// تصویر راهنما
            /// </summary>
            Add("HelpImage", FieldType.String,250,true);
            /// <summary>
            /// تاریخ ثبت راهنما
            /// </summary>
            Add("SaveDate", FieldType.DateTime,true);
            // Timestamp column set by the server on every write.
            Add("Version", FieldType.Timestamp,true);
            Add("Deleted", FieldType.Boolean,true);

            // The index name uses the singular ObjectHelp while the table is ObjectHelps; use the
            // name exactly as written here.
            AddIndex("ObjectId",FieldType.Integer, DataModelIndex.NonClusteredIndex,false).IndexName = "IX_ObjectHelp_ObjectId";
            AddIndex("HelpCode", FieldType.Guid, DataModelIndex.NonClusteredIndex,true).IndexName = "IX_ObjectHelp_HelpCode";
    }
        
    }
}
