namespace Smart;

/// <summary>
/// Option Object Type
/// </summary>
public enum OptionKind
{
    /// <summary>
    /// Base = 0, Event = 1, Other = 2. The default is Base.
    /// </summary>
    Base, Event, Other
}
