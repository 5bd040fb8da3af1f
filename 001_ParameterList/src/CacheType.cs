/// <summary>
/// Caching strategies; none is the default value.
/// </summary>
public enum CacheType
{
    none = 0,
    BasicCache = 1,
    SpecialCache = 2,
    NoCache = 3
}
