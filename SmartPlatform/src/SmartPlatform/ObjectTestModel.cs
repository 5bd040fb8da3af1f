using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes dbo.ObjectTests, which stores test results for an object and optionally one of its
    /// options.
    /// </summary>
    class ObjectTestModel : PlatformModel
    {
        public ObjectTestModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectTests";

            
            // TestDate and SaveDate are separate columns, so when a test ran can differ from when
            // its row was stored.
            Add("ObjectTestId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی شی
            /// ObjectId Of Object system
            /// </summary>
            Add("ObjectId", FieldType.Integer,true);
            Add("ObjectOptionId", FieldType.Integer,true);
            /// <summary>
            /// کد شناسایی تخصصی برای برنامه نویسی
            /// </summary>
            Add("TestCode", FieldType.Guid,true);
            /// <summary>
            /// گروه تست
            /// </summary>
            Add("TestGroup", FieldType.String,150,true);
            /// <summary>
            /// نام تست
            /// </summary>
            Add("TestName", FieldType.String,150,true);
            /// <summary>
            /// نتیجه تست
            /// </summary>
            Add("TestResult", FieldType.String,-1,true);
            /// <summary>
            /// تاریخ تست
            /// 
            /// </summary>
            Add("TestDate", FieldType.DateTime,true);
            /// <summary>
            /// پیام تست
            /// 
            /// </summary>
            Add("TestMessage", FieldType.String,-1,true);
            /// <summary>
            /// تاریخ ذخیره
            /// 
            /// </summary>
            Add("SaveDate", FieldType.DateTime,true);
            // Timestamp column set by the server on every write.
            Add("Version", FieldType.Timestamp,true);
            Add("Deleted", FieldType.Boolean,true);

            AddIndex("ObjectId", FieldType.Integer, DataModelIndex.NonClusteredIndex,false).IndexName = "IX_ObjectTests_ObjectId";
            // This index uses the UQ_ prefix, not IX_, while still taking the true flag like the
            // other code indexes.
            AddIndex("TestCode", FieldType.Guid, DataModelIndex.NonClusteredIndex,true).IndexName = "UQ_ObjectTests_TestCode";
    }
        
    }
}
