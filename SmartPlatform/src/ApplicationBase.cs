#pragma warning disable

/// <summary>
/// کاربرد بسترها
/// </summary>
public enum ApplicationBase
{
    /// <summary>
    /// پرتال
    /// </summary>
    SmartPortal = 0,
    /// <summary>
    /// خدمات هوشمند
    /// </summary> 
    SmartService = 1,
    /// <summary>
    /// پلتفورم
    /// </summary>
    SmartClient = 2,
}
