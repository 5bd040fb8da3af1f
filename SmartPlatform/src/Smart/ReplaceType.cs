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
    Auto = 2,
    All = 3,
    False = 4,
    No = 5,
    Non = 6,
    Skip = 7,
    True = 8,
    Yes = 9
}
