#pragma warning disable
using System;
/// <summary>
/// نوع اقدام
/// <para>Type of Change a Controller</para>
/// </summary>
public enum ActType
{
    /// <summary>
    /// بدون اسم
    /// </summary>
    none,
    /// <summary>
    /// درون خطی
    /// <para>Inline</para>
    /// </summary>
    Inline,
    /// <summary>
    /// صفحۀ جدید
    /// <para>New Page</para>
    /// </summary>
    Page,
    /// <summary>
    /// بارگذاری مجدد
    /// <para>Refresh</para>
    /// </summary>
    Refresh,
    /// <summary>
    /// اظهار فرمان
    /// <para>Action</para>
    /// </summary>
    Action,
    /// <summary>
    /// یک پنجرۀ جدید
    /// <para>Open Dialo</para>
    /// </summary>
    Dialog,
    /// <summary>
    /// حالت تماس
    /// <para>Quick Action</para>
    /// </summary>
    Quick,
    /// <summary>
    /// فرمان کوتاه
    /// <para>Shot Code Expression</para>
    /// </summary>
    ShortCode,
    /// <summary>
    /// گوناگونان
    /// <para>Various Types</para>
    /// </summary>
        Themes,
}
