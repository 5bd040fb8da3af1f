/*
 * Defines the base of the query classes. It declares abstract members that each database type
 * implements for running SQL text, stored procedures and schema scripts, plus shared helpers
 * written only in terms of those members. ExistRecord and ExistSQL run a scalar query through
 * ExecSQLScaler, which calls the abstract ExecSQL and turns the first row into a SqlResult.
 * CheckField turns one JSON field into SQL literal text according to its field type. SaveError
 * logs database failures and counts certain error numbers on the shared Application state,
 * switching the application to its error state when too many occur.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Text;


namespace Advance.AdvanceData
{
    /// <summary>
    /// کلاس کوئری پایه
    /// </summary>
    public abstract class AdvQueryBase : Disposable
    {

        #region " کامپوننت های داخلی "

        /// <summary>
        /// ورژن دیتابیس
        /// </summary>
        public string DataVersion;

        /// <summary>
        /// آبجکت مدیریت خطا
        /// </summary>
        public BaseOnError OnError;

        #endregion

        #region " متدهای پایه دسترسی به دیتابیس طبق نسخه دیتا"

        /// <summary>
        /// بررسی وجود رکورد
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="TableName">نام جدول</param>
        /// <param name="FieldName">فیلد جستجو</param>
        /// <param name="FiledValue">مقدار جستجو</param>
        /// <returns>وضعیت یافت شدن فیلد</returns>
        public bool ExistRecord(AdvUser User, RunOption RunOption, SqlOption SqlOption, string TableName, string FieldName, string FiledValue)
        {
            // Builds text such as Select Count(*) as Ex from Users Where Name='abc', with
            // Code.Quote doing the quoting, and reads column EX. TableName and FieldName are
            // inserted as given, so they must already be valid names. The result is true only when
            // the scalar's ResultId is above zero, so a count of 0 gives false.
            return ExecSQLScaler(User, RunOption, SqlOption, "Select Count(*) as Ex from " + TableName + " Where " + FieldName + "=" + Code.Quote(FiledValue, "'"), "EX").ResultId > 0;
        }

        /// <summary>
        /// بررسی وجود رکورد
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="TableName">نام جدول</param>
        /// <param name="FieldName">فیلد جستجو</param>
        /// <param name="FiledValue">مقدار جستجو</param>
        /// <returns>وضعیت یافت شدن فیلد</returns>
        public bool ExistRecord(AdvUser User, RunOption RunOption, SqlOption SqlOption, string TableName, string FieldName, int FiledValue)
        {
            // The integer goes in unquoted; for example, FiledValue 7 with field Id gives ...
            // Where Id=7.
            return ExecSQLScaler(User, RunOption, SqlOption, "Select Count(*) as Ex from " + TableName + " Where " + FieldName + "=" + FiledValue.ToString(), "EX").ResultId > 0;
        }

        /// <summary>
        /// بررسی وجود نتیجه کوئری
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="SqlString">کوئری اجرایی</param>
        /// <param name="FieldName">نام فیلد جستجو</param>
        /// <returns>وضعیت یافت شدن کوئری</returns>
        public bool ExistSQL(AdvUser User, RunOption RunOption, SqlOption SqlOption, string SqlString,string FieldName)
        {
            // SqlString must return its number in FieldName, or in its first column when FieldName
            // is empty; the row counts as found only when the resulting ResultId is above zero.
            return ExecSQLScaler(User, RunOption, SqlOption, SqlString, FieldName).ResultId > 0;
        }

        /// <summary>
        /// اجرای کوئری انتخابی و برگرداندن یک ردیف داده
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="SqlString">کوئری اجرایی</param>
        /// <param name="DetailName">نام فیلد جستجو</param>
        /// <returns>مقدار بر گشتی اسکالر</returns>
        public SqlResult ExecSQLScaler(AdvUser User, RunOption RunOption, SqlOption SqlOption, string SqlString, string DetailName)
        {
            // The using block disposes Source on every return below.
            using (AdvData Source = ExecSQL(User, RunOption, SqlOption, SqlString))
            {
                // Only the first row is read; any further rows are ignored.
                if (Source.Read())
                {
                    // With a DetailName, that column is taken by name; without one, column 0 is
                    // used.
                    if (!string.IsNullOrEmpty(DetailName))
                    {
                        if (Source[DetailName] != null)
                        {
                            // The value is passed as text, so a count of 3 becomes "3".
                            return new SqlResult(ResultType.Successfull, Source[DetailName].ToString(), string.Empty);
                        }
                        // A null in the named column is reported as NotFound, with the column name
                        // as the result value and appended to the message.
                        return new SqlResult(ResultType.NotFound, DetailName, User.Message(Messages.ErrorNotFindItem) + DetailName);
                    }
                    // Unlike the named branch, column 0 is passed as the object itself, not as
                    // text.
                    if (Source[0] != null)
                    {
                        return new SqlResult(ResultType.Successfull, Source[0], string.Empty);
                    }
                    // A null in column 0 gives EmptyData rather than NotFound.
                    return new SqlResult(ResultType.EmptyData, string.Empty, User.Message(Messages.ErrorNotFindData));
                }
                else
                {
                    // No row can mean either an empty result or a failed query; the query's own
                    // result type tells the two apart.
                    if (Source.SqlResult.ResultType == ResultType.Successfull)
                    {
                        // A query that ran successfully but returned no rows is reported as
                        // EmptyData with the not-found-data message.
                        return new SqlResult(ResultType.EmptyData, string.Empty, User.Message(Messages.ErrorNotFindData));
                    }
                    else
                    {
                        // A failure is passed up as a new SqlResult built from the query's own
                        // result, before Source is disposed at the end of the using block.
                        return new SqlResult(Source.SqlResult);
                    }
                }
            }
        }

        /// <summary>
        /// پر کردن لیست از دیتاها از کوئری اجرا شده
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="SqlString">کوئری اجرایی</param>
        /// <returns>ساختار جزئیات</returns>
        public JsonList FillData(AdvUser User, RunOption RunOption, SqlOption SqlOption, string SqlString)
        {
            // The list's rows are Source's own rows, which Source's disposal would empty: Source
            // is disposed only when no rows are returned.
            AdvData Source = ExecSQL(User, RunOption, SqlOption, SqlString);
            // Empty() decides between returning the rows and returning null, so callers must check
            // for null rather than for an empty list.
            if (!Source.Empty())
            {
                return Source.Table.ToDetail();
            }
            Source.Dispose();
            return null;
        }

        /// <summary>
        /// بررسی مقدار جستجوی فیلد
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="Item">آیتم فیلد</param>
        /// <param name="Value">مقدار خروجی</param>
        /// <returns>صحت مقدار خروجی</returns>
        public bool CheckField(AdvUser User, RunOption RunOption, JsonItem Item, out string Value)
        {
            // Value is set first so the out parameter is assigned even on the false returns.
            Value = "";
            // Every branch below works from this text; Text is null only if the item's ToString
            // gives null.
            string Text = Item.ToString();
            switch (Item.FieldType)
            {
                // The integer types treat blank text as invalid and the word null, in any case, as
                // SQL null. Otherwise they accept only text that long.TryParse accepts after
                // trimming.
                case FieldType.General:
                case FieldType.Maximum:
                case FieldType.Minimum:
                    if (string.IsNullOrWhiteSpace(Text))
                    {
                        return false;
                    }
                    else
                        if (string.Equals(Text.Trim(), "null", StringComparison.OrdinalIgnoreCase))
                    {
                        Value = "null";
                    }
                    else
                    {
                        if (long.TryParse(Text.Trim(), out long x))
                        {
                            // Value keeps the item's text untrimmed, so " 42 " passes the trimmed
                            // check and is written as " 42 ". An integer too large for long, such
                            // as 99999999999999999999, fails the parse and returns false.
                            Value = Item.ToString();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    break;
                // Decimal text is parsed into a float with the current user's number format. Only
                // the success of the parse is used; the item's text is written unchanged, not the
                // parsed number.
                case FieldType.Decimal:
                    if (string.IsNullOrWhiteSpace(Text))
                    {
                        return false;
                    }
                    else
                        if (string.Equals(Text.Trim(), "null", StringComparison.OrdinalIgnoreCase))
                    {
                        Value = "null";
                    }
                    else
                    {
                        if (AdvNumber.TryParse(User.NumberFormat(RunOption), Text.Trim(), out float x))
                        {
                            Value = Item.ToString();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    break;
                // Booleans never fail. Blank text and null become SQL null, false or 0 become 0,
                // and every other text, such as true, yes or 2, becomes 1.
                case FieldType.Boolean:
                    if (string.IsNullOrWhiteSpace(Text))
                    {
                        Value = "null";
                    }
                    else
                        if (string.Equals(Text.Trim(), "null", StringComparison.OrdinalIgnoreCase))
                    {
                        Value = "null";
                    }
                    else
                        if (string.IsNullOrEmpty(Text) || string.Equals(Text.Trim(), "false", StringComparison.OrdinalIgnoreCase) || string.Equals(Text.Trim(), "0", StringComparison.OrdinalIgnoreCase))
                    {
                        Value = "0";
                    }
                    else
                    {
                        Value = "1";
                    }
                    break;
                // Dates and times check only for empty text, so whitespace-only text passes both
                // tests and is quoted after trimming. Any other text is trimmed and quoted without
                // any check of its format.
                case FieldType.Date:
                case FieldType.Time:
                case FieldType.DateTime:
                    if (string.IsNullOrEmpty(Text))
                    {
                        Value = "null";
                    }
                    else
                        if (string.Equals(Text.Trim(), "null", StringComparison.OrdinalIgnoreCase))
                    {
                        Value = "null";
                    }
                    else
                    {
                        Value = Code.Quote(Text.Trim(), "'");
                    }
                    break;
                // A byte array comes as a binary literal (the password's "0X" + MD5 hex); a Custom or
                // now or NoQuote value is an expression written as given (the SMS log's "getdate()",
                // a new task's LastDate).
                case FieldType.ByteArray:
                case FieldType.Version:
                case FieldType.Custom:
                case FieldType.now:
                case FieldType.NoQuote:
                    // These types are written unquoted and unchecked, so the item's text must
                    // already be a valid SQL expression or literal.
                    Value = Item.ToString();
                    break;
                // Field text is quoted untrimmed and without the N prefix, so leading and trailing
                // spaces stay part of the value.
                case FieldType.Field:
                    if (Text == null)
                    {
                        Value = "null";
                    }
                    else
                    {
                        Value = Code.Quote(Text, "'");
                    }
                    break;
                // Default is handled exactly like Field.
                case FieldType.Default:
                    if (Text == null)
                    {
                        Value = "null";
                    }
                    else
                    {
                        Value = Code.Quote(Text, "'");
                    }
                    break;
                // Any other field type is written as an N-prefixed literal, which SQL Server reads
                // as Unicode text; for example, abc becomes N followed by Code.Quote's quoted abc.
                default:
                    if (Text == null)
                    {
                        Value = "null";
                    }
                    else
                    {
                        Value = "N" + Code.Quote(Text, "'");
                    }
                    break;
            }
            // Reaching this point means Value holds a literal ready to be placed into SQL text.
            return true;
        }

        /// <summary>
        /// ذخیره خطا
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="Message">پیام</param>
        /// <param name="StackTrace">کد منشاء خطا</param>
        /// <param name="SqlQuery">کوئری اجرایی</param>
        /// <param name="ErrorNumber">شماره خطای دریافتی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <returns>شماره خطای ثبت شده</returns>
        public long SaveError(AdvUser User, RunOption RunOption, string Message, string StackTrace, string SqlQuery, int ErrorNumber, SqlOption SqlOption)
        {
            // With logging turned off, the error is neither reported to OnError nor counted, and
            // -1 stands for no log entry.
            if (SqlOption.LogMode == LogMode.NoSave)
            {
                return -1;
            }
            // OnError receives the failure before any logging, with the message as it was before
            // the count is appended.
            if (OnError != null)
            {
                OnError(Message, SqlQuery);
            }
            // Abs makes both 2 and -2 match. The listed numbers are the only ones that touch the
            // shared critical-error count.
            if (System.Math.Abs(ErrorNumber) == 2 || ErrorNumber == 17142 || ErrorNumber == 53 || ErrorNumber == 4060)//ارور ارتباط با سرور دنسترس
            {
                // CriticalError lives on Application, so the count is shared by every query
                // object.
                Application.CriticalError++;
                // Example with MaxCriticalError 3: the fourth counted error raises the count to 4,
                // the application is set to Error, and the count goes back to 0, so the next one
                // starts again at 1.
                if (Application.CriticalError > Application.MaxCriticalError)
                {
                    Application.SetApplicationStatus(ApplicationState.Error);
                    Application.CriticalError = 0;
                }
                // Any state other than Run is also turned into Error, so while the application is
                // not running, each counted error sets Error even below the limit.
                if (Application.ApplicationState != ApplicationState.Run)
                {
                    Application.SetApplicationStatus(ApplicationState.Error);
                }
                // The Count title, the count and the limit are appended; for example, with count 2
                // and limit 3 the message ends in the title, :2 and (3). Right after a reset the
                // shown count is 0.
                Message = Message + Application.Title(Titles.Count) + ":" + Application.CriticalError.ToString() + "(" + Application.MaxCriticalError.ToString() + ")";
            }

            // The query text and stack trace are joined with ---> into one detail field, and the
            // log entry number returned by Savelog is passed on.
            return Application.Savelog(User, RunOption, LogType.System, ResultType.Failed, Application.Message(Messages.ErrorDatabase), Message, SqlQuery + "--->" + StackTrace);
        }

        #endregion

        #region " دستورات پایه دیتابیس طبق نسخه سرور "

        /// <summary>
        /// برگرداندن اتصال به سرور دیتابیس
        /// </summary>
        /// <param name="Message">پیام</param>
        /// <returns>اتصال دیتابیس</returns>
        public abstract SqlConnection GetConnection(System.Text.StringBuilder Message);

        /// <summary>
        /// بررسی اتصال مجدد به دیتابیس
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="ReConnect">وضعیت نیاز به برقراری ارتباط</param>
        /// <returns>وضعیت اتصال</returns>
        public abstract ConnectionType IsConnected(AdvUser User, RunOption RunOption, bool ReConnect);

        /// <summary>
        /// خواندن داده همیشه در نهایت باید یک دیتا خواندن انجام شود
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="SqlString">کوئری اجرایی</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract AdvData ExecSQL(AdvUser User, RunOption RunOption, SqlOption SqlOption, string SqlString);

        /// <summary>
        /// خواندن داده همیشه در نهایت باید یک دیتا خواندن انجام شود
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="SqlPaging">گزینه های صفحه بندی</param>
        /// <param name="SqlString">کوئری اجرایی</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract AdvData ExecSQL(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string SqlString);

        /// <summary>
        /// اجرای کوئری بدون خواندن داده
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="SqlString">کوئری اجرایی</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract SqlResult RunSQL(AdvUser User, RunOption RunOption, SqlOption SqlOption, string SqlString);

        /// <summary>
        /// اجرای تمام کوئری ها بدون خواندن داده
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="SqlString">آرایه کوئری</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract SqlResults RunSQLs(AdvUser User, RunOption RunOption, SqlOption SqlOption, string[] SqlString);

        /// <summary>
        /// اجرای تراکنش بدون خروجی
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="Connection">کوئری ارتباط</param>
        /// <param name="SqlOption">فیلدها</param>
        /// <param name="SqlString">کوئری اجرایی</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract SqlResult Run(AdvUser User, RunOption RunOption, SqlConnection Connection, SqlOption SqlOption, string SqlString);

        #endregion

        #region " استوردپروسیجر‌ها "

        /// <summary>
        /// بدون خروجی فقط اجرا برای استورد پروسیجر ها
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="ProName">فیلدها</param>
        /// <param name="Detail">پارامترها</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract SqlResult RunPro(AdvUser User, RunOption RunOption, SqlOption SqlOption, string ProName, JsonList Detail);

        /// <summary>
        /// اجرای پروسیجر و بر گرداندن داده
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="ProName">فیلدها</param>
        /// <param name="Detail">پارامترها</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract AdvData ExecPro(AdvUser User, RunOption RunOption, SqlOption SqlOption, string ProName, JsonList Detail);

        /// <summary>
        /// اجرای پروسیجر و بر گرداندن داده صفحه بندی شده
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="SqlPaging">گزینه های صفحه بندی</param>
        /// <param name="ProName">فیلدها</param>
        /// <param name="Detail">پارامترها</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract AdvData ExecPro(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string ProName, JsonList Detail);

        /// <summary>
        /// اجرا برای استورد پروسیجر ها
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="ProName">فیلدها</param>
        /// <param name="checkList">پارامترها</param>
        /// <param name="sqlResult">وضعیت اجرا بر گشتف</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract AdvDataRow ExecProRow(AdvUser User, RunOption RunOption, SqlOption SqlOption, string ProName, JsonList checkList, out SqlResult sqlResult);

        /// <summary>
        /// بدون خروجی فقط اجرا برای استورد پروسیجر ها
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="ProName">فیلدها</param>
        /// <param name="Detail">پارامترها</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract SqlResult ExecProScaler(AdvUser User, RunOption RunOption, SqlOption SqlOption, string ProName, JsonList Detail);

        /// <summary>
        /// اجرای پروسیجر ثبت اطلاعات
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="TableName">نام جدول ثبتی</param>
        /// <param name="Detail">فیلدها</param>
        /// <param name="FiledCon">شرط تایید اجرای مجدد</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract SqlResult ProInsert(AdvUser User, RunOption RunOption, SqlOption SqlOption, string TableName, JsonList Detail, string FiledCon);

        /// <summary>
        /// اجرای پروسیجر ویرایش اطلاعات
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="TableName">نام جدول ثبتی</param>
        /// <param name="Detail">فیلدها</param>
        /// <param name="FiledCon">شرط تایید اجرای مجدد</param>
        /// <returns>وضعیت داده خواندن شده</returns>
        public abstract SqlResult ProUpdate(AdvUser User, RunOption RunOption, SqlOption SqlOption, string TableName, JsonList Detail, string FiledCon);

        /// <summary>
        /// اجرای پروسیجر حذف اطلاعات
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="TableName">نام جدول ثبتی</param>
        /// <param name="Detail">فیلدها</param>
        /// <param name="FiledCon">شرط تایید اجرای مجدد</param>
        /// <returns>شماره ردیف اجرا شده</returns>
        public abstract SqlResult ProDelete(AdvUser User, RunOption RunOption, SqlOption SqlOption, string TableName, JsonList Detail, string FiledCon);

        #endregion

        #region " دستورات شمای سرور دیتابیس "

        /// <summary>
        /// تولید اسکریپت برای سرور دیتابیس
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <returns>لیست شماها</returns>
        public abstract BaseModels Schemas(AdvUser User, RunOption RunOption, SqlOption SqlOption);

        /// <summary>
        /// تولید اسکریپت جدول های دیتابیس
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="Schema">طرح بندی</param>
        /// <param name="TableName">نام جدول</param>
        /// <returns>لیست جداول</returns>
        public abstract ProgramModels Tables(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string TableName);

        /// <summary>
        /// تولید اسکریپت ویوهای دیتابیس
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="Schema">طرح بندی</param>
        /// <param name="ViewName">نام جدول</param>
        /// <returns>لیست ویو ها</returns>
        public abstract ProgramModels Views(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string ViewName);

        /// <summary>
        /// تولید اسکریپت یک اسکریپت
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="ScriptName">نام استورد پروسیجر</param>
        /// <returns>لیست استورد پروسیجر</returns>
        public abstract string ScriptHelper(AdvUser User, RunOption RunOption, SqlOption SqlOption, string ScriptName);

        /// <summary>
        /// تولید اسکریپت استورد پروسیجر های دیتابیس
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="Schema">طرح بندی</param>
        /// <param name="ProcedureName">نام استورد پروسیجر</param>
        /// <returns>لیست استورد پروسیجر</returns>
        public abstract ProgramModels Procedures(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string ProcedureName);

        /// <summary>
        /// تولید اسکریپت استورد فانشن های دیتابیس
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="Schema">طرح بندی</param>
        /// <param name="FunctionName">نام استورد فانکشن</param>
        /// <returns>لیست استورد فانکشن</returns>
        public abstract ProgramModels Functions(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string FunctionName);

        /// <summary>
        /// تولید اسکریپت تریگرهای دیتابیس
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="Schema">طرح بندی</param>
        /// <param name="FunctionName">نام تریگر</param>
        /// <returns>لیست تریگرها</returns>
        public abstract ProgramModelItems Triggers(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string FunctionName);

        /// <summary>
        /// تولید اسکریپت فیلد های یک جدول
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="Schema">طرح بندی</param>
        /// <param name="TableName">نام جدول</param>
        /// <returns>لیست فیلدها</returns>
        public abstract ProgramModelItems Fields(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string TableName);

        /// <summary>
        /// تولید اسکریپت فیلد یک جدول
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="Schema">طرح بندی</param>
        /// <param name="TableName">نام جدول</param>
        /// <param name="ColumnName">نام فیلد</param>
        /// <returns>لیست فیلدها</returns>
        public abstract ProgramModelItem Field(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string TableName, string ColumnName);

        /// <summary>
        /// تولید اسکریپت ایندکس های یک جدول
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="SqlOption">کانکشن پایه</param>
        /// <param name="Schema">طرح بندی</param>
        /// <param name="TableName">نام جدول</param>
        /// <returns>لیست ایندکس ها</returns>
        public abstract ProgramModelItems Indexes(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string TableName);

        #endregion

        #region " تخریب کننـــده "

        /// <summary>
        /// تابع تخریب
        /// </summary>
        /// <param name="disposing">وضعیت تخریب</param>
        protected override void Dispose(bool disposing)
        {
            // Only the flag is set here, since this class holds nothing of its own to release.
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion

    }

}
