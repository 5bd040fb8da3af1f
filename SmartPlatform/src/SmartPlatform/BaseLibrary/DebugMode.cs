namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Values run from 0 (none) up to 3 (full) in explicit order; the names from 4 on were added
    /// after Full and are no further debug levels.
    /// </summary>
    public enum DebugMode
    {
        None = 0,
        Debug = 1,
        Analyze = 2,
        Full = 3,
        AddAllUrl = 4,
        NoDebug = 5,
        Off = 6,
        Record = 7,
        Stop = 8
    }
}
