#pragma warning disable

/// <summary>
/// نوع پیغام ها
/// </summary>
public enum AdvNotificationType
{
    /// <summary>
    /// از طریق هشدار جاوا اسکریپت
    /// </summary>
    Alert = 1,
    /// <summary>
    /// از طریق پیام رسان سامانه
    /// </summary>
    Push = 2,
    /// <summary>
    /// از طریق پیام توست
    /// </summary>
    Toast = 3,
    /// <summary>
    /// پیام تمام صفحه
    /// </summary>
    FullScreen = 4,
}
