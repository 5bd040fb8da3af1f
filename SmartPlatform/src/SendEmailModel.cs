using System;
using System.Linq;

/// <summary>
/// Describes the logs.EmailLogs table, one row per e-mail stored for sending, with dates for when
/// it was saved, sent and opened.
/// </summary>
class SendEmailModel : PlatformModel
{
    public SendEmailModel()
    {


        // The table is placed in the logs schema, with the other log tables, not in dbo.
        ModelType = DataModelType.Table;
        ModelSchema = "logs";
        ModelName = "EmailLogs";



        /// <summary>
        /// شناسه سجل
        /// </summary>
        Add("EmailLogId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        /// <summary>
        /// شناسه همبستگی بین برنامه ها
        /// BusinessId information from Base object system 
        /// </summary>
        Add("BusinessId", FieldType.Integer, true);
        /// <summary>
        /// ایمیل ارسال کننده
        /// 
        /// </summary>
        Add("EmailSender", FieldType.String, 50, true);
        /// <summary>
        /// ایمیل گیرنده
        /// 
        /// </summary>
        Add("EmailAddress", FieldType.String, 50, true);
        /// <summary>
        /// عنوان
        /// 
        /// </summary>
        Add("EmailTitle", FieldType.String, 250, true);
        /// <summary>
        /// متن و محتوای ایمیل
        /// </summary>
        Add("EmailText", FieldType.String, -1, true);
        /// <summary>
        /// پیوست
        /// 
        /// </summary>
        Add("EmailFile", FieldType.String, 500, true);
        /// <summary>
        /// تاریخ ذخیره
        /// 
        /// </summary>
        Add("SaveDate", FieldType.DateTime, true);
        /// <summary>
        /// تاریخ ارسال ایمیل
        /// 
        /// </summary>
        Add("SendDate", FieldType.DateTime, true);
        /// <summary>
        /// تاریخ باز شدن ایمیل
        /// 
        /// </summary>
        Add("ReceiveDate", FieldType.DateTime, true);
        /// <summary>
        /// وضیعت ارسال در تاریخ و زمان خاص
        /// 
        /// </summary>
        Add("Sended", FieldType.Boolean, true);
        /// <summary>
        /// شناسه کاربر
        /// 
        /// </summary>
        Add("UserId", FieldType.Integer, true);
        /// <summary>
        /// وضعیت باز شدن ایمیل
        /// 
        /// </summary>
        Add("EmailVisited", FieldType.Boolean, true);
        /// <summary>
        /// کد ایمیل
        /// 
        /// </summary>
        Add("EmailCode", FieldType.String, 36, true);
        // The row carries a Deleted flag, so queries that should skip removed entries must filter
        // on it.
        Add("Deleted", FieldType.Boolean, true);

    }

}
