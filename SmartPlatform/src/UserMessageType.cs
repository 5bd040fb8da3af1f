/// <summary>
/// Kind of user message listed; None is 0.
/// </summary>
public enum UserMessageType
{
    None,
    NA,
    Null,
    Unknown
}
