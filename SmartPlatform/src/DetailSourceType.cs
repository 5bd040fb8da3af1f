#pragma warning disable

/// <summary>
/// نوع منبع دادۀ پایه
/// </summary>
public enum DetailSourceType
{
    /// <summary>
    /// Explicit values 0 to 3 keep stored numbers fixed if members are reordered.
    /// </summary>
    Normal = 0,
    Variable = 1,
    Input = 2,
    /// <summary>
    /// موقت
    /// <para>Temporary</para>
    /// </summary>
    Temp = 3
}
