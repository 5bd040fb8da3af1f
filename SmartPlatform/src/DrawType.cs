using System.Collections.Generic;

#pragma warning disable
/// <summary>
/// نوع نمایش وضعیت
/// </summary>
public enum DrawType
{
    /// <summary>
    /// بدون شکل
    /// </summary>
    Web,
    /// <summary>
    /// فرم
    /// </summary>
    Form,
    /// <summary>
    /// صفحه
    /// </summary>
    Page,
    /// <summary>
    /// گزارش دقیق
    /// </summary>
    Report,
    /// <summary>
    /// جیسون
    /// </summary>
    Json,
    /// <summary>
    /// لیست
    /// </summary>
    List,
    /// <summary>
    /// برنامه دهی
    /// </summary>
    Design
}
