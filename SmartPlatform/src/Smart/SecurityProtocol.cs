namespace Smart;

/// <summary>
/// پروتکل امنیتی
/// </summary>
public enum SecurityProtocol
{
    /// <summary>
    /// امنیت بالا
    /// </summary>
    High = 1,
    /// <summary>
    /// امنیت متوسط
    /// </summary>
    Normal = 2,
    /// <summary>
    /// امنیت پایه
    /// </summary>
    Base=3,
    Ssl = 4
}
