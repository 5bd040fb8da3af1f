/*
 * Keeps a list of database types, each pairing a type name with a factory delegate that builds an
 * AdvQueryBase, and picks a factory by name to create query objects. The constructor registers
 * SqlServer with QuerySQL, and CreateQuery falls back to AdvQuerySQL when the requested type is
 * not found. Lookups by name are linear and ignore case, so the first item with a matching
 * TypeName wins. After disposal Items is null, and Count, the enumerator and the indexers then
 * behave as for an empty list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Advance.AdvanceData
{

    /// <summary>
    /// کلاس تبدیل کننده هویت دیتابیس به کلاس کوئری
    /// </summary>
    public class AdvDatabase : Disposable
    {
        #region " پراپرتی ها "

        /// <summary>
        /// لیست آیتم ها
        /// </summary>
        public DisposableList<AdvDatabaseItem> Items = new DisposableList<AdvDatabaseItem>();

        /// <summary>
        /// کلاس شمارش
        /// </summary>
        /// <returns>شمارشگر آیتم ها</returns>
        public IEnumerator<AdvDatabaseItem> GetEnumerator()
        {
            // The null check keeps foreach working after Dispose, when it yields nothing.
            if (Items != null)
                return Items.GetEnumerator();
            else
                return Enumerable.Empty<AdvDatabaseItem>().GetEnumerator();
        }

        #endregion

        #region " متدها "

        /// <summary>
        /// نمونه گیری 
        /// </summary>

        public AdvDatabase()
        {
            // QuerySQL is passed as a method group, so the stored delegate is bound to this
            // instance.
            Add("SqlServer", QuerySQL);
        }

        /// <summary>
        /// تعداد
        /// </summary>
        /// <returns>تعداد  اتصالات</returns>
        public int Count
        {
            get
            {
                if (Items == null)
                    return 0;
                else
                    return Items.Count;
            }
        }

        /// <summary>
        /// ایندکسر
        /// </summary>
        /// <param name="index">ایندکس</param>
        /// <returns>یک آیتم از نوع دیتابیس های کوئری شده</returns>
        public AdvDatabaseItem this[int index]
        {
            get
            {
                // Only the upper bound is checked; an index at or beyond Count gives null instead
                // of throwing.
                if (index < Count)
                    return Items[index];
                else
                    return null;
            }
            set
            {
                // A write to an index at or beyond Count is ignored; the setter never appends.
                if (index < Count)
                    Items[index] = value;
            }
        }

        /// <summary>
        /// ایندکسر
        /// </summary>
        /// <param name="name">نام</param>
        /// <returns>یک آیتم از دیتابیس های مورد جستجو</returns>
        public AdvDatabaseItem this[string name]
        {
            get
            {
                // The lookup goes through the int indexer, which also covers Items being null; for
                // example, the name "sqlserver" matches the item registered as SqlServer.
                for (int i = 0; i < Count; i++)
                {
                    if (this[i] != null && string.Equals(this[i].TypeName, name, System.StringComparison.OrdinalIgnoreCase))
                    {
                        return this[i];
                    }
                }
                return null;
            }
            set
            {
                // If no item matches, the assignment is dropped; this setter only replaces an
                // existing entry and never adds one.
                for (int i = 0; i < Count; i++)
                {
                    if (this[i] != null && string.Equals(this[i].TypeName, name, System.StringComparison.OrdinalIgnoreCase))
                    {
                        // The replacement need not carry the same TypeName, so a later lookup by
                        // the old name may no longer find it.
                        this[i] = value;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// اضافه کردن
        /// </summary>
        /// <param name="TypeName">نام خاصیت</param>
        /// <param name="OnCreate">نام متد ایجاد کننده</param>
        /// <returns>یک آیتم از نوع دیتابیس ها</returns>
        public AdvDatabaseItem Add(string TypeName, BaseOnDataBase OnCreate)
        {
            // Add does not check for an existing TypeName, so a duplicate is appended but the
            // string indexer still returns the earlier one. After disposal the item is created and
            // returned but not stored.
            AdvDatabaseItem Item = new AdvDatabaseItem(TypeName, OnCreate);
            if (Items != null)
                Items.Add(Item);
            return Item;
        }

        /// <summary>
        /// ایجاد کنترل نوع SqlServer
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="ConnectionString">رشته اتصال</param>
        /// <param name="DataVersion">نسخه دیتابیس</param>
        /// <returns>کلاس اصلی ایجاد کوئری</returns>
        public AdvQueryBase QuerySQL(AdvUser User, RunOption RunOption, string ConnectionString, string DataVersion)
        {
            return new AdvQuerySQL(User, RunOption, ConnectionString, DataVersion);
        }

        /// <summary>
        /// ایجاد کنترل دلخواه
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="DataType">نوع دیتابیس</param>
        /// <param name="DataVersion">نسخه دیتابیس</param>
        /// <param name="ConnectionString">رشته اتصال</param>
        /// <returns>کلاس اصلی ایجاد کوئری</returns>
        public AdvQueryBase CreateQuery(AdvUser User, RunOption RunOption, string DataType, string DataVersion, string ConnectionString)
        {
            if (this[DataType] != null)
            {
                // The factory takes ConnectionString before DataVersion, the reverse of this
                // method's own parameter order.
                return this[DataType].OnCreate(User, RunOption, ConnectionString, DataVersion);
            }
            else
            {
                // A DataType that is unknown or null falls back to the SQL Server query class.
                return new AdvQuerySQL(User, RunOption, ConnectionString, DataVersion);
            }
        }

        /// <summary>
        /// تبدیل به داده
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <returns>دیتا مورد نظر</returns>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Result = new AdvData();
            try
            {
                // i numbers the rows from 0 in enumeration order and is passed to each item's
                // ToData.
                int i = 0;
                foreach (AdvDatabaseItem Item in this)
                    Result.Table.Add(Item.ToData(i++));

                Result.SqlResult.ResultType = ResultType.Successfull;
            }
            catch (System.Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.System, ResultType.Failed, "", Application.Message(Messages.ErrorConvertData), ex.Message);

                // The error result carries -1 and the exception message, replacing the whole
                // SqlResult.
                Result.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
            }
            return Result;
        }

        #endregion

        #region " تخریب کننـــــده ها "

        /// <summary>
        /// تابع تخریب
        /// </summary>
        /// <param name="disposing">وضعیت تخریب</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Items is disposed and then set to null, which the other members treat as an
                // empty list.
                if (disposing && Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion


    }
}
