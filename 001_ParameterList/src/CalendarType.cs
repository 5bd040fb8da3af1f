/// <summary>
/// Calendar systems for dates; None means not set.
/// </summary>
public enum CalendarType
{
    None = 0,
    Gregorian = 1,
    // میلادی
    Hijri = 2,
    // هجری قمری
    Persian = 3,
    // هجری شمسی
    Japanese = 4,
    // ژاپنی
    Julian = 5,
    // میلادی قدیم
    Korean = 6,
    // کره ای
    Taiwan = 7,
    // تایوانی
    HebrewDate = 8
    // تقویم عبری
}
