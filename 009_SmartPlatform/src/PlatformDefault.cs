/// <summary>
/// Settable defaults for the user and plugin paths and the vendor sites; the lock and support
/// checks start disabled.
/// </summary>
public static class PlatformDefault
{
    public static string User { get; set; } = "/user/";
    public static string Pluging { get; set; } = "/plugins/";
    public static string WebSite { get; set; } = "https://www.vendor.example/";
    public static string WebSiteApp { get; set; } = "https://apps.vendor.example/";
    public static string WebSiteSupport { get; set; } = "https://support.vendor.example";
    public static bool CheckLock { get; set; } = false;
    public static bool CheckSupport { get; set; } = false;
}
