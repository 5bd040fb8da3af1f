/// <summary>
/// Six cache-control choices, from None at zero to NotSet at five.
/// </summary>
public enum CacheControl
{
    None = 0,
    Public = 1,
    Private = 2,
    No_cache = 3,
    No_Store = 4,
    NotSet = 5
}
