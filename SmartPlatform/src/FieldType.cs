using System;
#pragma warning disable

/// <summary>
/// نوع داده
/// </summary>
public enum FieldType
{
    /// <summary>
    /// خودکار افزایشی
    /// </summary>
    AutoInc,
    /// <summary>
    /// عدد صحیح
    /// </summary>
    Integer,
    /// <summary>
    /// اعشاری
    /// </summary>
    Decimal,
    /// <summary>
    /// بولین
    /// </summary>
    Boolean,
    /// <summary>
    /// پولی
    /// </summary>
    Money,
    /// <summary>
    /// گاهشمار بدون زمان
    /// </summary>
    Date,
    /// <summary>
    /// زمان
    /// </summary>
    Time,
    /// <summary>
    /// گاهشمار با زمان
    /// </summary>
    DateTime,
    /// <summary>
    /// دودویی
    /// </summary>
    binary,
    /// <summary>
    /// متن
    /// </summary>
    nvarchar,
    /// <summary>
    /// متن
    /// </summary>
    varchar,
    /// <summary>
    /// متن با طول ثابت
    /// </summary>
    Char,
    /// <summary>
    /// متن با طول ثابت
    /// </summary>
    NChar,
    /// <summary>
    /// متن طولانی
    /// </summary>
    Text,
    /// <summary>
    /// متن طولانی
    /// </summary>
    NText,
    /// <summary>
    /// گاهشمار2
    /// </summary>
    DateTime2,
    /// <summary>
    /// عدد کوچک
    /// </summary>
    Smallint,
    /// <summary>
    /// عدد ریز
    /// </summary>
    Tinyint,
    /// <summary>
    /// عدد بزرگ
    /// </summary>
    BigInt,
    /// <summary>
    /// عدد اعشاری
    /// </summary>
    Float,
    /// <summary>
    /// عدد حقیقی واقعی
    /// </summary>
    Real,
    /// <summary>
    /// عدد پشتیبان
    /// </summary>
    Numeric,
    /// <summary>
    /// متن پشیبان
    /// </summary>
    Varbinary,
    /// <summary>
    /// متن پشیبان
    /// </summary>
    Nvarbinary,
    /// <summary>
    /// تصویرچین
    /// </summary>
    Image,
    /// <summary>
    /// متنی منحصر بفرد
    /// </summary>
    UniqueIdentifier
}
