#pragma warning disable

/// <summary>
/// حالت داده های پیمانه
/// <para>The type of data of module</para>
/// </summary>
public enum DataType
{
    /// <summary>
    /// همگانی
    /// </summary>
    Global,
    /// <summary>
    /// عمومی
    /// </summary>
    Public,
    /// <summary>
    /// حفاظت شده
    /// </summary>
    Protected,
    /// <summary>
    /// خصوصی
    /// </summary>
    Private
}
