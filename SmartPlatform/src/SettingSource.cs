#pragma warning disable
/// <summary>
/// نوع منبع داده های کاربر
/// </summary>
public enum SettingSource
{
    /// <summary>
    /// سامانه
    /// </summary>
    Systemic,
    /// <summary>
    /// پلتفرم
    /// </summary>
    Platform,
    /// <summary>
    /// کاربر
    /// </summary>
    User
}
