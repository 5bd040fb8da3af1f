/// <summary>
/// Data type attribute of an item; Normal is 0.
/// </summary>
public enum HtmlDataTypeType
{
    Normal,
    Button,
    Link
}
