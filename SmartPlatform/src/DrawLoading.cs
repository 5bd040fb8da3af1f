#pragma warning disable

/// <summary>
/// نحوۀ بارگذاری
/// </summary>
public enum DrawLoading
{
    /// <summary>
    /// پیش از بارگذاری
    /// <para>Before Loading</para>
    /// </summary>
    Before,
    /// <summary>
    /// بعد از بارگذاری
    /// <para>Afte rLoading</para>
    /// </summary>
    After,
    /// <summary>
    /// همزمان
    /// <para>Continuous with Loading</para>
    /// </summary>
    Continuous,
    /// <summary>
    /// دستی
    /// <para>Manual</para>
    /// </summary>
    Manual
}
