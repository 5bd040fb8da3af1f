using System;
#pragma warning disable
/// <summary>
/// نوع ارتباط جدولی
/// </summary>
public enum TableRelationalType
{
    /// <summary>
    /// محرک
    /// </summary>
    Trigger = 1,
    /// <summary>
    /// محدودیت‌ها
    /// </summary>
    Constraint = 2,
    /// <summary>
    /// شاخص
    /// </summary>
    Index = 3,
}
