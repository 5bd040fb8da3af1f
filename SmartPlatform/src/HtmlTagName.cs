/// <summary>
/// Tag names; the names are written as the tag.
/// </summary>
public enum HtmlTagName
{
    DIV
}
