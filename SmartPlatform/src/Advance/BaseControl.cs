/*
 * Holds the connection settings a database control shares: a connection string, a data version, a
 * DatabaseSetting object and a timeout that starts at 60. It also keeps the last server message
 * and an optional error callback. Nothing here opens a connection or reads these values, and
 * disposal only marks the object as disposed.
 */
using Microsoft.Data.SqlClient;

namespace Advance
{
    /// <summary>
    /// کلاس BaseControl
    /// </summary>
    public class BaseControl : Disposable
    {

        #region " کامپوننت های داخلی "

        /// <summary>
        /// آخرین پیام سرور مورد استفاده
        /// </summary>
        public string LastMessage;

        /// <summary>
        /// تعریف آبجکت مدیریت خطا
        /// توسط این آبجکت در طی عملیات پایه از نتیجه مورد انتظار خارج شده و درون یک متد تعریف شده تری باز گشت داده می شود
        /// </summary>
        public BaseOnError OnError;

        #endregion

        #region " ویژگیها "

        /// <summary>
        /// خطی جامع برای بلوک های پایگاه داده که باید به عنوان پایه باشد برای ذخیره سازی بلوک ها و ارتباطات متنوع تعریف میگردد
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// ورژن دیتابیس  هنگام فراخوانی اسکریپت
        /// </summary>
        public string DataVersion { get; set; }

        /// <summary>
        /// آبجکت  تنظیمات اتصال به پایگاه داده
        /// </summary>
        public DatabaseSetting Setting { get; set; }

        /// <summary>
        /// زمان بازنشانی مقدار پیش فرض
        /// </summary>
        public int Timeout = 60;

        #endregion

        #region " متدها "

        /// <summary>
        ///  نمونه گیری BaseControl
        /// </summary>
        public BaseControl()
        {

        }

        #endregion

        #region " تخریب کننـــده "

        /// <summary>
        /// تابع تخریب
        /// </summary>
        /// <param name="disposing">وضعیت تخریب</param>
        protected override void Dispose(bool disposing)
        {
            // There is nothing to free here; the flag alone keeps the body from running twice, and
            // the base class's Dispose is still called every time.
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion

    }
}
