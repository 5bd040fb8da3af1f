namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Values run from 0 (none) up to 3 (full) in explicit order.
    /// </summary>
    public enum DebugMode
    {
        None = 0,
        Debug = 1,
        Analyze = 2,
        Full = 3
    }
}
