#pragma warning disable

/// <summary>
/// نوع پیغام ها
/// </summary>
public enum LogType
{
    /// <summary>
    /// خطای بحرانی
    /// </summary>
    CriticalError = 0,
    /// <summary>
    /// خطا
    /// </summary>
    Error = 1,
    /// <summary>
    /// هشدار
    /// </summary>
    Warning = 2,
    /// <summary>
    /// راهنما
    /// </summary>
    Information = 3,
    /// <summary>
    /// اشکال زدایی
    /// </summary>
    Debug = 5,

    /// <summary>
    /// Values skip 4, 6 and 7, and Success = 8 is the highest. Range checks on the number need
    /// these gaps in mind.
    /// </summary>
    Success = 8,
}
