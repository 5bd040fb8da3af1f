/*
 * Defines logs.UserLogs, where each row records one user action, with its kind in LogTypeId and
 * the business, program, object and table it touched.
 */
using System;

class UserLogModel : PlatformModel
{
    public UserLogModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "logs";
        ModelName = "UserLogs";

        // UserLogId and WebLogId are BigInt, unlike the Integer ids of the other user tables,
        // which gives room past 2,147,483,647 rows.
        Add("UserLogId", FieldType.BigInt, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("BusinessId", FieldType.Integer, true);
        Add("ProgramId", FieldType.Integer, true);
        Add("WebLogId", FieldType.BigInt, true);
        Add("LogTypeId", FieldType.Integer, true);
        Add("ObjectId", FieldType.Integer, true);
        Add("TableId", FieldType.Integer, true);
        Add("TableField", FieldType.Integer, true);
        Add("LogNote", FieldType.String, 50, true);
        Add("LogDate", FieldType.DateTime, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
