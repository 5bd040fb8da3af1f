using System;
#pragma warning disable
/// <summary>
/// نوع سلول
/// </summary>
public enum DetailType
{
    /// <summary>
    /// متن
    /// <para>Type Of text</para>
    /// </summary>
    String = 0,
    /// <summary>
    /// عدد
    /// <para>Number</para>
    /// </summary>
    Number = 1,
    /// <summary>
    /// شئ
    /// <para>Object</para>
    /// </summary>
    Object = 2,
    /// <summary>
    /// ردیف
    /// <para>Array</para>
    /// </summary>
    Array = 3,
    /// <summary>
    /// بولین
    /// <para>Boolean</para>
    /// </summary>
    Boolean = 4,
    /// <summary>
    /// پوچ
    /// <para>Nullable</para>
    /// </summary>
    Null = 5
}
