#pragma warning disable

/// <summary>
/// نوع صفحات
/// </summary>
public enum PageType
{
    /// <summary>
    /// بدون شکل
    /// </summary>
    FullPage = 0,
    /// <summary>
    /// Explicit values 0 to 3 keep stored numbers fixed.
    /// </summary>
    Page = 1,
    Frame = 2,
    Text = 3,
}
