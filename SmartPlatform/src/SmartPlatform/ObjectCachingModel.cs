/*
 * Describes the dbo.ObjectCachings table as a PlatformModel: the constructor names the table, adds
 * an identity key, the object link, a URL, a date, an unbounded text value and a Deleted flag,
 * then indexes ObjectId.
 */
using System;

namespace SmartPlatform
{
    class ObjectCachingModel : PlatformModel
    {
        public ObjectCachingModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectCachings";

            
            Add("ObjectCachingId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره یکتا
            /// </summary>
            Add("ObjectId", FieldType.Integer,true);
            /// <summary>
            /// شماره یکتا آدرس
            /// </summary>
            Add("CachingUrl", FieldType.String,250,true);
            /// <summary>
            /// تاریخ کش
            /// </summary>
            Add("CachingDate", FieldType.DateCurrent,true);
            /// <summary>
            /// مقدار کش
            /// </summary>
            Add("CachingValue", FieldType.String,-1,true);
            Add("Deleted", FieldType.Boolean,true);

            // The last argument is false, as on every ObjectId index in these models, while the
            // Guid code indexes pass true.
            AddIndex("ObjectId", FieldType.Integer, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectCachings_ObjectId";
    }
        
    }
}
