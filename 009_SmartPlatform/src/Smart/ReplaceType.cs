namespace Smart;

/// <summary>
/// نوع تغییر داده
/// </summary>
public enum ReplaceType
{
    /// <summary>
    /// افزودن داده
    /// </summary>
    Insert = 0,
    /// <summary>
    /// تغییر داده
    /// </summary>
    Replace = 1,
    /// <summary>
    /// تعیین وضعیت به صورت خودکار
    /// </summary>
    Auto = 2
}
