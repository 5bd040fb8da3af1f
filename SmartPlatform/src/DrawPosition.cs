#pragma warning disable

/// <summary>
/// مکان نمایش
/// <para>Draw Position</para>
/// </summary>
public enum DrawPosition
{
    /// <summary>
    /// محتوا
    /// </summary>
    Content,
    /// <summary>
    /// سربرگ
    /// </summary>
    Header,
    /// <summary>
    /// پاصفحه
    /// </summary>
    Footer,
    /// <summary>
    /// بدنۀ اصلی
    /// </summary>
    Main,
    /// <summary>
    /// جعبۀ جستجو
    /// </summary>
    Search,
    /// <summary>
    /// فیلتر جستجو
    /// </summary>
    Filter,
    /// <summary>
    /// حالت خالی
    /// </summary>
    Empty
}
