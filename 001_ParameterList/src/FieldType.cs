using System;

/// <summary>
/// SQL Server column types; ToStringValues quotes Date, Time, DateTime and nvarchar. AutoInc is 0,
/// so an unset field type reads as AutoInc.
/// </summary>
public enum FieldType
{
    AutoInc = 0,
    Integer = 1,
    Decimal = 2,
    Boolean = 3,
    Money = 4,
    Date = 5,
    Time = 6,
    DateTime = 7,
    binary = 8,
    nvarchar = 9,
    varchar = 10,
    Char = 11,
    NChar = 12,
    Text = 13,
    NText = 14,
    DateTime2 = 15,
    Smallint = 16,
    Tinyint = 17,
    BigInt = 18,
    Float = 19,
    Real = 20,
    Numeric = 21,
    Varbinary = 22,
    Nvarbinary = 23,
    Image = 24,
    UniqueIdentifier = 25,
    RowVersion = 26,
    Geography = 27, //        نوع داده Geography را برای نقاط جغرافیایی یک نقشه یا آدرس ها استفاده می کنند.
    Geometry = 28,//            نوع داده Geometry را برای شکل نقشه را استفاده می کنند
    Hierarchyid = 29,//            در جدولهایی که به صور تسلسل داده رابطه بین سطر های خودش رو نگه داری می کند 
    Json = 30,// برای متون نوع داده جیسون
    Vector = 31
}
