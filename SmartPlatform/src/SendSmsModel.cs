using System;
using System.Linq;

/// <summary>
/// Describes the logs.SmsLogs table, one row per text message with its phone number, text and send
/// state.
/// </summary>
class SendSmsModel : PlatformModel
{
    public SendSmsModel()
    {

        // Created in the logs schema beside EmailLogs, with the same layout for save, send and
        // receive dates.
        ModelType = DataModelType.Table;
        ModelSchema = "logs";
        ModelName = "SmsLogs";



        /// <summary>
        /// شناسه سجل
        /// </summary>
        Add("SmsLogId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        /// <summary>
        /// شناسه همبستگی بین برنامه ها
        /// BusinessId information from Base object system 
        /// </summary>
        Add("BusinessId", FieldType.Integer, true);
        /// <summary>
        /// شماره همراه ارسال
        /// 
        /// </summary>
        Add("SmsPhone", FieldType.String, 15, true);
        /// <summary>
        /// متن پیام
        /// 
        /// </summary>
        Add("SmsText", FieldType.String, 250, true);
        /// <summary>
        /// تاریخ ذخیره
        /// 
        /// </summary>
        Add("SaveDate", FieldType.DateTime, true);
        /// <summary>
        /// تاریخ ارسال
        /// 
        /// </summary>
        Add("SendDate", FieldType.DateTime, true);
        /// <summary>
        /// تاریخ بازدید پیام
        /// 
        /// </summary>
        Add("ReceiveDate", FieldType.DateTime, true);
        /// <summary>
        /// خوصیت پیام
        /// 
        /// </summary>
        Add("Status", FieldType.String, 70, true);
        /// <summary>
        /// وضعیت ارسال
        /// 
        /// </summary>
        Add("Sended", FieldType.Boolean, true);
        /// <summary>
        /// کاربر ایجاد کننده
        /// 
        /// </summary>
        Add("UserId", FieldType.Integer, true);
        // A Deleted flag marks removed rows; readers must filter on it themselves.
        Add("Deleted", FieldType.Boolean, true);

    }

}
