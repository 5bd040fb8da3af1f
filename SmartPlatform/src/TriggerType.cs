#pragma warning disable

/// <summary>
/// نوع فرمان های ارسالی
/// </summary>
public enum TriggerType
{
    /// <summary>
    /// درج
    /// </summary>
    Insert,
    /// <summary>
    /// بروزرسانی
    /// </summary>
    Update,
    /// <summary>
    /// پاکسازی
    /// </summary>
    Delete
}
