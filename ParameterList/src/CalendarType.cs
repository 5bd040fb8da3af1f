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
    HebrewDate = 8,
    Christian = 9,
    DateTime = 10,
    Default = 11,
    DotNet = 12,
    Hijry = 13,
    Jalali = 14,
    Miladi = 15,
    MiladyMongmery = 16,
    Now = 17,
    Persia = 18,
    PersianSolar = 19,
    ShortDate = 20,
    Smart = 21,
    Solar = 22,
    SolarCalendar = 23,
    Standard = 24,
    YMD_hms = 25,
    en = 26
    // تقویم عبری
}
