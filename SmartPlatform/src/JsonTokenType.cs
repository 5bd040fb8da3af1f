using System;

#pragma warning disable
/// <summary>
/// نوع توکن جیسون
/// </summary>
public enum JsonTokenType
{
    /// <summary>
    /// هیچ چیزی
    /// </summary>
    None,
    /// <summary>
    /// شئ
    /// </summary>
    Object,
    /// <summary>
    /// ردیف
    /// </summary>
    Array,
    /// <summary>
    /// سازنده
    /// </summary>
    Constructor,
    /// <summary>
    /// پرس و جو
    /// </summary>
    Property,
    /// <summary>
    /// نظر
    /// </summary>
    Comment,
    /// <summary>
    /// These members number on from Comment = 5, so Integer is 6 and TimeSpan is 16. Inserting a
    /// member shifts all later values.
    /// </summary>
    Integer,
    Float,
    String,
    Boolean,
    Null,
    Undefined,
    Date,
    Raw,
    Bytes,
    Guid,
    Uri,
    TimeSpan
}
