/// <summary>
/// Values are implicit and start at None = 0, so reordering members changes every stored number.
/// </summary>
public enum CacheControl
{
    /// <summary>
    /// هیچ گونه حافظۀ موقت استفاده نمی شود
    /// <para>Cache Not Used</para>
    /// </summary>
    None,
    /// <summary>
    /// نسخۀ مشترک
    /// <para>Public Cache</para>
    /// </summary>
    Public,
    /// <summary>
    /// نسخۀ خصوصی
    /// <para>Private Cache</para>
    /// </summary>
    Private,
    /// <summary>
    /// نه حافظۀ موقت و نه ذخیره سازی
    /// <para>No Cache,No Store</para>
    /// </summary>
    No_cache,
    /// <summary>
    /// بدون ذخیره سازی
    /// <para>No Store </para>
    /// </summary>
    No_Store
}
