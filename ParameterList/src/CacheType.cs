/// <summary>
/// Names cache modes; None and none share the value zero and so compare equal.
/// </summary>
public enum CacheType
{
    none = 0,
    BasicCache = 1,
    SpecialCache = 2,
    NoCache = 3,
    All = 4,
    Always = 5,
    Day = 6,
    NonCache = 7,
    None = none,
    Off = 9,
    OnlyFile = 10,
    Private = 11,
    Sesstion = 12,
    do_not_cache = 13
}
