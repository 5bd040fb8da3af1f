using System;
using System.Linq;

/// <summary>
/// Describes the logs.ServiceLogs table, one row per service call, linked to a program, a web log
/// entry, a user and an object by id.
/// </summary>
class ServiceLogModel : PlatformModel
{
    public ServiceLogModel()
    {


        // In the logs schema; the logs.ServiceLogsInfo view reads this table by that schema and
        // name.
        ModelType = DataModelType.Table;
        ModelSchema = "logs";
        ModelName = "ServiceLogs";



        /// <summary>
        /// شناسه سجل
        /// Id Of ServiceLogs object ServiceLogId
        /// </summary>
        Add("ServiceLogId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        /// <summary>
        /// شناسه همبستگی بین برنامه ها
        /// BusinessId information from Base object system 
        /// </summary>
        Add("BusinessId", FieldType.Integer, true);
        /// <summary>
        /// شماره شناسایی برنامه
        /// عمومی
        /// </summary>
        Add("ProgramId", FieldType.Integer, true);
        /// <summary>
        /// شماره شناسایی لاگ وب سایت
        /// جدول شناسایی کاربران مراجعه کننده به سایت
        /// </summary>
        Add("WebLogId", FieldType.Integer, true);
        /// <summary>
        /// کاربر ایجاد کننده
        /// 
        /// </summary>
        Add("UserId", FieldType.Integer, true);
        /// <summary>
        /// شماره شناسایی اشیاء
        /// By Query update. Also creat in server site service
        /// </summary>
        Add("ObjectId", FieldType.Integer, true);
        /// <summary>
        /// عنوان
        /// 
        /// </summary>
        Add("LogTitle", FieldType.String, 50, true);
        /// <summary>
        /// متن و محتوای
        /// 
        /// </summary>
        Add("LogText", FieldType.String, -1, true);
        /// <summary>
        /// تاریخ ذخیره سازی
        /// 
        /// </summary>
        Add("LogDate", FieldType.DateTime, true);
        /// <summary>
        /// متن و محتوای
        /// 
        /// </summary>
        Add("LogQuery", FieldType.String, -1, true);
        // Flag stored with each log row; the view passes it through unchanged.
        Add("LogSelect", FieldType.Boolean, true);
        /// <summary>
        /// شماره یگانه
        /// 
        /// </summary>
        Add("UserKey", FieldType.String, 64, true);
        /// <summary>
        /// شماره شناسایی زبان
        /// 
        /// </summary>
        Add("LanguageId", FieldType.Integer, true);
        // The view passes Deleted through without filtering on it, so readers decide whether to
        // hide removed rows.
        Add("Deleted", FieldType.Boolean, true);

    }

}
