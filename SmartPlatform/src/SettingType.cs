#pragma warning disable
/// <summary>
/// نوع داده
/// </summary>
public enum SettingType
{
    /// <summary>
    /// برنامه
    /// </summary>
    Application = 1,
    /// <summary>
    /// کسب و کار
    /// </summary>
    Business = 2,
    /// <summary>
    /// پروگرام
    /// </summary>
    Program = 3,
    /// <summary>
    /// کاربر
    /// </summary>
    User = 4,
    /// <summary>
    /// حساب کاربر
    /// </summary>
    Account = 5,
    /// <summary>
    /// پیش فرض کاربر
    /// </summary>
    UserDefault = 6,
    /// <summary>
    /// پیش فرض کسب و کار
    /// </summary>
    BusinessDefault = 7,
    /// <summary>
    /// پیش فرض پروگرام
    /// </summary>
    ProgramDefault = 8,

}
