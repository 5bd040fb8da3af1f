#pragma warning disable
 /// <summary>
/// نوع سیستم پوشه بندی و فایلها
/// آدرس نوشتن و خواندن فایلها در سیستمها و بر حسب نوع سیستم
/// </summary>
public enum FileSystemType
{
    /// <summary>
    /// Implicit values 0 to 2, so WindowsSystem is the default.
    /// </summary>
    WindowsSystem,
    FtpSystem,
    DataBaseSystem
}
