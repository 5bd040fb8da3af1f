/// <summary>
/// Settable defaults for the user and plugin paths and the vendor sites; the lock and support
/// checks start disabled.
/// </summary>
public static class PlatformDefault
{
    public static string User { get; set; } = "/user/";
    public static string Pluging { get; set; } = "/plugins/";
    public static string WebSite { get; set; } = "https://www.vendor.example/";
    private static string webSiteApp = "https://apps.vendor.example/";
    /// <summary>
    /// The maker's site: the setting WebSiteApp (the database's settings, then appSettings.json) where
    /// it is set, else the address that the start gives.
    /// </summary>
    public static string WebSiteApp { get { string Setting = Application.GetSetting("WebSiteApp"); return Setting != "" ? Setting : webSiteApp; } set { webSiteApp = value; } }
    public static string WebSiteSupport { get; set; } = "https://support.vendor.example";
    public static bool CheckLock { get; set; } = false;
    public static bool CheckSupport { get; set; } = false;
}
