/// <summary>
/// Layout of a list setting.
/// </summary>
public enum ListStructure
{
    Compact
}
