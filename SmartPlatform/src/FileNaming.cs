using System;
#pragma warning disable

/// <summary>
/// نوع ذخیره سازی فایلهای دریافت شده
/// </summary>
public enum FileNaming
{
    /// <summary>
    /// Implicit values 0 to 3 follow this order, with Random as the default.
    /// </summary>
    Random,
    Time,
    Original,
    Unique
}
