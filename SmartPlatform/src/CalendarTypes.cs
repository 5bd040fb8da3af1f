public static class CalendarTypes
{
    // ثوابت و داده‌ها
    private static System.Globalization.Calendar[] Cals = new System.Globalization.Calendar[]
    {
        new System.Globalization.GregorianCalendar(),
        new System.Globalization.HijriCalendar(),
        new System.Globalization.PersianCalendar(),
        new System.Globalization.JapaneseCalendar(),
        new System.Globalization.JulianCalendar(),
        new System.Globalization.KoreanCalendar(),
        new System.Globalization.TaiwanCalendar(),
        new System.Globalization.HebrewCalendar(),
        new System.Globalization.ThaiBuddhistCalendar(),
        new System.Globalization.UmAlQuraCalendar()
    };
    /// <summary>
    /// تبدیل لیست نوع تقویم به Data
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">نوع عمل ذخیره در دیتابیس</param>
    /// <returns>نتیجه اجرای عملیات در Data</returns>
    public static AdvData ToData(AdvUser User, RunOption RunOption)
    {
        var Res = new AdvData();
        try
        {
            int Index = 0;
            // Enum.GetValues returns values ordered by their underlying numbers, so Index follows
            // id order and starts at 0 even when ids start at 1.
            foreach (CalendarType Calendar in System.Enum.GetValues(typeof(CalendarType)))
            {
                var Row = new AdvDataRow();
                Row.Add("Index", Index++.ToString());
                Row.Add("Id", ((int)Calendar).ToString());
                Row.Add("Name", Calendar.ToString());
                // Without a user language the row has no Title key, so readers must allow for rows
                // without a title.
                if (User.Language != null) Row.Add("Title", User.Language.GetString(Calendar.ToString()));
                Res.Table.Add(Row);
            }
            Res.SqlResult.ResultType = ResultType.Successfull;
        }
        catch (System.Exception ex)
        {
            // Any exception during the loop lands here, and rows already added stay in Res.Table.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Failed, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            Res.SqlResult.ResultType = ResultType.ErrorOnConvertData;
        }
        return Res;
    }

    /// <summary>
    /// دریافت تقویم با استفاده از ثوابت
    /// </summary>
    /// <param name="Type">نوع تقویم</param>
    /// <returns>تقویم</returns>
    public static System.Globalization.Calendar GetByType(CalendarType Type)
    {
        // Array positions start at 0 while this lookup subtracts 1, so each CalendarType value
        // must equal its calendar's position in Cals plus one, e.g. value 3 reads Cals[2]. A value
        // below 1 or above the array length throws IndexOutOfRangeException.
        return Cals[(int)Type - 1];
    }

    /// <summary>
    /// بررسی وجود تقویم
    /// </summary>
    /// <param name="Id">ای دی تقویم</param>
    /// <returns>آیا تقویم وجود دارد</returns>
    public static bool CheckById(int Id)
    {
        return Code.CheckEnum(typeof(CalendarType), Id);
    }

    /// <summary>
    /// دریافت تقویم بر اساس ایدی
    /// </summary>
    /// <param name="Id">ای دی</param>
    /// <returns>تقویم</returns>
    public static CalendarType GetById(int Id)
    {
        // The cast accepts any int, including ids with no named CalendarType, so call CheckById
        // first when the id comes from outside.
        return (CalendarType)Id;
    }
    
}
