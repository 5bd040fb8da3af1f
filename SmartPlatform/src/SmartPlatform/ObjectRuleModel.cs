using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes dbo.ObjectRules, the rules for an object, optionally tied to a program.
    /// </summary>
    public class ObjectRuleModel : PlatformModel
    {
        public ObjectRuleModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ObjectRules";

            
            // ObjectId and RuleCode are passed false, while ProgramId is passed true.
            Add("ObjectRuleId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی شی
            /// عمومی
            /// </summary>
            Add("ObjectId", FieldType.Integer,false);
            /// <summary>
            /// شماره شناسایی برنامه
            /// عمومی
            /// </summary>
            Add("ProgramId", FieldType.Integer,true);
            /// <summary>
            /// شماره شناسایی یگانه
            /// ضوابط اجرایی
            /// </summary>
            Add("RuleCode", FieldType.Guid,false);
            /// <summary>
            /// نوع تنظیمات مورد استفاده
            /// عمومی
            /// </summary>
            Add("RuleType", FieldType.Integer,true);
            /// <summary>
            /// نام تنظیمات
            /// عمومی
            /// </summary>
            Add("RuleName", FieldType.String,50,true);
            /// <summary>
            /// عنوان قاعده 
            /// </summary>
            Add("RuleTitle", FieldType.String,100,true);
            /// <summary>
            /// یادداشت ضابطه
            /// </summary>
            Add("RuleNote", FieldType.String,250,true);
            /// <summary>
            /// مقدار ضابطه 
            /// </summary>
            Add("RuleValue", FieldType.String,1000,true);
            /// <summary>
            /// مبنای ثابت ضابطه
            /// </summary>
            Add("RuleDefault", FieldType.Boolean,true);
            // Timestamp column set by the server on every write.
            Add("Version", FieldType.Timestamp,true);
            Add("Deleted", FieldType.Boolean,true);

            AddIndex("ObjectId", FieldType.Integer, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectRules_ObjectId";
            // RuleCode takes the true flag like the other code columns.
            AddIndex("RuleCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ObjectRules_RuleCode";
    }
        
    }
}
