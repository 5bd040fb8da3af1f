namespace Smart;

/// <summary>
/// Text form of a new GUID code: NoMinus gives the 32 hex digits without the '-' separators.
/// </summary>
public enum GuidType
{
    NoMinus
}
