#pragma warning disable
 /// <summary>
/// گاهشمار نمایشی
/// </summary>
public enum CalendarType
{
    /// <summary>
    /// بدون تبدیل
    /// <para>No Converting</para>
    /// </summary>
    None,
    /// <summary>
    /// میلادی
    /// <para>Gregorian Date</para>
    /// </summary>
    Gregorian,
    /// <summary>
    /// قمری
    /// <para>Hijri Date</para>
    /// </summary>
    Hijri,
    /// <summary>
    /// شمسی 
    /// <para>Persian Date</para>
    /// </summary>
    Persian,
    /// <summary>
    /// تقویم ژاپنی
    /// </summary>
    Japanese,
    /// <summary>
    /// تقویم ژولیان
    /// <para>Julian Date</para>
    /// </summary>
    Julian,
    /// <summary>
    /// تقویم کره ای
    /// </summary>
    Korean,
    /// <summary>
    /// تقویم تایوانی
    /// </summary>
    Taiwan,
    /// <summary>
    /// تاریخ عبری
    /// <para>Hebrew Date</para>
    /// </summary>
    HebrewDate
}
