namespace Smart;

/// <summary>
/// حالت نمایش صفحه
/// </summary>
public enum PageOrientation
{
    /// <summary>
    /// قائم
    /// </summary>
    PORTRAIT = 0,
    /// <summary>
    /// افقی
    /// </summary>
    LANDSCAPE = 1,
    /// <summary>
    /// عکس افقی
    /// </summary>
    REVERSE_LANDSCAPE = 2,
    /// <summary>
    /// عکس قائم
    /// </summary>
    REVERSE_PORTRAIT = 3,
    Portrait = 4,
    Portrait180 = 5

}
